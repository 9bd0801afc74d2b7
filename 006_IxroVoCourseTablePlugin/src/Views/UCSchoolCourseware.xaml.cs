using IxroVo.SharePluginLibrary.Entity;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CourseTablePlugin.Views
{
    /// <summary>
    /// 校本课件界面
    /// </summary>
    public partial class UCSchoolCourseware : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// UCCoursewareList reads dgSchoolCourseware by name, so renaming it breaks that code.
        /// </summary>
        public UCSchoolCourseware()
        {
            InitializeComponent();
        }
    }
}
