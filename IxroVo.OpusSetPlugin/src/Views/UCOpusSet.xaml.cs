using System.Windows;
using System.Windows.Controls;
using IxroVo.CustomControlLibrary;
using IxroVo.OpusSetPlugin.ViewModels;
using System.Windows.Threading;

namespace IxroVo.OpusSetPlugin.Views
{
    /// <summary>
    /// UCOpusSet.xaml 的交互逻辑
    /// </summary>
    public partial class UCOpusSet : UserControl
    {
        UCOpusSetViewModel vm = new UCOpusSetViewModel();
        public UCOpusSet()
        {
            // Loads the XAML. rbtnOpusSet, rbtnStudent and ixrovoProgressBar stay null until this
            // call returns.
            InitializeComponent();
            this.DataContext = vm;
        }
    }
}
