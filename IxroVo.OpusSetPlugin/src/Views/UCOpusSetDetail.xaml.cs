/*
 * Code-behind for a WPF user control that only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.OpusSetPlugin.Views
{
    /// <summary>
    /// UCOpusSetDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UCOpusSetDetail : UserControl
    {
        public UCOpusSetDetail()
        {
            // The DataContext is inherited from the host element.
            InitializeComponent();
        }     
    }
}
