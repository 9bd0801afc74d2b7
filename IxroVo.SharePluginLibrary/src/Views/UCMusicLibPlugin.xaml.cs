using System.Windows.Controls;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 音乐库: its DataContext is the main window's shared MusicLibViewModel, set by the caller.
    /// </summary>
    public partial class UCMusicLibPlugin : UserControl
    {
        public UCMusicLibPlugin()
        {
            InitializeComponent();
        }
    }
}
