using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// http请求实体
    /// </summary>
    public class HttpResponseModel
    {
        /// <summary>
        /// 状态
        /// </summary>
        [JsonProperty("ResponseStatus")]
        public int ResponseStatus { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        [JsonProperty("ErrorMessage")]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        [JsonProperty("Data")]
        public object Data { get; set; }
    }
}
