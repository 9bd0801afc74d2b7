/*
 * Represents one file in an upload queue and copies the progress of an UploadTaskModel into
 * bindable properties. StartTask starts a System.Timers.Timer, then creates the task and runs it.
 * Each timer tick, each stop and the task's completion all call GetTransmissionState, which copies
 * sizes, speed, percent and state from the task and computes the remaining time. When the task
 * reports completion, the timer stops and FileUploadComplated is raised, which UploadGroupModel
 * uses to move on to the next file. Only JsonProperty members are serialized, so the thumbnail and
 * the add-button flag stay out of JSON.
 */
using System;
using IxroVo.CoreLibrary.PublicLib;
using System.Windows;
using System.Timers;
using Newtonsoft.Json;
using System.Windows.Media;

namespace IxroVo.SharePluginLibrary.Models
{
    /// <summary>
    /// 上传文件Model
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class UploadFileModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Public Members

        /// <summary>
        /// 文件略缩图地址
        /// </summary>
        public ImageSource ThumbImageSource { get; set; }

        /// <summary>
        /// 是否为添加按钮
        /// </summary>
        public bool IsAddButton { get; set; }

        /// <summary>
        /// 文件对象编号（取Guid）
        /// </summary>
        [JsonProperty(PropertyName = "Key")]
        public string Key { get; set; }

        /// <summary>
        /// 文件编号（取Guid）
        /// </summary>
        [JsonProperty(PropertyName = "FileId")]
        public string FileId { get; set; }

        /// <summary>
        /// 文件名（取文件路径的最后部分）
        /// </summary>
        [JsonProperty(PropertyName = "FileName")]
        public string FileName { get; set; }

        /// <summary>
        /// 文件URL地址（即本地上传文件的路径，取文件路径）
        /// </summary>
        [JsonProperty(PropertyName = "FileUrl")]
        public string FileUrl
        {
            get { return fileUrl; }
            set
            {
                // Setting FileUrl raises no notification. StartTask reads the field directly as
                // the local source path.
                fileUrl = value;
            }
        }

        /// <summary>
        /// 文件存放路径
        /// </summary>
        [JsonProperty(PropertyName = "FilePath")]
        public string FilePath { get; set; }

        /// <summary>
        /// 文件类型（1：文档 2：视频）
        /// </summary>
        [JsonProperty(PropertyName = "FileType")]
        public int FileType
        {
            get { return fileType; }
            set
            {
                // StartTask compares this code with 2 to choose the isDB flag it passes to
                // UploadTaskModel.
                fileType = value;
            }
        }

        /// <summary>
        /// 添加时间
        /// </summary>
        [JsonProperty(PropertyName = "FileCreateDate")]
        public DateTime FileCreateDate { get; set; }

        /// <summary>
        /// 上传到服务器后的路径
        /// </summary>
        [JsonProperty(PropertyName = "SavePath")]
        public string SavePath { get; set; }

        /// <summary>
        /// 上传到服务器后的名称（取Guid）
        /// </summary>
        [JsonProperty(PropertyName = "SaveName")]
        public string SaveName { get; set; }

        /// <summary>
        /// 是否上传成功
        /// </summary>
        [JsonProperty(PropertyName = "IsUploadCompleted")]
        public bool IsUploadCompleted { get; set; }

        /// <summary>
        /// 已上传大小
        /// </summary>
        [JsonProperty(PropertyName = "FileUploadSize")]
        public string FileUploadSize
        {
            get { return fileUploadSize; }
            set
            {
                fileUploadSize = value;
                RaisePropertyChanged("FileUploadSize");
            }
        }

        /// <summary>
        /// 文件大小
        /// </summary>
        [JsonProperty(PropertyName = "FileSize")]
        public string FileSize
        {
            get { return fileSize; }
            set
            {
                fileSize = value;
                RaisePropertyChanged("FileSize");
            }
        }

        /// <summary>
        /// 上传进度
        /// </summary>
        [JsonProperty(PropertyName = "UploadPercent")]
        public double UploadPercent
        {
            get { return uploadPercent; }
            set
            {
                uploadPercent = value;
                RaisePropertyChanged("UploadPercent");
            }
        }

        /// <summary>
        /// 平均速度（字节每秒）
        /// </summary>
        [JsonProperty(PropertyName = "AverSpeed")]
        public string AverSpeed
        {
            // The getter appends /s to whatever text was stored, so 1.2MB becomes 1.2MB/s and an
            // unset speed reads just /s.
            get { return averSpeed + "/s"; }
            set
            {
                averSpeed = value;
                RaisePropertyChanged("AverSpeed");
            }
        }

