/*
 * Bindable model of one picture book for MvvmLight views: descriptive text, flags for scoring,
 * favorite, recommendation and point mode, and reader, scorer and collector counts. Most setters
 * store the value and then raise PropertyChanged with the property name as a string literal.
 * DrawBookId, IsSelf, AddDate and the BookPhotoList setter raise nothing, so replacing them after
 * binding does not refresh views. Page images live in an ObservableCollection created with the
 * object, so adding or removing pages still notifies views.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;

namespace IxroVo.DrawBookPlugin.Models
{
    /// <summary>
    /// 绘本Model
    /// </summary>
    public class DrawBookModel : ViewModelBase
    {
        /// <summary>
        /// 绘本Id
        /// </summary>
        public string DrawBookId { get; set; }
        /// <summary>
        /// 绘本名称
        /// </summary>
        private string drawBookName;

        public string DrawBookName
        {
            get { return drawBookName; }
            // The string must match the property name exactly; a mismatch raises no error, but
            // bound views stay stale. The same holds for every setter below.
            set { drawBookName = value; RaisePropertyChanged("DrawBookName"); }
        }
        /// <summary>
        /// 绘本封面
        /// </summary>
        private string drawBookFaceUrl;

        public string DrawBookFaceUrl
        {
            get { return drawBookFaceUrl; }
            set { drawBookFaceUrl = value; RaisePropertyChanged("DrawBookFaceUrl"); }
        }
        /// <summary>
        /// 绘本简介
        /// </summary>
        private string drawBookSummary;

        public string DrawBookSummary
        {
            get { return drawBookSummary; }
            set { drawBookSummary = value; RaisePropertyChanged("DrawBookSummary"); }
        }
        /// <summary>
        /// 是否使用人发起的评分
        /// </summary>
        public bool IsSelf { get; set; }
        /// <summary>
        /// 是否评分
        /// </summary>
        private bool isScore;

        public bool IsScore
        {
            get { return isScore; }
            set { isScore = value; RaisePropertyChanged("IsScore"); }
        }
        /// <summary>
        /// 是否收藏
        /// </summary>
        private bool isFavorite = false;

        public bool IsFavorite
        {
            get { return isFavorite; }
            // The field starts false, so a new book shows as not favorited until a caller sets
            // this.
            set { isFavorite = value; RaisePropertyChanged("IsFavorite"); }
        }
        /// <summary>
        /// 是否推荐
        /// </summary>
        private bool isRecommend = false;

        public bool IsRecommend
        {
            get { return isRecommend; }
            set { isRecommend = value; RaisePropertyChanged("IsRecommend"); }
        }
        /// <summary>
        /// 出版社
        /// </summary>
        private string publisher;

        public string Publisher
        {
            get { return publisher; }
            set { publisher = value; RaisePropertyChanged("Publisher"); }
        }
        /// <summary>
        /// 作者
        /// </summary>
        private string author;

        public string Author
        {
            get { return author; }
            set { author = value; RaisePropertyChanged("Author"); }
        }
        /// <summary>
        /// 评分
        /// </summary>
        private double score;

        public double Score
        {
            get { return score; }
            // No range check or rounding is applied, so whatever score a caller sets is what views
            // display.
            set { score = value; RaisePropertyChanged("Score"); }
        }
        /// <summary>
        /// 评分人数
        /// </summary>
        private int scorerCount;

        public int ScorerCount
        {
            get { return scorerCount; }
            // Counts are plain ints with no validation; a negative value is stored and shown as
            // given.
            set { scorerCount = value; RaisePropertyChanged("ScorerCount"); }
        }
        /// <summary>
        /// 收藏人数
        /// </summary>
        private int collectCount;

        public int CollectCount
        {
            get { return collectCount; }
            set { collectCount = value; RaisePropertyChanged("CollectCount"); }
        }

        /// <summary>
        /// 阅读人数
        /// </summary>
        private int readerCount;

        public int ReaderCount
        {
            get { return readerCount; }
            set { readerCount = value; RaisePropertyChanged("ReaderCount"); }
        }
        /// <summary>
        /// 绘本图片列表
        /// </summary>
        public ObservableCollection<BookPhotoModel> BookPhotoList
        {
            get { return bookPhotoList; }
            // Assigning a new collection raises no PropertyChanged, so a view bound to the old one
            // keeps showing it; changing the contents of the existing collection is what updates
            // views.
            set { bookPhotoList = value; }
        }
        /// <summary>
        /// 添加日期
        /// </summary>
        public DateTime AddDate { get; set; }
        /// <summary>
        /// 是否绘本POINT模式
        /// </summary>
        private bool isMpp;

        public bool IsMpp
        {
            get { return isMpp; }
            // Nothing ties this flag to MppCount; each is set on its own, so a count can be
            // nonzero while the flag is false.
            set { isMpp = value; RaisePropertyChanged("IsMpp"); }
        }
        /// <summary>
        /// 绘本POINT数目
        /// </summary>
        private int mppCount;

        public int MppCount
        {
            get { return mppCount; }
            set { mppCount = value; RaisePropertyChanged("MppCount"); }
        }
        /// <summary>
        /// Created with the object, so BookPhotoList is non-null unless a caller assigns null
        /// through its setter.
        /// </summary>
        private ObservableCollection<BookPhotoModel> bookPhotoList = new ObservableCollection<BookPhotoModel>();
    }
}
