/*
 * Code-behind for a WPF window; its constructor only calls InitializeComponent to build the window
 * from XAML.
 */
using System.Windows;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// TeachPlanWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TeachPlanWindow : Window
    {
        #region 构造方法

        /// <summary>
        /// TeachPlanWindow构造方法
        /// </summary>
        public TeachPlanWindow()
        {
            InitializeComponent();
        }
        #endregion
    }
}
