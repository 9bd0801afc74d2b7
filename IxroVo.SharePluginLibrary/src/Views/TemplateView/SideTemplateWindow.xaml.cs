/*
 * Shows a side panel whose content grid slides in from the right while the owner window is
 * blurred. On load, the grid's X offset animates from its own width to 0 over 200 ms. Closing runs
 * the reverse slide and calls Close only when that animation completes; the Closed handler then
 * clears the owner's blur and reactivates it. The close button first raises the cancelable
 * ClickClose event so subscribers can keep the panel open; CloseWindow skips that check.
 */
using IxroVo.CoreLibrary.PublicLib;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace IxroVo.SharePluginLibrary.Views.TemplateView
{
    /// <summary>
    /// SideTemplateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SideTemplateWindow : Window
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public SideTemplateWindow()
        {
            InitializeComponent();

            FullScreenHelper.RepairWpfWindowFullScreenBehavior(this);

            this.Loaded += TemplateWindow_Loaded;
            this.Closed += TemplateWindow_Closed;
        }

        /// <summary>
        /// 添加对应View
        /// </summary>
        /// <param name="iElement"></param>
        public void AddChild(UserControl iElement)
        {
            // The hosted control can reach this window through its Tag.
            iElement.Tag = this;
            this.border.Child = iElement;
        }
        
        /// <summary>
        /// 关闭当前窗口
        /// </summary>
        public void CloseWindow()
        {
            ScreenTranslate(this.grid.Width);
        }

        #region=================== Event Handler 事件

        private void TemplateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (Owner != null)
            {
                // Radius 6 Gaussian blur marks the owner as inactive until Closed clears it.
                Owner.Effect = new BlurEffect() { Radius = 6, KernelType = KernelType.Gaussian };
            }

            DoubleAnimation da = new DoubleAnimation(grid.Width, 0, new Duration(TimeSpan.FromMilliseconds(200)));
            // grid.RenderTransform must be a TranslateTransform; starting at +Width places the
            // grid just off the right edge before it slides to 0.
            grid.RenderTransform.BeginAnimation(System.Windows.Media.TranslateTransform.XProperty, da);
        }

        private void TemplateWindow_Closed(object sender, EventArgs e)
        {
            if (this.Owner != null)
            {
                this.Owner.Effect = null;
                this.Owner.Activate();
            }
        }
        #endregion

        #region ================= Mouse Event
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CancelEventArgs arg = new CancelEventArgs(false);
            OnClickClose(arg);
            // A ClickClose handler that sets Cancel to true leaves the panel open and skips the
            // slide-out.
            if (!arg.Cancel)
            {
                ScreenTranslate(this.grid.Width);
            }
        }

        private void ScreenTranslate(double iTranslateX)
        {
            // Without a From value, the animation starts at the current offset (0 after slide-in).
            // HoldEnd keeps the grid off screen until Close runs.
            DoubleAnimation da = new DoubleAnimation(iTranslateX, new Duration(TimeSpan.FromMilliseconds(200)));
            da.Completed += da_Completed;
            da.FillBehavior = FillBehavior.HoldEnd;
            grid.RenderTransform.BeginAnimation(System.Windows.Media.TranslateTransform.XProperty, da);
        }

        void da_Completed(object sender, EventArgs e)
        {
            // Close runs only after the slide-out finishes, which raises Closed and removes the
            // owner's blur.
            Close();
        }

        public event CancelEventHandler ClickClose;

        /// <summary>
        /// 事件
        /// </summary>
        /// <param name="arg"></param>
        public void OnClickClose(CancelEventArgs arg)
        {
            if (ClickClose != null)
            {
                ClickClose(this, arg);
            }
        }
        #endregion
    }
}
