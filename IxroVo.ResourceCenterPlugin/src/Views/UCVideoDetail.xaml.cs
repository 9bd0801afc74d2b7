/*
 * Code-behind for a WPF user control that does nothing beyond loading its XAML markup when it is
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;
using IxroVo.SharePluginLibrary.Models;

namespace IxroVo.ResourceCenterPlugin.Views
{
    /// <summary>
    /// UCVideoDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UCVideoDetail : UserControl
    {
        public UCVideoDetail()
        {
            // Builds the element tree defined in the XAML, so it must run before any named element
            // is used.
            this.InitializeComponent();
        }
    }
}
