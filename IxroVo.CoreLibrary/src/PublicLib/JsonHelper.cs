using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.PublicLib
{
    /// <summary>
    /// Json序列化帮助类，也可作为扩展方法x.ToJson()、s.ToObject&lt;T&gt;()使用
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// 对象序列化为Json字符串
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>Json字符串</returns>
        public static string ToJson(this object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Json字符串反序列化为对象
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="json">Json字符串</param>
        /// <returns>对象</returns>
        public static T ToObject<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
