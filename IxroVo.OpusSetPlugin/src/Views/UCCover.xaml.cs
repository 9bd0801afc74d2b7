/*
 * Book cover control; the two-argument constructor loads the markup first, then sets the title
 * text and the cover image address.
 */
using System.Windows;
using System.Windows.Controls;


namespace IxroVo.OpusSetPlugin.Views {
    /// <summary>
    /// UCCover.xaml 的交互逻辑
    /// </summary>
    public partial class UCCover : UserControl {
        public UCCover() {
            InitializeComponent();
        }

        public UCCover(string title, string cover) : this() {
            this.txtTitle.Text = title;
            this.imgCover.EJImageUrl = cover;
        }
    }
}
