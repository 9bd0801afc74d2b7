/*
 * WPF user control code-behind whose constructor only loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using IxroVo.CustomControlLibrary;

namespace IxroVo.OpusSetPlugin.Views
{
    /// <summary>
    /// UCStudentOpusSetDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UCStudentOpusSetDetail : UserControl
    {
        public UCStudentOpusSetDetail()
        {
            // Bindings use the DataContext inherited from the parent element.
            InitializeComponent();
        }
    }
}
