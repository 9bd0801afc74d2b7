using System.Windows;
using System.Windows.Controls;
using IxroVo.SharePluginLibrary;
using IxroVo.CoreLibrary;
using IxroVo.ClassActivityPlugin.ViewModels;


namespace IxroVo.ClassActivityPlugin.Views
{
    /// <summary>
    /// UCClassActivity.xaml 的交互逻辑
    /// </summary>
    public partial class UCClassActivity : System.Windows.Controls.UserControl
    {
        ClassActivityViewModel vm = new ClassActivityViewModel();

        public UCClassActivity()
        {
            // Builds the XAML tree; ixrovoProgressBar stays null until this call returns.
            InitializeComponent();

            this.DataContext = vm;
        }


        
    }
}
