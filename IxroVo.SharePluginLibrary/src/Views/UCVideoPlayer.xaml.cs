/*
 * Embeddable video player control with a control row that double-clicks hide or show. A path can
 * be given at construction and played later with PlayVideo(), or passed straight to
 * PlayVideo(string). That method shows a busy indicator, may redirect the path through
 * ConfigBase.UDPServerAddress and starts playback. Opening or failing media hides the indicator,
 * and ending playback brings the control row back. StopVideo or unloading the control stops
 * playback and clears the source.
 */
using IxroVo.CoreLibrary.CoreBase;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// UCVideoPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class UCVideoPlayer : UserControl
    {
        public UCVideoPlayer()
        {
            InitializeComponent();

            this.Unloaded += UCVideoPlayer_Unloaded;

            mediaElement.MediaOpened += mediaElement_MediaOpened;
            mediaElement.MediaFailed += mediaElement_MediaFailed;
            mediaElement.MediaEnded += mediaElement_MediaEnded;

            this.MouseDoubleClick += UCVideoPlayer_MouseDoubleClick;

            // Creating the player pauses the shared music player so the two do not play over each
            // other.
            SharePluginConfig.MusicPlayer?.PauseMedia();
        }

        /// <summary>
        /// Set only by the path constructor. With the parameterless constructor it stays null, and
        /// PlayVideo() then passes null on to PlayVideo(string), which throws.
        /// </summary>
        private string videoPath;

        /// <summary>
        /// 创建播放指定视频的播放器，PlayVideo()开始播放
        /// </summary>
        public UCVideoPlayer(string iPath) : this()
        {
            videoPath = iPath;
        }

        private bool isShowControl = true;

        #region UI事件
        private void UCVideoPlayer_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Unlike the full-screen window, toggling here works at any size.
            isShowControl = !isShowControl;
            SwitchControl(isShowControl);
        }

        private void mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Playback ending always brings the 120-pixel control row back, even if a double-click
            // had hidden it.
            this.rowControl.Height = new GridLength(120);
        }

        private void mediaElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // Hiding the indicator on failure keeps it from spinning on; no error is shown to the
            // user.
            this.sprocketControl.Visibility = Visibility.Collapsed;
        }

        private void mediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            this.sprocketControl.Visibility = Visibility.Collapsed;
        }

        private void UCVideoPlayer_Unloaded(object sender, RoutedEventArgs e)
        {
            // Runs the same steps as StopVideo, so removing the control from the visual tree also
            // ends playback.
            this.mediaElement.StopMedia();
            this.mediaElement.Source = null;
        }

        public void PlayVideo(string iPath)
        {
            this.sprocketControl.Visibility = Visibility.Visible;

            // Redirects the path through UDPServerAddress in the same way as the full-screen
            // window.
            if (!string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
            {
                iPath = iPath.Replace(ConfigBase.FileServerAddress, string.Empty);
                iPath = "http://" + ConfigBase.UDPServerAddress + iPath;
            }

            mediaElement.Source = new Uri(iPath);
            mediaElement.PlayMedia();
        }

        /// <summary>
        /// 播放构造时给定的视频
        /// </summary>
        public void PlayVideo()
        {
            PlayVideo(videoPath);
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public void StopVideo()
        {
            this.mediaElement.StopMedia();
            this.mediaElement.Source = null;
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            if (this.btnPlay.IsChecked.Value)
            {
                this.mediaElement.PlayMedia();
            }
            else
            {
                this.mediaElement.PauseMedia();
            }
        }
        #endregion

        #region 方法
        private void SwitchControl(bool iFlag)
        {
            isShowControl = iFlag;
            if (iFlag)
            {
                // 120 pixels shows the control row and 0 collapses it; the video area fills
                // whatever remains.
                this.rowControl.Height = new GridLength(120);
            }
            else
            {
                this.rowControl.Height = new GridLength(0);
            }
        }
        #endregion
    }
}
