/*
 * Opens the appraisal dialog with either a new AppraiseViewModel or a supplied student panel view
 * model, which sets IsSingle. It exposes SelectedLevelList and CloseWindow to code that holds the
 * window.
 */
using IxroVo.CoreLibrary.Models.Record;
using IxroVo.SharePluginLibrary.ViewModels;
using IxroVo.SharePluginLibrary.ViewModels.MainPageViewModel;
using System.Collections.Generic;
using System.Windows;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 评价窗口
    /// </summary>
    public partial class AppraiseWindow : Window
    {
        /// <summary>
        /// 评价窗口，使用AppraiseViewModel；确定后选中的等级在SelectedLevelList中
        /// </summary>
        public AppraiseWindow()
        {
            InitializeComponent();
            this.DataContext = new AppraiseViewModel();
        }

        /// <summary>
        /// 单个学生的表扬窗口，使用首页学生面板的ViewModel
        /// </summary>
        public AppraiseWindow(UCStudentInfoShowViewModel viewModel)
        {
            InitializeComponent();
            // Only this constructor sets the flag; the parameterless one leaves it false.
            this.IsSingle = true;
            this.DataContext = viewModel;
        }

        /// <summary>
        /// 是否单个学生评价
        /// </summary>
        public bool IsSingle { get; set; }

        /// <summary>
        /// 选中的评价等级
        /// </summary>
        public List<LevelModel> SelectedLevelList { get; } = new List<LevelModel>();

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void CloseWindow()
        {
            // Lets code that holds the window close it without calling Window members directly.
            this.Close();
        }
    }
}
