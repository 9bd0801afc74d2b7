// Stand-in for AxShockwaveFlashObjects.AxShockwaveFlash, the Shockwave Flash player ActiveX
// control, which is not served (and Flash has reached its end of life). It is a plain Windows Forms
// control that shows which movie it was given, with the members UCFlashDetail calls.
using System.Drawing;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    /// <summary>
    /// Shows the name of the movie instead of playing it.
    /// </summary>
    public class AxShockwaveFlash : Label
    {
        private string movie;

        public AxShockwaveFlash()
        {
            TextAlign = ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Path or URL of the movie.
        /// </summary>
        public string Movie
        {
            get { return movie; }
            set
            {
                movie = value;
                Text = System.IO.Path.GetFileName(value);
            }
        }

        /// <summary>
        /// Whether the movie is embedded in the control or read from Movie.
        /// </summary>
        public bool EmbedMovie { get; set; }
    }
}
