using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.DrawBookPlugin.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.DrawBookPlugin.Views
{
    /// <summary>
    /// UCDrawBookPlugin.xaml 的交互逻辑
    /// </summary>
    public partial class UCDrawBookPlugin : UserControl
    {
        /// <summary>
        /// The view model of the plugin; the tabs' views inherit it as their DataContext.
        /// </summary>
        private DrawBookViewModel vm = new DrawBookViewModel();

        /// <summary>
        /// Loads the XAML, whose tabs create the recommendation, library, favourite and school
        /// library views.
        /// </summary>
        public UCDrawBookPlugin()
        {
            InitializeComponent();
            this.DataContext = vm;
        }
    }
}
