/*
 * Code-behind for a WPF window that, after loading its XAML, moves contentControl between a
 * full-grid layout and a single centre cell when its full-screen and exit storyboards complete.
 */
using IxroVo.CustomControlLibrary;
using System;
using System.Windows;
using System.Windows.Controls;
namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// AttendClassWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AttendClassWindow : Window
    {
        #region 构造函数
        public AttendClassWindow()
        {
            InitializeComponent();
        }
        #endregion
        #region 全屏动画处理
        /// <summary>
        /// 全屏动画结束，还原为初始参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FullScreenStoryboard_Completed(object sender, EventArgs e)
        {
            // Spans from column 0 across three columns and two rows; the row index itself is left
            // unchanged.
            Grid.SetColumn(contentControl, 0);
            Grid.SetRowSpan(contentControl, 2);
            Grid.SetColumnSpan(contentControl, 3);
        }
        /// <summary>
        /// 退出全屏动画完成，还原为初始参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExitFullScreenStoryboard_Completed(object sender, EventArgs e)
        {
            // Reverts to one cell in column 1, undoing the spans set on entering full screen.
            Grid.SetColumn(contentControl, 1);
            Grid.SetRowSpan(contentControl, 1);
            Grid.SetColumnSpan(contentControl, 1);
        }
        #endregion
    }
}
