using Newtonsoft.Json;
using GalaSoft.MvvmLight;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 动画视频实体
    /// </summary>
    public class CartoonSingleModel
    {
        /// <summary>
        /// 视频ID
        /// </summary>
        [JsonProperty("SingleId")]
        public string SingleId { get; set; }

        /// <summary>
        /// 封面图片
        /// </summary>
        [JsonProperty("CoverImg")]
        public string CoverImg { get; set; }

        /// <summary>
        /// flv路径
        /// </summary>
        [JsonProperty("FlvPath")]
        public string FlvPath { get; set; }

        /// <summary>
        /// mp4路径
        /// </summary>
        [JsonProperty("Mp4Path")]
        public string Mp4Path { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty("SingleName")]
        public string SingleName { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        [JsonProperty("OrderNum")]
        public int OrderNum { get; set; }

        /// <summary>
        /// 总时长
        /// </summary>
        [JsonProperty("TotalTime")]
        public string TotalTime { get; set; }

    }
}
