using ClassPlat.UserControls;
using ClassPlat.Utility;
using System.Windows;
using IxroVo.CustomControlLibrary;
using GalaSoft.MvvmLight.Messaging;
using ClassPlat.Model;

namespace ClassPlat.Views
{
    /// <summary>
    /// SysConfigWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SysConfigWindow : Window
    {
        public SysConfigWindow()
        {
            // InitializeComponent creates pBoxOldPwd, pBoxPwd and pBoxSecondPwd, which stay null
            // until it runs.
            InitializeComponent();
        }
    }
}
