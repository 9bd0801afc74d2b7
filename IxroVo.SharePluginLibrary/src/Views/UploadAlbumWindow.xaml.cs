using System.Windows;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 上传照片/视频: its UploadAlbumViewModel (Type 1 photos, 2 videos) is set by the caller.
    /// </summary>
    public partial class UploadAlbumWindow : Window
    {
        public UploadAlbumWindow()
        {
            InitializeComponent();
        }
    }
}
