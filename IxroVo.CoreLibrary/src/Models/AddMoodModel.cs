using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 往日请求模型
    /// </summary>
    public class AddMoodModel
    {
        /// <summary>
        /// 往日主键Id
        /// </summary>
        [JsonProperty("MoodId")]
        public string MoodId { get; set; }
        /// <summary>
        /// 往日内容
        /// </summary>
        [JsonProperty("Content")]
        public string Content { get; set; }

        /// <summary>
        /// 相册主键
        /// </summary>
        [JsonProperty("AlbumId")]
        public string AlbumId { get; set; }

        /// <summary>
        /// 是否是日志
        /// </summary>
        [JsonProperty("IsBlog")]
        public int IsBlog { get; set; }

        /// <summary>
        /// 添加人
        /// </summary>
        [JsonProperty("TeacherId")]
        public string TeacherId { get; set; }


        /// <summary>
        /// 班级Id
        /// </summary>
        [JsonProperty("ClassId")]
        public string ClassId { get; set; }

        /// <summary>
        /// 图片信息
        /// </summary>
        [JsonProperty("PhotoList")]
        public AddPhotoModel[] PhotoList { get; set; }

        /// <summary>
        /// 视频信息
        /// </summary>
        [JsonProperty("VideoList")]
        public AddVideoModel[] VideoList { get; set; }

        /// <summary>
        /// 标签
        /// </summary>
        [JsonProperty("Tags")]
        public string Tags { get; set; }
    }
}
