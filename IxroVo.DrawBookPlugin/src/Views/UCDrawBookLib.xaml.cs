/*
 * Code-behind for the draw book library view; the constructor only loads its XAML and sets no
 * DataContext of its own.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CustomControlLibrary;
using IxroVo.DrawBookPlugin.Models;
using IxroVo.SharePluginLibrary;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.DrawBookPlugin.Views
{
    /// <summary>
    /// UCDrawBookLib.xaml 的交互逻辑
    /// </summary>
    public partial class UCDrawBookLib : UserControl
    {
        public UCDrawBookLib()
        {
            InitializeComponent();
        }

    }
}
