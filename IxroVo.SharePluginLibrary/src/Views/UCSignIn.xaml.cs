/*
 * Only builds the XAML; with no DataContext set here, it inherits its host's.
 */
using System.Windows.Controls;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 签到面板，UCStudentInfoShow的一部分（使用UCStudentInfoShowViewModel）
    /// </summary>
    public partial class UCSignIn : UserControl
    {
        public UCSignIn()
        {
            InitializeComponent();
        }
    }
}
