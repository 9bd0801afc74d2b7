/*
 * Describes a song list for binding. Its name and face image URL notify views when they change,
 * and the song collection is an ObservableCollection that reports its own adds and removals. The
 * ID, count, description and adder name are plain properties with no change notification.
 */
namespace IxroVo.SharePluginLibrary.Models
{
    /// <summary>
    /// 歌单Model
    /// </summary>
    public class SonglistModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Public Members
        /// <summary>
        /// 歌单名字
        /// </summary>
        public string SonglistName
        {
            get { return songlistName; }
            set
            {
                songlistName = value;
                RaisePropertyChanged("SonglistName");
            }
        }
        /// <summary>
        /// 歌单头像Url
        /// </summary>
        public string SonglistFaceUrl
        {
            get { return songlistFaceUrl; }
            set
            {
                songlistFaceUrl = value;
                RaisePropertyChanged("SonglistFaceUrl");
            }
        }
        /// <summary>
        /// 歌曲集合
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<SongModel> SonglistSongs
        {
            // The collection starts empty, so callers can add songs without a null check unless
            // the setter has been given null.
            get { return songlistSongs; }
            // Replacing the collection raises no PropertyChanged, so a view bound to the old
            // instance keeps showing that instance.
            set { songlistSongs = value; }
        }
        /// <summary>
        /// 歌单ID
        /// </summary>
        public string SongListId { get; set; }
        /// <summary>
        /// 歌单包含的歌曲数量
        /// </summary>
        public int SongCount { get; set; }
        /// <summary>
        /// 备注（上传的歌单信息）
        /// </summary>
        public string Des { get; set; }
        /// <summary>
        /// 上传歌单的名称（老师名字）
        /// </summary>
        public string AdderName { get; set; }

        #endregion

        #region Private Members
        /// <summary>
        /// 歌单名字
        /// </summary>
        private string songlistName;
        /// <summary>
        /// 歌单头像Url
        /// </summary>
        private string songlistFaceUrl;
        /// <summary>
        /// 歌曲集合
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<SongModel> songlistSongs = new System.Collections.ObjectModel.ObservableCollection<SongModel>();
        #endregion

        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        public SonglistModel()
        {
        }
        #endregion
    }
}
