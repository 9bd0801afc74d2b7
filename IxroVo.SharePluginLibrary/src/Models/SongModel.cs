/*
 * Describes one song for a player list as an MvvmLight view model that also round-trips through
 * Json.NET. Serialization is opt-in, so only members marked with JsonProperty are written or read,
 * and the UI flags IsSelected and IsPlaying stay local to each instance. Most setters raise
 * PropertyChanged under their own property name so bound playback controls update, while SongName
 * and SongUrl store silently. Time is kept twice, as display text and as a value in seconds. The
 * two forms are set independently, so whoever updates one must update the other.
 */
using Newtonsoft.Json;

namespace IxroVo.SharePluginLibrary.Models
{
    /// <summary>
    /// 摘要：
    ///     歌曲实体类
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class SongModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Public Members

        /// <summary>
        /// 摘要：
        ///     歌曲Id
        /// </summary>
        [JsonProperty(PropertyName = "SongId")]
        public string SongId { get; set; }

        /// <summary>
        /// 摘要：
        ///     歌曲名
        /// </summary>
        [JsonProperty(PropertyName = "SongName")]
        public string SongName
        {
            // Setting SongName raises no change notification, so a bound view reads it only when
            // it binds.
            get { return songName; }
            set { songName = value; }
        }

        /// <summary>
        /// 摘要：
        ///     歌曲时长
        /// </summary>
        [JsonProperty(PropertyName = "SongTotalTime")]
        public string SongTotalTime
        {
            get { return songTotalTime; }
            set
            {
                songTotalTime = value;
                RaisePropertyChanged("SongTotalTime");
            }
        }

        /// <summary>
        /// 摘要：
        ///     歌曲时长数值（单位：秒）
        /// </summary>
        [JsonProperty(PropertyName = "SongTotalTimeValue")]
        public double SongTotalTimeValue
        {
            get { return songTotalTimeValue; }
            set
            {
                // Setting the numeric value does not touch SongTotalTime, and the text and the
                // number are never derived from each other here.
                songTotalTimeValue = value;
                RaisePropertyChanged("SongTotalTimeValue");
            }
        }

        /// <summary>
        /// 摘要：
        ///     歌曲播放时间
        /// </summary>
        [JsonProperty(PropertyName = "SongPlayPosition")]
        public string SongPlayPosition
        {
            get { return songPlayPosition; }
            set
            {
                songPlayPosition = value;
                RaisePropertyChanged("SongPlayPosition");
            }
        }

        /// <summary>
        /// 摘要：
        ///     歌曲播放时间数值（单位：秒）
        /// </summary>
        [JsonProperty(PropertyName = "SongPlayPositionValue")]
        public double SongPlayPositionValue
        {
            get { return songPlayPositionValue; }
            set
            {
                // Position and total are separate fields, and nothing here keeps
                // SongPlayPositionValue between 0 and SongTotalTimeValue.
                songPlayPositionValue = value;
                RaisePropertyChanged("SongPlayPositionValue");
            }
        }

        /// <summary>
        /// 摘要：
        ///     歌曲路径
        /// </summary>
        [JsonProperty(PropertyName = "SongUrl")]
        public string SongUrl
        {
            get { return songUrl; }
            set { songUrl = value; }
        }

        /// <summary>
        /// 摘要：
        ///     是否被选中
        /// </summary>
        public bool IsSelected
        {
            // This flag has no JsonProperty attribute, so under opt-in serialization it is neither
            // written nor restored.
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// 摘要：
        ///     是否正在播放
        /// </summary>
        public bool IsPlaying
        {
            get { return isPlaying; }
            set
            {
                // IsPlaying is also left out of JSON, so a deserialized song starts with the field
                // initializer's value of false.
                isPlaying = value;
                RaisePropertyChanged("IsPlaying");
            }
        }

        /// <summary>
        /// 摘要：
        ///     是否收藏
        /// </summary>
        [JsonProperty(PropertyName = "IsFavourite")]
        public bool IsFavourite
        {
            get { return isFavourite; }
            set
            {
                isFavourite = value;
                RaisePropertyChanged("IsFavourite");
            }
        }

        /// <summary>
        /// 摘要：
        ///     是否个人上传
        /// </summary>
        [JsonProperty(PropertyName = "IsPersonalUpload")]
        public bool IsPersonalUpload
        {
            get { return isPersonalUpload; }
            set
            {
                isPersonalUpload = value;
                RaisePropertyChanged("IsPersonalUpload");
            }
        }

        /// <summary>
        /// 摘要：
        ///     播放状态
        /// </summary>
        [JsonProperty(PropertyName = "PlayStatus")]
        public string PlayStatus
        {
            get { return playStatus; }
            set
            {
                playStatus = value;
                RaisePropertyChanged("PlayStatus");
            }
        }
        #endregion

        #region Private Members

        private string songName;
        private string songUrl;
        private bool isFavourite;
        private bool isPersonalUpload;
        private string playStatus;
        /// <summary>
        /// These are the starting values before any track data is set: both time texts read 00:00,
        /// the total value is 100 and the position value is 0, so a new song reports position 0 of
        /// 100.
        /// </summary>
        private string songTotalTime = "00:00";
        private double songTotalTimeValue = 100;
        private string songPlayPosition = "00:00";
        private double songPlayPositionValue = 0;
        private bool isSelected = false;
        private bool isPlaying = false;
        #endregion
    }
}
