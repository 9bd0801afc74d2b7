/*
 * Shows the cartoon detail view bound to its own CartoonDetailViewModel, created together with the
 * control. The series constructor runs the default constructor first, so the DataContext is
 * already set before the chosen series is handed to the view model.
 */
using IxroVo.CartoonLibPlugin.Models;
using IxroVo.CartoonLibPlugin.ViewModels;
using IxroVo.SharePluginLibrary;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CartoonLibPlugin.Views
{
    /// <summary>
    /// 动画详情界面UC
    /// </summary>
    public partial class UCCartoonDetail : UserControl
    {
        #region Variables

        CartoonDetailViewModel vm = new CartoonDetailViewModel();

        #endregion

        #region Constructors

        /// <summary>
        /// 动画详情界面
        /// </summary>
        public UCCartoonDetail()
        {
            InitializeComponent();

            //datasource
            this.DataContext = vm;
        }

        /// <summary>
        /// 动画详情界面
        /// </summary>
        /// <param name="iModel">动画系列模型</param>
        public UCCartoonDetail(CartoonSeriesModel iModel)
            : this()
        {
            vm.SelectedCartoonSeriesModel = iModel;
        }

        #endregion
    }
}
