/*
 * Plays the CaptureStoryboard resource on a window that is shown for each Flashing call and hidden
 * when Storyboard_Completed runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// FlashingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FlashingWindow : Window
    {
        Storyboard storyboard;

        public FlashingWindow()
        {
            InitializeComponent();

            //取资源中定义的图片显示动画层
            this.storyboard = (Storyboard)this.Resources["CaptureStoryboard"];
        }

        public void Flashing()
        {
            // Shown before Begin so the animation plays on a visible window.
            this.Show();

            //开始动画
            this.storyboard.Begin();
        }

        /// <summary>
        /// Hiding rather than closing keeps this instance usable for later Flashing calls.
        /// </summary>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            this.Hide();
        }
    }
}
