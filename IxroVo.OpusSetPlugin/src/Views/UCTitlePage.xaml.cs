/*
 * Code-behind that only loads this WPF user control's XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.OpusSetPlugin.Views
{
    /// <summary>
    /// ucTitlePage.xaml 的交互逻辑
    /// </summary>
    public partial class UCTitlePage : UserControl
    {
        public UCTitlePage()
        {
            // Named elements exist only after this returns.
            InitializeComponent();
        }
    }
}
