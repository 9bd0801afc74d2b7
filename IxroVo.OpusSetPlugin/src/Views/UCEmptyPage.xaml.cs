/*
 * Blank page control that only loads its markup; the book window uses it as padding.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.OpusSetPlugin.Views {
    /// <summary>
    /// UCEmptyPage.xaml 的交互逻辑
    /// </summary>
    public partial class UCEmptyPage : UserControl {
        public UCEmptyPage() {
            InitializeComponent();
        }
    }
}
