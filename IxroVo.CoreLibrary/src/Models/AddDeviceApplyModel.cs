using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 添加备用设备申请实体
    /// </summary>
    public class AddDeviceApplyModel
    {
        /// <summary>
        /// 申请教师ID
        /// </summary>
        [JsonProperty("TeacherId")]
        public string TeacherId { get; set; }

        /// <summary>
        /// 要申请的设备ID
        /// </summary>
        [JsonProperty("DeviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// 申请原因
        /// </summary>
        [JsonProperty("Reason")]
        public string Reason { get; set; }
    }
}
