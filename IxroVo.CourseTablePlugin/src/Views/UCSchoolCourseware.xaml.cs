using IxroVo.CourseTablePlugin.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CourseTablePlugin.Views
{
    /// <summary>
    /// 校本课件界面
    /// </summary>
    public partial class UCSchoolCourseware : System.Windows.Controls.UserControl
    {
        private UCSchoolCoursewareViewModel vm = new UCSchoolCoursewareViewModel();

        /// <summary>
        /// UCCoursewareList reads dgSchoolCourseware by name, so renaming it breaks that code.
        /// </summary>
        public UCSchoolCourseware()
        {
            InitializeComponent();
            DataContext = vm;
            // The grid's own ScrollViewer raises ScrollChanged, and the view model pages on it.
            dgSchoolCourseware.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler((s, e) => vm.ScrollChangedCommand.Execute(e.OriginalSource)));
        }
    }
}
