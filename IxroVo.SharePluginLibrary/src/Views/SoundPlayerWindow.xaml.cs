/*
 * Plays one audio file in a small draggable window with a play/pause toggle. Constructing it
 * pauses the shared music player. PlaySound may redirect the path through
 * ConfigBase.UDPServerAddress before handing it to the embedded player, and the toggle starts or
 * stops the LoadStoryboard animation together with playback.
 */
using IxroVo.CoreLibrary.CoreBase;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// SoundPlayerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SoundPlayerWindow : Window
    {
        public SoundPlayerWindow()
        {
            InitializeComponent();

            SharePluginConfig.MusicPlayer?.PauseMedia();
        }

        #region UI事件
        private void IxroVoButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public void PlaySound(string iPath)
        {
            if (!string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
            {
                iPath = iPath.Replace(ConfigBase.FileServerAddress, string.Empty);
                iPath = "http://" + ConfigBase.UDPServerAddress + iPath;
            }

            musicPlayer.IxroVoSource = iPath;
            musicPlayer.PlayMedia();
        }

        private void OnMouseLeftButtonDownAtTitlee(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            // FindResource throws if LoadStoryboard is not found. Setting RepeatBehavior before
            // Begin makes the animation loop until the toggle is cleared.
            Storyboard uStoryboard = (Storyboard)this.FindResource("LoadStoryboard");
            if (this.btnPlay.IsChecked.Value)
            {
                uStoryboard.RepeatBehavior = RepeatBehavior.Forever;
                uStoryboard.Begin();

                musicPlayer.PlayMedia();
            }
            else
            {
                uStoryboard.Stop();
                musicPlayer.PauseMedia();
            }
        }
        #endregion
    }
}
