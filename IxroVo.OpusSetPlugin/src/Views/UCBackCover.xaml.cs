/*
 * Back cover control that only loads its markup; the book window adds it as the final item.
 */
using System.Windows;
using System.Windows.Controls;


namespace IxroVo.OpusSetPlugin.Views {
    /// <summary>
    /// UCBackCover.xaml 的交互逻辑
    /// </summary>
    public partial class UCBackCover : UserControl {
        public UCBackCover() {
            InitializeComponent();
        }
    }
}
