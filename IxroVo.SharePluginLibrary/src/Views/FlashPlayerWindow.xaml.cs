/*
 * Shows a Flash item in its own draggable window. Constructing it pauses the shared music player.
 * PlayFlash shows a busy indicator while FileCache.FromUrl turns the path into a local one on a
 * background thread, then hands that path to the flash control on the UI thread. The close button
 * stops the flash control before closing the window.
 */
using IxroVo.CoreLibrary.CacheLib;
using IxroVo.CoreLibrary.CoreBase;
using System;
using System.Windows;
using System.Windows.Input;
using System.Threading;

namespace IxroVo.SharePluginLibrary.Views
{
    public partial class FlashPlayerWindow : Window
    {
        public FlashPlayerWindow()
        {
            InitializeComponent();

            SharePluginConfig.MusicPlayer?.PauseMedia();
        }

        #region UI事件
        private void IxroVoButton_Click(object sender, RoutedEventArgs e)
        {
            ucFlashDetail.Stop();
            this.Close();
        }

        public void PlayFlash(string iFlashPath)
        {
            sprocketControl.Visibility = Visibility.Visible;
            // Resolving the path runs off the UI thread so the window keeps responding.
            // IsBackground keeps this thread from holding the process open.
            Thread uThread = new Thread(() =>
            {
                string localPath = FileCache.FromUrl(iFlashPath);
                // Controls can only be touched on the UI thread, so playing the file and hiding
                // the indicator are posted back through the Dispatcher.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ucFlashDetail.Play(localPath);
                    this.sprocketControl.Visibility = Visibility.Collapsed;
                }));
            })
            {
                IsBackground = true
            };
            uThread.Start();
        }

        private void OnMouseLeftButtonDownAtTitlee(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion
    }
}
