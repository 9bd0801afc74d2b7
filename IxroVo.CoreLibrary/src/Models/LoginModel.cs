using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 登录实体
    /// </summary>
    public class LoginModel
    {
        /// <summary>
        /// 用户名
        /// </summary>
        [JsonProperty("UserName")]
        public string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        [JsonProperty("Password")]
        public string Password { get; set; }

        /// <summary>
        /// 机顶盒设备ID
        /// </summary>
        [JsonProperty("DeviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// 应用ID 由服务器生成，区分设备来源APPID，此参数用于PC转换为音视频推送
        /// </summary>
        [JsonProperty("AppId")]
        public string AppId { get; set; }

        /// <summary>
        /// 操作系统的名称
        /// </summary>
        [JsonProperty("OSName")]
        public string OSName { get; set; }

        /// <summary>
        /// 应用程序版本的名称
        /// </summary>
        [JsonProperty("VersionName")]
        public string VersionName { get; set; }
    }
}
