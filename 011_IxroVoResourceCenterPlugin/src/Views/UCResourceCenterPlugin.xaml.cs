using System.Windows;
using System.Windows.Controls;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary;
using IxroVo.CustomControlLibrary;
using IxroVo.ResourceCenterPlugin.ViewModels;
using IxroVo.SharePluginLibrary.MyMessageBox;
using GalaSoft.MvvmLight.Command;

namespace IxroVo.ResourceCenterPlugin.Views
{
    /// <summary>
    /// UCResourceCenterPlugin.xaml 的交互逻辑
    /// </summary>
    public partial class UCResourceCenterPlugin : UserControl
    {
        public UCResourceCenterPlugin()
        {
            // The progress bar shares the tab control's grid cell and, being declared later, draws
            // on top of it.
            InitializeComponent();
        }
    }
}
