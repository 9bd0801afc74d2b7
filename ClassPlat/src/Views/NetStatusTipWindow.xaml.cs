/*
 * Tip shown when the network is lost. The offline button only raises OfflineClick, with this
 * window as sender, so a subscriber decides what happens; the close button and callers close it
 * through WinClose.
 */
using System.Windows;

namespace ClassPlat.Views
{
    /// <summary>
    /// 网络断开提示窗口
    /// </summary>
    public partial class NetStatusTipWindow : Window
    {
        public NetStatusTipWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 离线课件按钮单击事件
        /// </summary>
        private void btnOffline_Click(object sender, RoutedEventArgs e)
        {
            // With no handler attached, a click on the offline button does nothing.
            if (OfflineClick != null)
            {
                OfflineClick(this);
            }
        }

        /// <summary>
        /// 关闭按钮单击事件
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            WinClose();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void WinClose()
        {
            Close();
        }

        public delegate void OfflineClickHandler(object sender);//声明委托
        public event OfflineClickHandler OfflineClick;//声明事件
    }
}
