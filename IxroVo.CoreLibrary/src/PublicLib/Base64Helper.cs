using System;
using System.Text;

namespace IxroVo.CoreLibrary.PublicLib
{
    public class Base64Helper
    {
        /// <summary>
        /// 使用 UTF8-Base64 编码
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string Base64Encode(string source)
        {
            return Base64Encode(Encoding.UTF8, source);
        }

        /// <summary>
        /// 使用 指定编码-Base64编码
        /// </summary>
        /// <param name="encodeType"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public static string Base64Encode(Encoding encodeType, string source)
        {
            string encode = string.Empty;
            // GetBytes sits outside the try, so a null source throws to the caller instead of
            // being returned.
            byte[] bytes = encodeType.GetBytes(source);
            try
            {
                // Under UTF-8, "abc" gives bytes 61 62 63 and encodes to "YWJj".
                encode = Convert.ToBase64String(bytes);
            }
            catch
            {
                encode = source;
            }

            return encode;
        }

        /// <summary>
        /// 使用 UTF8-Base64 解码
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static string Base64Decode(string result)
        {
            return Base64Decode(Encoding.UTF8, result);
        }

        /// <summary>
        /// 使用 指定编码-Base64 解码
        /// </summary>
        /// <param name="encodeType"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static string Base64Decode(Encoding encodeType, string result)
        {
            string decode = string.Empty;
            // Malformed Base64 throws FormatException here, outside the try; only a failing text
            // decode returns the input unchanged.
            byte[] bytes = Convert.FromBase64String(result);
            try
            {
                decode = encodeType.GetString(bytes);
            }
            catch
            {
                decode = result;
            }

            return decode;
        }
    }
}
