using IxroVo.CartoonLibPlugin.ViewModels;
using IxroVo.SharePluginLibrary;
using System.Windows.Controls;

namespace IxroVo.CartoonLibPlugin.Views
{
    /// <summary>
    /// UCCartoonLibPlugin.xaml 的交互逻辑
    /// </summary>
    public partial class UCCartoonLibPlugin : UserControl
    {
        /// <summary>
        /// Shared by the two tabs, UCHotCartoon and UCCartoonLib, which inherit it as DataContext.
        /// </summary>
        CartoonLibViewModel vm = new CartoonLibViewModel();

        public UCCartoonLibPlugin()
        {
            // tabControl and ixrovoProgressBar exist only after this call loads the XAML.
            InitializeComponent();

            this.DataContext = vm;
        }
    }
}
