/*
 * Code-behind for a WPF user control whose constructor only loads its XAML markup and adds no
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxroVo.ResourceCenterPlugin.Views
{
    /// <summary>
    /// UCResourcePersonal.xaml 的交互逻辑
    /// </summary>
    public partial class UCResourcePersonal : UserControl
    {
        public UCResourcePersonal()
        {
            // Loads the markup defined in XAML; it must run before any named element is used.
            InitializeComponent();
        }
    }
}
