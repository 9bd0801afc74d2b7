/*
 * Hosts the resource center plugin view and binds the whole control to a ResourceCenterViewModel
 * that each instance creates for itself.
 */
using System.Windows;
using System.Windows.Controls;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary;
using IxroVo.CustomControlLibrary;
using IxroVo.ResourceCenterPlugin.ViewModels;
using GalaSoft.MvvmLight.Command;

namespace IxroVo.ResourceCenterPlugin.Views
{
    /// <summary>
    /// UCResourceCenterPlugin.xaml 的交互逻辑
    /// </summary>
    public partial class UCResourceCenterPlugin : UserControl
    {
        /// <summary>
        /// Built by the field initializer, so it exists before the constructor body runs and lives
        /// as long as this control.
        /// </summary>
        private ResourceCenterViewModel vm = new ResourceCenterViewModel();

        public UCResourceCenterPlugin()
        {
            InitializeComponent();
            // Set after InitializeComponent, so bindings in the loaded markup resolve against this
            // view model; child elements inherit it unless they set their own DataContext.
            DataContext = vm;
        }
    }
}
