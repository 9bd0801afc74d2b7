/*
 * Plays a media source in a window built on the FFME MediaElement that switches between normal and
 * maximized size. PlayVideo shows the loading spinner, sets the source and plays at once if the
 * window is already loaded. When the media opens, the spinner is hidden and Playing is raised. The
 * full-screen button toggles maximized state, and a double-click while maximized shows or hides
 * the 72-pixel control row. When the media ends, the window leaves maximized state, and every
 * close request is cancelled.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Unosquare.FFME;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// FullScreenLivePlayerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FullScreenLivePlayerWindow : Window
    {
        public delegate void PlayingHandler(object sender, RoutedEventArgs e);
        public event PlayingHandler Playing;

        /// <summary>
        /// Whether the control row is shown; a double-click while maximized flips it, and
        /// SwitchControl sets it.
        /// </summary>
        private bool isShowControl = true;

        public FullScreenLivePlayerWindow()
        {
            InitializeComponent();

            mediaElement.MediaEnded += mediaElement_MediaEnded;
            mediaElement.MediaOpened += mediaElement_MediaOpened;
            this.MouseDoubleClick += FullScreenVideoPlayerWindow_MouseDoubleClick;
            this.Closing += MediaElementWindow_Closing;
        }
      
        private void mediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            // The spinner shown by PlayVideo stays visible until the media has actually opened;
            // subscribers are then told that playback began.
            sprocketControl.Visibility = Visibility.Hidden;
            OnPlaying(sender, e);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Playback is stopped before the media is closed, so nothing is still playing when it
            // is released.
            mediaElement.Stop();
            mediaElement.Close();
        }

        private void FullScreenVideoPlayerWindow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Hiding the controls only applies when maximized; in normal size the row keeps its
            // height.
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                isShowControl = !isShowControl;
                SwitchControl(isShowControl);
            }
        }

        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            SwitchFullScreen();
        }

        private void mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                // The row is restored directly rather than through SwitchControl, so isShowControl
                // keeps whatever value it had before.
                this.WindowState = System.Windows.WindowState.Normal;
                this.rowControl.Height = new GridLength(72);
            }
        }

        private void MediaElementWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, and .Value requires the toggle not to be in the
            // indeterminate state.
            if (this.btnPlay.IsChecked.Value)
            {
                mediaElement.Play();
            }
            else
            {
                mediaElement.Pause();
            }
        }

        private void SwitchFullScreen()
        {
            // A minimized window matches neither branch, so the button does nothing then; leaving
            // full screen always brings the controls back.
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.WindowState = System.Windows.WindowState.Normal;
                SwitchControl(true);
            }
            else if (this.WindowState == System.Windows.WindowState.Normal)
            {
                this.WindowState = System.Windows.WindowState.Maximized;
            }
        }

        private void SwitchControl(bool iFlag)
        {
            isShowControl = iFlag;
            if (iFlag)
            {
                // 72 is the visible height of the control row; 0 collapses it entirely.
                this.rowControl.Height = new GridLength(72);
            }
            else
            {
                this.rowControl.Height = new GridLength(0);
            }
        }

        public void PlayVideo(string iPath)
        {
            sprocketControl.Visibility = Visibility.Visible;
            // The Uri(string) constructor needs an absolute path or URI; a relative path such as
            // "clip.mp4" throws UriFormatException.
            mediaElement.Source = new Uri(iPath);
            // Before load, only the source is assigned and Play is not called here.
            if (this.IsLoaded)
            {
                mediaElement.Play();
            }
        }

        public void OnPlaying(object sender, RoutedEventArgs e)
        {
            if (Playing != null)
            {
                Playing(sender, e);
            }
        }
    }
}
