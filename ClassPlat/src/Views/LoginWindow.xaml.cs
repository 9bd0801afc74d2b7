/*
 * Hosts the login form: it binds the XAML to a view model created with the window and opens the
 * Windows on-screen keyboard on touch.
 */
using IxroVo.CustomControlLibrary;
using ClassPlat.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ClassPlat.Views
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : Window
    {
        LoginWindowViewModel vm = new LoginWindowViewModel();

        public LoginWindow()
        {
            InitializeComponent();
            this.DataContext = vm;
        }

        private void passwordBox_TouchDown(object sender, TouchEventArgs e)
        {
            // Every touch starts another Osk.exe process, and nothing here waits for or tracks it.
            var p = new System.Diagnostics.Process();
            p.StartInfo.FileName = "Osk.exe";
            p.Start();
        }
    }
}
