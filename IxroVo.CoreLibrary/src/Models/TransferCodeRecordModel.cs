using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 视频转换记录实体
    /// </summary>
    public class TransferCodeRecordModel
    {
        /// <summary>
        /// 视频ID
        /// </summary>
        [JsonProperty("videoId")]
        public string VideoId { get; set; }

        /// <summary>
        /// 视频名称
        /// </summary>
        [JsonProperty("videoName")]
        public string VideoName { get; set; }

        /// <summary>
        /// 视频在服务器上的绝对路径
        /// </summary>
        [JsonProperty("videoPath")]
        public string VideoPath { get; set; }
    }
}
