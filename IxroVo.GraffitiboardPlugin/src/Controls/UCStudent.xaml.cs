using System.Windows.Controls;

namespace IxroVo.GraffitiboardPlugin.Controls
{
    /// <summary>
    /// A pupil's avatar and name, put on a board page.
    /// </summary>
    public partial class UCStudent : UserControl
    {
        public UCStudent(string studentId, string studentName, string studentHeader)
        {
            InitializeComponent();
            StudentId = studentId;
            imgHeader.EJImageUrl = studentHeader;
            txtName.Text = studentName;
        }

        /// <summary>
        /// The pupil shown; a page holds each pupil once.
        /// </summary>
        public string StudentId { get; private set; }
    }
}
