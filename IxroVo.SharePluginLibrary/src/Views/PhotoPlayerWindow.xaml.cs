using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// PhotoPlayerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PhotoPlayerWindow : Window
    {
        public PhotoPlayerWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IxroVoButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 播放图片
        /// </summary>
        /// <param name="iImagePath"></param>
        public void PlayImage(string iImagePath)
        {
            // Unlike the video window, the path is passed on as given, with no server address
            // rewrite.
            this.ixrovoImage.EJImageUrl = iImagePath;
        }
        
        /// <summary>
        /// 拖拽窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDownAtTitlee(object sender, MouseButtonEventArgs e)
        {
            // With WindowStyle None there is no system title bar, so this border is the only drag
            // handle. DragMove needs the left button held, as it is here.
            this.DragMove();
        }
    }
}
