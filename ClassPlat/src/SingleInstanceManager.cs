/*
 * Keeps the app to one running process through the Visual Basic single-instance base class. The
 * first launch creates and runs App inside OnStartup. A later launch is handed to
 * OnStartupNextInstance in the running process, which restores and activates App's main window.
 */
using Microsoft.VisualBasic.ApplicationServices;
using System.Windows;

namespace ClassPlat
{
    /// <summary>
    /// 保证程序只运行一个实例：第一次启动时运行App，再次启动时激活已运行的主窗口
    /// </summary>
    public class SingleInstanceManager : WindowsFormsApplicationBase
    {
        private App app;

        public SingleInstanceManager()
        {
            IsSingleInstance = true;
        }

        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs e)
        {
            app = new App();
            app.InitializeComponent();
            app.Run();
            // app.Run blocks until the WPF application exits, and returning false then stops the
            // base class from running its own startup.
            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs e)
        {
            base.OnStartupNextInstance(e);
            Window window = app.MainWindow;
            if (window != null)
            {
                if (window.WindowState == WindowState.Minimized)
                {
                    window.WindowState = WindowState.Normal;
                }
                window.Activate();
            }
        }
    }
}
