using IxroVo.SharePluginLibrary.Entity;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CourseTablePlugin.Views
{
    /// <summary>
    /// 个人课件界面
    /// </summary>
    public partial class UCPersonalCourseware : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// UCCoursewareList reads dgPersonalCourseware by name, so renaming it breaks that code.
        /// </summary>
        public UCPersonalCourseware()
        {
            InitializeComponent();
        }
    }
}
