/*
 * Holds one student's display data and the comment written about them as a bindable view model.
 * The avatar, the comment text and the commented flag raise PropertyChanged, so a list can update
 * them in place. The ID, name and number are plain properties with no notification.
 */
namespace IxroVo.SharePluginLibrary.Models
{
    /// <summary>
    /// 学生信息Model
    /// </summary>
    public class StudentInfoModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Public Memebers
        /// <summary>
        /// 学生头像
        /// </summary>
        public string StudentHeader
        {
            get { return studentHeader; }
            set
            {
                studentHeader = value;
                RaisePropertyChanged("StudentHeader");
            }
        }
        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentId { get; set; }
        /// <summary>
        /// 学生姓名
        /// </summary>
        public string StudentName { get; set; }
        /// <summary>
        /// 学生编号
        /// </summary>
        public int StudentNo { get; set; }

        /// <summary>
        /// 点评内容
        /// </summary>
        public string AppraiseContent
        {
            get { return appraiseContent; }
            set
            {
                appraiseContent = value;
                RaisePropertyChanged("AppraiseContent");
            }
        }
        /// <summary>
        /// 点评状态
        /// </summary>
        public bool IsAppraise
        {
            get { return isAppraise; }
            set
            {
                // Setting IsAppraise neither clears nor checks AppraiseContent. The flag and the
                // text are kept independently and start as false and null.
                isAppraise = value;
                RaisePropertyChanged("IsAppraise");
            }
        }
        /// <summary>
        /// 学生头像
        /// </summary>
        private string studentHeader;
        /// <summary>
        /// 点评内容
        /// </summary>
        private string appraiseContent;
        /// <summary>
        /// 是否点评
        /// </summary>
        private bool isAppraise = false;
        #endregion
    }
}
