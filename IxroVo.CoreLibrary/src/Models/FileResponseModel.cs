/*
 * Result of a file request read from JSON: the IsSuccess flag, the StartOffset position value, and
 * Msg carrying the accompanying text.
 */
using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    public class FileResponseModel
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        [JsonProperty("IsSuccess")]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 起始位置（偏移量）
        /// </summary>
        [JsonProperty("StartOffset")]
        public int StartOffset { get; set; }

        [JsonProperty("Msg")]
        public string Msg { get; set; }
    }
}
