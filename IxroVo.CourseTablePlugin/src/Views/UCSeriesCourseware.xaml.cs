using IxroVo.CourseTablePlugin.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CourseTablePlugin.Views
{
    /// <summary>
    /// 系列课件界面
    /// </summary>
    public partial class UCSeriesCourseware : System.Windows.Controls.UserControl
    {
        private UCSeriesCoursewareViewModel vm = new UCSeriesCoursewareViewModel();

        /// <summary>
        /// UCCoursewareList reads dgSeriesCourseware by name, so renaming it breaks that code.
        /// </summary>
        public UCSeriesCourseware()
        {
            InitializeComponent();
            DataContext = vm;
            // The grid's own ScrollViewer raises ScrollChanged, and the view model pages on it.
            dgSeriesCourseware.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler((s, e) => vm.ScrollChangedCommand.Execute(e.OriginalSource)));
        }
    }
}
