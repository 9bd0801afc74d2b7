using IxroVo.SharePluginLibrary.ViewModels;
using System.Windows.Controls;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 上传管理
    /// </summary>
    public partial class UCFileUpload : UserControl
    {
        public UCFileUpload()
        {
            InitializeComponent();
            UCFileUploadViewModel vm = new UCFileUploadViewModel();
            this.DataContext = vm;
            // SharePluginConfig builds this control, hidden inside PopWindow, so it never loads before
            // the login closes: the view model announces itself now, for MainWindowViewModel to hold it.
            vm.UCFileUploadLoadCommand.Execute(this);
        }
    }
}
