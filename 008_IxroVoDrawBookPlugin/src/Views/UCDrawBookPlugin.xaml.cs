using IxroVo.CoreLibrary.AppException;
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
        /// Only loads the XAML. The tabs declared there create the recommendation and school
        /// library views.
        /// </summary>
        public UCDrawBookPlugin()
        {
            InitializeComponent();
        }
    }
}
