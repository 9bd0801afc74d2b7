/*
 * Holds a video's name, cover address and playback address. Only MovieFaceUrl raises
 * PropertyChanged, so a view bound to the name or the playback address keeps the value it first
 * read.
 */
using GalaSoft.MvvmLight;

namespace IxroVo.SharePluginLibrary.Models
{
    public class MovieModel : ViewModelBase
    {
        private string movieName;
        public string MovieName
        {
            get { return movieName; }
            set { movieName = value; }
        }

        private string movieFaceUrl;
        /// <summary>
        /// 视频封面
        /// </summary>
        public string MovieFaceUrl
        {
            get { return movieFaceUrl; }
            set { movieFaceUrl = value; RaisePropertyChanged("MovieFaceUrl"); }
        }

        private string movieUrl;
        /// <summary>
        /// 视频地址
        /// </summary>
        public string MovieUrl
        {
            get { return movieUrl; }
            // Stored as given, with no check that it is a well-formed address.
            set { movieUrl = value; }
        }
    }
}
