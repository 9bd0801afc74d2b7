/*
 * Code-behind for a WPF window whose constructor only loads its XAML; no view model is assigned
 * here, so any DataContext comes from markup or the caller.
 */
using IxroVo.SharePluginLibrary.Models;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// ClassRecordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ClassRecordWindow : Window
    {
        #region 构造方法

        /// <summary>
        /// ClassRecordWindow构造方法
        /// </summary>
        public ClassRecordWindow()
        {
            InitializeComponent();
        }
        #endregion
    }
}
