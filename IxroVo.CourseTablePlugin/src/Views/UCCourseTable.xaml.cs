/*
 * Hosts the course table view and binds it to a CourseTableViewModel created with each control
 * instance.
 */
using IxroVo.CourseTablePlugin.ViewModels;
using System.Windows;

namespace IxroVo.CourseTablePlugin.Views
{
    /// <summary>
    /// 课程表界面
    /// </summary>
    public partial class UCCourseTable : System.Windows.Controls.UserControl
    {
        private CourseTableViewModel vm = new CourseTableViewModel();

        public UCCourseTable()
        {
            InitializeComponent();
            DataContext = vm;
        }
    }
}
