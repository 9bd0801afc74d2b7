/*
 * Shows a network-lost prompt with three choices (refresh, offline mode and exit), each of which
 * only raises a matching event with the window as sender. The window takes no action of its own
 * and does not close itself. Whatever subscribes to Refresh, OfflineCourseware and Exit decides
 * what happens, and a click with no subscriber does nothing.
 */
using IxroVo.CoreLibrary.CoreBase;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ClassPlat.Views
{
    /// <summary>
    /// 断网提示界面
    /// </summary>
    public partial class DisconnectedTipWindow : Window
    {
        #region Ctor
        public DisconnectedTipWindow()
        {
            InitializeComponent();

        }

        #endregion

        #region Event
        /// <summary>
        /// 刷新按钮单击事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">路由事件参数</param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            OnRefresh();
        }
        /// <summary>
        /// 离线模式按钮单击事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">路由事件参数</param>
        private void btnOffline_Click(object sender, RoutedEventArgs e)
        {
            OnOfflineCourseware();
        }
        /// <summary>
        /// 安全退出按钮单击事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">路由事件参数</param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            OnExit();
        } 
        #endregion

        #region 定义事件
        #region 刷新
        /// <summary>
        /// Each of the three events uses its own delegate type whose only parameter is the sender,
        /// so handlers receive no event data beyond the window.
        /// </summary>
        public delegate void RefreshHandler(object sender);//声明委托
        public event RefreshHandler Refresh;//声明事件    

        public void OnRefresh()
        {
            // The null check skips raising the event when no handler is attached, since invoking a
            // null delegate would throw.
            if (Refresh != null)
            {
                this.Refresh(this);
            }
        }
        #endregion

        #region 离线模式
        public delegate void OfflineCoursewareHandler(object sender);//声明委托
        public event OfflineCoursewareHandler OfflineCourseware;//声明事件    
  
        public void OnOfflineCourseware()
        {
            if (OfflineCourseware != null)
            {
                this.OfflineCourseware(this);
            }
        } 
        #endregion

        #region 安全退出
        public delegate void ExitHandler(object sender);//声明委托
        public event ExitHandler Exit;//声明事件    

        public void OnExit()
        {
            if (Exit != null)
            {
                this.Exit(this);
            }
        } 
        #endregion
        #endregion
    }
}
