using IxroVo.CoreLibrary.Models;
using Newtonsoft.Json;


namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 返回Key值带比较的实体
    /// </summary>
    public class ReturnDicModel
    {
        /// <summary>
        /// 键值
        /// </summary>
        [JsonProperty("Vaule")]
        public object Vaule { get; set; }

        /// <summary>
        /// key值
        /// </summary>
        [JsonProperty("JsonValue")]
        public string JsonValue { get; set; }

        /// <summary>
        /// 用于前段缓存时判断是否被更新，如果为true说明未被更新
        /// </summary>
        [JsonProperty("IsSameWithCache")]
        public bool IsSameWithCache { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="value">列表对象值</param>
        /// <param name="jsonValue">Json格式的字符串</param>
        /// <param name="isSameWithCache">是否与缓存相同</param>
        public ReturnDicModel(object value, string jsonValue, bool isSameWithCache)
        {
            // The "Vaule" spelling is also the JSON key, so renaming it would break both sides.
            Vaule = value;

            // Serialized form of value, which can be compared with a cached copy.
            JsonValue = jsonValue;

            // True means the cache still matches and the client can reuse its cached data.
            IsSameWithCache = isSameWithCache;
        }
    }
}
