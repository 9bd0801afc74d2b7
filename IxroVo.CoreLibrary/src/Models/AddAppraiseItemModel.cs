using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 自定义评价项
    /// </summary>
    public class AddAppraiseItemModel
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
        /// 评价类型ID
        /// </summary>
        [JsonProperty("TypeId")]
        public string TypeId { get; set; }

        /// <summary>
        /// 教师ID
        /// </summary>
        [JsonProperty("TeacherId")]
        public string TeacherId { get; set; }
    }
}
