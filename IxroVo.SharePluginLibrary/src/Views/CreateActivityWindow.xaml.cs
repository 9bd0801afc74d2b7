/*
 * Opens the class activity dialog, with a new CreateActivityViewModel as its data context each
 * time one is created.
 */
using IxroVo.SharePluginLibrary.ViewModels;
using System.Windows;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 发布班级活动窗口
    /// </summary>
    public partial class CreateActivityWindow : Window
    {
        public CreateActivityWindow()
        {
            InitializeComponent();
            this.DataContext = new CreateActivityViewModel();
        }
    }
}
