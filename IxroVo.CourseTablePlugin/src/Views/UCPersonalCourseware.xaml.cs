using IxroVo.CourseTablePlugin.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CourseTablePlugin.Views
{
    /// <summary>
    /// 个人课件界面
    /// </summary>
    public partial class UCPersonalCourseware : System.Windows.Controls.UserControl
    {
        private UCPersonalCoursewareViewModel vm = new UCPersonalCoursewareViewModel();

        /// <summary>
        /// UCCoursewareList reads dgPersonalCourseware by name, so renaming it breaks that code.
        /// </summary>
        public UCPersonalCourseware()
        {
            InitializeComponent();
            DataContext = vm;
            // The grid's own ScrollViewer raises ScrollChanged, and the view model pages on it.
            dgPersonalCourseware.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler((s, e) => vm.ScrollChangedCommand.Execute(e.OriginalSource)));
        }
    }
}
