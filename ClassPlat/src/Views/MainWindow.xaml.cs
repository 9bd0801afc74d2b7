/*
 * Main window code-behind that binds its own view model as data context and opens the shared
 * upload list popup from a button.
 */
using System.Windows;
using IxroVo.CoreLibrary.Models;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary;
using IxroVo.SharePluginLibrary.Views;
using ClassPlat.ViewModels;
using GalaSoft.MvvmLight.Command;

namespace ClassPlat.Views
{
	public partial class MainWindow : Window
	{
		MainWindowViewModel vm = new MainWindowViewModel();

		public MainWindow()
		{
			InitializeComponent();
			this.DataContext = vm;
		}

		/// <summary>
		/// 显示上传下载列表
		/// </summary>
		private void btnUploadFiles_Click(object sender, RoutedEventArgs e)
		{
			// Clears the checked state so the button does not stay pressed after the popup opens.
			btnUploadFiles.IsChecked = false;
			SharePluginConfig.PopWindow.ShowUpload();
		}
	}
}
