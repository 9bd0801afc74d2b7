/*
 * Hosts the system configuration window by binding its XAML to a view model created with it.
 */
using ClassPlat.ViewModels;
using System.Windows;
using IxroVo.CustomControlLibrary;
using GalaSoft.MvvmLight.Messaging;

namespace ClassPlat.Views
{
    /// <summary>
    /// SysConfigWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SysConfigWindow : Window
    {
        SysConfigViewModel vm = new SysConfigViewModel();

        public SysConfigWindow()
        {
            InitializeComponent();
            // Each window gets its own view model instance for its bindings.
            this.DataContext = vm;
        }
    }
}
