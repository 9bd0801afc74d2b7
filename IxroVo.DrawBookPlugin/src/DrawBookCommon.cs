/*
 * Opens a draw book for reading, downloading it first when it is not cached locally.
 * GoToDrawbookDetail looks for the book's serialized file in the owner-specific local folder. If
 * the file is there, the reading window opens at once. Otherwise the folder is cleared, the user
 * is asked to download, and a DownloadDrawBook callback either opens the window or removes the
 * folder. Any exception is written to the log and does not reach the caller.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Enums;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.DrawBookPlugin.Models;
using IxroVo.DrawBookPlugin.Views;
using IxroVo.SharePluginLibrary;
using System;
using System.Windows;

namespace IxroVo.DrawBookPlugin
{
    public class DrawBookCommon
    {
        /// <summary>
        /// 进入画本详情（如果本地没有下载，先到服务器下载，然后再预览）
        /// 传入画本信息和缓存的所有者（可以根据不同的主件需求来使用）
        /// </summary>
        /// <param name="iModel"></param>
        /// <param name="cacheHolder"></param>
        public static void GoToDrawbookDetail(DrawBookModel iModel, UserOwner cacheHolder)
        {
            try
            {
                string localDrawBookPath = UploadHelper.GetLocalDrawBookRootPath(cacheHolder, iModel);
                string mppZipPath = localDrawBookPath + PluginConfigBase.TempName + ".mpp";
                string drawBookSerPath = localDrawBookPath + PluginConfigBase.TempName + DrawBookConfig.FileExtension;
                // Only the serialized file decides whether the book counts as cached; the .mpp
                // path is used only as the download target.
                if (IOHelper.IsFileExist(drawBookSerPath))
                {
                    //序列化文件存在的情况下，才打开预览画本窗口
                    ReadDrawBookWindow bookWindow = new ReadDrawBookWindow(iModel.DrawBookId);
                    bookWindow.Show();
                }
                else
                {
                    // The folder is emptied and recreated before the user answers, so it is left
                    // empty even when the path is rejected or the user cancels.
                    CacheHelper.DeleteFolder(localDrawBookPath, true);
                    DirectoryHelper.CreateDirectory(localDrawBookPath);
                    // A target path longer than 260 characters only shows the too-long message,
                    // and no DownloadDrawBook is created.
                    if (mppZipPath.Length > 260)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["DrawBookNameTooLong"].ToString());
                    }
                    else if (IxroVoMessageBox.Show(Application.Current.Resources["NoCacheAskDownload"].ToString(), null, EMessageBoxButtons.OKCancel, null, null, false) == true)
                    {
                        // The reading window opens only from this callback. On failure, the root
                        // path the callback receives is deleted, not localDrawBookPath.
                        DownloadDrawBook downloadDrawBook = new DownloadDrawBook(iModel, mppZipPath, cacheHolder);
                        downloadDrawBook.OnBookDownload += (bool isSuccess, string localBookRootPath) =>
                        {
                            if (isSuccess)
                            {
                                // Only when the cache owner is the logged-in user's data does the
                                // book get a download record and an expiry sweep of bitmap and
                                // JSON caches. For other owners the window opens straight away.
                                if (PublicLibConfig.IsLoginUserData(cacheHolder))
                                {
                                    if (SharePluginConfig.PhotoStore != null)
                                    {
                                        DrawBookPhotoStoreModel drawPhotoStoreModel = new DrawBookPhotoStoreModel();
                                        drawPhotoStoreModel.DrawBookId = iModel.DrawBookId;
                                        drawPhotoStoreModel.DrawBookName = iModel.DrawBookName;
                                        //存储画本记录
                                        SharePluginConfig.PhotoStore.AddDrawBookStoreRecord(drawPhotoStoreModel);
                                    }
                                    CacheHelper.DeleteExpireCaches(CacheItemType.Bitmap);
                                    CacheHelper.DeleteExpireCaches(CacheItemType.JsonObject);
                                }
                                ReadDrawBookWindow bookWindow = new ReadDrawBookWindow(iModel.DrawBookId);
                                bookWindow.Show();
                            }
                            else
                            {
                                CacheHelper.DeleteFolder(localBookRootPath, true);
                            }
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteFile(typeof(DrawBookCommon), ex);
            }
        }
    }
}
