/*
 * Maps a URL to a local file path. An http or https address becomes a file in the application
 * cache directory, named by the MD5 of the whole URL plus the extension of its path. That file is
 * downloaded only when it is missing, or, for non-swf files, when its size differs from the remote
 * length. Other strings are treated as local paths. Errors are logged and give an empty string.
 */
using System;
using System.Linq;
using IxroVo.CoreLibrary.PublicLib;
using System.IO;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.CacheLib;

namespace IxroVo.CoreLibrary.CacheLib
{
    public class FileCache
    {
        /// <summary>
        /// 以url的MD5作为文件名，将网络文件缓存到缓存目录下；本地路径直接返回
        /// url:网络地址或者本地绝对路径
        /// </summary>
        /// 
        public static string FromUrl(string url)
        {
            try
            {       //判断是否有默认目录,如果没有创建默认目录
                if (!Directory.Exists(ConfigBase.AppCacheDirectory))
                {
                    Directory.CreateDirectory(ConfigBase.AppCacheDirectory);
                }
                
                string filepath = string.Empty;

                // A null url throws here and ends in the catch below, which returns an empty
                // string.
                if (url.ToLower().StartsWith("http://") || url.ToLower().StartsWith("https://"))
                {//访问网络
                    //获取扩展名，无扩展名退出
                    if (url.Contains("."))
                    {        //获取文件扩展名
                        // AbsolutePath drops the query, so a path such as /a.png?v=2 gives .png.
                        // The hash below covers the whole URL, so each distinct query gets its own
                        // cache file.
                        string ext = Path.GetExtension(new Uri(url).AbsolutePath);
                        string fileMD5 = MD5EncryptHelper.GetMD5HashFromStr(url);      //对url进行MD5处理
                        // No separator is inserted here, so AppCacheDirectory must already end
                        // with one.
                        filepath = string.Format("{0}{1}", ConfigBase.AppCacheDirectory, fileMD5 + ext);
                        //下载.
                        if (ext.ToLower() == ".swf")
                        {     //是否有缓存文件
                            // A cached swf is reused without any size check against the remote
                            // file.
                            if (File.Exists(filepath))
                            {
                               return filepath;
                            }
                            //如果不存在，就下载到缓存文件夹下 
                            HttpHelper.GetAndSaveToSwfFile(url, filepath, string.Format("{0}{1}", ConfigBase.AppCacheDirectory, fileMD5 + ".temp"));
                        }
                        else
                        {
                            if (File.Exists(filepath))
                            {
                                FileInfo file = new FileInfo(filepath);
                                if (file.Length > 0)
                                {
                                    try
                                    {
                                        long ContentLength = HttpHelper.GetLength(url);
                                        // A remote length of 0 means the remote file is gone, so
                                        // an empty string is returned. An equal length reuses the
                                        // cache, and any other length falls through to a fresh
                                        // download.
                                        if (ContentLength == 0)
                                        {//网络文件不存在
                                            return string.Empty;
                                        }
                                        if (ContentLength == file.Length)
                                        {
                                            return filepath;
                                        }
                                    }
                                    catch
                                    {
                                        // If the length request fails, the cached copy is used as
                                        // it is.
                                        return filepath;
                                    }
                                }
                            }
                            HttpHelper.GetAndSaveToFile(url, filepath);
                        }
                    }
                }
                else
                {//访问本地
                    filepath = url;
                    if (File.Exists(filepath))
                    {
                        FileInfo file = new FileInfo(filepath);
                        if (file.Length == 0)
                        {
                            return string.Empty;
                        }
                        if (file.Extension.ToLower() == "swf")
                        {
                            DESEncryptHelper.EncryptFile(filepath, filepath);                           
                        }
                        return filepath;
                    }
                }
                // An http URL without a dot, or a missing local file, leaves filepath empty. The
                // caller then gets two spaces, not the empty string that the error paths return.
                if(filepath.Length==0)
                {
                    filepath="  ";
                }

                return filepath;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return string.Empty;
            }
        }
    }
}
