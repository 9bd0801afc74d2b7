/*
 * Shows the details of a class record. The view owns a ClassRecordDetailViewModel as its
 * DataContext; the parameterized constructor runs the default one first and then passes the record
 * to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using IxroVo.CoursewareLibPlugin.ViewModels;
using IxroVo.SharePluginLibrary.Models;

namespace IxroVo.CoursewareLibPlugin.Views
{
    /// <summary>
    /// UCClassRecordDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UCClassRecordDetail
    {
        private readonly ClassRecordDetailViewModel vm = new ClassRecordDetailViewModel();

        public UCClassRecordDetail()
        {
            InitializeComponent(); 

            this.DataContext = vm;
        }

        /// <summary>
        /// 详情界面（带参数）
        /// </summary>
        /// <param name="iClassRecordModel"></param>
        public UCClassRecordDetail(ClassRecordModel iClassRecordModel)
            : this()
        {
            // Assigned after the DataContext is set, so bindings can only pick up the record
            // through the view model.
            vm.CurrentClassRecord = iClassRecordModel;
        }
    }
}
