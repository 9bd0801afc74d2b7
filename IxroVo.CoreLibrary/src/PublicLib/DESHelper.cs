/*
 * Encrypts and decrypts strings with DES, turning the ciphertext into uppercase hex and back. Key
 * and IV are both the first 8 characters of the MD5 hex digest of the key string, as ASCII bytes,
 * and the one-argument overloads use fKey. Encrypt returns the input unchanged on any failure, and
 * so does one-argument Decrypt, while Decrypt with an explicit key lets exceptions through.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web.Security;

namespace IxroVo.CoreLibrary.PublicLib
{
    /// <summary>
    ///  类名：DESHelper
    ///  创建时间:2016年04月06日
    /// </summary>
    public class DESHelper
    {
        #region 加密方法
        private static string fKey = "YOUR_DES_KEY";
        public static string Encrypt(string Text)
        {
            return Encrypt(Text, fKey);
        }
        /// <summary>
        /// 加密数据
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string Encrypt(string Text, string sKey)
        {
            try
            {
                string result = Text;
                using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
                {
                    byte[] inputByteArray = Encoding.UTF8.GetBytes(Text);
                    // The MD5 comes back as 32 hex characters; taking 8 gives the 8-byte key DES
                    // needs, and the IV is those same 8 bytes.
                    des.Key = Encoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
                    des.IV = Encoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(inputByteArray, 0, inputByteArray.Length);
                            // FlushFinalBlock writes the padded last block before the buffer is
                            // read, without it that block would be missing. With the default
                            // padding a 5-byte input becomes 8 bytes (16 hex characters) and an
                            // 8-byte input becomes 16 bytes.
                            cs.FlushFinalBlock();
                            StringBuilder ret = new StringBuilder();
                            foreach (byte b in ms.ToArray())
                            {
                                // Two uppercase hex digits per byte, so the text is twice the
                                // ciphertext length.
                                ret.AppendFormat("{0:X2}", b);
                            }
                            result = ret.ToString();
                        }
                    }
                }
                return result;
            }
            catch
            {
                return Text;
            }
        }

        public static string Decrypt(string Text)
        {
            try
            {
                return Decrypt(Text, fKey);
            }
            catch
            {
                // Bad hex, a wrong key or bad padding throws inside the two-argument overload and
                // becomes a return of the input here.
                return Text;
            }
        }
        /// <summary>
        /// 解密数据
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string Decrypt(string Text, string sKey)
        {
            string result = Text;
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                int len;
                // Each pair of hex characters becomes one byte and an odd last character is
                // ignored; for example, 0AFF gives the bytes 0x0A and 0xFF.
                len = Text.Length / 2;
                byte[] inputByteArray = new byte[len];
                int x, i;
                for (x = 0; x < len; x++)
                {
                    i = Convert.ToInt32(Text.Substring(x * 2, 2), 16);
                    inputByteArray[x] = (byte)i;
                }
                des.Key = Encoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
                des.IV = Encoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(inputByteArray, 0, inputByteArray.Length);
                        cs.FlushFinalBlock();
                        result = Encoding.UTF8.GetString(ms.ToArray());
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
