/*
 * Code-behind for the school draw book library view; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.DrawBookPlugin.Views
{
    /// <summary>
    /// UCSchoolDrawbookLib.xaml 的交互逻辑
    /// </summary>
    public partial class UCSchoolDrawbookLib : UserControl
    {
        public UCSchoolDrawbookLib()
        {
            InitializeComponent();
        }
    }
}
