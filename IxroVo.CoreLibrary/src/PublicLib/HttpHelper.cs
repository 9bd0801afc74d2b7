/*
 * Wraps WebClient and HttpWebRequest to download files to disk, to produce an encrypted copy of a
 * download, and to read a remote file's size with a HEAD request.
 */
using System.IO;
using System.Net;

namespace IxroVo.CoreLibrary.PublicLib
{
    /// <summary>
    /// Http文件下载帮助类
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// 下载网络文件并保存到本地
        /// </summary>
        /// <param name="url">网络地址</param>
        /// <param name="filePath">保存路径</param>
        public static void GetAndSaveToFile(string url, string filePath)
        {
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(url, filePath);
            }
        }

        /// <summary>
        /// 下载swf文件，先保存为临时文件，再加密保存到本地
        /// </summary>
        /// <param name="url">网络地址</param>
        /// <param name="filePath">加密后的保存路径</param>
        /// <param name="tempFilePath">临时文件路径</param>
        public static void GetAndSaveToSwfFile(string url, string filePath, string tempFilePath)
        {
            // Runs in order: download to the temporary path, encrypt into filePath with
            // DESEncryptHelper, then delete the plain temporary file. An exception in either of
            // the first two steps propagates before the delete runs.
            GetAndSaveToFile(url, tempFilePath);
            DESEncryptHelper.EncryptFile(tempFilePath, filePath);
            File.Delete(tempFilePath);
        }

        /// <summary>
        /// 获取网络文件的长度
        /// </summary>
        /// <param name="url">网络地址</param>
        /// <returns>文件长度</returns>
        public static long GetLength(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // HEAD returns only headers, so the size is known without downloading the body.
            // ContentLength is -1 when the server sends no length.
            request.Method = "HEAD";
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                return response.ContentLength;
            }
        }
    }
}
