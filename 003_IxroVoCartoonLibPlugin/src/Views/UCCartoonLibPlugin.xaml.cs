using IxroVo.SharePluginLibrary;
using System.Windows.Controls;

namespace IxroVo.CartoonLibPlugin.Views
{
    /// <summary>
    /// UCCartoonLibPlugin.xaml 的交互逻辑
    /// </summary>
    public partial class UCCartoonLibPlugin : UserControl
    {
        public UCCartoonLibPlugin()
        {
            // tabControl and ixrovoProgressBar exist only after this call loads the XAML.
            InitializeComponent();
        }
    }
}
