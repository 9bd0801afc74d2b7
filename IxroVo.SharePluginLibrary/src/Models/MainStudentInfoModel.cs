/*
 * Holds one student's classroom state: sign-in and sign-out flags and times, duty assignment and
 * appraisals, bindable through MVVM Light. Because the class is marked OptIn, only StudentHeader,
 * StudentId, StudentName and StudentNo pass through Json.NET serialization. The appraisal list,
 * duty, sign-in state and SignStatusId are filled in code. The status, duty and header setters
 * notify on each assignment, while the id, name, number, list and SignStatusId setters do not.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace IxroVo.SharePluginLibrary.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    /// <summary>
    /// 课堂学生信息类
    /// </summary>
    public class MainStudentInfoModel : ViewModelBase
    {
        /// <summary>
        /// Created with the object, so AppraiseCount can read Count without a null check until a
        /// caller assigns null.
        /// </summary>
        private ObservableCollection<MainAppraiseItemModel> appraiseList = new ObservableCollection<MainAppraiseItemModel>();
        /// <summary>
        /// 学生获得表扬列表
        /// </summary>
        public ObservableCollection<MainAppraiseItemModel> AppraiseList
        {
            get
            {
                return appraiseList;
            }
            set
            {
                // Replacing the list raises no notification. Assigning null makes every later
                // AppraiseCount read throw a NullReferenceException.
                this.appraiseList = value;
            }
        }
        /// <summary>
        /// 学生获得表扬次数
        /// </summary>
        public int AppraiseCount
        {
        	// Computed from the list on every read and never announced. Bindings on AppraiseCount
        	// do not refresh when items are added or the list is replaced unless something else
        	// raises a change for this name.
        	get 
            {
                return appraiseList.Count;
        	}
        }

        private bool isDuty;
        /// <summary>
        /// 是否是值日生
        /// </summary>
        public bool IsDuty
        {
            get { return isDuty; }
            set { isDuty = value; RaisePropertyChanged("IsDuty"); }
        }

        private MainDutyModel duty;
        /// <summary>
        /// 值日生信息
        /// </summary>
        public MainDutyModel Duty
        {
            get { return duty; }
            // Raising Duty lets bindings to Duty's own properties pick up a replaced object,
            // including DutyName, which does not notify by itself.
            set { duty = value; RaisePropertyChanged("Duty"); }
        }

        private bool isSignIn;
        /// <summary>
        /// 已签到
        /// </summary>
        public bool IsSignIn
        {
            get { return isSignIn; }
            set { isSignIn = value; RaisePropertyChanged("IsSignIn"); }
        }

        /// <summary>
        /// Holds text rather than a time value and stays "00:00" until it is set; the same holds
        /// for SignOutTime.
        /// </summary>
        private string signInTime = "00:00";
        /// <summary>
        /// 签到时间
        /// </summary>
        public string SignInTime
        {
            get { return signInTime; }
            set { signInTime = value; RaisePropertyChanged("SignInTime"); }
        }

        private bool isSignOut;
        /// <summary>
        /// 已签退
        /// </summary>
        public bool IsSignOut
        {
            get { return isSignOut; }
            set { isSignOut = value; RaisePropertyChanged("IsSignOut"); }
        }

        private string signOutTime = "00:00";
        /// <summary>
        /// 签退时间
        /// </summary>
        public string SignOutTime
        {
            get { return signOutTime; }
            set { signOutTime = value; RaisePropertyChanged("SignOutTime"); }
        }
        
        private string studentHeader;
        /// <summary>
        /// 学生头像序列号
        /// </summary>
        [JsonProperty(PropertyName = "StudentHeader")]
        public string StudentHeader
        {
            get { return studentHeader; }
            set { studentHeader = value; RaisePropertyChanged("StudentHeader"); }
        }

        private string studentId;
        /// <summary>
        /// 学生Id
        /// </summary>
        [JsonProperty(PropertyName = "StudentId")]
        public string StudentId
        {
            get { return studentId; }
            // Stored without notification; StudentName and StudentNo behave the same way.
            set { studentId = value; }
        }

        private string studentName;
        /// <summary>
        /// 学生姓名
        /// </summary>
        [JsonProperty(PropertyName = "StudentName")]
        public string StudentName
        {
            get { return studentName; }
            set { studentName = value; }
        }

        private int studentNo;
        /// <summary>
        /// 学生学号
        /// </summary>
        [JsonProperty(PropertyName = "StudentNo")]
        public int StudentNo
        {
            get { return studentNo; }
            set { studentNo = value; }
        }

        /// <summary>
        /// 签到状态ID
        /// </summary>
        public string SignStatusId { get; set; }
    }
}
