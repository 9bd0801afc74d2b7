/*
 * Loads the XAML-declared layout, then makes a view model owned by this control the data context
 * for its bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using IxroVo.ClassAlbumPlugin.ViewModels;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Media.Effects;

namespace IxroVo.ClassAlbumPlugin.Views
{
    /// <summary>
    /// UCClassStatistics.xaml 的交互逻辑
    /// </summary>
    public partial class UCClassStatistics : UserControl
    {
        /// <summary>
        /// Field initializer, so every control instance creates and keeps its own separate view
        /// model.
        /// </summary>
        UCClassStatisticsViewModel vm = new UCClassStatisticsViewModel();

        public UCClassStatistics()
        {
            InitializeComponent();
            this.DataContext = vm;
        }
    }
}
