using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// UCStudentInfoShow.xaml 的交互逻辑
    /// </summary>
    public partial class UCStudentInfoShow : System.Windows.Controls.UserControl
    {
        IxroVo.SharePluginLibrary.ViewModels.UCStudentInfoShowViewModel vm = new ViewModels.UCStudentInfoShowViewModel();
        public UCStudentInfoShow()
        {
            InitializeComponent();
            #region 加载数据绑定
            this.DataContext = vm;
            #endregion
            // The duty panel closes through its own view model: hide it, and reload the day
            // when a duty was assigned for today.
            ucDuty.DutyClosed += isRefresh =>
            {
                vm.CloseDutyCommand.Execute(null);
                if (isRefresh)
                {
                    ReLoadStudentInfo();
                }
            };
        }

        public void ReLoadStudentInfo() {
            // MainWindowViewModel may call this before Loaded, while the view model has no control
            // to load into yet: the load then runs once the Loaded command has run.
            if (!IsLoaded)
            {
                RoutedEventHandler handler = null;
                handler = (sender, e) =>
                {
                    Loaded -= handler;
                    ReLoadStudentInfo();
                };
                Loaded += handler;
                return;
            }
            #region 调用学生数据加载
            // With no current semester nothing is loaded, and the list keeps whatever it last
            // showed.
            if (CoreLibrary.CoreBase.ConfigBase.CurrentSemester != null) {
                 // The end date is compared by calendar day, so any moment on the end date itself
                 // passes this test.
                 if (CoreLibrary.CoreBase.ConfigBase.CurrentSemester.StartDate.Date <= DateTime.Now
                  && CoreLibrary.CoreBase.ConfigBase.CurrentSemester.EndDate.Date >= DateTime.Now.Date)
                 {
                     vm.LoadStudentInfoList(DateTime.Now);
                 }
                 else
                 {
                     // This also runs before the term starts, so the day before the term's end
                     // date is loaded, not today.
                     vm.LoadStudentInfoList(CoreLibrary.CoreBase.ConfigBase.CurrentSemester.EndDate.AddDays(-1));
                 }
            }
            #endregion
        }
    }
}
