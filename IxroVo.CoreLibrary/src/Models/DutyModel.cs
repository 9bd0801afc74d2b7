/*
 * Points item held in StudentSituationModel.Duty. It is shaped like DutyItemModel but bound to the
 * JSON keys DutyId, DutyName and DutyLogo, so JSON written for one type leaves the other's
 * matching fields unset.
 */
using IxroVo.CoreLibrary.Models.Record;
using Newtonsoft.Json;
using System;

namespace IxroVo.CoreLibrary.Models
{
    public class DutyModel
    {
        /// <summary>
        /// 积分项ID
        /// </summary>
        [JsonProperty("DutyId")]
        public string DutyId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty("DutyName")]
        public string DutyName { get; set; }

        /// <summary>
        /// 图标
        /// </summary>
        [JsonProperty("DutyLogo")]
        public string DutyLogo { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        [JsonProperty("AddDate")]
        public DateTime AddDate { get; set; }
    }
}
