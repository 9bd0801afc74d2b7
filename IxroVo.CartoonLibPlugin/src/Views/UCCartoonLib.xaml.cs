/*
 * Code-behind whose constructor only loads the XAML layout; it sets no DataContext of its own.
 */
using System.Windows.Controls;

namespace IxroVo.CartoonLibPlugin.Views
{
    /// <summary>
    /// UCCartoonLib.xaml 的交互逻辑
    /// </summary>
    public partial class UCCartoonLib : UserControl
    {
        public UCCartoonLib()
        {
            InitializeComponent();
        }
    }
}
