/*
 * Holds one picture-book image as an id, a path and an index; only the path raises a change
 * notification through MvvmLight's ViewModelBase.
 */
using GalaSoft.MvvmLight;

namespace IxroVo.DrawBookPlugin.Models
{
    /// <summary>
    /// 绘本图片Model
    /// </summary>
    public class BookPhotoModel : ViewModelBase
    {
        /// <summary>
        /// 绘本Id
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 绘本图片路径
        /// </summary>
        private string bookPhotoUrl;

        public string BookPhotoUrl
        {
            get { return bookPhotoUrl; }
            set { bookPhotoUrl = value;RaisePropertyChanged("BookPhotoUrl"); }
        }

        /// <summary>
        /// 绘本图片索引
        /// </summary>
        private int bookPhotoIndex;

        public int BookPhotoIndex
        {
            get { return bookPhotoIndex; }
            // Raises no change notification, so bound views keep the old index if it is changed
            // later.
            set { bookPhotoIndex = value; }
        }
    }
}
