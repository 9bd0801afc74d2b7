/*
 * Wraps calls to the web API in static methods that build a URL, send it through HttpWebRequest,
 * parse the body into an HttpResponseModel envelope, and return its Data only when ResponseStatus
 * is 1, or null otherwise. Signed calls go through GetSignUrl, which adds AppID, an MD5 signature
 * and a timestamp corrected by TimeOffTicks, so SetTimeOffTicks lines those timestamps up with the
 * server clock. JWT calls skip signing and send JwtToken in a header instead. GET results can be
 * written to a disk cache keyed by hashes of the method and the query; GetCache reads that cache
 * and Post clears it per method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Windows;
using IxroVo.CoreLibrary.CacheLib;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;

namespace IxroVo.CoreLibrary.PublicLib
{
    /// <summary>
    /// API请求类。
    /// </summary>
    public class APIHelper
    {
        #region 字段
        /// <summary>
        /// Sent as the User-Agent on GET and JSON POST requests; the multipart upload does not set
        /// one.
        /// </summary>
        static readonly string DefaultUserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
        /// <summary>
        /// Timeout in milliseconds (20 s), applied to every request this class creates.
        /// </summary>
        static readonly int DefaultTimeout = 20000;
        /// <summary>
        /// Encoding for JSON request bodies, so ContentLength below is the UTF-8 byte count rather
        /// than the character count.
        /// </summary>
        static readonly Encoding DefaultEncoding = Encoding.UTF8;
        /// <summary>
        /// Lowercased and placed in front of the normalized URL text before it is MD5-hashed in
        /// GetSignUrl.
        /// </summary>
        static readonly string SECRETKEY = "YOUR_SECRET_KEY";

        /// <summary>
        /// 用户udp通讯的时间偏差
        /// </summary>
        static long TimeOffTicks = 0;
        /// <summary>
        /// Api授权码，客户端固定【在开发环境下就是测试授权码】
        /// </summary>
        public static string AppID = "YOUR_APP_ID";
        /// <summary>
        /// API 访问JWT Token
        /// </summary>
        public static string JwtToken = string.Empty;
        #endregion

        #region 公共方法
        //设置客户端与服务器端时间偏差

        /// <summary>
        /// 设置客户端与服务器端时间偏差
        /// </summary>
        public static void SetTimeOffTicks()
        {
            // The time request is sent unsigned and uncached, so it does not depend on the offset
            // it is about to compute.
            Dictionary<string, string> paramters = new Dictionary<string, string>();
            paramters.Add("appId", AppID);
            object jsonData = APIHelper.Get(ConfigBase.SoftAPIWebSite, "/api/Time/GetServerTime", paramters, false, false);
            // On failure TimeOffTicks keeps its previous value (0 at start), so signed timestamps
            // stay on the local clock.
            if (jsonData != null)
            {
                // The body is read as a JSON string array whose first element is the server time.
                List<string> lstDateTime = jsonData.ToString().ToObject<List<string>>();
                DateTime serverTime = Convert.ToDateTime(lstDateTime[0]);
                string tiemStr = lstDateTime[1];
                // The offset is in 100 ns ticks: if the server reads 5 seconds ahead of local UTC,
                // this stores 50,000,000, which GetSignUrl adds to every timestamp.
                TimeOffTicks = serverTime.Ticks - DateTime.UtcNow.Ticks;
            }
        }


        /// <summary>
        /// 通过API获取缓存数据。
        /// </summary>
        /// <param name="apiWebSite">数据通讯站点</param>
        /// <param name="apiMethod">通讯方法，如"/api/Login/Login"</param>
        /// <param name="parameters">通讯参数</param>
        /// <returns>API返回的json字符串。</returns>
        public static string GetCache(string apiWebSite, string apiMethod, Dictionary<string, string> parameters)
        {
            try
            {
                string parameterString = DictionaryToString(parameters);
                // The key is md5(apiMethod)\md5(query), the same layout the Get overloads write,
                // so a hit needs the same method and the same parameters in the same order. The
                // first segment groups all entries of one method, which is what Post deletes.
                string key = string.Format(@"{0}\{1}", MD5EncryptHelper.GetMD5HashFromStr(apiMethod), MD5EncryptHelper.GetMD5HashFromStr(parameterString));
                if (DataCache.ExsitsCacheData(ConfigBase.CacheDataDirectory, key))
                {
                    string cacheData = DataCache.ReadCacheData(ConfigBase.CacheDataDirectory, key);
                    return cacheData;
                }
                // A miss and any exception both give an empty string rather than null.
                return string.Empty;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return string.Empty;
            }
        }
        /// <summary>
        /// 通过API进行Get方式访问
        /// </summary>
        /// <param name="apiWebSite">数据通讯站点</param>
        /// <param name="apiMethod">通讯方法，如"/api/Login/Login"</param>
        /// <param name="parameters">通讯参数</param>
        /// <returns>API返回的json字符串。如果访问失败，则返回null</returns>
        public static object Get(string apiWebSite, string apiMethod, Dictionary<string, string> parameters)
        {
            try
            {
                // The signed URL holds the query from parameters plus the AppID, signature and
                // timestamp path segments.
                string url = apiWebSite + GetSignUrl(apiMethod, parameters);
                HttpResponseModel response = CreateGetHttpResponse(url);
                // ResponseStatus 1 is the only success; an HTTP error, a body that fails to parse,
                // or any other status falls to the null branch.
                if (response != null && response.ResponseStatus == 1)
                {
                    string parameterString = DictionaryToString(parameters);
                    // The key is built from the unsigned query, so the changing timestamp and
                    // signature never enter it and GetCache can find the entry later.
                    string key = string.Format(@"{0}\{1}", MD5EncryptHelper.GetMD5HashFromStr(apiMethod), MD5EncryptHelper.GetMD5HashFromStr(parameterString));
                    if (response.Data != null)
                    {
                        // This overload refreshes the cache on every successful call that has
                        // Data, overwriting any earlier entry for the same key.
                        DataCache.SaveCacheData(ConfigBase.CacheDataDirectory, key, response.Data.ToString());
                    }
                    return response.Data;
                }
                else
                {
                    // Only envelopes that carry an ErrorMessage are logged here; transport
                    // failures were already logged inside CreateGetHttpResponse.
                    if (response != null && !string.IsNullOrWhiteSpace(response.ErrorMessage))
                    {
                        LogHelper.Error(new Exception(string.Format("访问API：{0}，错误信息：{1}", url, response.ErrorMessage)));
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return null;
            }
        }
        /// <summary>
        /// 通过API进行Get方式访问
        /// </summary>
        /// <param name="apiWebSite">数据通讯站点</param>
        /// <param name="apiMethod">通讯方法，如"/api/Login/Login"</param>
        /// <param name="parameters">通讯参数</param>
        /// <param name="isSign">是否签名传输数据，如果不进行签名，则不会添加时间戳参数</param>
        /// <param name="isCache">是否缓存返回数据</param>
        /// <returns>API返回的json字符串。如果访问失败，则返回null</returns>
        public static object Get(string apiWebSite, string apiMethod, Dictionary<string, string> parameters, bool isSign, bool isCache)
        {
            try
            {
                string url = string.Format("{0}{1}", apiWebSite, apiMethod);
                // Both forms are built up front and isSign picks one; the signed form already
                // contains the query, so only the plain form needs it appended below.
                string signUrl = apiWebSite + GetSignUrl(apiMethod, parameters);
                string parameterString = DictionaryToString(parameters);
                if (!string.IsNullOrEmpty(parameterString))
                {
                    url = string.Format("{0}?{1}", url, parameterString);
                }
                string realUrl = isSign ? signUrl : url;
                HttpResponseModel response = CreateGetHttpResponse(realUrl);
                if (isCache)
                {
                    // Caching runs before the status check, so any response with Data is stored
                    // even when ResponseStatus is not 1.
                    string key = string.Format(@"{0}\{1}", MD5EncryptHelper.GetMD5HashFromStr(apiMethod), MD5EncryptHelper.GetMD5HashFromStr(parameterString));
                    if (response != null && response.Data != null)
                    {
                        DataCache.SaveCacheData(ConfigBase.CacheDataDirectory, key, response.Data.ToString());
                    }
                }
                if (response != null && response.ResponseStatus == 1)
                {
                    return response.Data;
                }
                else
                {
                    if (response != null && !string.IsNullOrWhiteSpace(response.ErrorMessage))
                    {
                        // realUrl is logged so the message shows the URL that was actually
                        // requested.
                        LogHelper.Error(new Exception(string.Format("访问API：{0}，错误信息：{1}", realUrl, response.ErrorMessage)));
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return null;
            }
        }
        /// <summary>
        /// 通过API进行Get方式访问,<<api请求post，jwt主要用于检查token>>
        /// </summary>
        /// <param name="apiWebSite">数据通讯站点</param>
        /// <param name="apiMethod">通讯方法，如"/api/Login/Login"</param>
        /// <param name="parameters">通讯参数</param>
        /// <returns>API返回的json字符串。如果访问失败，则返回null</returns>
        public static object GetWithJWT(string apiWebSite, string apiMethod, Dictionary<string, string> parameters)
        {
            try
            {
                // JWT calls use the bare method path with no signature segments; the token travels
                // in a header instead, and nothing is cached.
                string url = apiWebSite + apiMethod;
                string parameterString = DictionaryToString(parameters);
                if (!string.IsNullOrEmpty(parameterString))
                {
                    url = string.Format("{0}?{1}", url, parameterString);
                }

                // true adds the auth header carrying JwtToken, which is empty until assigned.
                HttpResponseModel response = CreateGetHttpResponse(url,true);
                if (response != null && response.ResponseStatus == 1)
                {
                    return response.Data;
                }
                else
                {
                    if (response != null && !string.IsNullOrWhiteSpace(response.ErrorMessage))
                    {
                        LogHelper.Error(new Exception(string.Format("访问API：{0}，错误信息：{1}", url, response.ErrorMessage)));
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return null;
            }
        }
        /// <summary>
        /// 通过API进行Post方式访问
        /// </summary>
        /// <param name="apiWebSite">数据通讯站点</param>
        /// <param name="apiMethod">通讯方法，如"/api/Login/Login"</param>
        /// <param name="jsonData">通讯数据</param>
        /// <param name="parameters">通讯参数</param>
        /// <param name="deleteCaches">需要删除缓存的通讯方法</param>
        /// <returns>API返回的json字符串。如果访问失败，则返回null</returns>
        public static object Post(string apiWebSite, string apiMethod, string jsonData, Dictionary<string, string> parameters = null, params string[] deleteCaches)
        {
            try
            {
                // Any parameters go into the signed query string and jsonData forms the body; a
                // null dictionary leaves only the signature segments.
                string url = apiWebSite + GetSignUrl(apiMethod, parameters);
                HttpResponseModel response = CreatePostHttpResponse(url, jsonData);
                if (response != null && response.ResponseStatus == 1)
                {
                    //删除缓存
                    if (deleteCaches != null)
                    {
                        // Each name is hashed the same way as the first segment of a GET cache
                        // key, so deleting that directory drops every cached response of that
                        // method whatever its parameters. This runs only after a successful post.
                        foreach (string item in deleteCaches)
                        {
                            string key = MD5EncryptHelper.GetMD5HashFromStr(item);
                            DataCache.DeleteCacheDir(ConfigBase.CacheDataDirectory, key);
                        }
                    }

                    return response.Data;
                }
                else
                {
                    if (response != null && !string.IsNullOrWhiteSpace(response.ErrorMessage))
                    {
                        LogHelper.Error(new Exception(string.Format("访问API：{0}，错误信息：{1}", url, response.ErrorMessage)));
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return null;
            }
        }
        /// <summary>
        /// 通过局域网中转服务器保存上传记录：记录和它的文件清单发给中转服务器（ConfigBase.UDPServerAddress），
        /// 由中转服务器处理文件（视频带FileId以便转码）后再把记录提交到apiWebSite的apiMethod
        /// </summary>
        /// <param name="apiWebSite">记录最终提交的数据通讯站点</param>
        /// <param name="apiMethod">通讯方法，如"/api/Login/Login"</param>
        /// <param name="jsonData">记录数据</param>
        /// <param name="files">文件清单：服务器文件路径，视频为FileId，其他为空</param>
        /// <param name="deleteCaches">需要删除缓存的通讯方法</param>
        /// <returns>中转服务器返回的数据（是否已接收）。如果访问失败，则返回null</returns>
        public static object PostUploadRecord(string apiWebSite, string apiMethod, string jsonData, Dictionary<string, string> files, params string[] deleteCaches)
        {
            // One JSON body for the relay holds the final target site and method, the original
            // JSON and the file list.
            string record = new { ApiWebSite = apiWebSite, ApiMethod = apiMethod, JsonData = jsonData, FileList = files }.ToJson();
            // Sent through the signed Post with no query parameters, on the same apiMethod path at
            // the relay; the listed caches are cleared only if the relay answers with status 1.
            return Post("http://" + ConfigBase.UDPServerAddress, apiMethod, record, null, deleteCaches);
        }
        /// <summary>
        /// 通过API进行Post方式访问
        /// </summary>
        /// <param name="apiWebSite">数据通讯站点</param>
        /// <param name="apiMethod">通讯方法，如"/api/Login/Login"</param>
        /// <param name="jsonData">通讯数据</param>
        /// <param name="parameters">通讯参数</param>
        /// <returns>API返回的json字符串。如果访问失败，则返回null</returns>
        public static object PostWithJWT(string apiWebSite, string apiMethod, string jsonData, Dictionary<string, string> parameters = null)
        {
            try
            {
                // Unlike Post, the URL is unsigned and no caches are deleted.
                string url =  apiWebSite + apiMethod;
                string parameterString = DictionaryToString(parameters);
                if (!string.IsNullOrEmpty(parameterString))
                {
                    url= string.Format("{0}?{1}", url, parameterString);
                }

                HttpResponseModel response = CreatePostHttpResponse(url, jsonData,true);
                if (response != null && response.ResponseStatus == 1)
                {
                    return response.Data;
                }
                else
                {
                    if (response != null && !string.IsNullOrWhiteSpace(response.ErrorMessage))
                    {
                        LogHelper.Error(new Exception(string.Format("访问API：{0}，错误信息：{1}", url, response.ErrorMessage)));
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// 通过API进行Post方式访问
        /// </summary>
        /// <param name="apiWebSite">数据通讯站点</param>
        /// <param name="apiMethod">通讯方法，如"/api/Login/Login"</param>
        /// <param name="chunk">上传的二进制内容</param>
        /// <param name="parameters">通讯参数</param>
        /// <param name="saveName">上传文件名</param>
        /// <returns>API返回的json字符串。如果访问失败，则返回null</returns>
        public static object Post(string apiWebSite, string apiMethod, byte[] chunk, Dictionary<string, string> parameters, string saveName)
        {
            try
            {
                // The binary upload uses Post's signed URL scheme but clears no cache.
                string url = apiWebSite + GetSignUrl(apiMethod, parameters);
                HttpResponseModel response = CreatePostHttpResponse(url, chunk, saveName);
                if (response != null && response.ResponseStatus == 1)
                {
                    return response.Data;
                }
                else
                {
                    if (response != null && !string.IsNullOrWhiteSpace(response.ErrorMessage))
                    {
                        LogHelper.Error(new Exception(string.Format("访问API：{0}，错误信息：{1}", url, response.ErrorMessage)));
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return null;
            }
        }

        #endregion

        #region 私有方法
        /// <summary>
        /// 获取安全验证链接
        /// </summary>
        /// <param name="url"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private static string GetSignUrl(string url, Dictionary<string, string> parameters)
        {
            // Three placeholders are added for AppID, signature and timestamp. They are filled
            // twice below, first with an empty signature to produce the text that gets hashed.
            url += "/{0}/{1}/{2}";
            // Parameters go after the placeholders, so they are part of the signed text.
            string parameterString = DictionaryToString(parameters);
            if (!string.IsNullOrEmpty(parameterString))
            {
                url = string.Format("{0}?{1}", url, parameterString);
            }
            // The timestamp is in 100 ns ticks, corrected toward the server clock by TimeOffTicks.
            long timespan = DateTime.UtcNow.Ticks + TimeOffTicks;
            string noHashString = string.Format(url, AppID, string.Empty, timespan);
            // Slashes, backslashes and spaces are removed and the text is lowercased: for method
            // /api/Time/GetServerTime, no parameters, AppID ab and timestamp 123, noHashString is
            // /api/Time/GetServerTime/ab//123 and signString is apitimegetservertimeab123.
            string signString = noHashString.Replace("/", string.Empty).Replace(@"\", string.Empty).Replace(" ", string.Empty).ToLower();
            // The hash output is lowercased so the signature's case is fixed.
            string sign = MD5EncryptHelper.Encry(SECRETKEY.ToLower() + signString).ToLower();
            // The result keeps its slashes and casing, e.g. /api/Time/GetServerTime/ab/<sign>/123;
            // callers put the site address in front.
            string realUrl = string.Format(url, AppID, sign, timespan);

            return realUrl;
        }

        /// <summary>
        /// 创建GET方式的HTTP请求
        /// </summary>
        /// <param name="url">请求的URL</param>
        /// <param name="isJWT">是否验证JWT，Header会附带Token信息</param>
        /// <returns>HTTP请求结果</returns>
        private static HttpResponseModel CreateGetHttpResponse(string url,bool isJWT=false)
        {
            HttpWebResponse httpWebResponse = null;
            HttpWebRequest httpWebRequest = null;
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    throw new ArgumentNullException("url");
                }
                // Raises the process-wide per-host connection limit on every GET; the POST paths
                // leave it as it is.
                ServicePointManager.DefaultConnectionLimit = 200;
                httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                httpWebRequest.Method = "GET";
                httpWebRequest.UserAgent = DefaultUserAgent;
                httpWebRequest.Timeout = DefaultTimeout;
                if (isJWT)
                {
                    httpWebRequest.Headers.Add("auth", JwtToken);
                }
                // GetResponse throws for non-success HTTP codes, so those land in the catch and
                // the method returns null after logging.
                httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                if (httpWebResponse != null && httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    // The body is parsed before finally runs; HttpWebResponseToString closes the
                    // response itself, and finally closes it again.
                    return HttpWebResponseToString(httpWebResponse);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
                if (httpWebRequest != null)
                {
                    // Abort releases the request once the response has been read, or after a
                    // failure.
                    httpWebRequest.Abort();
                }
            }

            // Reached on an OK-less status that did not throw, or after any exception, including
            // the null-url one above.
            return null;
        }

        /// <summary>
        /// 创建POST方式的HTTP请求
        /// </summary>
        /// <param name="url"> 发送请求的URL</param>
        /// <param name="postJsonData">请求的json数据</param>
        /// <param name="isJWT">是否验证JWT，Header会附带Token信息</param>
        /// <returns></returns>
        private static HttpResponseModel CreatePostHttpResponse(string url, string postJsonData, bool isJWT = false)
        {
            HttpWebResponse httpWebResponse = null;
            HttpWebRequest httpWebRequest = null;

            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    throw new ArgumentNullException("url");
                }

                httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";

                httpWebRequest.UserAgent = DefaultUserAgent;
                httpWebRequest.Timeout = DefaultTimeout;
                if (isJWT)
                {
                    httpWebRequest.Headers.Add("auth", JwtToken);
                }
                //如果需要POST数据  
                if (!string.IsNullOrWhiteSpace(postJsonData))
                {
                    // ContentLength must be the byte count, so a JSON string with multi-byte
                    // characters is longer on the wire than its Length.
                    byte[] data = DefaultEncoding.GetBytes(postJsonData);
                    httpWebRequest.ContentLength = data.Length;
                    using (Stream stream = httpWebRequest.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                        stream.Close();
                    }
                }
                else
                {
                    // An empty or whitespace body opens no request stream and sends only a zero
                    // length.
                    httpWebRequest.ContentLength = 0;
                }

                httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                if (httpWebResponse != null && httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    return HttpWebResponseToString(httpWebResponse);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
                if (httpWebRequest != null)
                {
                    httpWebRequest.Abort();
                }
            }
            return null;
        }

        /// <summary>
        /// 创建POST方式的HTTP请求
        /// </summary>
        public static HttpResponseModel CreatePostHttpResponse(string url, byte[] chunk, string saveName)
        {
            HttpWebResponse httpWebResponse = null;
            HttpWebRequest httpWebRequest = null;
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    throw new ArgumentNullException("url");
                }
                // The multipart boundary is taken from the local clock's ticks in hex, so it
                // changes from call to call with the clock.
                string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
                // The trailer written after the file bytes; the header and trailer lengths are
                // both known before any byte is sent.
                byte[] endbytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
                StringBuilder sbHeader = new StringBuilder();
                sbHeader.Append("--");
                sbHeader.Append(boundary);
                sbHeader.Append("\r\n");
                sbHeader.Append("Content-Disposition: form-data; name=\"");
                sbHeader.Append("file");
                sbHeader.Append("\"; filename=\"");
                // saveName becomes the filename in the part header.
                sbHeader.Append(saveName);//真实的名字
                sbHeader.Append("\"");
                sbHeader.Append("\r\n");
                sbHeader.Append("Content-Type: ");
                sbHeader.Append("application/octet-stream");  //这里具体要看Http里的"Content-Type"是哪种
                sbHeader.Append("\r\n");
                sbHeader.Append("\r\n");
                string strPostHeader = sbHeader.ToString();
                // The header is encoded as UTF-8 so a non-ASCII file name is counted in bytes in
                // the declared length.
                byte[] postHeaderBytes = Encoding.UTF8.GetBytes(strPostHeader);

                httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                httpWebRequest.Method = "POST";
                // No proxy is used for uploads, so the request goes straight to the host in the
                // URL.
                httpWebRequest.Proxy = null;
                // With write buffering off the body is streamed directly, so ContentLength must be
                // set before GetRequestStream and must match exactly what is written.
                httpWebRequest.AllowWriteStreamBuffering = false;
                httpWebRequest.Timeout = DefaultTimeout;
                httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
                //读取上传内容
                Stream memStream = new MemoryStream(chunk);
                BinaryReader binaryReader = new BinaryReader(memStream);
                // Total = header + file + trailer; for example, a 10,000-byte chunk with a
                // 150-byte header and a 31-byte trailer declares 10,181.
                long postLenth = memStream.Length + postHeaderBytes.Length + endbytes.Length;
                long fileLenth = memStream.Length;
                httpWebRequest.ContentLength = postLenth;
                int bufferLength = 4096;//每次上传4k
                byte[] buffer = new byte[bufferLength];
                //已读取的字节数
                int size = binaryReader.Read(buffer, 0, bufferLength);
                Stream postStream = httpWebRequest.GetRequestStream();
                //发送请求头部消息
                postStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
                // Copies the chunk in 4 KB pieces: 10,000 bytes go out as 4096, 4096 and 1808.
                while (size > 0)
                {
                    postStream.Write(buffer, 0, size);
                    size = binaryReader.Read(buffer, 0, bufferLength);
                }
                //添加尾部边界 
                postStream.Write(endbytes, 0, endbytes.Length);
                // Closing the request stream completes the body before GetResponse is called.
                postStream.Close();
                memStream.Close();
                binaryReader.Close();
                //获取服务器端的响应
                httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                if (httpWebResponse != null && httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    return HttpWebResponseToString(httpWebResponse);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
                if (httpWebRequest != null)
                {
                    httpWebRequest.Abort();
                }
            }

            return null;
        }


        /// <summary>
        /// HttpWebResoponse返回字符串。
        /// </summary>
        /// <param name="response">响应结果</param>
        /// <returns>返回内容</returns>
        static HttpResponseModel HttpWebResponseToString(HttpWebResponse response)
        {
            StringBuilder responseBuilder = new StringBuilder();
            try
            {
                using (Stream resStream = response.GetResponseStream())
                {
                    // The body is decoded as UTF-8 whatever charset the response declares, 256
                    // characters per read.
                    using (StreamReader sr = new StreamReader(resStream, Encoding.GetEncoding("utf-8")))
                    {
                        Char[] read = new Char[256];
                        Int32 count = sr.Read(read, 0, 256);

                        while (count > 0)
                        {
                            String str = new String(read, 0, count);
                            responseBuilder.Append(str);
                            count = sr.Read(read, 0, 256);
                        }

                        sr.Close();
                    }

                    resStream.Close();
                }
            }
            catch (Exception ex)
            {
                // A read failure is logged, and whatever text was gathered so far is still parsed
                // below.
                LogHelper.Error(ex);
            }

            response.Close();

            // The body is expected to be the JSON envelope; callers look only at its
            // ResponseStatus, Data and ErrorMessage.
            HttpResponseModel responseModel = responseBuilder.ToString().ToObject<HttpResponseModel>();
            return responseModel;
        }

        /// <summary>
        /// 把字典的键和值转为字符串
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        static string DictionaryToString(Dictionary<string, string> dic)
        {
            StringBuilder sb = new StringBuilder();
            // A null or empty dictionary gives an empty string, which callers treat as having no
            // query.
            if (dic != null && dic.Count > 0)
            {
                //添加参数
                int index = 0;
                foreach (string key in dic.Keys)
                {
                    if (index > 0)
                    {
                        // Values are URL-encoded (a space becomes +) but keys are inserted as they
                        // are. Order follows the dictionary's enumeration, so the same pairs added
                        // in another order give a different string and therefore a different cache
                        // key.
                        sb.AppendFormat("&{0}={1}", key, HttpUtility.UrlEncode(dic[key]));
                    }
                    else
                    {
                        sb.AppendFormat("{0}={1}", key, HttpUtility.UrlEncode(dic[key]));
                    }

                    index++;
                }
            }

            return sb.ToString();
        }
        #endregion
    }
}
