/*
 * Code-behind for a WPF window; its layout and bindings come from the paired XAML markup.
 */
using IxroVo.CustomControlLibrary;
using IxroVo.ResourceCenterPlugin.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.ResourceCenterPlugin.Views
{
    /// <summary>
    /// ResourceDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ResourceDetailWindow : Window
    {
        public ResourceDetailWindow()
        {
            // Loads the XAML-declared visual tree, so named elements are available only after this
            // call.
            InitializeComponent();
        }
    }
}
