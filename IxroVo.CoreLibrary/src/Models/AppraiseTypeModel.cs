/*
 * Holds one appraisal type read from JSON, together with the appraisal items that belong to it in
 * ItemList. A single deserialization therefore yields both the type and its nested
 * AppraiseItemModel entries.
 */
using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// ItemList stays null when the JSON has no ItemList key, so check it before enumerating.
    /// </summary>
    public class AppraiseTypeModel
    {
        /// <summary>
        /// 评价类型
        /// </summary>
        [JsonProperty("TypeId")]
        public string TypeId { get; set; }

        /// <summary>
        /// 类型名称
        /// </summary>
        [JsonProperty("TypeName")]
        public string TypeName { get; set; }

        /// <summary>
        /// 是否内置类型
        /// </summary>
        [JsonProperty("IsFixed")]
        public int IsFixed { get; set; }

        /// <summary>
        /// 默认状态的logo
        /// </summary>
        [JsonProperty("DefaultIcon")]
        public string DefaultIcon { get; set; }

        /// <summary>
        /// 鼠标过的icon
        /// </summary>
        [JsonProperty("MouseOverIcon")]
        public string MouseOverIcon { get; set; }

        /// <summary>
        /// 评价包含的项
        /// </summary>
        [JsonProperty("ItemList")]
        public AppraiseItemModel[] ItemList { get; set; }
    }
}
