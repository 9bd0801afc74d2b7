/*
 * Code-behind for a WPF window whose constructor only runs InitializeComponent; any behaviour or
 * data binding is set outside this class, such as in its XAML.
 */
using System.Windows;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.ViewModels;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// GraffitiboardWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GraffitiboardWindow : Window
    {
        #region 构造函数
        /// <summary>
        /// GraffitiboardWindow构造函数
        /// </summary>
        public GraffitiboardWindow()
        {
            InitializeComponent();
        }
        #endregion
    }
}
