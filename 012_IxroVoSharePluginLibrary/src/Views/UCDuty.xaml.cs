using System.Windows.Controls;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 值日页面
    /// </summary>
    public partial class UCDuty : UserControl
    {
        /// <summary>
        /// 值日页面关闭
        /// </summary>
        /// <param name="isRefresh">是否需要刷新首页（今日考勤）</param>
        public delegate void DutyClosedHandler(bool isRefresh);
        public event DutyClosedHandler DutyClosed;

        public UCDuty()
        {
            // Inside UCStudentInfoShow this panel binds to the UCStudentInfoShowViewModel it inherits,
            // which opens it, fills DutyStudentList and DutyItemList and looks up lboxDuty and
            // cBtnSelectAll; UCDutyViewModel (dpDate, DutyClosed) is for a host that sets it.
            InitializeComponent();
        }

        public void OnDutyClosed(bool isRefresh)
        {
            if (DutyClosed != null)
            {
                DutyClosed(isRefresh);
            }
        }
    }
}
