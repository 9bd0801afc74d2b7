/*
 * Carries one movie or episode entry for data binding. Setting the cover URL, play count, playing
 * flag, total time or play position raises PropertyChanged through ViewModelBase so bound views
 * refresh, while the name, index, URL and Id only store their values.
 */
using GalaSoft.MvvmLight;

namespace IxroVo.CartoonLibPlugin.Models
{
    public class CartoonMovieModel : ViewModelBase
    {
        private string movieName;
        private int movieIndex;
        private string movieFaceUrl;
        private int playCount;
        private string movieUrl;
        private bool isPlaying = false;
        private string movieTotalTime;
        private string moviePlayPosition;
        /// <summary>
        /// 影片Id
        /// </summary>
        public string MovieId { get; set; }

        /// <summary>
        /// Name and index raise no change notification, so a bound view keeps whatever value it
        /// read first.
        /// </summary>
        public string MovieName { get => movieName; set => movieName = value; }
        public int MovieIndex { get => movieIndex; set => movieIndex = value; }
        public string MovieFaceUrl { get => movieFaceUrl;
            set { movieFaceUrl = value; RaisePropertyChanged("MovieFaceUrl"); }
        }
        public int PlayCount { get => playCount; 
            set { playCount = value;  RaisePropertyChanged("PlayCount"); }
        }
        public string MovieUrl { get => movieUrl;
            set { movieUrl = value; 
            }
        }
        /// <summary>
        /// Notifies on every assignment, even when the value is unchanged, because the setter makes
        /// no comparison.
        /// </summary>
        public bool IsPlaying
        {
            get => isPlaying;
            set { isPlaying = value; RaisePropertyChanged("IsPlaying"); }
        }
        public string MovieTotalTime { get => movieTotalTime; set { movieTotalTime = value; RaisePropertyChanged("MovieTotalTime"); } }
        public string MoviePlayPosition { get => moviePlayPosition; set { moviePlayPosition = value; RaisePropertyChanged("MoviePlayPosition"); } }
        /// <summary>
        /// 单个视频文件，不是一集多集此值为真
        /// </summary>
        public bool IsSingle { get; set; }
    }
}
