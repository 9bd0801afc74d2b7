using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using System;
using System.IO;

namespace IxroVo.DrawBookPlugin
{
    /// <summary>
    /// Keeps the page pictures of the books read in ReadDrawBookWindow under
    /// ConfigBase.DrawbookPageDirectory: one folder a book, one file a page.
    /// </summary>
    public static class DrawBookPageCache
    {
        /// <summary>
        /// DrawbookPageDirectory\画本Id\页Id + the extension of the picture's url
        /// </summary>
        public static string GetPagePath(string bookId, string pageId, string url)
        {
            return Path.Combine(ConfigBase.DrawbookPageDirectory, bookId, pageId + Path.GetExtension(new Uri(url).AbsolutePath));
        }

        /// <summary>
        /// Gives the page's file, downloaded first when it is missing or empty. When that fails the
        /// url itself is given, so the page is still shown.
        /// </summary>
        public static string FromUrl(string bookId, string pageId, string url)
        {
            try
            {
                string pagePath = GetPagePath(bookId, pageId, url);
                FileInfo file = new FileInfo(pagePath);
                if (!file.Exists || file.Length == 0)
                {
                    Directory.CreateDirectory(file.DirectoryName);
                    HttpHelper.GetAndSaveToFile(url, pagePath);
                }
                return pagePath;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return url;
            }
        }
    }
}
