/*
 * Code-behind for a WPF user control with no logic of its own; the constructor only loads the
 * markup defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IxroVo.CustomControlLibrary;

namespace IxroVo.ResourceCenterPlugin.Views
{
    /// <summary>
    /// UCResourceCenter.xaml 的交互逻辑
    /// </summary>
    public partial class UCResourceCenter : UserControl
    {
        public UCResourceCenter()
        {
            // Loads the markup defined in XAML; named elements are null until this call returns.
            InitializeComponent();
        }
    }
}
