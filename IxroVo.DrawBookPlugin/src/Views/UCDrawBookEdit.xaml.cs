/*
 * Code-behind for the draw book edit view; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.DrawBookPlugin.Views
{
    /// <summary>
    /// UCDrawBookEdit.xaml 的交互逻辑
    /// </summary>
    public partial class UCDrawBookEdit : UserControl
    {
        public UCDrawBookEdit()
        {
            InitializeComponent();
        }
    }
}
