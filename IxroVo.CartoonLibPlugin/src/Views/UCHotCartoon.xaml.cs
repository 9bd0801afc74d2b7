/*
 * Code-behind that only loads its XAML layout in the constructor and adds no state or logic.
 */
using System.Windows.Controls;

namespace IxroVo.CartoonLibPlugin.Views
{
    /// <summary>
    /// UCHotCartoon.xaml 的交互逻辑
    /// </summary>
    public partial class UCHotCartoon : UserControl
    {
        public UCHotCartoon()
        {
            InitializeComponent();
        }
    }
}
