/*
 * Code-behind for a WPF window that owns an OfflineAttendClassViewModel as its DataContext, can
 * seed it with a course and series id, and moves contentControl on full-screen storyboard
 * completion exactly as AttendClassWindow does.
 */
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
namespace IxroVo.SharePluginLibrary.Views
{
    public partial class OfflineAttendClassWindow : Window
    {
        /// <summary>
        /// Initialised with the window, so vm exists before either constructor body runs.
        /// </summary>
        OfflineAttendClassViewModel vm = new OfflineAttendClassViewModel();
        #region 构造函数
        public OfflineAttendClassWindow()
        {
            InitializeComponent();
            // Set after InitializeComponent has built the named elements from XAML.
            this.DataContext = vm;
        }
        /// <summary>
        /// Chains to this() first, so vm is already the DataContext when the course and series id
        /// are stored as given.
        /// </summary>
        public OfflineAttendClassWindow(CourseModel model,string seriesId)
            : this()
        {
            vm.SelectedCourseModel = model;
            vm.SeriesId = seriesId;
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
            Grid.SetColumn(contentControl, 1);
            Grid.SetRowSpan(contentControl, 1);
            Grid.SetColumnSpan(contentControl, 1);
        }
        #endregion
    }
}