        /// <summary>
        /// 剩余时间（指上传剩余时间）
        /// </summary>
        [JsonProperty(PropertyName = "TimeRemaining")]
        public string TimeRemaining
        {
            get { return timeRemaining; }
            set
            {
                timeRemaining = value;
                RaisePropertyChanged("TimeRemaining");
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [JsonProperty(PropertyName = "State")]
        public TransferCodeState State
        {
            get { return state; }
            set
            {
                state = value;
                RaisePropertyChanged("State");
            }
        }

        /// <summary>
        /// 文件上传完成
        /// </summary>
        public event EventHandler FileUploadComplated;

        /// <summary>
        /// 开始上传
        /// </summary>
        public void StartTask()
        {
            // The handler is attached on each call. No interval is set, so the timer keeps its
            // default of 100 ms, and Elapsed runs on a thread-pool thread.
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Start();
            bool isDB = false;
            // isDB becomes true only for a file of type 2 when ConfigBase.UDPServerAddress is
            // null, empty or whitespace. Every other case passes false.
            if (this.fileType == 2 && string.IsNullOrWhiteSpace(IxroVo.CoreLibrary.CoreBase.ConfigBase.UDPServerAddress))
            {
                isDB = true;
            }
            // The destination is SavePath and SaveName joined by plain concatenation, so SavePath
            // must already end with any separator it needs. FileId is passed through to the task
            // unchanged.
            uploadTaskModel = new UploadTaskModel(fileUrl, SavePath + SaveName,isDB,FileId);
            // The completion handler is attached before Upload is called, so it is in place while
            // the upload runs.
            uploadTaskModel.FileUploadComplated += new EventHandler(uploadTaskModel_FileUploadComplated);
            uploadTaskModel.Upload();
        }

        /// <summary>
        /// 停止上传
        /// </summary>
        public void StopTask()
        {
            // If StartTask was never called there is no task, and this call does nothing.
            if (uploadTaskModel != null)
            {
                uploadTaskModel.StopUpload();
                // The state is read once after StopUpload, so the view shows whatever the task
                // reports once it has stopped.
                GetTransmissionState();
                timer.Stop();
            }
        }
        #endregion
        #region Private Members

        private UploadTaskModel uploadTaskModel;

        private String fileUrl;
        private int fileType;
        private string fileUploadSize;
        private string fileSize;
        private double uploadPercent;
        private string averSpeed;
        private string timeRemaining;
        private TransferCodeState state;

        /// <summary>
        /// The timer is shared by StartTask, StopTask and the completion handler. It is created
        /// once with the model and restarted by each StartTask.
        /// </summary>
        private Timer timer = new Timer();
        #endregion

        #region Event Methods

        /// <summary>
        /// 定时器事件，获取传输状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            GetTransmissionState();
        }

        /// <summary>
        /// 文件上传完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void uploadTaskModel_FileUploadComplated(object sender, EventArgs e)
        {
            // This final read captures the finished state, which UploadGroupModel checks against
            // 完成 in its handler, so it must run before OnFileUploadComplated.
            GetTransmissionState();
            timer.Stop();
            OnFileUploadComplated();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// 获取传输状态信息
        /// </summary>
        private void GetTransmissionState()
        {
            FileSize = FileHelper.GetFileSize(uploadTaskModel.FileSize);
            FileUploadSize = FileHelper.GetFileSize(uploadTaskModel.UploadedSize);
            AverSpeed = uploadTaskModel.AverageSpeed;
            double uploaded = uploadTaskModel.UploadedSize;
            TimeSpan remaining = TimeSpan.Zero;
            if (uploaded > 0)
            {
                // Remaining time scales the elapsed time by the ratio of bytes left to bytes sent.
                // After 10 s with 25 MB of 100 MB sent, 10 s × 75 / 25 gives 30 s. While nothing
                // has been sent, it stays zero.
                remaining = TimeSpan.FromTicks((long)(uploadTaskModel.ElapsedTime.Ticks * ((uploadTaskModel.FileSize - uploaded) / uploaded)));
            }
            TimeRemaining = TimeSpanToString(remaining);
            UploadPercent = uploadTaskModel.UploadProgress;
            State = uploadTaskModel.UploadStatus;
        }

        /// <summary>
        /// TimeSpan转换为字符串（单位：天、小时、分、秒）
        /// </summary>
        /// <param name="iTimeSpan"></param>
        /// <returns></returns>
        private string TimeSpanToString(TimeSpan iTimeSpan)
        {
            string s = string.Empty;
            if (iTimeSpan.Days > 0)
            {
                // Each nonzero unit adds its number and the unit text from the application
                // resources, largest unit first. For example, 3725 s gives 1, Hour, 2, Minute, 5,
                // Second joined without spaces.
                s = iTimeSpan.Days.ToString()+Application.Current.Resources["Day"];
            }
            if (iTimeSpan.Hours > 0)
            {
                s = s + iTimeSpan.Hours.ToString() + Application.Current.Resources["Hour"];
            }
            if (iTimeSpan.Minutes > 0)
            {
                s = s + iTimeSpan.Minutes.ToString() + Application.Current.Resources["Minute"];
            }
            if (iTimeSpan.Seconds > 0)
            {
                s = s + iTimeSpan.Seconds.ToString() + Application.Current.Resources["Second"];
            }
            // An empty result means every whole unit was zero, which includes spans under one
            // second, and it reads as 0 followed by the Second text.
            if (s.Length==0)
            {
                s = "0" + Application.Current.Resources["Second"];
            }
            return s;
        }
        #endregion

        #region Public Methods
        public void OnFileUploadComplated()
        {
            // The event is raised with null event args and this model as sender.
            if (FileUploadComplated != null)
                FileUploadComplated(this, null);
        }
        #endregion
    }
}
