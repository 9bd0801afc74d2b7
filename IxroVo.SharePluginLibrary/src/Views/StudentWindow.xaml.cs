/*
 * Code-behind for a WPF window whose only code is a constructor that loads its XAML, leaving
 * DataContext to markup or the caller.
 */
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.ViewModels;
using System.Windows;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// StudentWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StudentWindow : Window
    {
        #region 构造方法

        /// <summary>
        /// StudentWindow构造方法
        /// </summary>
        public StudentWindow()
        {
            InitializeComponent();
        }
        #endregion
    }
}
