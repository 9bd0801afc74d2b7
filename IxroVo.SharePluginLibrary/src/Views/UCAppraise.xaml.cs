/*
 * Code-behind that only builds the XAML and sets no DataContext, so the host's one is inherited.
 */
using System.Windows.Controls;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 全班表扬面板，UCStudentInfoShow的一部分（使用UCStudentInfoShowViewModel）
    /// </summary>
    public partial class UCAppraise : UserControl
    {
        public UCAppraise()
        {
            InitializeComponent();
        }
    }
}
