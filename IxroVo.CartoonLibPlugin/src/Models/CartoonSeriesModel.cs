/*
 * Carries one cartoon series' display data for binding. Only the cover URL and play count raise
 * PropertyChanged when set; the other properties just store their values.
 */
using GalaSoft.MvvmLight;

namespace IxroVo.CartoonLibPlugin.Models
{
    public class CartoonSeriesModel:ViewModelBase
    {
        /// <summary>
        /// 动漫Id
        /// </summary>
        public string CartoonId { get; set; }
        private string cartoonName;
        private string cartoonFaceUrl;
        private string cartoonSummary;
        private int playCount;
        private int movieCount;

        /// <summary>
        /// No change notification here, so later edits won't show in a view that is already bound
        /// to this property.
        /// </summary>
        public string CartoonName { get => cartoonName; set => cartoonName = value; }
        public string CartoonFaceUrl
        {
            get => cartoonFaceUrl;
            set { cartoonFaceUrl = value; RaisePropertyChanged("CartoonFaceUrl"); }
        }
        public string CartoonSummary { get => cartoonSummary; set => cartoonSummary = value; }
        public int PlayCount {
            get => playCount;
            set { playCount = value; RaisePropertyChanged("PlayCount"); }
        }
        /// <summary>
        /// Kept as assigned; nothing here counts episodes to keep this value in step with them.
        /// </summary>
        public int MovieCount { get => movieCount; set => movieCount = value; }
        /// <summary>
        /// 单个视频文件，不是一集多集此值为真
        /// </summary>
        public bool IsSingle { get; set; }
    }
}
