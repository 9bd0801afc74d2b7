/*
 * Plays one video in a window that switches between normal size with a control bar and maximized
 * size, where double-clicks hide or show that bar. PlayVideo shows a busy indicator, may redirect
 * the path through ConfigBase.UDPServerAddress, sets the source and starts playback. MediaOpened
 * then hides the indicator and raises Playing. The previous and next buttons only raise Previous
 * and Next, so what plays next is up to the subscribers. Every close request is cancelled.
 */
using IxroVo.CoreLibrary.CoreBase;
using System;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// FullScreenVideoPlayerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FullScreenVideoPlayerWindow : Window
    {
        public FullScreenVideoPlayerWindow()
        {
            InitializeComponent();

            mediaElement.MediaEnded += mediaElement_MediaEnded;
            mediaElement.MediaOpened += this.mediaElement_MediaOpened;

            this.MouseDoubleClick += MediaWindow_MouseDoubleClick;

            // MediaElementWindow_Closing cancels every Closing, so Close() and the caption button
            // leave this window open.
            this.Closing += MediaElementWindow_Closing;
        }

        #region UI事件
        /// <summary>
        /// Tracks whether the margin and control row are showing. Double-clicks flip it only while
        /// maximized, and SwitchControl(true) resets it when leaving full screen.
        /// </summary>
        private bool isShowControl = true;

        private void mediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            this.sprocketControl.Visibility = Visibility.Collapsed;

            OnPlaying(sender, e);
        }

        /// <summary>
        /// Stops playback, drops the source and then clears the field, so nothing may use
        /// mediaElement on this instance after unload.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            this.mediaElement.Stop();
            this.mediaElement.Source = null;
            this.mediaElement = null;
        }

        private void MediaWindow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The bar can only be hidden while maximized; in normal size a double-click does
            // nothing.
            if (this.WindowState == WindowState.Maximized)
            {
                isShowControl = !isShowControl;
                SwitchControl(isShowControl);
            }
        }

        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            SwitchFullScreen();
        }

        void mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            // When playback ends in full screen, the window returns to normal size and restores
            // the 20-pixel margin and 120-pixel control row, the same layout as
            // SwitchControl(true).
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
                this.borderMedia.Margin = new Thickness(20);
                this.rowControl.Height = new GridLength(120);
            }
        }

        void MediaElementWindow_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so .Value assumes the toggle is never left in its
            // indeterminate state.
            if (this.btnPlay.IsChecked.Value)
            {
                this.mediaElement.PlayMedia();
            }
            else
            {
                this.mediaElement.PauseMedia();
            }
        }

        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            OnPrevious(sender, e);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            OnNext(sender, e);
        }
        #endregion

        #region 方法
        /// <summary>
        /// Toggles between Maximized and Normal; a Minimized window matches neither branch and is
        /// left alone. Leaving full screen turns the control bar back on so it is not stuck hidden
        /// at normal size.
        /// </summary>
        private void SwitchFullScreen()
        {
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;

                SwitchControl(true);
            }
            else if (this.WindowState == WindowState.Normal)
            {
                this.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Keeps isShowControl in step with the layout. Shown means a 20-pixel margin around the
        /// video and a 120-pixel control row; hidden sets both to 0.
        /// </summary>
        private void SwitchControl(bool iFlag)
        {
            isShowControl = iFlag;
            if (iFlag)
            {
                this.borderMedia.Margin = new Thickness(20);
                this.rowControl.Height = new GridLength(120);
            }
            else
            {
                this.borderMedia.Margin = new Thickness(0);
                this.rowControl.Height = new GridLength(0);
            }
        }

        public void PlayVideo(string iPath)
        {
            this.sprocketControl.Visibility = Visibility.Visible;

            if (!string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
            {
                iPath = iPath.Replace(ConfigBase.FileServerAddress, string.Empty);
                iPath = "http://" + ConfigBase.UDPServerAddress + iPath;
            }

            // new Uri needs an absolute URI string and throws UriFormatException on a bare
            // relative path.
            mediaElement.Source = new Uri(iPath);
            mediaElement.PlayMedia();
        }

        public delegate void PlayingHandler(object sender, RoutedEventArgs e);
        public event PlayingHandler Playing;
        /// <summary>
        /// Called from MediaOpened, so subscribers hear about it once the media has loaded, not
        /// when PlayVideo is called.
        /// </summary>
        public void OnPlaying(object sender, RoutedEventArgs e)
        {
            if (Playing != null)
                this.Playing(sender, e);
        }

        public delegate void PreviousHandler(object sender, RoutedEventArgs e);
        public event PreviousHandler Previous;
        /// <summary>
        /// Raised only by the previous button. The window keeps no playlist, so subscribers decide
        /// what to pass to PlayVideo.
        /// </summary>
        public void OnPrevious(object sender, RoutedEventArgs e)
        {
            if (Previous != null)
                this.Previous(sender, e);
        }

        public delegate void NextHandler(object sender, RoutedEventArgs e);
        public event NextHandler Next;
        public void OnNext(object sender, RoutedEventArgs e)
        {
            if (Next != null)
                this.Next(sender, e);
        }
        #endregion
    }
}
