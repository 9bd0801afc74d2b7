/*
 * Plays an encrypted movie file in an ActiveX control hosted through a Windows Forms host. `Play`
 * skips empty or missing paths, builds a fresh control, decrypts the file into the temp folder and
 * points the control at the copy. `Stop` disposes the control, and unloading calls `Stop` and then
 * deletes the decrypted copy.
 */
using System;
using System.Windows;
using IxroVo.CoreLibrary.PublicLib;
using System.IO;
using IxroVo.SharePluginLibrary.ViewModels;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// UCFlashDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UCFlashDetail
    {
        private AxShockwaveFlashObjects.AxShockwaveFlash flashControl;

        /// <summary>
        /// 临时文件名称
        /// </summary>
        private string tempFile = string.Empty;

        public UCFlashDetail()
        {
            InitializeComponent();
            this.Unloaded += new RoutedEventHandler(UCFlashDetail_Unloaded);
        }

        private void UCFlashDetail_Unloaded(object sender, RoutedEventArgs e)
        {
            Stop();
            if (File.Exists(tempFile))
            {
                File.Delete(tempFile);
            }
        }

        public void Play(string iUrl)
        {
            try
            {
                if (string.IsNullOrEmpty(iUrl))
                {
                    return;
                }

                if (!File.Exists(iUrl))
                {
                    return;
                }

                flashControl = new AxShockwaveFlashObjects.AxShockwaveFlash();
                flashControl.Dock = System.Windows.Forms.DockStyle.Fill;
                flashControl.Enabled = true;
                winfromContainer.Child = flashControl;

                // The copy keeps the source file name. For example, `D:\media\a.swf` becomes
                // `a.swf` inside the temp folder.
                tempFile = Path.GetTempPath() + Path.GetFileName(iUrl);
                DESEncryptHelper.DecryptFile(iUrl, tempFile);

                flashControl.Movie = tempFile;
                // With embedding off, the control reads the decrypted file from disk, so the copy
                // is deleted only after `Stop` on unload.
                flashControl.EmbedMovie = false;
            }
            catch (System.Exception ex)
            {
                // Failures in creation or decryption are logged, and `Play` returns normally.
                LogHelper.Error(typeof(UCFlashDetail), ex);
            }
        }

        public void Stop()
        {
            if (flashControl != null)
            {
                // The control is disposed before the host is cleared, and the null check makes a
                // repeated `Stop` do nothing.
                flashControl.Dispose();
                flashControl = null;
                winfromContainer.Child = null;
            }
        }
    }
}
