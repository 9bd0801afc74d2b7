using Newtonsoft.Json;
using GalaSoft.MvvmLight;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// Music playlist. SongCount comes from the server and may differ from MusicList length when
    /// the list is not loaded. IsDefault uses 1 for yes and 0 for no; AdderId identifies the
    /// creator.
    /// </summary>
    public class MusicMenuModel
    {
        /// <summary>
        /// 音乐列表ID
        /// </summary>
        [JsonProperty("MenuId")]
        public string MenuId { get; set; }

        /// <summary>
        /// 音乐列表名称
        /// </summary>
        [JsonProperty("MenuName")]
        public string MenuName { get; set; }

        /// <summary>
        /// 封面图片
        /// </summary>
        [JsonProperty("CoverImg")]
        public string CoverImg { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [JsonProperty("Des")]
        public string Des { get; set; }

        /// <summary>
        /// 创建者名称
        /// </summary>
        [JsonProperty("AdderName")]
        public string AdderName { get; set; }

        /// <summary>
        /// 创建者ID
        /// </summary>
        [JsonProperty("AdderId")]
        public string AdderId { get; set; }

        /// <summary>
        /// 音乐数量
        /// </summary>
        [JsonProperty("SongCount")]
        public int SongCount { get; set; }

        /// <summary>
        /// 是否默认（1是 0否）
        /// </summary>
        [JsonProperty("IsDefault")]
        public int IsDefault { get; set; }

        /// <summary>
        /// 关联的音乐列表
        /// </summary>
        [JsonProperty("MusicList")]
        public MusicModel[] MusicList { get; set; }
    }
}
