using System.Windows;
using ClassPlat.Classes;
using IxroVo.CoreLibrary.Classes;
using IxroVo.CoreLibrary.Models;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight.Command;

namespace ClassPlat.Views
{
	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			// Named XAML elements such as screenTT stay null until this runs.
			InitializeComponent();
		}
	}
}
