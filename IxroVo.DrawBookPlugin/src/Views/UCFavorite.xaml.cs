/*
 * Code-behind for the favourites view; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.DrawBookPlugin.Views
{
    /// <summary>
    /// UCFavorite.xaml 的交互逻辑
    /// </summary>
    public partial class UCFavorite : UserControl
    {
        public UCFavorite()
        {
            InitializeComponent();
        }
    }
}
