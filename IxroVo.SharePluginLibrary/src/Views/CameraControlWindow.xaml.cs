/*
 * Runs a camera window that previews a DirectShow video device and either saves a JPEG snapshot or
 * records an XVID AVI, while NAudio records the default microphone to a WAV file. On load it tries
 * each video device in list order until one starts, and it places a FlashingWindow over the
 * preview that follows the window as it moves. Photo mode and record mode each restart the device
 * with their own resolution choice. In record mode every preview frame is written to the AVI under
 * aviLock, and NAudio's DataAvailable buffers go to the WAV. When recording stops, the AVI writer
 * closes first, and Combine merges the WAV into the AVI once audio capture has fully stopped, then
 * deletes the WAV and raises RecordCompleted.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using AForge.Video.DirectShow;
using AForge.Video.VFW;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using Application = System.Windows.Application;
using DataFormats = System.Windows.Forms.DataFormats;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 摄像头窗体
    /// </summary>
    public partial class CameraControlWindow : Window
    {
        #region 私有变量

        /// <summary>
        /// 保存目录
        /// </summary>
        private string saveDir = ConfigBase.CaptureDirectory;

        /// <summary>
        /// 拍照路径
        /// </summary>
        private string photoFilePath = string.Empty;

        /// <summary>
        /// 录像保存路径
        /// </summary>
        private string videoFilePath = string.Empty;

        /// <summary>
        /// 录音保存路径
        /// </summary>
        private string soundFilePath = string.Empty;

        /// <summary>
        /// 音频捕获
        /// </summary>
        private WasapiCapture audioCapture = null;

        /// <summary>
        /// 音频写出
        /// </summary>
        private WaveFileWriter audioWriter = null;

        /// <summary>
        /// 视频设备
        /// </summary>
        private VideoCaptureDevice videoDevice = null;

        /// <summary>
        /// AVI写出
        /// </summary>
        private AVIWriter aviWriter = null;

        /// <summary>
        /// AVI写出锁
        /// </summary>
        private readonly object aviLock = new object();

        /// <summary>
        /// 是否正在录制
        /// </summary>
        private bool isRecording = false;

        /// <summary>
        /// 计时器
        /// </summary>
        private Stopwatch stopwatch = null;

        /// <summary>
        /// 1080p分辨率
        /// </summary>
        private System.Drawing.Size size1080 = new System.Drawing.Size(1920, 1080);

        /// <summary>
        /// 720p分辨率
        /// </summary>
        private System.Drawing.Size size720 = new System.Drawing.Size(1280, 720);

        /// <summary>
        /// XGA分辨率
        /// </summary>
        private System.Drawing.Size size768 = new System.Drawing.Size(1024, 768);

        /// <summary>
        /// 480p分辨率
        /// </summary>
        private System.Drawing.Size size480 = new System.Drawing.Size(640, 480);

        /// <summary>
        /// 闪光窗体
        /// </summary>
        private FlashingWindow flashingWindow = null;

        #endregion

        #region 事件

        /// <summary>
        /// 截图完成事件
        /// </summary>
        /// <param name="iFileName"></param>
        public delegate void CaptureCompletedHandler(string iFileName);
        /// <summary>
        /// Raised with the saved JPEG path, and only when the user confirms the snapshot in
        /// btnOK_Click.
        /// </summary>
        public event CaptureCompletedHandler CaptureCompleted;
        protected void OnCaptureCompleted(string iFileName)
        {
            if (this.CaptureCompleted != null)
            {
                this.CaptureCompleted(iFileName);
            }
        }

        /// <summary>
        /// 录制完毕事件
        /// </summary>
        /// <param name="iFileName"></param>
        public delegate void RecordCompletedHandler(string iFileName);
        /// <summary>
        /// Raised from Combine with the AVI path, whether or not a WAV could be merged into it.
        /// </summary>
        public event RecordCompletedHandler RecordCompleted;
        protected void OnRecordCompleted(string iFileName)
        {
            if (this.RecordCompleted != null)
            {
                this.RecordCompleted(iFileName);
            }
        }

        #endregion

        #region 构造函数
        /// <summary>
        /// Keeps saveDir at ConfigBase.CaptureDirectory. Loaded opens a camera, Closed releases
        /// everything, and the mouse handlers drag the window and keep the flash overlay aligned
        /// with it.
        /// </summary>
        public CameraControlWindow()
        {
            InitializeComponent();

            this.Loaded += CameraControlWindow_Loaded;
            this.Closed += CameraControlWindow_Closed;
            this.MouseLeftButtonDown += CameraControlWindow_MouseLeftButtonDown;
            this.MouseMove += CameraControlWindow_MouseMove;
        }

        /// <summary>
        /// 带保存目录的构造
        /// </summary>
        /// <param name="iDirPath"></param>
        public CameraControlWindow(string iDirPath):this()
        {
            // saveDir is joined to file names by plain concatenation, so it needs a trailing
            // directory separator. Collapsing spSwitchMode means its controls can't be used from
            // this instance.
            this.saveDir = iDirPath;
            this.spSwitchMode.Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion

        #region 窗体事件

        //鼠标移动
        void CameraControlWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which this event guarantees; MouseMove
            // then realigns the flash overlay.
            this.DragMove();
        }

        void CameraControlWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //判断保存目录是否存在
            if (!Directory.Exists(saveDir))
            {
                Directory.CreateDirectory(saveDir);
            }

            //视频设备列表
            FilterInfoCollection videosources = new FilterInfoCollection(FilterCategory.VideoInputDevice);

            if (videosources.Count != 0)
            {
                // first becomes true once a device starts. index advances only while no device has
                // worked, so after a failed device the next one in the list is tried.
                bool first = false;
                int index = 0;

                foreach (var item in videosources)
                {
                    //加入下拉框
                    cBoxCapture.Items.Add(item);

                    //只取第一个,因为第一个最准
                    if (!first)
                    {
                        // At iteration k, the item just added sits at position k, so this selects
                        // it. For example, if device 0 throws inside InitCapture, device 1 is
                        // selected and tried next.
                        cBoxCapture.SelectedIndex = index++;
                        FilterInfo device = cBoxCapture.SelectedItem as FilterInfo;
                        videoDevice = new VideoCaptureDevice(device.MonikerString);

                        //初始化视频设备
                        //展示
                        if (InitCapture())
                        {
                            first = true;
                        }
                    }
                } 
                
                //处理第一个摄像头无法工作的情况
                if (!first)
                {
                    // Reached only when every listed device failed in InitCapture.
                    IxroVoMessageBox.Show(Application.Current.Resources["CameraError"].ToString());
                }
            }
            else
            {
                IxroVoMessageBox.Show(Application.Current.Resources["NoCamera"].ToString());
            }

            //为了方便录制视频时闪光效果
            if (this.flashingWindow == null)
            {
                // The overlay is created once; Closed closes it and sets the field back to null.
                this.flashingWindow = new FlashingWindow();
                this.flashingWindow.Owner = this;

                // Places the overlay on the preview host: window left plus the host's left margin,
                // and window top plus row1's height plus the host's top margin. MouseMove repeats
                // this after every drag.
                this.flashingWindow.Left = this.Left + this.winformHost.Margin.Left;
                this.flashingWindow.Top = this.Top + this.row1.Height.Value + this.winformHost.Margin.Top;

                this.flashingWindow.Show();
            }
        }

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Stops audio, then the AVI writer, then the camera. Combine is reached through the audio
        /// stop, or right after the AVI writer when a recording has no audio, and opens the AVI file.
        /// </summary>
        void CameraControlWindow_Closed(object sender, EventArgs e)
        {
            //关闭所有窗体
            this.flashingWindow.Close();
            this.flashingWindow = null;

            //关闭录音
            bool hasAudio = this.audioCapture != null;
            // hasAudio is read before stopping, because the stop leads to OnRecordingStopped,
            // which clears audioCapture.
            StopRecordAudio();

            //关闭录像
            StopRecordVideo();
            // isRecording is still true here only when the window closes while a recording is
            // running.
            if (this.isRecording && !hasAudio)
            {
                this.Combine();
            }

            //关闭视频设备
            CloseCamera();
        } 

        #endregion

        #region 摄像头

        /// <summary>
        /// 选择视频列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cBoxCapture_DropDownClosed(object sender, EventArgs e)
        {
            // The old device is stopped before the newly selected moniker is opened. InitCapture
            // then applies the photo-mode buttons and resolution.
            CloseCamera();
            FilterInfo device = cBoxCapture.SelectedItem as FilterInfo;
            videoDevice = new VideoCaptureDevice(device.MonikerString);

            InitCapture();
        }

        #region 摄像设备控制
        /// <summary>
        /// 初始化拍照
        /// </summary>
        private bool InitCapture()
        {
            // Returns true only when the device was configured and the player started. Loaded uses
            // this result to decide whether to try the next device.
            bool issucess=false;
            try
            {
                if (this.videoDevice != null)
                {
                    //切换拍照按钮
                    this.btnCapture.Visibility  =  System.Windows.Visibility.Visible;
                    this.btnRecord.Visibility  = System.Windows.Visibility.Collapsed;
                    this.stackPanel.Visibility = System.Windows.Visibility.Collapsed;

                    //取1080发视频分辨率
                    VideoCapabilities videoCapabilities = this.videoDevice.VideoCapabilities.FirstOrDefault(t => t.FrameSize.Width == size1080.Width && t.FrameSize.Height == size1080.Height);

                    //或取720发视频分辨率
                    if (videoCapabilities == null)
                    {
                        videoCapabilities = this.videoDevice.VideoCapabilities.FirstOrDefault(t => t.FrameSize.Width == size720.Width && t.FrameSize.Height == size720.Height);
                    }

                    //或取XGA分辨率
                    if (videoCapabilities == null)
                    {
                        videoCapabilities = this.videoDevice.VideoCapabilities.FirstOrDefault(t => t.FrameSize.Width == size768.Width && t.FrameSize.Height == size768.Height);
                    }

                    //或取480p分辨率
                    if (videoCapabilities == null)
                    {
                        videoCapabilities = this.videoDevice.VideoCapabilities.FirstOrDefault(t => t.FrameSize.Width == size480.Width && t.FrameSize.Height == size480.Height);
                    }

                    //最终取数组的第一个
                    if (videoCapabilities == null)
                    {
                        // If the device reports no capabilities, this index throws, and the catch
                        // below logs the error, closes the camera and returns false.
                        videoCapabilities = this.videoDevice.VideoCapabilities[0];
                    }

                    //设置
                    this.winformHost.Height = this.winformHost.Width * videoCapabilities.FrameSize.Height / videoCapabilities.FrameSize.Width;
                    // The host height above keeps the frame's aspect ratio: for a host 640 wide
                    // and a 1920x1080 frame, 640 * 1080 / 1920 = 360.
                    this.videoDevice.VideoResolution = videoCapabilities;
                    videoSourcePlayer.VideoSource = videoDevice;
                    videoSourcePlayer.Start();

                    issucess = true;
                }
            } catch (Exception ex)
            {
                LogHelper.Error(typeof(CameraControlWindow), ex);
                // Stops a partly started player, so the next device or mode starts from a released
                // source.
                CloseCamera();
            }
            return issucess;
        }

        /// <summary>
        /// 初始化录像
        /// </summary>
        private void InitRecord()
        {
            if (this.videoDevice != null)
            {
                //切换录制按钮
                this.btnCapture.Visibility = System.Windows.Visibility.Collapsed;
                this.btnRecord.Visibility = System.Windows.Visibility.Visible;
                this.stackPanel.Visibility = System.Windows.Visibility.Visible;

                //取640X480视频分辨率
                VideoCapabilities videoCapabilities = this.videoDevice.VideoCapabilities.FirstOrDefault(t => t.FrameSize.Width == 640 && t.FrameSize.Height == 480);

                //最终取数组的中间值
                if (videoCapabilities == null)
                {
                    // Fallback takes the middle reported capability: with 5 entries, Length / 2 =
                    // 2, which is the third entry.
                    videoCapabilities = this.videoDevice.VideoCapabilities[this.videoDevice.VideoCapabilities.Length / 2];
                }

                //设置
                this.winformHost.Height = this.winformHost.Width * videoCapabilities.FrameSize.Height / videoCapabilities.FrameSize.Width;
                // StartRecordVideo later opens the AVI with this same FrameSize, so the frames
                // from the player match the writer's dimensions.
                this.videoDevice.VideoResolution = videoCapabilities;
                videoSourcePlayer.VideoSource = videoDevice;
                // Unsubscribing first stops repeated switches into record mode from attaching the
                // handler twice, which would write every frame to the AVI twice.
                videoSourcePlayer.NewFrame -= videoSourcePlayer_NewFrame;
                videoSourcePlayer.NewFrame += videoSourcePlayer_NewFrame;
                videoSourcePlayer.Start();
            }
        }

        /// <summary>
        /// 关闭视频设备
        /// </summary>
        private void CloseCamera()
        {
            // A null VideoSource marks the camera as already closed, so repeated calls do nothing.
            if (this.videoSourcePlayer.VideoSource != null)
            {
                videoSourcePlayer.SignalToStop();
                // WaitForStop blocks until the source has stopped, so the next device or
                // resolution is applied only after the old source has ended.
                videoSourcePlayer.WaitForStop();
                this.videoSourcePlayer.VideoSource = null;
            }
        } 
        #endregion

        #region 拍照

        /// <summary>
        /// 拍照
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCapture_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.videoDevice != null)
                {
                    //拍照动画
                    this.ShowFlashingWindow();

                    //拍照
                    this.photoFilePath = saveDir + Guid.NewGuid().ToString() + ".jpg";
                    // A GUID name keeps each snapshot from overwriting earlier ones. The path
                    // stays in photoFilePath until btnOK_Click reports it.
                    var photo = this.videoSourcePlayer.GetCurrentVideoFrame();
                    photo.Save(photoFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                    photo.Dispose();

                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    // OnLoad reads the whole file during EndInit, so the displayed image doesn't
                    // keep the JPEG open.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.UriSource = new Uri(photoFilePath, System.UriKind.RelativeOrAbsolute);
                    bitmap.EndInit();
                    this.imgPhoto.Source = bitmap;
                    // The live host stays hidden and the still stays shown until OK or Cancel
                    // restores the preview.
                    this.winformHost.Visibility = System.Windows.Visibility.Collapsed;
                    this.gridShowPhoto.Visibility = System.Windows.Visibility.Visible;

                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(CameraControlWindow), ex);
            }
        }

        /// <summary>
        /// 自拍图片确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Subscribers receive the file path. Cancel below only clears the preview and leaves
            // the JPEG on disk.
            OnCaptureCompleted(photoFilePath);

            this.imgPhoto.Source = null;
            this.winformHost.Visibility = System.Windows.Visibility.Visible;
            this.gridShowPhoto.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 自拍图片取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.imgPhoto.Source = null;
            this.winformHost.Visibility = System.Windows.Visibility.Visible;
            this.gridShowPhoto.Visibility = System.Windows.Visibility.Collapsed;
        }

        #endregion

        #region 录制
        void cBtnRecord_Checked(object sender, RoutedEventArgs e)
        {
            // Switching to record mode restarts the device, because record mode uses a different
            // resolution and hooks up frame writing.
            CloseCamera();

            this.InitRecord();
        }

        void cBtnRecord_Unchecked(object sender, RoutedEventArgs e)
        {
            // Back in photo mode, NewFrame stays subscribed, but it writes nothing unless
            // isRecording is set and aviWriter exists.
            CloseCamera();

            this.InitCapture();
        }

        /// <summary>
        /// 录制事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRecord_Click(object sender, RoutedEventArgs e)
        {
            if (this.videoDevice != null)
            {
                // isRecording follows the toggle button's checked state after the click, so this
                // one handler both starts and stops recording.
                this.isRecording = this.btnRecord.IsChecked.Value;

                if (this.isRecording)
                {
                    //记录录制时间
                    this.stopwatch = new Stopwatch();
                    // The stopwatch feeds the elapsed time shown from NewFrame. Video starts
                    // before audio.
                    this.stopwatch.Start();

                    //开始录制视频
                    StartRecordVideo();

                    //录制音频
                    StartRecordAudio();
                }
                else
                {
                    //停止录制视频
                    StopRecordVideo();

                    // Read before StopRecordAudio for the same reason as in Closed:
                    // OnRecordingStopped clears audioCapture and runs Combine itself.
                    bool hasAudio = this.audioCapture != null;

                    //停止录制音频
                    StopRecordAudio();

                    // With no audio capture running, nothing else calls Combine, so it is called
                    // here to report the AVI.
                    if (!hasAudio)
                    {
                        this.Combine();
                    }

                    if (this.stopwatch != null)
                    {
                        this.stopwatch.Stop();
                    }
                }
            }
        }

        #region 录像相关
        /// <summary>
        /// 视频帧到来
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="image"></param>
        void videoSourcePlayer_NewFrame(object sender, ref System.Drawing.Bitmap image)
        {
            // Frames arrive on the video source's thread, not the UI thread. That is why the text
            // update goes through the Dispatcher and the writer is used under the lock.
            if (this.isRecording && this.aviWriter != null)
            {
                //显示录制时间
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Elapsed time is rounded down to whole seconds: 65432 ms gives 65.432 s,
                    // which becomes 65 and is shown as 00:01:05.
                    this.txtTime.Text = TimeSpan.FromSeconds(Math.Floor(TimeSpan.FromMilliseconds(this.stopwatch.ElapsedMilliseconds).TotalSeconds)).ToString();
                }));

                //添加帧
                lock (this.aviLock)
                {
                    // Checked again inside the lock, because StopRecordVideo may close the writer
                    // and set it to null between the outer test and taking the lock.
                    if (this.aviWriter != null)
                    {
                        this.aviWriter.AddFrame(image);
                    }
                }
            }
        }

        #endregion

        #region 音频相关
        /// <summary>
        /// 开始录制音频
        /// </summary>
        private void StartRecordAudio()
        {
            try
            {
                var deviceEnumerator = new MMDeviceEnumerator();//音频输出输入设备的枚举

                var captureDevice = deviceEnumerator.GetDefaultAudioEndpoint(DataFlow.Capture, Role.Console);//获取默认的音频输入设备

                if (captureDevice != null)
                {
                    // A short-lived WasapiCapture is opened only to read the device's native
                    // sample rate and channel count, and is then disposed.
                    int samplingRate = 0;//采样率

                    int channels = 0;//通道数

                    using (WasapiCapture capture = new WasapiCapture(captureDevice))
                    {
                        samplingRate = capture.WaveFormat.SampleRate;
                        channels = capture.WaveFormat.Channels;
                    }

                    //设置音频文件保存整整路径
                    this.soundFilePath = saveDir + DateTime.Now.ToString("yyyyMMddhhmmss") + ".wav";

                    //开始录制音频
                    this.audioCapture = new WasapiCapture(captureDevice);
                    // The recording keeps the device's rate and channel count but asks for 32-bit
                    // IEEE float samples. DataAvailable buffers in that format are written to the
                    // WAV as they arrive.
                    this.audioCapture.ShareMode = AudioClientShareMode.Shared;
                    this.audioCapture.WaveFormat = WaveFormat.CreateIeeeFloatWaveFormat(
                        samplingRate,
                        channels);//设置录音格式

                    // OnRecordingStopped later completes the WAV and starts Combine;
                    // CaptureOnDataAvailable writes each buffer to the WAV.
                    this.audioCapture.StartRecording();
                    this.audioCapture.RecordingStopped += OnRecordingStopped;
                    this.audioCapture.DataAvailable += CaptureOnDataAvailable;
                }
                else
                {
                    IxroVoMessageBox.Show(Application.Current.Resources["NoAudio"].ToString());
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(CameraControlWindow), ex);
                // When the failure happens before audioCapture is assigned, the stop path finds no
                // capture and calls Combine itself.
                IxroVoMessageBox.Show(Application.Current.Resources["AudioFail"].ToString());
            }
        }

        /// <summary>
        /// 结束录制
        /// </summary>
        private void StopRecordAudio()
        {
            if (audioCapture != null)
            {
                // Cleanup of the writer and the capture happens in OnRecordingStopped, which the
                // capture raises once it has stopped.
                this.audioCapture.StopRecording();
            }
        }

        #endregion

        #region AVI编辑
        /// <summary>
        /// 开始录制视频
        /// </summary>
        private void StartRecordVideo()
        {
            try
            {
                //设置视频文件保存整整路径
                this.videoFilePath = saveDir + DateTime.Now.ToString("yyyyMMddhhmmss") + ".avi";
                // Any failure here, including Open rejecting the codec, is logged and the writer
                // is discarded. aviWriter is then null, so NewFrame writes nothing.
                this.aviWriter = new AVIWriter("XVID");
                // The dimensions come from the resolution InitRecord set, which matches the frames
                // the player delivers.
                this.aviWriter.Open(videoFilePath, this.videoDevice.VideoResolution.FrameSize.Width, this.videoDevice.VideoResolution.FrameSize.Height);
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(CameraControlWindow), ex);
                // The lock keeps NewFrame from using the writer while it is being disposed.
                lock (this.aviLock)
                {
                    if (this.aviWriter != null)
                    {
                        this.aviWriter.Dispose();
                        this.aviWriter = null;
                    }
                }
            }
        }

        /// <summary>
        /// 结束录像
        /// </summary>
        private void StopRecordVideo()
        {
            // The lock lets a frame already being added finish before the writer closes; the
            // closed AVI is what Combine opens afterwards.
            lock (this.aviLock)
            {
                if (aviWriter != null)
                {
                    this.aviWriter.Close();
                    this.aviWriter.Dispose();
                    this.aviWriter = null;
                }
            }
        }
        #endregion

        #region 合并音频到AVI
        /// <summary>
        /// 合并AVI和WAV
        /// </summary>
        private void Combine()
        {
            // Does nothing when no AVI was created, so RecordCompleted isn't raised after a failed
            // video start.
            if (File.Exists(videoFilePath))
            {
                SoundMixer.AviManager aManager = new SoundMixer.AviManager(this.videoFilePath, true);

                if (File.Exists(this.soundFilePath))
                {
                    try
                    {
                        // Audio is added only when the AVI holds at least one frame. For an empty
                        // video the WAV is deleted without being merged.
                        int frames = aManager.GetVideoStream().CountFrames;

                        if (frames > 0) //AddAudioStream异常
                        {
                            aManager.AddAudioStream(this.soundFilePath, 0);//0表示起始位置
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(typeof(CameraControlWindow), ex);
                    }

                    // Close and the WAV deletion run whether or not adding the audio threw.
                    aManager.Close();

                    File.Delete(this.soundFilePath);
                }

                OnRecordCompleted(this.videoFilePath); 
            }
        }
        #endregion

        #region 特效窗体

        /// <summary>
        /// 显示闪光弹窗体
        /// </summary>
        private void ShowFlashingWindow()
        {
            // Queued on the dispatcher, so the flash and shutter sound run after the click handler
            // has saved the frame and returned.
            this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.flashingWindow.Flashing();

                        this.media.Source = new Uri("Sound/camera.mp3", UriKind.Relative);
                        this.media.Play();
                    }));
        }

        /// <summary>
        /// 窗体移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CameraControlWindow_MouseMove(object sender, MouseEventArgs e)
        {
            // The field is null before Loaded and after Closed, so mouse moves at those times
            // don't touch the overlay.
            if (this.flashingWindow != null)
            {
                this.flashingWindow.Left = this.Left + this.winformHost.Margin.Left;
                this.flashingWindow.Top = this.Top + this.row1.Height.Value + this.winformHost.Margin.Top;
            }
        }
        #endregion

        #endregion

        #endregion


        #region 音频处理
        private void CaptureOnDataAvailable(object sender, WaveInEventArgs waveInEventArgs)
        {
            // The WAV writer is created when the first buffer arrives, using the capture's float
            // format and the soundFilePath set in StartRecordAudio.
            if (this.audioWriter == null)
            {
                this.audioWriter = new WaveFileWriter(this.soundFilePath, this.audioCapture.WaveFormat);
            }

            // Only the first BytesRecorded bytes of the buffer hold data; the rest is ignored.
            audioWriter.Write(waveInEventArgs.Buffer, 0, waveInEventArgs.BytesRecorded);
        }

        private void OnRecordingStopped(object sender, StoppedEventArgs e)
        {
            if (this.audioWriter != null)
            {
                // Disposing the writer finishes the WAV file before Combine hands it to
                // AviManager.
                this.audioWriter.Dispose();
                this.audioWriter = null;
            }
            this.audioCapture.Dispose();
            // Clearing audioCapture lets later hasAudio checks and StopRecordAudio calls see that
            // no capture is active.
            this.audioCapture = null;

            // Combine runs here, after the WAV is finished, so the merge reads a completed file.
            this.Combine();
        }
        #endregion

    }

}
