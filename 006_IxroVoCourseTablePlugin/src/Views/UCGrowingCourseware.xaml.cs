using IxroVo.SharePluginLibrary.Entity;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CourseTablePlugin.Views
{
    /// <summary>
    /// 成长课件界面
    /// </summary>
    public partial class UCGrowingCourseware : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// UCCoursewareList reads dgGrowingCourseware by name, so renaming it breaks that code.
        /// </summary>
        public UCGrowingCourseware()
        {
            InitializeComponent();
        }
    }
}
