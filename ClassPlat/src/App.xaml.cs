/*
 * Starts the WPF application: it sets up log4net and global exception logging, shows a splash
 * image, records the launch time in the user INI file, and tries to install the xvid driver if its
 * Uninstall registry key is missing. The language dictionary and then the theme dictionaries are
 * merged into the application resources. After the install attempt the registry key is checked
 * again, and that check decides whether the main window or the failure window opens.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using ClassPlat.Models;
using ClassPlat.Views;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using Microsoft.Win32;
using System.Windows.Media;

namespace ClassPlat
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The steps run in a fixed order: logging comes before the handlers that use it, the
        /// driver setup before the check that picks the first window, and resources before any
        /// window is created so that its styles and strings resolve.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            //启动log4net
            log4net.Config.XmlConfigurator.Configure();
            //捕获异常信息
            Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            SplashScreen  splash = new SplashScreen("1-8.png"); 
            // Passing false means the splash does not close by itself; it stays up through the
            // driver setup and is closed explicitly below.
            splash.Show(false);            
            //保存当前运行时间
            ConfigBase.CurrentDate = DateTime.Now;
            //比较当前系统时间和上次运行时间
            IniHelper ini = new IniHelper(ConfigBase.AppUserInfoIniFilePath);
            DateTime lastRunTime = DateTime.Parse(ini.ReadString("OfflineLimit", "LastRunTime", DateTime.Now.ToString()));
            // Only a later time overwrites the stored one, so LastRunTime never moves backwards:
            // if the file holds 2 PM and the clock now reads 1 PM, the file keeps 2 PM.
            if (lastRunTime.CompareTo(ConfigBase.CurrentDate) < 0)
            {
                ini.WriteString("OfflineLimit", "LastRunTime", ConfigBase.CurrentDate.ToString());
            }
            //设置Xvid到系统
            SetupXvid();         
            // Starts a five-second fade-out of the splash, while loading resources and opening the
            // window carry on.
            splash.Close(new TimeSpan(0, 0, 5));
            //加载语言
            LoadLanguage();
            //加载样式
            LoadTheme();
            //启动主窗口
            if (CheckXvid())
            {
                var window = new MainWindow();
                MainWindow = window;
                window.Show();
            }
            else
            {
                var window = new OpenFailWindow();
                MainWindow = window;
                window.Show();
            }
            // Called last, so the Startup event fires after the first window has been shown.
            base.OnStartup(e);
        }

        /// <summary>
        /// Runs the INF install from drivers\xvid.inf under the executable's folder only when the
        /// xvid Uninstall key is absent under HKEY_LOCAL_MACHINE.
        /// </summary>
        private void SetupXvid()
        {
            try
            {
                RegistryKey currentUserKey = Registry.LocalMachine;
                RegistryKey xvidKey = currentUserKey.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\xvid");
                if (xvidKey == null)
                {
                    ProcessStartInfo info = new ProcessStartInfo();
                    info.UseShellExecute = true;
                    info.FileName = "rundll32.exe";
                    info.Arguments = "syssetup,SetupInfObjectInstallAction DefaultInstall 128 " + System.Windows.Forms.Application.StartupPath + "\\drivers\\xvid.inf";
                    // The runas verb requests elevation through the shell, which is why
                    // UseShellExecute is true; if the user refuses the prompt, Process.Start
                    // throws and the catch below logs it.
                    info.Verb = "runas";
                    var p = Process.Start(info);
                    // Blocks startup until the installer exits, so CheckXvid runs only after the
                    // install attempt has finished.
                    p.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; startup continues and CheckXvid decides which window
                // opens.
                LogHelper.Error(typeof(App), ex);
            }
        }

        /// <summary>
        /// Returns true only when the xvid Uninstall key can be opened; a null key or any exception
        /// counts as not installed.
        /// </summary>
        private bool CheckXvid()
        {
            try
            {
                RegistryKey currentUserKey = Registry.LocalMachine;
                RegistryKey xvidKey = currentUserKey.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\xvid");
                return xvidKey != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads SelectedLanguage from the user INI file, defaulting to zh-CN, and loads the
        /// matching dictionary, so en-US gives lang\en-US.xaml.
        /// </summary>
        private void LoadLanguage()
        {
            ResourceDictionary langRd = null;
            try
            {
                IniHelper ini = new IniHelper(ConfigBase.AppUserInfoIniFilePath);
                string lang = ini.ReadString("Language", "SelectedLanguage", "zh-CN");
                langRd = Application.LoadComponent(new Uri("lang\\" + lang + ".xaml", UriKind.Relative)) as ResourceDictionary;
                if (langRd != null)
                {
                    // Slot 0 holds the language: if dictionaries already exist the first is
                    // replaced instead of a new one being added, so loading again swaps the
                    // language rather than stacking it. This depends on LoadLanguage running
                    // before LoadTheme adds its dictionaries.
                    if (Current.Resources.MergedDictionaries.Count > 0)
                        Current.Resources.MergedDictionaries[0] = langRd;
                    else
                        Current.Resources.MergedDictionaries.Add(langRd);
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.Error(typeof(App), ex);
            }
        }

        private void LoadTheme()
        {
            try
            {
                // Order matters: when a key is defined in several merged dictionaries, WPF uses
                // the one added last. If any load throws, the dictionaries before it stay merged
                // and the rest are skipped.
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/Colors.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/IxroVoImageStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/ButtonStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/ScrollBarStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/TextStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/BorderStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/ProgressBarStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/DatePickerStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/ListBoxStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/TabControlStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/WindowStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/IxroVoWaterfallStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/SliderStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/ComboBoxStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/TreeViewStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.ThemeLibrary;component/Themes/DataGridStyles.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
                Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri(@"/IxroVo.CustomControlLibrary;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary);
            }
            catch (System.Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
            }
        }

        /// <summary>
        /// Logs exceptions from any thread; unlike the dispatcher handler, it cannot keep the
        /// process from terminating.
        /// </summary>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogHelper.Error(typeof(App), e.ExceptionObject);
        }

        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            LogHelper.Error(typeof(App), e.Exception);
            // Marking the exception handled keeps the application running after a UI-thread
            // exception instead of shutting it down.
            e.Handled = true;
        }
    }
}
