using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 图片请求模型
    /// </summary>
    public class AddPhotoModel
    {
        /// <summary>
        /// 图片主键
        /// </summary>
        [JsonProperty("PhotoId")]
        public string PhotoId { get; set; }

        /// <summary>
        /// 图片名称
        /// </summary>
        [JsonProperty("PhotoName")]
        public string PhotoName { get; set; }
        /// <summary>
        /// 图片路径
        /// </summary>
        [JsonProperty("PhotoPath")]
        public string PhotoPath { get; set; }

        /// <summary>
        /// 经度
        /// </summary>
        [JsonProperty("Longitude")]
        public string Longitude { get; set; }

        /// <summary>
        /// 纬度
        /// </summary>
        [JsonProperty("Latitude")]
        public string Latitude { get; set; }

        /// <summary>
        /// 拍摄日期
        /// </summary>
        [JsonProperty("ShootDate")]
        public string ShootDate { get; set; }
    }
}
