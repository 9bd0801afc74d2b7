/*
 * Hosts the courseware library plugin and gives it one CoursewareLibViewModel, created with the
 * control, as its DataContext.
 */
using System.Windows.Controls;
using IxroVo.CoursewareLibPlugin.ViewModels;

namespace IxroVo.CoursewareLibPlugin.Views
{
    /// <summary>
    /// 课件库插件：系列页、园所课件、个人课件和成长课件中心
    /// </summary>
    public partial class UCCoursewareLibPlugin : UserControl
    {
        private readonly CoursewareLibViewModel vm = new CoursewareLibViewModel();

        public UCCoursewareLibPlugin()
        {
            InitializeComponent();

            this.DataContext = vm;
        }
    }
}
