using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxroVo.CoreLibrary.CoreBase;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// VideoPlayerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPlayerWindow : Window
    {
        public VideoPlayerWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IxroVoButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 拖拽窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDownAtTitlee(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held, which this MouseLeftButtonDown handler ensures.
            this.DragMove();
        }

        /// <summary>
        /// 播放视频
        /// </summary>
        /// <param name="iPath"></param>
        public void PlayVideo(string iPath)
        {
            // UCVideoPlayer.PlayVideo points the path at the relay itself when one is set.
            this.ucVideoPlayer.PlayVideo(iPath);
        }
    }
}
