using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 视频请求模型
    /// </summary>
    public class AddVideoModel
    {
        /// <summary>
        /// 视频主键
        /// </summary>
        [JsonProperty("VideoId")]
        public string VideoId { get; set; }

        /// <summary>
        /// 视频名称
        /// </summary>
        [JsonProperty("VideoName")]
        public string VideoName { get; set; }

        /// <summary>
        /// 视频路径
        /// </summary>
        [JsonProperty("VideoPath")]
        public string VideoPath { get; set; }

        /// <summary>
        /// 拍摄日期
        /// </summary>
        [JsonProperty("ShootDate")]
        public string ShootDate { get; set; }

    }
}
