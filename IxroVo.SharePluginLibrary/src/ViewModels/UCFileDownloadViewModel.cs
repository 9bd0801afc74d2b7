/*
 * Keeps a queue of FileDownload items in DownloadList and starts the next waiting one when nothing
 * is downloading. Items arrive as Messenger messages or are restored from saved records, and
 * Download adds them and calls Run. Run is called again whenever an item finishes, fails, is
 * deleted or is added. Download and Run share the lock object while they change the list or pick
 * the next item. After each change, Notify recomputes IsDownloading and sends the view model
 * itself through the Messenger.
 */
using IxroVo.CoreLibrary.CacheLib;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.SharePluginLibrary.Models;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace IxroVo.SharePluginLibrary.ViewModels
{
    /// <summary>
    /// Keeps the download queue for the signed-in user. Downloads arrive through the Messenger
    /// (one FileDownload or a List of them), each already saved as a ".data" file that
    /// FileDownload deletes when it completes, and run one at a time.
    /// </summary>
    public class UCFileDownloadViewModel
    {
        #region 公共成员
        /// <summary>
        /// Makes the load command bind the pop window and send its message once per instance, even
        /// if the control loads again.
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// Guards adding items and Run's check-then-start, so two batches arriving together cannot
        /// both find the queue idle and start two items.
        /// </summary>
        private Object o = new Object();
        #endregion

        #region 构造函数
        public UCFileDownloadViewModel()
        {
            DownloadList = new ObservableCollection<FileDownload>();
            // A single item is wrapped in a one-element list so both registrations go through the
            // same Download path.
            Messenger.Default.Register<FileDownload>(this, (m) =>
            {
                Download(new List<FileDownload>() { m });
            });
            Messenger.Default.Register<List<FileDownload>>(this, (m) =>
            {
                Download(m);
            });
        }
        #endregion

        #region 公共属性
        public ObservableCollection<FileDownload> DownloadList { get; set; }

        /// <summary>
        /// Set only by Notify. It has no change notification, so listeners learn the new value from
        /// the view model Notify sends.
        /// </summary>
        public bool IsDownloading { get; set; }
        #endregion

        #region 公共命令
        /// <summary>
        /// 文件下载UserControl加载完成命令
        /// </summary>
        public ICommand UCFileDownloadLoadCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // Later loads of the control do nothing, so BindDownload is not called twice
                    // for this instance.
                    if (isFirstLoad)
                    {
                        if (SharePluginConfig.PopWindow != null)
                        {
                            SharePluginConfig.PopWindow.BindDownload(this);
                        }
                        isFirstLoad = false;
                        Messenger.Default.Send<UCFileDownloadViewModel>(this);
                    }
                });
            }
        }

        /// <summary>
        /// 删除下载命令
        /// </summary>
        public ICommand DeleteDownloadCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // The command parameter must be a FileDownload, or the cast throws.
                    FileDownload model = (FileDownload)x;
                    // The item is stopped before removal so it does not keep running after it
                    // leaves the list.
                    model.StopDownload();
                    DownloadList.Remove(model);
                    // Deleting the saved record keeps a later ReadDownloadRecord from bringing the
                    // item back.
                    DataCache.DeleteCacheData(ConfigBase.DownloadDataDirectory, model.FileId);
                    // The removed item may have been the running one, so Run looks for the next
                    // waiting item.
                    Run();
                });
            }
        }

        /// <summary>
        /// 开始、暂停命令：下载中的暂停，其他的开始（出错的重新下载）
        /// </summary>
        public ICommand StartAndPauseCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    FileDownload model = (FileDownload)x;
                    // A completed item matches no branch, so the click only refreshes
                    // IsDownloading. This command can start an item while another is already
                    // running.
                    if (model.IsDownloading)
                    {
                        model.StopDownload();
                    }
                    else if (model.IsError)
                    {
                        model.IsError = false;
                        model.ReStartDownload();
                    }
                    else if (!model.IsCompleted)
                    {
                        model.StartDownloadTask();
                    }
                    Notify();
                });
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 暂停全部下载: each unfinished download's record is saved with the offset it reached, so
        /// ReadDownloadRecord resumes it from there.
        /// </summary>
        public void StopDownload()
        {
            foreach (var item in DownloadList)
            {
                item.StopDownload();
                // Completed items are not written back, so they are not restored later.
                if (!item.IsCompleted)
                {
                    DataCache.SaveCacheData(ConfigBase.DownloadDataDirectory, item.FileId, JsonHelper.ToJson(item));
                }
            }
        }

        /// <summary>
        /// Restores the current user's unfinished downloads from disk. Each ".data" file holds one
        /// serialized FileDownload; a file that cannot be read is logged and skipped.
        /// </summary>
        public void ReadDownloadRecord()
        {
            // The per-user folder is a plain string join of the two config values.
            string directory = ConfigBase.DownloadDataDirectory + ConfigBase.UserAccount;
            if (!Directory.Exists(directory))
            {
                return;
            }
            List<FileDownload> list = new List<FileDownload>();
            foreach (string file in Directory.GetFiles(directory, "*.data"))
            {
                try
                {
                    FileDownload model = JsonHelper.ToObject<FileDownload>(File.ReadAllText(file));
                    // A FileId already in the queue is skipped, so reading twice adds no
                    // duplicates.
                    if (model != null && !DownloadList.Any(t => t.FileId == model.FileId))
                    {
                        // A record saved mid-download may still hold IsDownloading true, which
                        // would stop Run from starting anything. Clearing IsError lets Run pick up
                        // failed items again.
                        model.IsDownloading = false;
                        model.IsError = false;
                        list.Add(model);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(typeof(UCFileDownloadViewModel), ex);
                }
            }
            if (list.Count > 0)
            {
                Download(list);
            }
        }
        #endregion

        #region 私有方法
        private void Download(List<FileDownload> list)
        {
            lock (o)
            {
                foreach (var item in list)
                {
                    // Finishing and missing-file events both lead back to Run, which keeps the
                    // queue moving.
                    item.DownloadComplated += item_Finished;
                    item.FileNotFound += item_FileNotFound;
                    DownloadList.Add(item);
                }
                Run();
            }
            // The pop window is shown after the lock is released, even when Run started nothing.
            if (SharePluginConfig.PopWindow != null)
            {
                SharePluginConfig.PopWindow.ShowDownload();
            }
        }

        /// <summary>
        /// Starts the first waiting download when none is running.
        /// </summary>
        private void Run()
        {
            lock (o)
            {
                // Example: with A completed, B in error and C waiting, and nothing downloading, C
                // starts. If every item is completed or in error, nothing starts.
                if (!DownloadList.Any(t => t.IsDownloading))
                {
                    FileDownload next = DownloadList.FirstOrDefault(t => !t.IsCompleted && !t.IsError);
                    if (next != null)
                    {
                        next.StartDownloadTask();
                    }
                }
            }
            // Notify runs after the lock is released, and its listeners receive the updated
            // IsDownloading.
            Notify();
        }

        /// <summary>
        /// Tells listeners whether anything is still downloading.
        /// </summary>
        private void Notify()
        {
            IsDownloading = DownloadList.Any(t => t.IsDownloading);
            Messenger.Default.Send<UCFileDownloadViewModel>(this);
        }

        void item_FileNotFound(object sender, EventArgs e)
        {
            FileDownload model = (FileDownload)sender;
            model.StopDownload();
            // Marking the item as in error makes Run skip it; the user can restart it with
            // StartAndPauseCommand.
            model.IsError = true;
            Run();
        }

        void item_Finished(object sender, EventArgs e)
        {
            Run();
        }
        #endregion
    }
}
