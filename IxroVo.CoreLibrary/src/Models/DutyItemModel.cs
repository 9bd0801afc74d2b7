using Newtonsoft.Json;
using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 积分项
    /// </summary>
    public class DutyItemModel
    {
        /// <summary>
        /// 积分项ID
        /// </summary>
        [JsonProperty("DutyItemId")]
        public string DutyItemId { get; set; }

        /// <summary>
        /// 积分项名称
        /// </summary>
        [JsonProperty("DutyItemName")]
        public string DutyItemName { get; set; }

        /// <summary>
        /// 积分项图标
        /// </summary>
        [JsonProperty("DutyItemLogo")]
        public string DutyItemLogo { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        [JsonProperty("AddDate")]
        public DateTime AddDate { get; set; }
    }
}
