using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 资源文件
    /// </summary>
    public class FileModel
    {
        /// <summary>
        /// ID
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string Id { set; get; }
        /// <summary>
        /// 文件名
        /// </summary>
        [JsonProperty(PropertyName = "FileName")]
        public string FileName { set; get; }
        /// <summary>
        /// 文件路径
        /// </summary>
        [JsonProperty(PropertyName = "FilePath")]
        public string FilePath { set; get; }
        /// <summary>
        /// 缩略图路径
        /// </summary>
        [JsonProperty(PropertyName = "Thumbnail")]
        public string Thumbnail { set; get; }
        /// <summary>
        /// 转码Mp4路径
        /// </summary>
        [JsonProperty(PropertyName = "Mp4Path")]
        public string Mp4Path { set; get; }
        /// <summary>
        /// 展示图片路径
        /// </summary>
        [JsonProperty(PropertyName = "ImagePath")]
        public string ImagePath { set; get; }
    }
}
