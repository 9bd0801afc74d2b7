/*
 * User control that starts its media playing as soon as it is constructed, and lets callers stop
 * that playback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 上课过场动画
    /// </summary>
    public partial class UCCourseAnimation : UserControl
    {
        public UCCourseAnimation()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the media element played here.
            media.Play();
        }

        public void StopMusic()
        {
            media.Stop();
        }
    }
}
