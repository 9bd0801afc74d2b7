using IxroVo.SharePluginLibrary.ViewModels.MainPageViewModel;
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
            InitializeComponent();
            this.DataContext = new UCDutyViewModel();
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
