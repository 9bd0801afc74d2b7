using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 添加画册请求模型。
    /// </summary>
    public class AddAlbumModel
    {
        /// <summary>
        /// 画册主键
        /// </summary>
        [JsonProperty("AlbumId")]
        public string AlbumId { get; set; }
        /// <summary>
        /// 画册名
        /// </summary>
        [JsonProperty("AlbumName")]
        public string AlbumName { get; set; }
        /// <summary>
        /// 画册描述
        /// </summary>
        [JsonProperty("Des")]
        public string Des { get; set; }
        /// <summary>
        /// 所属班级
        /// </summary>
        [JsonProperty("ClassId")]
        public string ClassId { get; set; }
        /// <summary>
        /// 添加人
        /// </summary>
        [JsonProperty("TeacherId")]
        public string TeacherId { get; set; }
    }
}
