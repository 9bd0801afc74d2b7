/*
 * Uploads one local file to the file server in 100 KB pieces on a background task, keeping
 * progress, elapsed time, average speed and status for display. Upload starts or resumes the loop
 * from the current offset, and StopUpload cancels it; after each piece the offset is replaced by
 * the one in the server's reply. When the offset reaches the file size, OnFileUploadComplated
 * either marks the task done or registers a transcode job. In the transcode case it polls that
 * job's status on the same thread before raising FileUploadComplated.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.SharePluginLibrary.FileHandler;
using IxroVo.SharePluginLibrary.Models;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace IxroVo.SharePluginLibrary
{
    /// <summary>
    /// 文件上传任务
    /// </summary>
    internal class UploadTaskModel
    {
        //每次上传100KB
        private int pieceSize = 1024 * 100;

        /// <summary>
        /// Full local path; FileName is cut from it after the last backslash, so a path with none
        /// gives the whole string as the name.
        /// </summary>
        private string localFilePath;

        /// <summary>
        /// Relative server path sent with every piece and with the transcode record; the part after
        /// its last slash is passed as the remote file name.
        /// </summary>
        private string relativeServerPath;

        private string fileId;

        private CancellationTokenSource uploadToken = null;

        private Task uploadTask = null;

        /// <summary>
        /// When true, reaching the end of the file leads to a transcode request and status polling
        /// instead of marking the task done at once.
        /// </summary>
        private bool isConvertCode = false;

        public bool IsSuccess
        {
            get
            {
                return isSuccess;
            }
            set
            {
                isSuccess = value;
                
            }
        }

        public double UploadProgress
        {
            get
            {
                return uploadProgress;
            }
            set
            {
                uploadProgress = value;
            }
        }

        public TimeSpan ElapsedTime
        {
            get
            {
                return elapsedTime;
            }
            set
            {
                elapsedTime = value;
            }
        }

        public string AverageSpeed
        {
            get
            {
                return averageSpeed;
            }
            set
            {
                averageSpeed = value;
            }
        }

        public long UploadedSize
        {
            get
            {
                return uploadedSize;
            }
            set
            {
                uploadedSize = value;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                startTime = value;
            }
        }

        public TransferCodeState UploadStatus
        {
            get
            {
                return uploadStatus;
            }
            set
            {
                uploadStatus = value;
            }
        }

        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        public int PieceCount
        {
            get
            {
                return pieceCount;
            }
            set
            {
                pieceCount = value;
            }
        }

        public long FileSize
        {
            get
            {
                return fileSize;
            }
            set
            {
                fileSize = value;
            }
        }


        private bool isSuccess = false;

        private double uploadProgress;
        private TimeSpan elapsedTime;
        private string averageSpeed;
        /// <summary>
        /// Starts at 0 and is not reset by Upload, so a call after a pause or failure continues
        /// from the last offset the server confirmed.
        /// </summary>
        private long uploadedSize = 0;
        private DateTime startTime;
        private TransferCodeState uploadStatus;

        private string fileName;
        private int pieceCount;
        private long fileSize;


        public event EventHandler FileUploadComplated;

        public UploadTaskModel(string iLocalFilePath, string iServerSavePath,bool iIsConvertCode,string iFileId)
        {
            localFilePath = iLocalFilePath;
            relativeServerPath = iServerSavePath;
            isConvertCode = iIsConvertCode;
            fileId = iFileId;
        }
        /// <summary>
        /// 文件上传完成
        /// </summary>
        public void OnFileUploadComplated()
        {
            // With conversion on, GetTranscodeInfo blocks until the server reports a final status,
            // so FileUploadComplated is raised only after transcoding ends or fails; if
            // registering the job fails, polling is skipped and the status stays transcode failed.
            if (isConvertCode)
            {
                UploadStatus = TransferCodeState.正在转码;
                //添加转码记录
                if (AddVideoConvertRecord())
                {
                    //轮询转码进度
                    GetTranscodeInfo();
                }
            }
            else
            {
                UploadStatus = TransferCodeState.完成;
            }

            if (this.FileUploadComplated != null)
                this.FileUploadComplated(this, null);
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        public void Upload()
        {
            // Only a task that is waiting, failed, paused or failed in transcoding may start; in
            // any other state Upload returns without effect.
            if (this.UploadStatus != TransferCodeState.等待上传 && this.UploadStatus != TransferCodeState.上传失败 && this.UploadStatus != TransferCodeState.暂停中 && UploadStatus != TransferCodeState.转码失败)
            {
                return;
            }

            if (!File.Exists(localFilePath))
            {
                this.UploadStatus = TransferCodeState.文件不存在;
                return;
            }

            this.uploadToken = new CancellationTokenSource();
            // The lambda keeps this token rather than the field, so a later Upload that replaces
            // uploadToken cannot make an older loop see the new token.
            var currentToken = this.uploadToken;
            this.uploadTask = new Task(() =>
            {
                try
                {
                    this.FileName = localFilePath.Substring(localFilePath.LastIndexOf("\\") + 1);
                    var remoteFilePath = relativeServerPath.Substring(relativeServerPath.LastIndexOf("/") + 1);
                    FileSplit file = new FileSplit(localFilePath);
                    file.PieceSize = this.pieceSize;

                    PieceCount = file.PieceCount;
                    FileSize = file.FileSize;

                    // Reset on every run while uploadedSize is kept, so after a resume the average
                    // speed divides bytes from all runs by the time of the current run only.
                    StartTime = DateTime.Now;

                    while (true)
                    {
                        // Cancellation is checked only between pieces, so a piece already being
                        // posted still completes.
                        if (currentToken.Token.IsCancellationRequested)
                            break;

                        // A zero-length file passes this check at once and completes without
                        // posting any piece.
                        if (uploadedSize >= fileSize)
                        {
                            this.OnFileUploadComplated();
                            break;
                        }

                        UploadStatus = TransferCodeState.上传中;

                        var parameter = new System.Collections.Generic.Dictionary<string, string>();
                        parameter.Add("offset", uploadedSize.ToString());
                        // Example: for a 250,000-byte file the offsets are 0, 102,400 and 204,800;
                        // at the last one 204,800 + 102,400 = 307,200 ≥ 250,000, so the flag is
                        // True.
                        parameter.Add("isLast", ((uploadedSize + this.pieceSize) >= fileSize).ToString());
                        parameter.Add("relativeServerName", relativeServerPath);
                        byte[] buffer = file.GetPieceByOffset(uploadedSize);
                        var ret = APIHelper.Post(ConfigBase.SoftConfigInfo.FileUrl, APIMethod.UploadCarveFile, buffer, parameter, remoteFilePath);
                        if (ret != null)
                        {
                            var model = JsonHelper.ToObject<FileResponseModel>(ret.ToString());

                            var ts = DateTime.Now - this.startTime;
                            var timeDiff = ts.TotalSeconds;

                            this.ElapsedTime = ts;

                            // The next offset is whatever the server reports, so if it returns the
                            // same offset the same piece is sent again.
                            this.UploadedSize = model.StartOffset;

                            // Bytes per second over the current run: 1,048,576 bytes after 4
                            // seconds gives 262,144, which FileHelper.GetFileSize formats before
                            // "/s" is added.
                            this.AverageSpeed = FileHelper.GetFileSize(Convert.ToInt64(this.uploadedSize / timeDiff)) + "/s";

                            // Percent of the file confirmed: 204,800 of 250,000 bytes gives 81.92.
                            this.UploadProgress = (this.uploadedSize * 100.0) / this.fileSize;
                        }
                        else
                        {
                            // A null reply ends the run as failed; uploadedSize keeps the last
                            // confirmed offset for a retry.
                            UploadStatus = TransferCodeState.上传失败;
                            break;
                        }
                    }
                }
                catch (Exception ee)
                {
                    UploadStatus = TransferCodeState.上传失败;
                    LogHelper.Error(this.GetType(), ee);
                }
            }, uploadToken.Token);
            this.uploadTask.Start();
        }

        /// <summary>
        /// 停止上传
        /// </summary>
        public void StopUpload()
        {
            // Pausing is allowed only while waiting or uploading; the status is changed before
            // cancelling, and the loop exits at its next check.
            if (this.UploadStatus == TransferCodeState.等待上传 || this.UploadStatus == TransferCodeState.上传中)
            {
                UploadStatus = TransferCodeState.暂停中;
                if (this.uploadToken != null)
                {
                    this.uploadToken.Cancel();
                }
            }
        }
        /// <summary>
        /// 添加视频转码记录
        /// </summary>
        private bool AddVideoConvertRecord()
        {
            // Sends the file id, file name and relative server path as JSON; a null reply or a
            // false result sets transcode failed and returns false so polling is skipped.
            var model = new TransferCodeRecordModel();
            model.VideoId = fileId;
            model.VideoName = fileName;
            model.VideoPath = relativeServerPath;
            var ret = APIHelper.Post(ConfigBase.SoftConfigInfo.FileUrl, APIMethod.AddVideoConvertTask, JsonHelper.ToJson(model), null, null);
            if (ret == null)
            {
                UploadStatus = TransferCodeState.转码失败;
                return false;
            }

            var added = (bool)ret;
            if (!added)
                UploadStatus = TransferCodeState.转码失败;
            return added;
        }

        /// <summary>
        /// 获取转码信息
        /// </summary>
        private void GetTranscodeInfo()
        {
            try
            {
                var parameter = new System.Collections.Generic.Dictionary<string, string>();
                parameter.Add("videoId", fileId);
                var ret = APIHelper.Get(ConfigBase.SoftConfigInfo.FileUrl, APIMethod.GetVideoConvertStatus, parameter, true, false);
                // Status 0 means still converting, 1 means done and any other number means failed;
                // a null reply leaves the status at 0 so polling goes on, and a non-numeric reply
                // throws into the catch below.
                int status = 0;
                if (ret != null)
                    status = int.Parse(ret.ToString());

                // Polls again at once with no delay between requests, holding the upload task's
                // thread until the server returns a non-zero status.
                while (status == 0)
                {
                    UploadStatus = TransferCodeState.正在转码;
                    ret = APIHelper.Get(ConfigBase.SoftConfigInfo.FileUrl, APIMethod.GetVideoConvertStatus, parameter, true, false);
                    if (ret != null)
                        status = int.Parse(ret.ToString());
                }

                if (status == 1)
                    UploadStatus = TransferCodeState.完成;
                else
                    UploadStatus = TransferCodeState.转码失败;
            }
            catch (Exception ex)
            {
                // On an exception the status is set to transcode failed.
                UploadStatus = TransferCodeState.转码失败;
                LogHelper.Error(this.GetType(), ex);
            }
        }
    }
}
