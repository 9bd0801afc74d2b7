using System.Windows;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 播放列表: shows the playlist of the shared MusicLibViewModel, which the caller sets as the
    /// DataContext.
    /// </summary>
    public partial class MusicListWindow : Window
    {
        public MusicListWindow()
        {
            InitializeComponent();
            btnClose.Click += (s, e) => Close();
        }
    }
}
