using IxroVo.SharePluginLibrary.Entity;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CourseTablePlugin.Views
{
    /// <summary>
    /// 系列课件界面
    /// </summary>
    public partial class UCSeriesCourseware : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// UCCoursewareList reads dgSeriesCourseware by name, so renaming it breaks that code.
        /// </summary>
        public UCSeriesCourseware()
        {
            InitializeComponent();
        }
    }
}
