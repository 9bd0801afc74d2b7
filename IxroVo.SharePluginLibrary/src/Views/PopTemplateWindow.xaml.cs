using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxroVo.SharePluginLibrary.ViewModels;
using System.Windows.Controls.Primitives;
using IxroVo.CustomControlLibrary;
namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// PopTemplateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PopTemplateWindow
    {
        public PopTemplateWindow()
        {
            InitializeComponent();
            // SharePluginConfig is first touched while the main window is still being built (the
            // mini player sets MusicPlayer), when it cannot own a window yet and MainWindowViewModel
            // may not exist: owning it and handing on the queues wait for its Loaded.
            Window mainWindow = Application.Current.MainWindow;
            if (mainWindow != null && !mainWindow.IsLoaded)
            {
                mainWindow.Loaded += (sender, e) => OwnAndBindQueues(mainWindow);
            }
            else
            {
                OwnAndBindQueues(mainWindow);
            }
            this.MouseDown += new MouseButtonEventHandler(PopTemplateWindow_MouseDown);
        }

        /// <summary>
        /// Owning the main window keeps this pop-up above it and tied to its lifetime. This window
        /// stays hidden until something is queued, so its two views never load before the login
        /// closes: their Loaded commands run here, which bind them and announce both view models
        /// to MainWindowViewModel before it reads the upload and download records.
        /// </summary>
        private void OwnAndBindQueues(Window mainWindow)
        {
            this.Owner = mainWindow;
            ((UCFileUploadViewModel)ucFileUpload.DataContext).UCFileUploadLoadCommand.Execute(ucFileUpload);
            ((UCFileDownloadViewModel)ucFileDownload.DataContext).UCFileDownloadLoadCommand.Execute(ucFileDownload);
        }

        /// <summary>
        /// Pressing the left button anywhere on the window drags it, as it has no title bar.
        /// </summary>
        private void PopTemplateWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void IxroVoButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing only hides the window, so the same instance and its bound view models can be
            // shown again.
            this.Hide();
        }

        public void BindUpload(UCFileUploadViewModel vm)
        {
            this.ucFileUpload.DataContext = vm;
        }

        public void BindDownload(UCFileDownloadViewModel vm)
        {
            this.ucFileDownload.DataContext = vm;
        }

        public void ShowUpload()
        {
            // The tab is selected before Show so the window opens on the requested tab.
            this.tabUpload.IsSelected = true;
            this.Show();
            this.Activate();
        }

        public void ShowDownload()
        {
            this.tabDownload.IsSelected = true;
            this.Show();
            this.Activate();
        }

    }
}
