/*
 * Holds one student's summary for display and JSON exchange: identity strings, two counts and a
 * list of pages. Each property's setter stores the value in its backing field and then raises
 * PropertyChanged under the C# property name. Strings start as empty and the list starts as a new
 * empty list, so a fresh instance has no nulls until a caller assigns one.
 */
using IxroVo.CoreLibrary.Models;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IxroVo.OpusSetPlugin.Models
{
    public class StudentWorkbookInfoModel : ViewModelBase
    {
        /// <summary>
        /// 会员ID
        /// </summary>
        private string studentId = string.Empty;
        [JsonProperty("StudentId")]
        public string StudentId
        {
            get
            {
                return this.studentId;
            }
            set
            {
                studentId = value;
                // No equality check comes first, so assigning the same value again still notifies
                // bindings.
                RaisePropertyChanged("StudentId");
            }
        }
        /// <summary>
        /// 学生姓名
        /// </summary>
        private string studentName = string.Empty;
        [JsonProperty("StudentName")]
        public string StudentName
        {
            get
            {
                return this.studentName;
            }
            set
            {
                studentName = value;
                RaisePropertyChanged("StudentName");
            }
        }
        /// <summary>
        /// 头像
        /// </summary>
        private string headPhoto = string.Empty;
        [JsonProperty("HeadPhoto")]
        public string HeadPhoto
        {
            get
            {
                return this.headPhoto;
            }
            set
            {
                headPhoto = value;
                RaisePropertyChanged("HeadPhoto");
            }
        }
        /// <summary>
        /// 参与的习作数量
        /// </summary>
        private int joinWorkbookNum = 0;
        /// <summary>
        /// The JSON key differs from the property name: the payload's AttendWorkbookNum fills
        /// JoinWorkbookNum, while the setter notifies under JoinWorkbookNum.
        /// </summary>
        [JsonProperty("AttendWorkbookNum")]
        public int JoinWorkbookNum
        {
            get
            {
                return this.joinWorkbookNum;
            }
            set
            {
                joinWorkbookNum = value;
                RaisePropertyChanged("JoinWorkbookNum");
            }
        }
        /// <summary>
        /// 总文件数
        /// </summary>
        private int totalFileNum = 0;
        /// <summary>
        /// Likewise, TotalWorkbookNum in JSON fills TotalFileNum here.
        /// </summary>
        [JsonProperty("TotalWorkbookNum")]
        public int TotalFileNum
        {
            get
            {
                return this.totalFileNum;
            }
            set
            {
                totalFileNum = value;
                RaisePropertyChanged("TotalFileNum");
            }
        }
        /// <summary>
        /// 习作列表
        /// </summary>
        private List<PageModel> pageList = new List<PageModel>();
        [JsonProperty("PageList")]
        public List<PageModel> PageList
        {
            get
            {
                return this.pageList;
            }
            set
            {
                // Only replacing the whole list raises PropertyChanged; adding or removing items
                // in the existing List<PageModel> sends no notification.
                pageList = value;
                RaisePropertyChanged("PageList");
            }
        }
    }
}
