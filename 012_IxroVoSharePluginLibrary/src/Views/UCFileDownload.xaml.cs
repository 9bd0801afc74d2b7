using IxroVo.SharePluginLibrary.ViewModels;
using System.Windows.Controls;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 下载管理
    /// </summary>
    public partial class UCFileDownload : UserControl
    {
        public UCFileDownload()
        {
            InitializeComponent();
            UCFileDownloadViewModel vm = new UCFileDownloadViewModel();
            this.DataContext = vm;
            // SharePluginConfig builds this control, hidden inside PopWindow, so it never loads before
            // the login closes: the view model announces itself now, for MainWindowViewModel to hold it.
            vm.UCFileDownloadLoadCommand.Execute(this);
        }
    }
}
