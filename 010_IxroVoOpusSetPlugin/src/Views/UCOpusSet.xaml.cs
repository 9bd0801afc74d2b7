using System.Windows;
using System.Windows.Controls;
using IxroVo.CustomControlLibrary;
using IxroVo.OpusSetPlugin.ViewModel;
using IxroVo.OpusSetPlugin.Model;
using IxroVo.PluginCoreLibrary;
using IxroVo.OpusSetPlugin.Service;
using System.Windows.Threading;
using IxroVo.PluginCoreLibrary.Utility;

namespace IxroVo.OpusSetPlugin.Views
{
    /// <summary>
    /// UCOpusSet.xaml 的交互逻辑
    /// </summary>
    public partial class UCOpusSet : UserControl
    {
        public UCOpusSet()
        {
            // Loads the XAML. rbtnOpusSet, rbtnStudent and ixrovoProgressBar stay null until this
            // call returns.
            InitializeComponent();
        }
    }
}
