/*
 * Shows courseware in tabs and, when the button is clicked, hands the selected row of the active
 * tab's grid to listeners through the Closed event.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CourseTablePlugin.Views
{
    /// <summary>
    /// 所有课件列表界面
    /// </summary>
    public partial class UCCoursewareList : System.Windows.Controls.UserControl
    {
        public delegate void ClosedHandler(object sender, object args);
        public event ClosedHandler Closed;
        /// <summary>
        /// Raises Closed with this control as sender; args may be null, and nothing happens when no
        /// handler is attached.
        /// </summary>
        public void OnClosed(object args = null)
        {
            if (Closed != null)
            {
                Closed(this, args);
            }
        }

        public UCCoursewareList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The tabs are checked in fixed order. With no tab selected no event fires, and a grid
        /// with no selection passes null.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.tiSchool.IsSelected)
            {
                OnClosed(this.ucSchoolCourseware.dgSchoolCourseware.SelectedItem);
            }
            else if (this.tiSeries.IsSelected)
            {
                OnClosed(this.ucSeriesCourse.dgSeriesCourseware.SelectedItem);
            }
            else if (this.tiGrowing.IsSelected)
            {
                OnClosed(this.ucGrowingCourseware.dgGrowingCourseware.SelectedItem);
            }
            else if (this.tiPersonal.IsSelected)
            {
                OnClosed(this.ucPersonalCourseware.dgPersonalCourseware.SelectedItem);
            }
        }
    }
}
