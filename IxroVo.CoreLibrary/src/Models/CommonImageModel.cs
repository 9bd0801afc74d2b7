/*
 * Describes one image read from JSON: its ID, name, thumbnail and full path, plus the IsManage int
 * flag sent with it.
 */
using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    public class CommonImageModel
    {
        /// <summary>
        /// 图片ID
        /// </summary>
        [JsonProperty("ImageId")]
        public string ImageId { get; set; }

        /// <summary>
        /// 题
        /// </summary>
        [JsonProperty("ImageName")]
        public string ImageName { get; set; }

        /// <summary>
        /// Thumbnail path, read from the JSON key of the same name and kept separate from
        /// ImagePath.
        /// </summary>
        [JsonProperty("Thumbnail")]
        public string Thumbnail { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        [JsonProperty("ImagePath")]
        public string ImagePath { get; set; }

        /// <summary>
        /// 是否管理
        /// </summary>
        [JsonProperty("IsManage")]
        public int IsManage { get; set; }
    }
}
