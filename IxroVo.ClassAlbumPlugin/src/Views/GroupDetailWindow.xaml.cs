/*
 * Shows one photo group's photos and videos in a window that binds to a GroupDetailViewModel,
 * copying the caller's list into it and marking the item whose Id matches the chosen one as
 * current.
 */
using System.Collections.Generic;
using System.Windows;
using IxroVo.ClassAlbumPlugin.ViewModels;
using IxroVo.ClassAlbumPlugin.Models;
using IxroVo.SharePluginLibrary.Models;

namespace IxroVo.ClassAlbumPlugin.Views
{
    /// <summary>
    /// GroupDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GroupDetailWindow : Window
    {
     
        GroupDetailViewModel vm = new GroupDetailViewModel();
        public GroupDetailWindow()
        {
            InitializeComponent();
            DataContext = vm;
        }

        /// <summary>
        /// Chains to the parameterless constructor so the view model is already the DataContext
        /// before its properties are filled.
        /// </summary>
        public GroupDetailWindow(int iType, PhotoGroupModel iPhotoGroupModel, List<PhotoAndVideoModel> iList, PhotoAndVideoModel iPhotoAndVideoModel)
            : this()
        {
            vm.ResourceType = iType;
            vm.SelectedPhotoGroupModel = iPhotoGroupModel;

            foreach(var item in iList)
            {
                vm.PhotoAndVideoList.Add(item);

                // Matching is by Id, not by reference. If several items share the Id, the last one
                // wins. If none matches, the current item is left unset.
                if(item.Id == iPhotoAndVideoModel.Id)
                {
                    vm.CurrentPhotoAndVideoModel = item;
                }
            }
        }
    }
}
