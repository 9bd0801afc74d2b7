/*
 * Shows a class activity preview by binding the control to its own PreviewActivityViewModel.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using IxroVo.CoreLibrary.Models;
using IxroVo.SharePluginLibrary.ViewModels;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// UCPreviewActivity.xaml 的交互逻辑
    /// </summary>
    public partial class UCPreviewActivity : UserControl
    {
        PreviewActivityViewModel vm = new PreviewActivityViewModel();
        public UCPreviewActivity()
        {
            InitializeComponent();
            DataContext = vm;
        }
        /// <summary>
        /// Chains to the parameterless constructor first, so DataContext is already set when these
        /// values are copied into the view model.
        /// </summary>
        public UCPreviewActivity(bool iIsPreview, string iAdderId,string iActivityId, string iActivityTitle,List<ClassActivitySectionModel> iSectionList) : this()
        {
            vm.IsPreview = iIsPreview;
            vm.AdderId = iAdderId;
            vm.ActivityId = iActivityId;
            vm.ActivityTitle = iActivityTitle;
            vm.SectionList = iSectionList;
        }
    }
}
