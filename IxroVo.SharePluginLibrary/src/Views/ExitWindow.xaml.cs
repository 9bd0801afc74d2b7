/*
 * Code-behind for a WPF window whose constructor only loads the markup defined in XAML.
 */
using System.Windows;
namespace IxroVo.SharePluginLibrary.Views
{
    public partial class ExitWindow : Window
    {
        #region 构造函数
        /// <summary>
        /// ExitWindow构造函数
        /// </summary>
        public ExitWindow()
        {
            InitializeComponent();
        }
        #endregion
    }
}
