/*
 * Shows the details of a courseware item through an owned CoursewareDetailViewModel and exposes a
 * DeleteCompleted event. Each constructor chains to the default one, so the view model is bound
 * before the course, and optionally a series id, is assigned. The event is stored in a private
 * delegate field with explicit add and remove. OnDeleteCompleted is public, so code outside this
 * class raises the event once a deletion finishes.
 */
using System.Windows;
using System.Windows.Controls;
using IxroVo.CoursewareLibPlugin.ViewModels;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.SharePluginLibrary.Models;

namespace IxroVo.CoursewareLibPlugin.Views
{
    /// <summary>
    /// UCCoursewareDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UCCoursewareDetail
    {
        //删除后的委托
        public delegate void DeleteCompletedHandler();
        private DeleteCompletedHandler deleteCompleted;

        private readonly CoursewareDetailViewModel vm = new CoursewareDetailViewModel();

        public UCCoursewareDetail()
        {
            InitializeComponent();

            this.DataContext = vm;
        }

        /// <summary>
        /// 查看课件详情
        /// </summary>
        /// <param name="iCourseModel"></param>
        public UCCoursewareDetail(CourseModel iCourseModel)
            : this()
        {
            vm.SelectedCourseModel = iCourseModel;
        }
        /// <summary>
        /// 查看课件详情
        /// </summary>
        /// <param name="iCourseModel"></param>
        /// <param name="seriesId"></param>
        public UCCoursewareDetail(CourseModel iCourseModel, string seriesId)
            : this()
        {
            vm.SelectedCourseModel = iCourseModel;
            // Only this constructor sets the series id; the one-argument constructor leaves
            // whatever the view model holds by default.
            vm.SeriesId = seriesId;
        }

        /// <summary>
        /// 删除课件完成事件
        /// </summary>
        public event DeleteCompletedHandler DeleteCompleted
        {
            add { deleteCompleted += value; }
            remove { deleteCompleted -= value; }
        }
        /// <summary>
        /// 删除课件完成事件
        /// </summary>
        public void OnDeleteCompleted()
        {
            // The field is null when no handler is attached, so raising the event then does
            // nothing.
            if (deleteCompleted != null)
            {
                deleteCompleted();
            }
        }
    }
}
