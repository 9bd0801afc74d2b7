/*
 * Code-behind that builds the XAML and gives the panel a view model of its own, not one from its
 * host.
 */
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
            this.DataContext = new UCFileDownloadViewModel();
        }
    }
}
