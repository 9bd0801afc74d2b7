/*
 * Code-behind for the courseware list of one series; it only builds the XAML content.
 */
using System.Windows.Controls;

namespace IxroVo.CoursewareLibPlugin.Views
{
    /// <summary>
    /// 一个园所课件系列的课件列表；CoursewareLibViewModel为每个系列页创建一个，DataContext即该ViewModel
    /// </summary>
    public partial class UCCoursewareLib : UserControl
    {
        public UCCoursewareLib()
        {
            InitializeComponent();
        }
    }
}
