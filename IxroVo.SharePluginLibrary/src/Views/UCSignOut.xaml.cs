/*
 * Builds the XAML alone and sets no DataContext, so the host's one is inherited.
 */
using System.Windows.Controls;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 离园签出面板，UCStudentInfoShow的一部分（使用UCStudentInfoShowViewModel）
    /// </summary>
    public partial class UCSignOut : UserControl
    {
        public UCSignOut()
        {
            InitializeComponent();
        }
    }
}
