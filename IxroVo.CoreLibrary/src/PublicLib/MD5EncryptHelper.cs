/*
 * Computes the MD5 digest of a string's UTF-8 bytes and returns it as 32 hexadecimal characters:
 * uppercase from Encry, lowercase from GetMD5HashFromStr.
 */
using System.Security.Cryptography;
using System.Text;

namespace IxroVo.CoreLibrary.PublicLib
{
    /// <summary>
    /// MD5加密帮助类
    /// </summary>
    public static class MD5EncryptHelper
    {
        /// <summary>
        /// MD5加密，返回大写的32位十六进制字符串
        /// </summary>
        /// <param name="text">原文</param>
        /// <returns>密文</returns>
        public static string Encry(string text)
        {
            return Hash(text, "X2");
        }

        /// <summary>
        /// 获取字符串的MD5值，返回小写的32位十六进制字符串
        /// </summary>
        /// <param name="text">字符串</param>
        /// <returns>MD5值</returns>
        public static string GetMD5HashFromStr(string text)
        {
            return Hash(text, "x2");
        }

        private static string Hash(string text, string format)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                // A null text is hashed as the empty string instead of throwing.
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)))
                {
                    // Each of the 16 digest bytes becomes two hex digits; "X2" gives uppercase and
                    // "x2" lowercase.
                    sb.Append(b.ToString(format));
                }
                return sb.ToString();
            }
        }
    }
}
