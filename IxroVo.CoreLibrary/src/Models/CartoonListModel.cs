using Newtonsoft.Json;
using GalaSoft.MvvmLight;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 动画视频列表实体
    /// </summary>
    public class CartoonListModel
    {
        /// <summary>
        /// 视频列表ID
        /// </summary>
        [JsonProperty("CartoonId")]
        public string CartoonId { get; set; }

        /// <summary>
        /// 视频列表名称
        /// </summary>
        [JsonProperty("CartoonName")]
        public string CartoonName { get; set; }

        /// <summary>
        /// 封面图片
        /// </summary>
        [JsonProperty("CoverImg")]
        public string CoverImg { get; set; }

        /// <summary>
        /// 是否单独视频
        /// </summary>
        [JsonProperty("IsSingle")]
        public int IsSingle { get; set; }

        /// <summary>
        /// 视频数量
        /// </summary>
        [JsonProperty("SingleNum")]
        public int SingleNum { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [JsonProperty("Des")]
        public string Des { get; set; }

        /// <summary>
        /// 总播放次数
        /// </summary>
        [JsonProperty("TotalPlayNum")]
        public int TotalPlayNum { get; set; }

    }
}
