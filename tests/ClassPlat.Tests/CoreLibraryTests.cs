/*
 * Tests DataCache, IniHelper and DESEncryptHelper by round trips: values are written, read back
 * and compared with the input, then removed and checked again. The DataCache tests run inside a
 * TempCache, which points ConfigBase's cache folder and account at a fresh temporary folder and
 * deletes it on dispose. The IniHelper and file tests make their own random temporary folder and
 * delete it in a finally block.
 */
using System.IO;
using IxroVo.CoreLibrary.CacheLib;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using Xunit;

namespace ClassPlat.Tests
{
    public class DataCacheTests
    {
        [Fact]
        public void SaveExistsRead_RoundTrip_PlainAndEncrypted()
        {
            using (var cache = new TempCache())
            {
                // Before anything is saved, a missing key reports false and reads back as
                // string.Empty instead of throwing.
                Assert.False(DataCache.ExsitsCacheData(cache.Root, "list"));
                Assert.Equal(string.Empty, DataCache.ReadCacheData(cache.Root, "list"));

                DataCache.SaveCacheData(cache.Root, "list", "班级数据");
                // The trailing true stores "secret" encrypted, while "list" is stored as plain
                // text.
                DataCache.SaveCacheData(cache.Root, "secret", "密码", true);

                Assert.True(DataCache.ExsitsCacheData(cache.Root, "list"));
                Assert.Equal("班级数据", DataCache.ReadCacheData(cache.Root, "list"));
                // Reading the encrypted key without the flag gives back the stored ciphertext, so
                // it differs from the input. Passing true on the next line decrypts it.
                Assert.NotEqual("密码", DataCache.ReadCacheData(cache.Root, "secret"));
                Assert.Equal("密码", DataCache.ReadCacheData(cache.Root, "secret", true));

                DataCache.DeleteCacheData(cache.Root, "list");
                Assert.False(DataCache.ExsitsCacheData(cache.Root, "list"));
            }
        }

        [Fact]
        public void DeleteCacheDir_RemovesOnlyThatFolderOfTheAccount()
        {
            using (var cache = new TempCache())
            {
                // The verbatim strings hold a single backslash, so both keys sit under a
                // subfolder: "method" and "other".
                DataCache.SaveCacheData(cache.Root, @"method\query1", "1");
                DataCache.SaveCacheData(cache.Root, @"other\query1", "2");

                // Deleting the "method" folder must drop only the key beneath it and leave the
                // "other" key readable.
                DataCache.DeleteCacheDir(cache.Root, "method");

                Assert.False(DataCache.ExsitsCacheData(cache.Root, @"method\query1"));
                Assert.True(DataCache.ExsitsCacheData(cache.Root, @"other\query1"));
            }
        }
    }

    public class IniHelperTests
    {
        [Fact]
        public void WriteReadDelete_KeepsSectionsApart()
        {
            // The random folder is not created here. The finally block deletes it, which throws if
            // it is missing, so the test depends on the writes having created it.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "UserInfo.ini");
            try
            {
                var ini = new IniHelper(path);
                // Reading from a file that does not exist yet returns the supplied default.
                Assert.Equal("False", ini.ReadString("zhang", "AutoLogin", "False"));

                ini.WriteString("最后登录人", "LastLoginUser", "zhang");
                ini.WriteString("zhang", "AutoLogin", "True");
                ini.WriteString("li", "AutoLogin", "False");
                // This rewrites zhang's AutoLogin, so the last write to a section and key wins.
                ini.WriteString("zhang", "AutoLogin", "False");

                // A second instance on the same path must see everything the first one wrote.
                var reread = new IniHelper(path);
                Assert.Equal("zhang", reread.ReadString("最后登录人", "LastLoginUser", string.Empty));
                // Each default is the opposite of the stored value, so passing these checks proves
                // the stored "False" was read and not the default.
                Assert.Equal("False", reread.ReadString("zhang", "AutoLogin", "True"));
                Assert.Equal("False", reread.ReadString("li", "AutoLogin", "True"));

                // Only zhang's key goes. li's key with the same name in another section must
                // survive.
                reread.DeleteKey("zhang", "AutoLogin");
                Assert.Equal("none", reread.ReadString("zhang", "AutoLogin", "none"));
                Assert.Equal("False", reread.ReadString("li", "AutoLogin", "True"));
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(path), true);
            }
        }
    }

    public class DESEncryptHelperTests
    {
        [Fact]
        public void String_RoundTrip()
        {
            // The input mixes ASCII and Chinese characters. Encrypt and Decrypt take no key
            // argument here.
            string encrypted = DESEncryptHelper.Encrypt("pass密码123");

            Assert.NotEqual("pass密码123", encrypted);
            Assert.Equal("pass密码123", DESEncryptHelper.Decrypt(encrypted));
        }

        [Fact]
        public void File_RoundTrip()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                string plain = Path.Combine(dir, "a.swf"), encrypted = Path.Combine(dir, "a.enc"), decrypted = Path.Combine(dir, "a.out");
                // The sample bytes include a zero byte and one above 127, so the file cipher is
                // checked on binary data and not only on text.
                File.WriteAllBytes(plain, new byte[] { 1, 2, 3, 250, 0, 7 });

                DESEncryptHelper.EncryptFile(plain, encrypted);
                DESEncryptHelper.DecryptFile(encrypted, decrypted);

                Assert.NotEqual(File.ReadAllBytes(plain), File.ReadAllBytes(encrypted));
                Assert.Equal(File.ReadAllBytes(plain), File.ReadAllBytes(decrypted));

                // Longer files already standing at the output paths are replaced whole.
                File.WriteAllBytes(encrypted, new byte[200]);
                // The 200-byte files are longer than either output. A result shorter than 200
                // bytes, and a decrypted file equal to the plain one, show that the outputs are
                // truncated and not overwritten in place with an old tail left behind.
                File.WriteAllBytes(decrypted, new byte[200]);
                DESEncryptHelper.EncryptFile(plain, encrypted);
                DESEncryptHelper.DecryptFile(encrypted, decrypted);

                Assert.True(new FileInfo(encrypted).Length < 200);
                Assert.Equal(File.ReadAllBytes(plain), File.ReadAllBytes(decrypted));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
