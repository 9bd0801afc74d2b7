/*
 * Code-behind for a WPF user control whose content is declared entirely in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.ResourceCenterPlugin.Views
{
    /// <summary>
    /// UCOtherDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UCOtherDetail : UserControl
    {
        public UCOtherDetail()
        {
            InitializeComponent();
        }
    }
}
