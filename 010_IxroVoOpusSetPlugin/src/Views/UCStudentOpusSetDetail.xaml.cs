using System.Windows;
using System.Windows.Controls;
using IxroVo.CustomControlLibrary;
using IxroVo.OpusSetPlugin.ViewModel;
using IxroVo.OpusSetPlugin.DL;
using IxroVo.OpusSetPlugin.Model;
using IxroVo.OpusSetPlugin.Utility;
using IxroVo.PluginCoreLibrary;
using IxroVo.OpusSetPlugin.Service;

namespace IxroVo.OpusSetPlugin.Views
{
    /// <summary>
    /// UCStudentOpusSetDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UCStudentOpusSetDetail : UserControl
    {
        public UCStudentOpusSetDetail()
        {
            // Loads the XAML and assigns btnSlideShow, so any code that touches that field must
            // run after this call.
            InitializeComponent();
        }
    }
}
