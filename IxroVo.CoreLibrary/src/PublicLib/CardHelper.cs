/*
 * Wraps a native card-reader library so the program can open a reader, read a card's number and
 * switch a card between two fixed key sets. Every operation shares the static handle ihdev:
 * LoadDevice must run first to make it positive, UnloadDevice releases it and resets it to 0, and
 * the other public methods return empty or false while it is not positive. FindCardNo tries the
 * CheckCard key, then the CheckEncryptedCard key, and only if neither produces a number does it
 * fall back to a type-B request whose reply supplies the number.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace IxroVo.CoreLibrary.PublicLib
{
    public class CardHelper
    {
        /// <summary>
        /// The callers below treat a 0 return from each int-returning entry point as success.
        /// fw_init is the exception: its result is stored as the device handle and counts as valid
        /// only when positive.
        /// </summary>
        [DllImport("umf.DLL", EntryPoint = "fw_init")]
        private static extern int fw_init(Int16 _Port, Int32 _Baud);

        [DllImport("umf.DLL", EntryPoint = "fw_exit")]
        private static extern int fw_exit(int icdev);

        [DllImport("umf.DLL", EntryPoint = "fw_card")]
        private static extern int fw_card(Int32 icdev, byte _Mode, ref UInt64 _Snr);

        [DllImport("umf.DLL", EntryPoint = "fw_authentication")]
        private static extern int fw_authentication(Int32 icdev, byte _Mode, byte _SecNr);

        /// <summary>
        /// The native side writes into the StringBuilder's buffer, so callers give it a capacity in
        /// advance, as GetCardNo does with 64.
        /// </summary>
        [DllImport("umf.dll", EntryPoint = "fw_read_hex")]
        private static extern Int16 fw_read_hex(Int32 icdev, byte _Adr, System.Text.StringBuilder _Data);

        [DllImport("umf.DLL", EntryPoint = "fw_beep")]
        private static extern int fw_beep(Int32 icdev, Int32 _Msec);

        [DllImport("umf.DLL", EntryPoint = "fw_halt")]
        private static extern int fw_halt(Int32 icdev);

        /// <summary>
        /// Callers pass ref to element 0 of each array, so the native side receives the address of
        /// the whole array and reads the following bytes from it.
        /// </summary>
        [DllImport("umf.DLL", EntryPoint = "fw_changeb3")]
        private static extern int fw_changeb3(Int32 icdev, byte _SecNr, ref byte _KeyA, ref byte _CtrlW, byte _Bk, ref byte _KeyB);

        [DllImport("umf.DLL", EntryPoint = "fw_load_key")]
        private static extern int fw_load_key(Int32 icdev, byte _Mode, byte _SecNr, ref byte _NKey);

        [DllImport("umf.DLL", EntryPoint = "fw_getver")]
        private static extern int fw_getver(Int32 icdev, System.Text.StringBuilder _NKey);

        [DllImport("umf.DLL", EntryPoint = "fw_gettime")]
        private static extern int fw_gettime(Int32 icdev, System.Text.StringBuilder _NKey);

        [DllImport("umf.DLL", EntryPoint = "fw_config_card")]
        private static extern int fw_config_card(Int32 icdev, byte _Flags);

        [DllImport("umf.DLL", EntryPoint = "fw_request_b")]
        private static extern int fw_request_b(Int32 icdev, byte _Mode, byte _AFI, byte _N, byte[] _ATQB, byte[] _rLen);

        [DllImport("umf.DLL", EntryPoint = "fw_attrib")]
        private static extern int fw_attrib(Int32 icdev, byte[] _PUPI, byte _CID);

        [DllImport("umf.DLL", EntryPoint = "fw_CommandLink_at")]
        private static extern int fw_CommandLink_at(Int32 icdev, byte[] _sBuffer, uint sLen, byte[] _outBuffer, int[] _outLen);

        [DllImport("umf.DLL", EntryPoint = "hex_a")]
        public static extern void hex_a(System.Text.StringBuilder hex, byte[] a, Int16 len);

        /// <summary>
        /// Device handle shared by every method. Any value not above 0 means no reader is open.
        /// </summary>
        private static int ihdev = 0;

        /// <summary>
        /// 获取卡号
        /// </summary>
        /// <returns></returns>
        private static string GetCardNo()
        {
            // Expects a card already selected and authenticated by AuthenticateCard. It beeps,
            // reads address 0 as hex, halts the card and returns the first 8 hex characters in
            // upper case. A nonzero return from any native call gives an empty string.
            try
            {
                if (ihdev <= 0)
                {
                    return string.Empty;
                }

                //响一声
                if (fw_beep(ihdev, 10) != 0)
                {
                    return string.Empty;
                }

                System.Text.StringBuilder hexsnr = new System.Text.StringBuilder(64);
                if (fw_read_hex(ihdev, 0, hexsnr) != 0)
                {
                    return string.Empty;
                }

                // Fewer than 8 characters couldn't supply the number taken below, and Substring
                // would throw.
                if (hexsnr.Length < 8)
                {
                    return string.Empty;
                }

                // If the halt fails, the number already read is discarded.
                if (fw_halt(ihdev) != 0)
                {
                    return string.Empty;
                }

                // For example, a read beginning "1a2b3c4d" returns "1A2B3C4D".
                return hexsnr.ToString().Substring(0, 8).ToUpper();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 检测卡
        /// </summary>
        /// <returns></returns>
        private static bool AuthenticateCard(byte[] key)
        {
            // Loads the key with sector argument 0, selects a card with fw_card, then
            // authenticates with sector argument 0. It stops at the first nonzero return, so false
            // doesn't say which step failed. The key is passed as ref key[0], so an empty array
            // throws IndexOutOfRangeException, which CheckCard and CheckEncryptedCard catch and
            // log.
            if (ihdev <= 0)
            {
                return false;
            }

            //加载密钥
            if (fw_load_key(ihdev, 0, 0, ref key[0]) != 0)
            {
                return false;
            }

            UInt64 snrRs = 0;
            if (fw_card(ihdev, 0x31, ref snrRs) != 0)
            {
                return false;
            }

            if (fw_authentication(ihdev, 0, 0) != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检测卡
        /// </summary>
        /// <returns></returns>
        private static bool CheckCard()
        {
            try
            {
                // Tries the six-0xFF key, which is the key A that DecryptCard writes. An exception
                // from interop is logged and reported as false.
                return AuthenticateCard(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF });
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// 检测是否加密卡
        /// </summary>
        /// <returns></returns>
        private static bool CheckEncryptedCard()
        {
            try
            {
                // Tries the key A that EncryptCard writes onto a card.
                return AuthenticateCard(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// 读取卡号
        /// </summary>
        /// <returns></returns>
        private static string ReadCardNo()
        {
            // Runs the authentication again before reading. On FindCardNo's path, this means the
            // load, select and authenticate sequence happens twice.
            if (CheckCard())
            {
                return GetCardNo();
            }

            return string.Empty;
        }

        /// <summary>
        /// 读取加密卡号
        /// </summary>
        /// <returns></returns>
        private static string ReadEncryptedCardNo()
        {
            if (CheckEncryptedCard())
            {
                return GetCardNo();
            }

            return string.Empty;
        }

        /// <summary>
        /// 转换顺序
        /// </summary>
        /// <param name="iOldStr"></param>
        /// <returns></returns>
        private static string ConvertHexadecimal(string iOldStr)
        {
            // Reverses the byte order of an 8-hex-character string: "12345678" becomes "78563412".
            // Input shorter than 8 characters throws ArgumentOutOfRangeException, which FindCardNo
            // catches.
            return iOldStr.Substring(6, 2) + iOldStr.Substring(4, 2) + iOldStr.Substring(2, 2) + iOldStr.Substring(0, 2);
        }

        /// <summary>
        /// 初始化读卡器
        /// </summary>
        /// <returns></returns>
        public static bool LoadDevice()
        {
            try
            {
                // A positive handle is reused, so repeated calls don't reopen the reader. A
                // nonpositive fw_init result is stored anyway, so the next call tries again.
                if (ihdev <= 0)
                {
                    ihdev = fw_init(100, 0);
                }

                return ihdev > 0;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// 关闭读卡器
        /// </summary>
        /// <returns></returns>
        public static void UnloadDevice()
        {
            try
            {
                // Resetting to 0 makes later calls report no device and lets LoadDevice reopen. If
                // fw_exit throws, the reset is skipped and the handle stays.
                if (ihdev > 0)
                {
                    fw_exit(ihdev);
                    ihdev = 0;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// 获取版本号
        /// </summary>
        /// <returns></returns>
        public static string GetVerion()
        {
            // Returns the reader's version text, or empty when no handle is held or fw_getver
            // returns nonzero.
            if (ihdev <= 0)
            {
                return string.Empty;
            }

            try
            {
                System.Text.StringBuilder hexsnr = new System.Text.StringBuilder();
                if (fw_getver(ihdev, hexsnr) != 0)
                {
                    return string.Empty;
                }

                return hexsnr.ToString();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 加密卡
        /// </summary>
        /// <returns></returns>
        public static bool EncryptCard()
        {
            // Rewrites only a card that passes CheckCard. ctrlw and keyB are the same here and in
            // DecryptCard; only key A differs. The pair therefore moves a card between the key
            // CheckCard tries and the key CheckEncryptedCard tries.
            if (CheckCard())
            {
                try
                {
                    byte[] keyA = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                    byte[] ctrlw = new byte[] { 0xff, 0x07, 0x80, 0x69 };
                    byte[] keyB = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };

                    if (fw_changeb3(ihdev, 0, ref keyA[0], ref ctrlw[0], 0, ref keyB[0]) != 0)
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// 解密卡
        /// </summary>
        /// <returns></returns>
        public static bool DecryptCard()
        {
            // Mirror of EncryptCard. It needs CheckEncryptedCard to pass, then writes the six-0xFF
            // key A back.
            if (CheckEncryptedCard())
            {
                try
                {
                    byte[] keyA = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
                    byte[] ctrlw = new byte[] { 0xff, 0x07, 0x80, 0x69 };
                    byte[] keyB = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };

                    if (fw_changeb3(ihdev, 0, ref keyA[0], ref ctrlw[0], 0, ref keyB[0]) != 0)
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// 寻找卡号
        /// </summary>
        /// <returns>卡号</returns>
        public static string FindCardNo(ref bool oIsEncrypted, ref bool oIsIDCard)
        {
            try
            {
                // Without a handle it returns empty before touching either flag.
                if (ihdev <= 0)
                {
                    return string.Empty;
                }

                string cardNo = string.Empty;
                // The first authentication that succeeds decides the read path. oIsEncrypted is
                // only ever set to true here, never reset, so a caller that passes in true gets
                // true back.
                if (CheckCard())
                {
                    cardNo = ReadCardNo();
                }
                else if (CheckEncryptedCard())
                {
                    oIsEncrypted = true;
                    cardNo = ReadEncryptedCardNo();
                }
                // The type-B fallback runs when both authentications fail or when a read returns
                // empty.
                if (string.IsNullOrEmpty(cardNo))
                {
                    if (fw_config_card(ihdev, 0x42) == 0)
                    {
                        byte[] ATQB = new byte[16];
                        byte[] len = new byte[2];

                        // oIsIDCard becomes true as soon as this request succeeds, even if
                        // fw_attrib or the command later fails and cardNo stays empty.
                        if (fw_request_b(ihdev, 0x01, 0, 0, ATQB, len) == 0)
                        {
                            fw_beep(ihdev, 10);
                            oIsIDCard = true;
                            byte[] pupi = new byte[4];
                            // The four bytes passed to fw_attrib are ATQB[1] through ATQB[4]; byte
                            // 0 is skipped.
                            for (int i = 0; i < pupi.Length; i++)
                            {
                                pupi[i] = ATQB[i + 1];
                            }

                            if (fw_attrib(ihdev, pupi, 0) == 0)
                            {
                                byte[] sendBuffer = new byte[] { 0x00, 0x36, 0x00, 0x00, 0x08 };

                                byte[] receiveBuffer = new byte[50];
                                int[] outLen = new int[2];

                                if (fw_CommandLink_at(ihdev, sendBuffer, 5, receiveBuffer, outLen) == 0)
                                {
                                    System.Text.StringBuilder hexStrrr = new System.Text.StringBuilder();
                                    // If outLen[0] is n, the length passed is (n-2)*2; for n = 10
                                    // that is 16. The last 8 hex characters are then
                                    // byte-reversed, so a tail of "AABBCCDD" gives "DDCCBBAA".
                                    hex_a(hexStrrr, receiveBuffer, (Int16)((outLen[0] - 2) * 2));
                                    cardNo = ConvertHexadecimal(hexStrrr.ToString().Substring(hexStrrr.Length - 8));
                                }
                            }
                        }
                    }
                }

                // Empty when every path failed; exceptions are logged and also give empty.
                return cardNo;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return string.Empty;
            }
        }
    }
}
