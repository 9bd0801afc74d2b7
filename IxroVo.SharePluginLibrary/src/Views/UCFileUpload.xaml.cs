/*
 * Code-behind that builds the XAML and gives the panel its own new view model, not its host's.
 */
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
            this.DataContext = new UCFileUploadViewModel();
        }
    }
}
