/*
 * Shows a draw book's details through an MppBookDetailViewModel. The model-taking constructor
 * chains to the default one, so the view model is already the DataContext before its selected book
 * is set.
 */
using IxroVo.DrawBookPlugin.Models;
using IxroVo.DrawBookPlugin.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.DrawBookPlugin.Views
{
    /// <summary>
    /// UCMppDrawBookDetail.xaml 的交互逻辑
    /// </summary>
    public partial class UCMppDrawBookDetail : UserControl
    {

        private MppBookDetailViewModel vm = new MppBookDetailViewModel();
        public UCMppDrawBookDetail()
        {
            InitializeComponent();
            this.DataContext = vm;
        }

        public UCMppDrawBookDetail(DrawBookModel iModel)
            : this()
        {
            vm.SelectedDrawBookModel = iModel;
        }
    }
}
