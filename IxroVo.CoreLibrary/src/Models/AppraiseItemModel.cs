using Newtonsoft.Json;
using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 评价项实体
    /// </summary>
    public class AppraiseItemModel
    {
        /// <summary>
        /// 评价项ID
        /// </summary>
        [JsonProperty("ItemId")]
        public string ItemId { get; set; }

        /// <summary>
        /// 评价项名称
        /// </summary>
        [JsonProperty("ItemName")]
        public string ItemName { get; set; }

        /// <summary>
        /// 长词
        /// </summary>
        [JsonProperty("LongWord")]
        public string LongWord { get; set; }

        /// <summary>
        /// 默认评价等级
        /// </summary>
        [JsonProperty("AppraiseLevel")]
        public int AppraiseLevel { get; set; }

        /// <summary>
        /// 添加日期
        /// </summary>
        [JsonProperty("AddDate")]
        public DateTime AddDate { get; set; }
    }
}
