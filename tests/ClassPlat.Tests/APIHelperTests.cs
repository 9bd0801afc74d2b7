/*
 * xUnit checks of APIHelper against a local test server that answers each request with its next
 * queued reply, inside a temporary cache. They cover URL signing, caching of Get data when
 * ResponseStatus is 1, null on other statuses, and Post clearing only the caches it names, and
 * only on success.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using IxroVo.CoreLibrary.PublicLib;
using Xunit;

namespace ClassPlat.Tests
{
    public class APIHelperTests
    {
        /// <summary>
        /// Reads the private static key by reflection, so the test can rebuild the signature
        /// APIHelper puts in the URL.
        /// </summary>
        private static string Secret()
        {
            return (string)typeof(APIHelper).GetField("SECRETKEY", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        [Fact]
        public void Get_SendsSignedUrl_ReturnsData_AndCachesIt()
        {
            using (var server = new TestServer())
            using (new TempCache())
            {
                server.Enqueue("{\"ResponseStatus\":1,\"Data\":\"[\\\"a\\\"]\"}");
                var parameters = new Dictionary<string, string> { { "classId", "c 1" } };

                object data = APIHelper.Get(server.Address, "/api/Test/List", parameters);

                Assert.Equal("[\"a\"]", data.ToString());
                // Expected shape: path, AppID, 32 hex digits of signature, then a number, with the
                // space of "c 1" sent as '+'.
                Match m = Regex.Match(server.RequestUrls[0], @"^/api/Test/List/" + APIHelper.AppID + @"/([0-9a-f]{32})/(\d+)\?classId=c\+1$");
                Assert.True(m.Success, server.RequestUrls[0]);
                // The same URL with the signature slot left empty, which gives the double slash;
                // the number is taken from the request.
                string unsigned = string.Format("/api/Test/List/{0}//{1}?classId=c+1", APIHelper.AppID, m.Groups[2].Value);
                // Signature: lowercase MD5 of the lowercased key followed by that URL without
                // slashes or spaces, lowercased.
                string expected = MD5EncryptHelper.Encry(Secret().ToLower() + unsigned.Replace("/", "").Replace(" ", "").ToLower()).ToLower();
                Assert.Equal(expected, m.Groups[1].Value);
                // The returned Data is now cached under the same address, path and parameters.
                Assert.Equal("[\"a\"]", APIHelper.GetCache(server.Address, "/api/Test/List", parameters));
            }
        }

        [Fact]
        public void Get_ReturnsNull_AndCachesNothing_WhenStatusIsNotOne()
        {
            using (var server = new TestServer())
            using (new TempCache())
            {
                server.Enqueue("{\"ResponseStatus\":0,\"ErrorMessage\":\"denied\",\"Data\":\"x\"}");

                Assert.Null(APIHelper.Get(server.Address, "/api/Test/Fail", null));
                // An empty string from GetCache means no entry was written.
                Assert.Equal(string.Empty, APIHelper.GetCache(server.Address, "/api/Test/Fail", null));
            }
        }

        [Fact]
        public void Post_SendsJson_AndDeletesTheNamedCaches()
        {
            using (var server = new TestServer())
            using (new TempCache())
            {
                var parameters = new Dictionary<string, string> { { "classId", "1" } };
                // Two cached GETs use the first two replies; the third answers the Post.
                server.Enqueue("{\"ResponseStatus\":1,\"Data\":\"old\"}");
                APIHelper.Get(server.Address, "/api/Test/List", parameters);
                server.Enqueue("{\"ResponseStatus\":1,\"Data\":\"old\"}");
                APIHelper.Get(server.Address, "/api/Test/Other", parameters);
                server.Enqueue("{\"ResponseStatus\":1,\"Data\":true}");

                object result = APIHelper.Post(server.Address, "/api/Test/Add", "{\"Name\":\"x\"}", null, "/api/Test/List");

                Assert.Equal("True", result.ToString());
                // Index 2: the Post is the third request the server saw.
                Assert.Equal("{\"Name\":\"x\"}", server.RequestBodies[2]);
                Assert.Equal(string.Empty, APIHelper.GetCache(server.Address, "/api/Test/List", parameters));
                // Only the path named as Post's last argument loses its cache.
                Assert.Equal("old", APIHelper.GetCache(server.Address, "/api/Test/Other", parameters));
            }
        }

        [Fact]
        public void Post_ReturnsNull_AndKeepsCaches_WhenStatusIsNotOne()
        {
            using (var server = new TestServer())
            using (new TempCache())
            {
                server.Enqueue("{\"ResponseStatus\":1,\"Data\":\"old\"}");
                APIHelper.Get(server.Address, "/api/Test/List", null);
                server.Enqueue("{\"ResponseStatus\":2,\"ErrorMessage\":\"failed\"}");

                Assert.Null(APIHelper.Post(server.Address, "/api/Test/Add", "{}", null, "/api/Test/List"));
                // A failed Post leaves the named cache untouched.
                Assert.Equal("old", APIHelper.GetCache(server.Address, "/api/Test/List", null));
            }
        }
    }
}
