/*
 * Loads photo and video items, in list order, into its UCVideoDetailViewModel, the DataContext,
 * and selects the item whose Id matches the given one.
 */
using IxroVo.ClassAlbumPlugin.ViewModels;
using IxroVo.SharePluginLibrary.Models;
using System.Collections.Generic;
using System.Windows.Controls;

namespace IxroVo.ClassAlbumPlugin.Views
{
    /// <summary>
    /// UCVideoDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UCVideoDetail : UserControl
    {
        UCVideoDetailViewModel vm = new UCVideoDetailViewModel();
        public UCVideoDetail()
        {
            InitializeComponent();
            this.DataContext = vm;
        }

        public UCVideoDetail(PhotoAndVideoModel iModel, List<PhotoAndVideoModel> iList)
            : this()
        {
            foreach (PhotoAndVideoModel item in iList)
            {
                vm.MovieList.Add(item);

                // Duplicate Ids leave the last match current; no match leaves the current movie
                // unset here.
                if (item.Id == iModel.Id) { vm.CurrentMovieModel = item; }
            }

        }
    }
}
