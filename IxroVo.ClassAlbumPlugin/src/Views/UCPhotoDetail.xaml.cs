/*
 * Fills its UCPhotoDetailViewModel, the DataContext, with a photo and video list and marks the
 * item matching a given one as current.
 */
using IxroVo.ClassAlbumPlugin.ViewModels;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace IxroVo.ClassAlbumPlugin.Views
{
    /// <summary>
    /// UCPhotoDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UCPhotoDetail : UserControl
    {
        UCPhotoDetailViewModel vm = new UCPhotoDetailViewModel();
        public UCPhotoDetail()
        {
            InitializeComponent();
            this.DataContext = vm;
        }

        public UCPhotoDetail(PhotoAndVideoModel iModel, List<PhotoAndVideoModel> iList):this()
        {
            foreach (PhotoAndVideoModel item in iList)
            {
                vm.PhotoDetailList.Add(item);
                // Matched by Id, not reference; with duplicate Ids the last match wins, and with
                // none no item is set here.
                if (item.Id == iModel.Id) { vm.CurrentPhotoDetail = item; }
            }

        }

    }
}
