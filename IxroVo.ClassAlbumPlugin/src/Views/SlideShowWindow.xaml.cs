/*
 * Code-behind for a WPF window whose constructor only loads the XAML-declared layout; no data
 * context or behavior is added here.
 */
using IxroVo.ClassAlbumPlugin.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace IxroVo.ClassAlbumPlugin.Views
{
    /// <summary>
    /// SlideShowWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SlideShowWindow : Window
    {
        public SlideShowWindow()
        {
            InitializeComponent();
        }
    }
}
