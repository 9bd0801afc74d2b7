using IxroVo.CartoonLibPlugin.Models;
using IxroVo.CartoonLibPlugin.ViewModels;
using IxroVo.SharePluginLibrary;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace IxroVo.CartoonLibPlugin.Views
{
    /// <summary>
    /// 播放动画UC
    /// </summary>
    public partial class UCPlayCartoon : UserControl
    {
        #region Variables

        PlayCartoonViewModel vm = null;

        #endregion

        #region Constructors

        /// <summary>
        /// 动画界面
        /// </summary>
        public UCPlayCartoon()
        {
            InitializeComponent();

            //viewModel
            vm = new PlayCartoonViewModel();

            //datasource
            this.DataContext = vm;
        }

        /// <summary>
        /// 影片播放界面
        /// </summary>
        /// <param name="iCartoonSeriesModel">动画系列模型</param>
        /// <param name="iCartoonMovieModel">影片模型</param>
        /// <param name="iMovieList">影片列表</param>
        public UCPlayCartoon(CartoonSeriesModel iCartoonSeriesModel, CartoonMovieModel iCartoonMovieModel, List<CartoonMovieModel> iMovieList)
            : this()
        {
            // Set first because the loaded command and LoadCartoonInfo read the series id.
            vm.CurrentCartoonSeries = iCartoonSeriesModel;
            // A series starts on the picked episode, or on the first list item when none was
            // picked (Play button); First throws on an empty list. Because the view is not yet
            // loaded, the setter does not play here.
            vm.CurrentMovieModel = !iCartoonSeriesModel.IsSingle ? (iCartoonMovieModel ?? iMovieList.First()) : iCartoonMovieModel;
            vm.CurrentMovieList = iMovieList;
        }

        #endregion
    }
}
