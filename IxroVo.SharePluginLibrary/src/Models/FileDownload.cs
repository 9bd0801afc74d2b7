/*
 * Downloads one file over HTTP into SaveFilePath and exposes size, progress, speed and state flags
 * for binding. StartDownloadTask starts a one-second DispatcherTimer and an asynchronous request.
 * The response callback then writes reads of up to 100 KB to the file until IsDownloading goes
 * false, while the timer's InitSpeed turns the bytes gained per tick into Speed. The read loop,
 * StopDownload and Complete all use IsDownloading as the shared stop signal, so a stop takes
 * effect only after the read in progress returns. The JsonProperty members carry paths, sizes and
 * flags through serialization, and a restored DownloadedSize above zero makes the next
 * StartDownloadTask ask the server for only the remaining bytes.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Threading;

namespace IxroVo.SharePluginLibrary.Models
{
    /// <summary>
    /// With OptIn, only members marked JsonProperty are serialized. DownloadProgress, Speed, the
    /// timer and the events are left out.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class FileDownload : ViewModelBase
    {
        /// <summary>
        /// Static, so InitSpeed calls on every FileDownload instance take turns on this one lock.
        /// </summary>
        private static object syncObject = new object();

        public event EventHandler DownloadComplated;
        public event EventHandler FileNotFound;

        /// <summary>
        /// A DispatcherTimer runs its Tick on the dispatcher of the thread that created it, which
        /// here is the thread running the constructor.
        /// </summary>
        private DispatcherTimer timer;
        public FileDownload()
        {
            timer = new DispatcherTimer();
            // Field initializers run before the constructor body, so interval is already 1000
            // here. The same field is the divisor in InitSpeed, which keeps Speed in bytes per
            // second whatever the interval is set to.
            timer.Interval = TimeSpan.FromMilliseconds(interval);
            timer.Tick += new EventHandler(timer_Tick);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            InitSpeed();
        }

        private string fileId;
        [JsonProperty(PropertyName = "FileId")]
        public string FileId
        {
            get { return fileId; }
            set { fileId = value; }
        }

        private string fileName;
        [JsonProperty(PropertyName = "FileName")]
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; RaisePropertyChanged("FileName"); }
        }

        private string saveFilePath;
        [JsonProperty(PropertyName = "SaveFilePath")]
        public string SaveFilePath
        {
            get { return saveFilePath; }
            set { saveFilePath = value; }
        }

        private string serverFilePath;
        /// <summary>
        /// 服务器上资源的全路径
        /// </summary>
        [JsonProperty(PropertyName = "ServerFilePath")]
        public string ServerFilePath
        {
            get { return serverFilePath; }
            set { serverFilePath = value; }
        }

        /// <summary>
        /// 已下载的字节
        /// </summary>
        private long downloadedBytes = 0;
        /// <summary>
        /// 每次下载的最大字节数--100kb
        /// </summary>
        private int readBytes = 1024 * 100;
        /// <summary>
        /// 每隔多少毫秒计算一次速度
        /// </summary>
        private int interval = 1000;

        /// <summary>
        /// Marks the resume point: StartDownloadTask seeks the file to this offset and, when it is
        /// above zero, requests the bytes from here onward.
        /// </summary>
        private long downloadedSize = 0;
        [JsonProperty(PropertyName = "DownloadedSize")]
        public long DownloadedSize
        {
            get
            {
                return downloadedSize;
            }
            set
            {
                downloadedSize = value;
                DownloadedSizeStr = FileHelper.GetFileSize(downloadedSize);
                // The arithmetic is done in double, so a zero FileTotalSize raises no exception.
                // Setting 0 gives NaN, and any positive size gives positive infinity. Example: 250
                // bytes of 1000 gives 25.0.
                DownloadProgress = downloadedSize * 100.0 / FileTotalSize;
                RaisePropertyChanged("DownloadedSize");
            }
        }


        private long fileTotalSize = 0;
        [JsonProperty(PropertyName = "FileTotalSize")]
        public long FileTotalSize
        {
            get { return fileTotalSize; }
            // Leaves DownloadProgress unchanged; the progress is recomputed only on the next
            // DownloadedSize set. If DownloadedSize is set before FileTotalSize, for example
            // during deserialization, the progress stays computed against the older total until
            // then.
            set { fileTotalSize = value; FileTotalSizeStr = FileHelper.GetFileSize(FileTotalSize); RaisePropertyChanged("FileTotalSize"); }
        }

        private double downloadProgress = 0;
        /// <summary>
        /// Not serialized. After loading, it is rebuilt only when the DownloadedSize setter runs.
        /// </summary>
        public double DownloadProgress
        {
            get { return downloadProgress; }
            set { downloadProgress = value; RaisePropertyChanged("DownloadProgress"); }
        }


        private string downloadedSizeStr;
        [JsonProperty(PropertyName = "DownloadedSizeStr")]
        public string DownloadedSizeStr
        {
            get { return downloadedSizeStr; }
            set { downloadedSizeStr = value; RaisePropertyChanged("DownloadedSizeStr"); }
        }

        private string fileTotalSizeStr;
        [JsonProperty(PropertyName = "FileTotalSizeStr")]
        public string FileTotalSizeStr
        {
            get { return fileTotalSizeStr; }
            set { fileTotalSizeStr = value; RaisePropertyChanged("FileTotalSizeStr"); }
        }


        /// <summary>
        /// Doubles as the loop condition in the response callback, so setting it false from any
        /// thread ends the transfer.
        /// </summary>
        private bool isDownloading = false;
        [JsonProperty(PropertyName = "IsDownloading")]
        public bool IsDownloading
        {
            get
            {
                return isDownloading;
            }
            set
            {
                isDownloading = value;
                RaisePropertyChanged("IsDownloading");
            }
        }

        private bool isCompleted = false;
        [JsonProperty(PropertyName = "IsCompleted")]
        public bool IsCompleted
        {
            get
            {
                return isCompleted;
            }
            set
            {
                isCompleted = value;
                RaisePropertyChanged("IsCompleted");
            }
        }

        private bool isError = false;
        [JsonProperty(PropertyName = "IsError")]
        public bool IsError
        {
            get { return isError; }
            set { isError = value; RaisePropertyChanged("IsError"); }
        }

        /// <summary>
        /// Bytes per second, as computed by InitSpeed from the bytes gained per tick.
        /// </summary>
        double speed = 0;
        /// <summary>
        /// 下载文件的实时速度
        /// </summary>
        public double Speed
        {
            get { return speed; }
            set { speed = value; RaisePropertyChanged("Speed"); }
        }

        /// <summary>
        /// Returns at once. The response is read in a BeginGetResponse callback on another thread.
        /// The catch below covers creating and starting the request; the callback has its own.
        /// </summary>
        public void StartDownloadTask()
        {
            // Started before the request so that speed sampling covers the whole transfer;
            // StopDownload stops it.
            timer.Start();

            HttpWebRequest request = null;
            FileStream writer = null;
            Stream stream = null;

            try
            {
                IsDownloading = true;

                #region 通过HttpWebRequest请求网络上的资源

                // WebRequest.Create throws for a null or malformed address, and the cast throws
                // for a scheme that does not yield an HttpWebRequest; both land in the outer
                // catch.
                request = (HttpWebRequest)WebRequest.Create(this.ServerFilePath);
                //判断是否续传
                if (downloadedSize > 0)
                {
                    // AddRange(long) sends a Range header that asks for the bytes from this offset
                    // to the end. Example: with 300 bytes already on disk and a 1000-byte file, a
                    // server that honours the range sends 700 bytes.
                    request.AddRange(downloadedSize);
                }
                request.BeginGetResponse(ar =>
                {
                    try
                    {
                        // EndGetResponse throws for HTTP error statuses such as 404, which reaches
                        // the inner catch. In the example above the reply length of 700 plus the
                        // 300 bytes already stored gives a FileTotalSize of 1000.
                        WebResponse response = request.EndGetResponse(ar);
                        // A resumed request answers only the bytes after downloadedSize.
                        FileTotalSize = downloadedSize + response.ContentLength;
                        // A ContentLength of zero on a new download is taken as a missing file.
                        // FileNotFound is raised and nothing is written.
                        if (FileTotalSize == 0)
                        {
                            OnFileNotFound();
                            return;
                        }

                        // OpenOrCreate keeps the bytes already written, and the Seek below puts
                        // new writes right after them, matching the range that was requested.
                        using (writer = new FileStream(this.SaveFilePath, FileMode.OpenOrCreate))
                        {
                            writer.Seek(downloadedSize, SeekOrigin.Begin);
                            using (stream = response.GetResponseStream())
                            {
                                // Exits only when IsDownloading turns false, through StopDownload,
                                // Complete or the end of the stream.
                                while (IsDownloading)
                                {
                                    // A new buffer is made on each pass. Read may fill less than
                                    // the whole 100 KB, so only the first length bytes are
                                    // written.
                                    byte[] bytes = new byte[this.readBytes];
                                    int length = stream.Read(bytes, 0, bytes.Length);
                                    if (length > 0)
                                    {
                                        writer.Write(bytes, 0, length);
                                        // Goes through the property setter, so each chunk
                                        // refreshes the size text and the progress and raises
                                        // change notices from this callback thread.
                                        DownloadedSize += length;
                                    }
                                    // Without a length from the server (-1), the end of the stream is
                                    // the end of the file.
                                    if (length == 0 && response.ContentLength < 0)
                                    {
                                        FileTotalSize = DownloadedSize;
                                    }
                                    // Example with FileTotalSize 1000: reads of 600 and 400 reach
                                    // 1000 and complete the download, while a read of 0 at 600
                                    // stops it with IsError set.
                                    if (DownloadedSize == FileTotalSize)
                                    {
                                        // Complete sets IsDownloading false, which ends the loop
                                        // after this pass.
                                        this.Complete();
                                    }
                                    // A stream that ends short of FileTotalSize was cut off.
                                    else if (length == 0)
                                    {
                                        StopDownload();
                                        IsError = true;
                                    }
                                }
                                stream.Close();
                                stream.Dispose();
                            }
                            writer.Close();
                            writer.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A refused request or a broken connection ends the download as an error.
                        StopDownload();
                        IsError = true;
                        LogHelper.Error(this.GetType(), ex);
                    }
                }, null);

                #endregion
            }
            catch (Exception ex)
            {
                IsError = true;
                if (request != null)
                {
                    request.Abort();
                }
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                }
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
                LogHelper.Error(this.GetType(), ex);
            }
        }

        /// <summary>
        /// Removes any file at SaveFilePath first, then starts a new request from the start.
        /// </summary>
        public void ReStartDownload()
        {
            // Deleting the old file matters because the writer opens with OpenOrCreate and does
            // not truncate.
            if (File.Exists(SaveFilePath))
            {
                File.Delete(SaveFilePath);
            }
            // Resetting the speed baseline keeps the first sample from subtracting the old total
            // and coming out negative.
            downloadedBytes = 0;
            // With the size back at 0, StartDownloadTask sends no Range header and writes from
            // offset 0.
            DownloadedSize = 0;
            StartDownloadTask();
        }

        public void StopDownload()
        {
            // The read loop checks this flag only between reads, so a Read in progress still
            // finishes and its bytes are still written.
            IsDownloading = false;
            Speed = 0;
            timer.Stop();
        }

        public void InitSpeed()
        {
            // After completion or a stop, no further sampling happens, so Speed stays at the 0
            // those paths set.
            if (IsCompleted)
            {
                return;
            }
            if (!IsDownloading)
            {
                return;
            }
            lock (syncObject)
            {
                var fileBytes = DownloadedSize - downloadedBytes;
                // Example: 512000 bytes now and 307200 at the last tick give 204800 bytes over
                // 1000 ms, which is 204800 bytes per second.
                Speed = (fileBytes * 1000.0) / this.interval;
                downloadedBytes = DownloadedSize;
            }
        }

        private void Complete()
        {
            try
            {
                IsCompleted = true;
                IsDownloading = false;
                Speed = 0;
                // A per-account, per-file .data path under the download directory; it is deleted
                // only if it exists.
                string tempFilePath = ConfigBase.DownloadDataDirectory + ConfigBase.UserAccount + "\\" + FileId + ".data";
                if (File.Exists(tempFilePath))
                {
                    File.Delete(tempFilePath);
                }
                // Runs on the response callback's thread. If deleting the .data file throws, the
                // catch sets IsError and this event is not raised.
                OnDownloadComplated();
            }
            catch (Exception ex)
            {
                IsError = true;
                LogHelper.Error(this.GetType(), ex);
            }
        }

        public void OnDownloadComplated()
        {
            if (DownloadComplated != null)
            {
                // Passes null in place of EventArgs, so handlers must not read their second
                // argument.
                DownloadComplated(this, null);
            }
        }

        public void OnFileNotFound()
        {
            if (FileNotFound != null)
            {
                // Raised from the response callback when the total size is zero, with null
                // EventArgs.
                FileNotFound(this, null);
            }
        }
    }
}
