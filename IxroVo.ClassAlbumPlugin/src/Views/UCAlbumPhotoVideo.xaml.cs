/*
 * Binds the control to its own AlbumDetailViewModel and, given an album, passes it on as the
 * selected album.
 */
using IxroVo.ClassAlbumPlugin.ViewModels;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using System.Windows.Controls;

namespace IxroVo.ClassAlbumPlugin.Views
{
    /// <summary>
    /// UCAlbumPhotoVideo.xaml 的交互逻辑
    /// </summary>
    public partial class UCAlbumPhotoVideo : UserControl
    {
        AlbumDetailViewModel vm = new AlbumDetailViewModel();

        public UCAlbumPhotoVideo()
        {
            InitializeComponent();
            this.DataContext = vm;
        }

        public UCAlbumPhotoVideo(ClassAlbumModel iModel)
            : this()
        {
            // Runs after this(), so the DataContext is already set.
            vm.SelectedClassAlbum = iModel;
        }

    }
}
