using IxroVo.CourseTablePlugin.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CourseTablePlugin.Views
{
    /// <summary>
    /// 成长课件界面
    /// </summary>
    public partial class UCGrowingCourseware : System.Windows.Controls.UserControl
    {
        private UCGrowingCoursewareViewModel vm = new UCGrowingCoursewareViewModel();

        /// <summary>
        /// UCCoursewareList reads dgGrowingCourseware by name, so renaming it breaks that code.
        /// </summary>
        public UCGrowingCourseware()
        {
            InitializeComponent();
            DataContext = vm;
            // The grid's own ScrollViewer raises ScrollChanged, and the view model pages on it.
            dgGrowingCourseware.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler((s, e) => vm.ScrollChangedCommand.Execute(e.OriginalSource)));
        }
    }
}
