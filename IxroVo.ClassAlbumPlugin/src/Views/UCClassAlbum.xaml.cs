using System.Windows;
using System.Windows.Controls;
using IxroVo.ClassAlbumPlugin.ViewModels;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;

namespace IxroVo.ClassAlbumPlugin.Views
{
    /// <summary>
    /// UCClassAlbum.xaml 的交互逻辑
    /// </summary>
    public partial class UCClassAlbum : UserControl
    {
        UCClassAlbumViewModel vm = new UCClassAlbumViewModel();

        public UCClassAlbum()
        {
            // The radio buttons, btnNewAlbum, pop and ixrovoProgressBar are null until this call
            // returns.
            InitializeComponent();
            this.DataContext = vm;
        }
    }
}
