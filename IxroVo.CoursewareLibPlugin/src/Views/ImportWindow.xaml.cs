/*
 * Lets the user pick a zip offline package and imports it on a background thread, with live
 * progress shown in this window. When the window loads, it blurs its owner window and creates the
 * importer. Browsing reads the series from the chosen file, asks whether to overwrite if that
 * series already exists, and then swaps the first step grid for the progress grid. The worker
 * thread sends every progress callback and its final outcome through the Dispatcher, so controls
 * are only touched on the UI thread. On success, or after a failure message, CloseWindow removes
 * the owner's blur and closes the window.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;

namespace IxroVo.CoursewareLibPlugin.Views
{
    /// <summary>
    /// ImportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ImportWindow
    {
        /// <summary>
        /// Created in the Loaded handler rather than the constructor, so browsing relies on Loaded
        /// having already run; the same instance serves both the series check and the background
        /// import.
        /// </summary>
        private OfflinePackageImporter importer;

        public ImportWindow()
        {
            InitializeComponent(); 
            // The handler reads Owner, so the caller must set Owner before showing the window.
            this.Loaded += new RoutedEventHandler(ImportWindow_Loaded);
        }

        private void ImportWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // A Gaussian blur with radius 6 is applied to the owner, which marks it as inactive
            // while this window is open.
            BlurEffect winEffec = new BlurEffect();
            winEffec.Radius = 6;
            winEffec.KernelType = KernelType.Gaussian;
            //系统模糊处理
            this.Owner.Effect = winEffec;

            importer = new OfflinePackageImporter(ConfigBase.AppUserInfoIniFilePath);
        }

        private void IxroVoButton_Click(object sender, RoutedEventArgs e)
        {
            // Goes through CloseWindow rather than Close so that the owner's blur is removed as
            // well.
            CloseWindow();
        }
        //选择url
        private void btnBrowser_Click(object sender, RoutedEventArgs e)
        {
            var openFile = new Microsoft.Win32.OpenFileDialog();

            openFile.Filter = "离线包(*.zip)|*.zip";
            // ShowDialog returns a nullable bool that is true only when a file was confirmed, so
            // cancelling leaves the path and the import untouched.
            if (openFile.ShowDialog().Value)
            {
                txtPath.Text = openFile.FileName;
                //取出离线包中的系列信息
                importer.GetSeriesName(openFile.FileName);
                //判断是否已经存在
                if (importer.IsSeriesExsited())
                {
                    //已经导入过这一系列，并问是否覆盖
                    if (IxroVoMessageBox.Show(Application.Current.Resources["SeriesExsited"].ToString() + "？", "", IxroVoMessageBoxButton.YesNo, IxroVoMessageBoxImage.Warning) == IxroVoMessageBoxResult.Yes)
                    {
                        //导入覆盖
                        Importing(openFile.FileName);
                    }
                }
                else
                {
                    //正在导入
                    Importing(openFile.FileName);
                }

            }
        }

        private void CloseWindow()
        {
            // Clears the owner's blur first; closing without this step would leave the owner
            // window blurred.
            this.Owner.Effect = null;
            this.Close();
        }

        //导入离线包
        private void Importing(string iFilePath)
        {
            // Switches to the progress step on the UI thread before the worker starts, so the
            // first progress update already has a visible grid to fill.
            gridStepOne.Visibility = Visibility.Collapsed;
            gridStepTwo.Visibility = Visibility.Visible;
            // A background thread, so an import that is still running does not keep the process
            // alive after the application exits.
            new Thread(() =>
                           {
                               try
                               {
                                   // The callback runs on the worker thread, so each update is
                                   // queued with BeginInvoke, and the import continues without
                                   // waiting for the UI.
                                   importer.Importing(iFilePath, (step, fileName, index, count) =>
                                   {
                                       Dispatcher.BeginInvoke(new Action(() =>
                                       {
                                           switch (step)
                                           {
                                               case ImportSteps.Deleting:
                                                   txtState.Text = "正在删除旧文件";
                                                   break;
                                               case ImportSteps.Importing:
                                                   txtState.Text = Application.Current.Resources["Importing"].ToString();
                                                   // Maximum is reset from count on every update, so an
                                                   // index of 3 with a count of 10 shows the bar at 30
                                                   // percent.
                                                   progress.Maximum = count;
                                                   progress.Value = index;
                                                   txtFileName.Text = fileName;
                                                   break;
                                               // This step only changes the texts, so the progress
                                               // bar keeps the last value set while importing.
                                               case ImportSteps.CopyResourceing:
                                                   txtState.Text = Application.Current.Resources["CopyResourceing"].ToString();
                                                   txtFileName.Text = fileName;
                                                   break;
                                           }
                                       }));
                                   });
                                  
                                   // Queued after all the progress updates, so at the same
                                   // dispatcher priority the window closes only after they have
                                   // been shown.
                                   Dispatcher.BeginInvoke(new Action(() =>
                                       {
                                           CloseWindow();
                                       }));
                               }
                               catch (Exception ex)
                               {
                                   // On any exception the failure message is shown first, and the
                                   // window closes after the user dismisses it.
                                   Dispatcher.BeginInvoke(new Action(() =>
                                       {
                                           IxroVoMessageBox.Show(Application.Current.Resources["ImportFail"].ToString());
                                           CloseWindow();
                                       }));
                                   // Logged on the worker thread, without waiting for the queued
                                   // message box.
                                   LogHelper.Error(typeof(ImportWindow), ex);
                               }
                           }) { IsBackground = true }.Start();
        }
    }
}
