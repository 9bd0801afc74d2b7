using Newtonsoft.Json;
using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 图片信息模型
    /// </summary>
    public class PhotoModel
    {
        /// <summary>
        /// 主键
        /// </summary>
        [JsonProperty("Id")]
        public string Id { get; set; }

        /// <summary>
        /// 图片名
        /// </summary>
        [JsonProperty("PhotoName")]
        public string PhotoName { get; set; }

        /// <summary>
        /// 播放url
        /// </summary>
        [JsonProperty("PhotoPath")]
        public string PhotoPath { get; set; }

        /// <summary>
        /// 缩略图
        /// </summary>
        [JsonProperty("Thumbnail")]
        public string Thumbnail { get; set; }

        /// <summary>
        /// 图片描述
        /// </summary>
        [JsonProperty("Des")]
        public string Des { get; set; }

        /// <summary>
        /// 是否喜欢 1：喜欢 0：不喜欢
        /// </summary>
        [JsonProperty("IsFavorite")]
        public int IsFavorite { get; set; }

        /// <summary>
        /// 是否可以管理；根据上传者及当前登录用户确认
        /// 1：可以管理 0：不可以管理
        /// </summary>
        [JsonProperty("IsManage")]
        public int IsManage { get; set; }

        /// <summary>
        /// 添加日期
        /// </summary>
        [JsonProperty("AddDate")]
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 添加人主键
        /// </summary>
        [JsonProperty("AdderId")]
        public string AdderId { get; set; }
    }
}
