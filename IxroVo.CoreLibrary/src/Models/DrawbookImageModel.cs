/*
 * One picture-book page image from JSON, carrying its ID, full image path, thumbnail path and
 * OrderNum, which gives the page's display position.
 */
using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    public class DrawbookImageModel
    {
        /// <summary>
        ///  绘本图片ID
        /// </summary>
        [JsonProperty("Id")]
        public string Id { get; set; }

        /// <summary>
        /// 绘本图片路径
        /// </summary>
        [JsonProperty("ImagePath")]
        public string ImagePath { get; set; }

        /// <summary>
        /// Thumbnail path, read from the JSON key Thumbnail and separate from ImagePath.
        /// </summary>
        [JsonProperty("Thumbnail")]
        public string Thumbnail { get; set; }

        /// <summary>
        /// 绘本图片显示顺序
        /// </summary>
        [JsonProperty("OrderNum")]
        public int OrderNum { get; set; }
    }
}
