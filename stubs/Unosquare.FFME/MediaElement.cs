// Stand-in for Unosquare.FFME.MediaElement (assembly ffme), an FFmpeg-based media renderer that is
// not served. It hands on to WPF's own MediaElement, which plays the same sources and has the
// members FullScreenLivePlayerWindow calls (Source, Play, Pause, Stop, Close, MediaOpened,
// MediaEnded).
using System.Windows.Controls;

namespace Unosquare.FFME
{
    /// <summary>
    /// Media element driven from code: Play, Pause and Stop act at once.
    /// </summary>
    public class MediaElement : System.Windows.Controls.MediaElement
    {
        public MediaElement()
        {
            LoadedBehavior = MediaState.Manual;
            UnloadedBehavior = MediaState.Manual;
        }
    }
}
