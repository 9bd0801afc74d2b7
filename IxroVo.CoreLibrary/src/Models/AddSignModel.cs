using Newtonsoft.Json;
using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 签到添加实体
    /// </summary>
    public class AddSignModel
    {
        /// <summary>
        /// 签到ID
        /// </summary>
        [JsonProperty("SignId")]
        public string SignId { get; set; }

        /// <summary>
        /// 签到时间
        /// </summary>
        [JsonProperty("SignTime")]
        public DateTime SignTime { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        [JsonProperty("StudentId")]
        public string StudentId { get; set; }

        /// <summary>
        /// 是否系统操作
        /// </summary>
        [JsonProperty("IsMachine")]
        public int IsMachine { get; set; }
    }
}
