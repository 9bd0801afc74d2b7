/*
 * Offers two encryption schemes. The string and byte-array overloads use DES; key and IV are both
 * the first 8 characters of the MD5 hex digest of the key string, and the string forms turn
 * ciphertext into upper-case hex and back. EncryptFile and DecryptFile use 256-bit Rijndael with a
 * key derived from fKey and a random 16-byte salt. The file holds the IV and salt, then the
 * encrypted length, tag, data and SHA-256 of the data; DecryptFile throws DESEncryptException when
 * the tag, hash or length doesn't match.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web.Security;

namespace IxroVo.CoreLibrary.PublicLib
{
    /// <summary>
    /// Thrown only by DecryptFile, on a tag, hash or length mismatch.
    /// </summary>
    public class DESEncryptException : ApplicationException
    {
        public DESEncryptException(string msg)
            : base(msg)
        {

        }
    }

    public class DESEncryptHelper
    {
        /// <summary>
        /// 默认密钥-密钥的长度不小于8位
        /// </summary>
        private static string fKey = "PLACEHOLDER_KEY";

        /// <summary>
        /// Written just after the length inside every encrypted file and compared on decrypt. A
        /// damaged file, or one decrypted with another key, usually fails this check first.
        /// </summary>
        private const ulong FC_TAG = 0xFC010203040506CFuL;
        /// <summary>
        /// Chunk size for copying file data. DecryptFile also uses it to split the stored length
        /// into full chunks and a remainder.
        /// </summary>
        private const int BUFFER_SIZE = 128 * 1024;

        // random number generator for security tokens
        private static RandomNumberGenerator rand = new RNGCryptoServiceProvider();

        #region 加密方法

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="inputByteArray"></param>
        /// <returns></returns>
        public static Stream Encrypt(byte[] inputByteArray)
        {
            // Uses the default key fKey.
            return Encrypt(inputByteArray, fKey);
        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        public static string Encrypt(string Text)
        {
            return Encrypt(Text, fKey);
        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string Encrypt(string Text, string sKey)
        {
            // On any exception, such as a null Text, the original Text is returned unchanged
            // instead of hex.
            try
            {
                string result = Text;
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                try
                {
                    // Encoding.Default follows the machine's code page, so Decrypt gives back the
                    // same text only when run with the same default.
                    byte[] inputByteArray = Encoding.Default.GetBytes(Text);
                    // Key and IV are the same 8 ASCII bytes, taken from the start of the MD5 hex
                    // digest of sKey.
                    des.Key = ASCIIEncoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
                    des.IV = ASCIIEncoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
                    MemoryStream ms = new MemoryStream();
                    try
                    {
                        CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
                        try
                        {
                            cs.Write(inputByteArray, 0, inputByteArray.Length);
                            // FlushFinalBlock pads and writes the last 8-byte DES block before ms
                            // is read; without it ToArray would miss the tail. A 5-byte input
                            // gives 8 ciphertext bytes and 16 hex characters.
                            cs.FlushFinalBlock();
                            StringBuilder ret = new StringBuilder();
                            try
                            {
                                foreach (byte b in ms.ToArray())
                                {
                                    ret.AppendFormat("{0:X2}", b);
                                }
                                result = ret.ToString();
                            }
                            finally
                            {
                                ret = null;
                            }
                        }
                        finally
                        {
                            cs.Close();
                            cs.Dispose();
                        }
                    }
                    finally
                    {
                        ms.Close();
                        ms.Dispose();
                    }
                }
                finally
                {
                    des.Clear();
                    des = null;
                }
                return result;
            }
            catch
            {
                return Text;
            }
        }

        /// <summary>
        /// Returns ms rewound to position 0 and holding the ciphertext. cs isn't closed because
        /// closing a CryptoStream closes the stream under it, so the caller owns ms.
        /// </summary>
        public static Stream Encrypt(byte[] inputByteArray, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = ASCIIEncoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            des.IV = ASCIIEncoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            ms.Position = 0;
            return ms;
        }

        #endregion

        #region 解密方法

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="inputByteArray"></param>
        /// <returns></returns>
        public static Stream Decrypt(byte[] inputByteArray)
        {
            return Decrypt(inputByteArray, fKey);
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        public static string Decrypt(string Text)
        {
            try
            {
                // Only this overload catches: invalid hex, a wrong key or bad padding returns Text
                // unchanged. Decrypt(Text, sKey) itself lets the exception through.
                return Decrypt(Text, fKey);
            }
            catch
            {
                return Text;
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="inputByteArray"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static Stream Decrypt(byte[] inputByteArray, string sKey)
        {
            // Mirror of Encrypt(byte[], string) using the decryptor. A wrong key or damaged
            // padding throws at FlushFinalBlock.
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = ASCIIEncoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            des.IV = ASCIIEncoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string Decrypt(string Text, string sKey)
        {
            string result = Text;
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            try
            {
                // Parses two hex characters per byte and drops an odd trailing character, so
                // "0A1B2" gives the bytes 0x0A and 0x1B.
                int len; len = Text.Length / 2;
                byte[] inputByteArray = new byte[len];
                int x, i;
                for (x = 0; x < len; x++)
                {
                    i = Convert.ToInt32(Text.Substring(x * 2, 2), 16);
                    inputByteArray[x] = (byte)i;
                }
                des.Key = ASCIIEncoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
                des.IV = ASCIIEncoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
                MemoryStream ms = new MemoryStream();
                try
                {
                    CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
                    try
                    {
                        cs.Write(inputByteArray, 0, inputByteArray.Length);
                        cs.FlushFinalBlock();
                        // Decodes with Encoding.Default, matching the encoding the string Encrypt
                        // used.
                        result = Encoding.Default.GetString(ms.ToArray());
                    }
                    finally
                    {
                        cs.Close();
                        cs.Dispose();
                    }
                }
                finally
                {
                    ms.Close();
                    ms.Dispose();
                }
            }
            finally
            {
                des.Clear();
                des = null;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// 检查字节数组是否相等（数据完整性检查）
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <returns></returns>
        private static bool CheckByteArrays(byte[] b1, byte[] b2)
        {
            // Unequal lengths return false without comparing; otherwise it returns false at the
            // first differing byte.
            if (b1.Length == b2.Length)
            {
                for (int i = 0; i < b1.Length; i++)
                {
                    if (b1[i] != b2[i])
                        return false;
                }
                return true;
            }
            return false;
        }

        private static SymmetricAlgorithm CreateRijndael(string password, byte[] salt)
        {
            // The same password and salt always derive the same 32 bytes, which is how DecryptFile
            // rebuilds the key from the stored salt. The IV is not set here; the callers set it.
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, salt, "SHA256", 1000);

            Rijndael result = Rijndael.Create();
            result.KeySize = 256;
            // set the private key
            result.Key = pdb.GetBytes(32);
            result.Padding = PaddingMode.PKCS7;

            return result;
        }

        private static byte[] GenerateRandomBytes(int count)
        {
            byte[] tokenBytes = new byte[count];
            rand.GetBytes(tokenBytes);
            return tokenBytes;
        }

        #region 加密文件

        /// <summary>
        /// 对文件进行加密操作
        /// </summary>
        /// <param name="inFile">加密前数据来源文件路径全称</param>
        /// <param name="outFile">加密后数据写入文件路径全称</param>
        public static void EncryptFile(string inFile, string outFile)
        {
            // FileShare.ReadWrite lets the input be read even while another handle has it open for
            // writing.
            using (FileStream inputFileStream = new FileStream(inFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (FileStream outFilestream = File.Create(outFile))
            {
                long length = inputFileStream.Length;

                byte[] buffer = new byte[BUFFER_SIZE];
                int bytesRead = -1;

                long samples = 0;

                // A fresh random IV and salt for each file are written unencrypted as the first 32
                // bytes, so DecryptFile can read them before creating its decryptor.
                byte[] iv = GenerateRandomBytes(16);
                byte[] salt = GenerateRandomBytes(16);

                var rijndael = CreateRijndael(fKey, salt);
                rijndael.IV = iv;

                outFilestream.Write(iv, 0, iv.Length);
                outFilestream.Write(salt, 0, salt.Length);

                System.Security.Cryptography.HashAlgorithm hasher = System.Security.Cryptography.SHA256.Create();
                // The plain bytes go both through the encryptor to the file and through SHA-256
                // into Stream.Null. The hash therefore covers only file content, not the 16-byte
                // length and tag header.
                using (CryptoStream encryptionStream = new CryptoStream(outFilestream, rijndael.CreateEncryptor(), CryptoStreamMode.Write))
                using (CryptoStream hashCalculationStream = new CryptoStream(Stream.Null, hasher, CryptoStreamMode.Write))
                {
                    BinaryWriter encryptedWriter = new BinaryWriter(encryptionStream);

                    // 头部：8 -> 原始文件大小
                    encryptedWriter.Write(length);
                    // 头部：8 -> FC加密软件防伪标签
                    encryptedWriter.Write(FC_TAG);

                    // For a 1000-byte file, 8 + 8 + 1000 + 32 = 1048 bytes pass through the
                    // encryptor. PKCS7 pads this to 1056, so the output is 32 + 1056 = 1088 bytes.
                    while ((bytesRead = inputFileStream.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        encryptionStream.Write(buffer, 0, bytesRead);
                        hashCalculationStream.Write(buffer, 0, bytesRead);
                        samples += bytesRead;
                    }

                    // Closing the hash stream finalizes the digest; hasher.Hash is only valid
                    // after this.
                    hashCalculationStream.Flush();
                    hashCalculationStream.Close();

                    // 尾部写入校验数据
                    byte[] hash = hasher.Hash;
                    // The hash goes through the encryptor, so it sits encrypted after the data,
                    // where DecryptFile expects it.
                    encryptionStream.Write(hash, 0, hash.Length);

                    encryptionStream.Flush();
                    // Closing emits the final padded block, which completes the file.
                    encryptionStream.Close();
                }
            }
        }

        #endregion

        #region 解密文件

        /// <summary>
        /// 对文件进行解密操作
        /// </summary>
        /// <param name="inFile"></param>
        /// <param name="outFile"></param>
        public static void DecryptFile(string inFile, string outFile)
        {
            using (FileStream encryptedFileStream = File.OpenRead(inFile))
            using (FileStream outFileStream = File.Create(outFile))
            {
                long fileLength = encryptedFileStream.Length;

                byte[] buffer = new byte[BUFFER_SIZE];
                int bytesRead = -1;
                int available = 0;
                long samples = 0;

                byte[] iv = new byte[16];
                // Reads the IV and salt in the same order EncryptFile wrote them.
                encryptedFileStream.Read(iv, 0, 16);

                byte[] salt = new byte[16];
                encryptedFileStream.Read(salt, 0, 16);
                var rijndael = CreateRijndael(fKey, salt);
                rijndael.IV = iv;

                available = 16 + 16;
                long originalLength = -1;

                System.Security.Cryptography.HashAlgorithm hasher = System.Security.Cryptography.SHA256.Create();
                using (CryptoStream decryptStream = new CryptoStream(encryptedFileStream, rijndael.CreateDecryptor(), CryptoStreamMode.Read))
                using (CryptoStream hashCalculationStream = new CryptoStream(Stream.Null, hasher, CryptoStreamMode.Write))
                {
                    BinaryReader reader = new BinaryReader(decryptStream);

                    // The header is read through the decryptor: length first, then tag.
                    originalLength = reader.ReadInt64();
                    ulong fc_tag = reader.ReadUInt64();
                    if (FC_TAG != fc_tag)
                    {
                        throw new DESEncryptException("文件被破坏");
                    }

                    // For example, originalLength 300000 gives total 2 full 131072-byte chunks and
                    // left 37856.
                    long total = originalLength / BUFFER_SIZE;
                    long left = originalLength % BUFFER_SIZE;

                    for (int i = 0; i < total; i++)
                    {
                        bytesRead = decryptStream.Read(buffer, 0, buffer.Length);
                        outFileStream.Write(buffer, 0, bytesRead);
                        hashCalculationStream.Write(buffer, 0, bytesRead);
                        available += bytesRead;
                        samples += bytesRead;
                    }

                    if (left > 0)
                    {
                        bytesRead = decryptStream.Read(buffer, 0, (int)left);
                        outFileStream.Write(buffer, 0, bytesRead);
                        hashCalculationStream.Write(buffer, 0, bytesRead);
                        available += bytesRead;
                        samples += bytesRead;
                    }

                    // The output file is closed before the hash check, so a damaged file still
                    // leaves its written output on disk when the exception is thrown.
                    hashCalculationStream.Flush();
                    hashCalculationStream.Close();
                    outFileStream.Flush();
                    outFileStream.Close();

                    // The 32 bytes that follow exactly originalLength bytes of data must equal the
                    // SHA-256 of what was written.
                    byte[] hashVal = hasher.Hash;
                    byte[] checkHashVal = new byte[hasher.HashSize / 8];
                    bytesRead = decryptStream.Read(checkHashVal, 0, checkHashVal.Length);
                    if (checkHashVal.Length != bytesRead || !CheckByteArrays(checkHashVal, hashVal))
                    {
                        throw new DESEncryptException("文件被破坏");
                    }
                }

                // samples sums the bytes actually read. This check is reached only after the hash
                // matched.
                if (samples != originalLength)
                {
                    throw new DESEncryptException("文件大小不匹配");
                }
            }
        }

        #endregion

    }
}
