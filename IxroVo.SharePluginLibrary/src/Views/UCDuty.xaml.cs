using System.Windows.Controls;
using IxroVo.SharePluginLibrary.ViewModels.MainPageViewModel;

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

        UCDutyViewModel vm = new UCDutyViewModel();

        public UCDuty()
        {
            InitializeComponent();
            this.DataContext = vm;
            // The host (the student panel) shows this panel; each time it is shown the day's
            // pupils and the duty items are loaded. DutyClosed tells the host to hide it again.
            IsVisibleChanged += (sender, e) =>
            {
                if (IsVisible)
                {
                    vm.LoadStudentInfoList();
                    vm.LoadDutyItems();
                }
            };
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
