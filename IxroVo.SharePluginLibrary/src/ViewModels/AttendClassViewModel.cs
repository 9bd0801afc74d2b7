/*
 * Runs the teaching window. After the window loads it looks up its named controls. A click on the
 * intro animation reveals the menu and loads courseware details, first from cache and then from
 * the API, merging them into the selected course's resource list and filling the attendance
 * record. Setting CurrentResourceModel is the one way a resource gets played: it stops the
 * players, resolves the URL on a background thread, then shows the resource in the matching player
 * on the UI thread. The previous and next commands and horizontal swipes all move through
 * ResourceList by index, clamped to its ends. Side windows share one attendance record, and the
 * exit dialog either queues that record as an upload group or closes without saving.
 */
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using System.Threading.Tasks;
using System.Threading;
using IxroVo.CoreLibrary.CacheLib;
using System.ComponentModel;
using FileType = IxroVo.CoreLibrary.Models.E_Courseware_FileType;
namespace IxroVo.SharePluginLibrary.ViewModels
{
    /// <summary>
    /// 授课
    /// </summary>
    public class AttendClassViewModel:ViewModelBase
    {
        /// <summary>
        /// 授课窗体
        /// </summary>
        private AttendClassWindow attendClassWindow;
        #region Property
        
        /// <summary>
        /// 课件动画版
        /// </summary>
        private UCCourseAnimation ucCourseAnimation;
        /// <summary>
        /// 主界面
        /// </summary>
        private Grid gridMain;
        /// <summary>
        /// 资源主控件
        /// </summary>
        private ContentControl contentControl;
        /// <summary>
        /// 图片播放器
        /// </summary>
        private IxroVoImage ixrovoImage;
        /// <summary>
        /// flash
        /// </summary>
        private UCFlashDetail flash;
        /// <summary>
        /// 视频Grid
        /// </summary>
        private Grid gridVideo;
        /// <summary>
        /// 音频Grid
        /// </summary>
        private Grid gridMusic;
        /// <summary>
        /// 视频播放器
        /// </summary>
        private UCVideoPlayer ucVideoPlayer;
        /// <summary>
        /// 进度条
        /// </summary>
        private IxroVoProgressBar ixrovoProgressBar;
        /// <summary>
        /// 视差进度条
        /// </summary>
        private IxroVoSprocketProgressBar sprocketControl;
        /// <summary>
        /// 资源边框
        /// </summary>
        private Border borderResource;
        /// <summary>
        /// 菜单区
        /// </summary>
        private StackPanel spMenu;
        /// <summary>
        /// 视频边框
        /// </summary>
        private Border borderVideo;
        /// <summary>
        /// 退出窗体
        /// </summary>
        private ExitWindow exitWindow;
        /// <summary>
        /// 音频播放器
        /// </summary>
        private IxroVoMediaElement musicPlayer;
        /// <summary>
        /// 白板窗体
        /// </summary>
        private GraffitiboardWindow graffitiboardWindow;
        /// <summary>
        /// 选中的课程
        /// </summary>
        private CourseModel selectedCourseModel;
        /// <summary>
        /// 当前课件资源
        /// </summary>
        private CourseResModel currentResouceModel;
        /// <summary>
        /// 当前上课记录
        /// </summary>
        private ClassRecordModel currentAttendRecord;
        /// <summary>
        /// 移动坐标
        /// </summary>
        private double startX;
        /// <summary>
        /// 移动坐标
        /// </summary>
        private double startTranslateX;

        /// <summary>
        /// 选中的课程
        /// </summary>
        public CourseModel SelectedCourseModel
        {
            // A plain field accessor with no change notification. LoadCoursewareDetail,
            // ShowCoursewareDetail, LoadAttendRecord and the navigation code all read this course,
            // so it has to be set before the window's commands run.
            get { return selectedCourseModel; }
            set { selectedCourseModel = value; }
        }
        /// <summary>
        /// 当前课件资源
        /// </summary>
        public CourseResModel CurrentResourceModel
        {
            get { return currentResouceModel; }
            // Any non-null assignment reloads playback, including assigning the item that is
            // already current. Pressing left on the first item clamps to index 0 and replays it.
            // Assigning null only clears the field and leaves the players running.
            set { currentResouceModel = value; RaisePropertyChanged("CurrentResourceModel");
            if(value!=null)
            {
                LoadReourceDetail();
            }
            }
        }
        /// <summary>
        /// 当前上课记录
        /// </summary>
        public ClassRecordModel CurrentAttendRecord
        {
            get { return currentAttendRecord; }
            set { currentAttendRecord = value; RaisePropertyChanged("CurrentAttendRecord"); }
        }
        /// <summary>
        /// 是否能保存记录
        /// </summary>
        private bool canSaveRecord=true;
        /// <summary>
        /// 是否能保存记录
        /// </summary>
        public bool CanSaveRecord { get { return canSaveRecord; } set { canSaveRecord = value; RaisePropertyChanged("CanSaveRecord"); } }
        #endregion

        #region Command
        /// <summary>
        /// 授课窗体加载完毕命令
        /// </summary>
        public ICommand AttendClassWindowViewLoadedCommand { get { return new RelayCommand<object>((x) => {
            //关闭背景音乐
            if(SharePluginConfig.MusicPlayer!=null)
            {
                SharePluginConfig.MusicPlayer.PauseMedia();
            }
            // The window arrives as the command parameter. Every control field used by later
            // commands and handlers is filled here, so this command must run before any of them.
            attendClassWindow = x as AttendClassWindow;
            // When the teaching window closes, StopPlay stops the video, audio and flash players.
            attendClassWindow.Closed += new EventHandler(attendClassWindow_Closed);
            gridMain = attendClassWindow.FindName("gridMain") as Grid;
            borderResource = attendClassWindow.FindName("borderResource") as Border;
            spMenu = attendClassWindow.FindName("spMenu") as StackPanel;

            //获取资源播放区
            contentControl = attendClassWindow.FindName("contentControl") as ContentControl;
            // These parts come from the content control's template, with contentControl as the
            // templated parent, so the template must already be applied when this runs. Otherwise
            // the lookups yield null.
            ixrovoImage = contentControl.Template.FindName("ixrovoImage", contentControl) as IxroVoImage;
            gridVideo = contentControl.Template.FindName("gridVideo", contentControl) as Grid;
            gridMusic = contentControl.Template.FindName("gridMusic", contentControl) as Grid;
            flash = contentControl.Template.FindName("flash", contentControl) as UCFlashDetail;
            sprocketControl = contentControl.Template.FindName("sprocketControl", contentControl) as IxroVoSprocketProgressBar;
            borderVideo = contentControl.Template.FindName("borderVideo", contentControl) as Border;
            ucVideoPlayer =contentControl.Template.FindName("ucVideoPlayer", contentControl) as UCVideoPlayer;
            musicPlayer = contentControl.Template.FindName("musicPlayer", contentControl) as IxroVoMediaElement;
            ixrovoProgressBar = attendClassWindow.FindName("ixrovoProgressBar") as IxroVoProgressBar;

            //课件动画版
            ucCourseAnimation = attendClassWindow.FindName("ucCourseAnimation") as UCCourseAnimation;
            // A click on the intro animation is what hides it, shows the menu and starts
            // LoadCoursewareDetail.
            ucCourseAnimation.MouseDown += new MouseButtonEventHandler(ucCourseAnimation_MouseDown);
            }); } }
        
        public ICommand PlayMusicCommand
        {
            get
            {
                return new RelayCommand<object>((x) => {
                    // The parameter must be a boxed bool. True plays the audio player and false
                    // pauses it. Any other type makes the cast throw.
                    var b = (bool)x;
                    if (b)
                    {
                        musicPlayer.PlayMedia();
                    }
                    else
                    {
                        musicPlayer.PauseMedia();
                    }
                });
            }
        }
        /// <summary>
        /// 全屏上一个命令
        /// </summary>
        public ICommand LineLeftCommand
        {
            get
            {
                return new RelayCommand(() => {
                    // IndexOf returns -1 when the current resource is not in the list. The
                    // decrement gives -2, which is clamped to 0, so the first item is selected. An
                    // empty list makes the indexer throw.
                    var item = selectedCourseModel.ResourceList.IndexOf(currentResouceModel);
                    item--;
                    if (item < 0)
                    {
                        item = 0;
                    }
                    CurrentResourceModel = selectedCourseModel.ResourceList[item];
                });
            }
        }
        /// <summary>
        /// 全屏下一个命令
        /// </summary>
        public ICommand LineRightCommand
        {
            get
            {
                return new RelayCommand(() => {
                    // For a list of 5 items at index 4, the increment gives 5, which is clamped to
                    // 4 and replays the last item. If the current resource is not found, -1 + 1
                    // selects item 0.
                    var item = selectedCourseModel.ResourceList.IndexOf(currentResouceModel);
                    item++;
                    if (item > selectedCourseModel.ResourceList.Count - 1)
                    {
                        item = selectedCourseModel.ResourceList.Count - 1;
                    }
                    CurrentResourceModel = selectedCourseModel.ResourceList[item];
                });
            }
        }
        public ICommand MouseDownCommand
        {
            get
            {
                return new RelayCommand(() => {
                    // The start X is measured relative to the teaching window. startTranslateX is
                    // reset to 0, so each drag is measured from the element's resting position
                    // rather than from where the last swipe left it.
                    startX = Mouse.GetPosition(attendClassWindow).X;
                    startTranslateX = 0;
                    isMove = true;
                });
            }
        }
        public ICommand MouseMoveCommand
        {
            get
            {
                return new RelayCommand<object>((x) => {
                    var iElement = x as FrameworkElement;

                    // The element only follows the mouse between MouseDownCommand and a mouse-up
                    // or leave. Each move replaces RenderTransform with a new TranslateTransform.
                    // For example, a drag starting at X 300 and now at 260 shifts the element to
                    // -40.
                    if (isMove)
                    {
                        double interimX = Mouse.GetPosition(attendClassWindow).X;
                        double offset = interimX - startX;
                        double result = startTranslateX + offset;
                        iElement.RenderTransform = new TranslateTransform(result, 0);
                    }
                });
            }
        }
        public ICommand MouseUpCommand
        {
            get
            {
                return new RelayCommand<object>((x) => {
                    var iElement = x as FrameworkElement;

                    if (isMove)
                    {
                        isMove = false;
                        double endX = Mouse.GetPosition(attendClassWindow).X;
                        double offset = endX - startX;
                        // A drag of 5 pixels or less is treated as a click and leaves the element
                        // where it was dragged. Between 6 and 50 pixels, screenNum is 0 and the
                        // element slides back into place.
                        if (Math.Abs(offset) > offsetPixel)
                        {
                            screenNum = 0;
                            // A drag right of more than 50 pixels means previous (-1) and a drag
                            // left means next (1). With an 800-pixel-wide content area and a
                            // 120-pixel drag right, ScreenTranslate slides the element to +800
                            // before stepping back.
                            if (offset > 50)
                            {
                                screenNum = -1;
                            }
                            else if (offset < -50)
                            {
                                screenNum = 1;
                            }
                            
                            ScreenTranslate(iElement);
                        }
                    }
                });
            }
        }
        public ICommand MouseLeaveCommand
        {
            get
            {
                return new RelayCommand<object>((x) => {
                    var iElement = x as FrameworkElement;
                    // Uses the same thresholds as MouseUpCommand, so a drag that leaves the
                    // element still finishes as a slide, a snap back or a click.
                    if (isMove)
                    {
                        isMove = false;
                        double endX = Mouse.GetPosition(attendClassWindow).X;
                        double offset = endX - startX;
                        if (Math.Abs(offset) > offsetPixel)
                        {
                            screenNum = 0;
                            if (offset > 50)
                            {
                                screenNum = -1;
                            }
                            else if (offset < -50)
                            {
                                screenNum = 1;
                            }
                            ScreenTranslate(iElement);
                        }
                    }
                });
            }
        }
        /// <summary>
        /// True from mouse down until the first mouse up or mouse leave. Move events are ignored
        /// outside that window.
        /// </summary>
        private bool isMove = false;
        /// <summary>
        /// Drags of this many pixels or fewer leave the element where it was dragged and trigger no
        /// animation.
        /// </summary>
        private int offsetPixel = 5;
        private void ScreenTranslate(FrameworkElement iElement)
        {
            var activeTime =this.screenTime;
            // The target X is -screenNum times the content width. screenNum 1 gives -width (slide
            // off to the left), -1 gives +width and 0 gives 0 (snap back).
            var PageWidth = -screenNum * contentControl.ActualWidth;

            // Only a target value is given, so the animation runs from the transform's current
            // dragged X to the target over screenTime milliseconds.
            DoubleAnimation da = new DoubleAnimation(PageWidth, TimeSpan.FromMilliseconds(activeTime));
            da.Completed += new EventHandler(da_Completed);
            // HoldEnd keeps the final offset on this transform. LoadReourceDetail later gives each
            // player element a fresh TranslateTransform at 0, and a held value only persists on
            // the old transform object.
            da.FillBehavior = FillBehavior.HoldEnd;
            // This animates the transform that MouseMoveCommand assigned to the element.
            // da_Completed then picks the resource once the slide finishes.
            iElement.RenderTransform.BeginAnimation(TranslateTransform.XProperty, da);
        }
        /// <summary>
        /// -1 for previous, 0 for stay and 1 for next. Set by the mouse up and leave commands just
        /// before ScreenTranslate runs, and read when the animation completes.
        /// </summary>
        private int screenNum = 0;
        /// <summary>
        /// Slide duration in milliseconds.
        /// </summary>
        private int screenTime = 500;
        private void da_Completed(object sender, EventArgs e)
        {
            // A negative screenNum steps back and a positive one steps forward. With 0 the
            // resource stays.
            if (screenNum < 0)
            {
                // Uses the same clamping as LineLeftCommand. At the first resource, swiping right
                // slides the element away and then reloads item 0, which resets its transform.
                var item = selectedCourseModel.ResourceList.IndexOf(currentResouceModel);
                item--;
                if (item < 0)
                {
                    item = 0;
                }
                CurrentResourceModel = selectedCourseModel.ResourceList[item];
            }
            else if (screenNum > 0)
            {
                var item = selectedCourseModel.ResourceList.IndexOf(currentResouceModel);
                item++;
                if (item > selectedCourseModel.ResourceList.Count - 1)
                {
                    item = selectedCourseModel.ResourceList.Count - 1;
                }
                CurrentResourceModel = selectedCourseModel.ResourceList[item];
            }
        }
        /// <summary>
        /// 打开教案命令
        /// </summary>
        public ICommand OpenTeachPlanCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Each call opens a new teach plan window. Its text is copied from the course
                    // at that moment, so it only holds the plan once ShowCoursewareDetail has
                    // filled CoursewareTeachPlan.
                    TeachPlanViewModel teachPlanViewModel = new TeachPlanViewModel();
                    teachPlanViewModel.TeachPlanContent = selectedCourseModel.CoursewareTeachPlan;
                    TeachPlanWindow teachPlanWindow = new TeachPlanWindow();
                    // Closing the child window brings the teaching window back to the front
                    // through win_Closed.
                    teachPlanWindow.Closed += new EventHandler(win_Closed);
                    teachPlanWindow.DataContext = teachPlanViewModel;
                    teachPlanWindow.Owner = attendClassWindow;
                    teachPlanWindow.Show();
                });
            }
        }
        /// <summary>
        /// 打开涂鸦板命令
        /// </summary>
        public ICommand OpenGraffitiboardCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The whiteboard window is created once and kept in a field. Later calls only
                    // show it again. Its view model receives the attendance record that exists at
                    // first creation.
                    if (graffitiboardWindow == null)
                    {
                        GraffitiboardViewModel viewModel = new GraffitiboardViewModel();
                        viewModel.CurrentAttendRecord = EnsureAttendRecord();
                        graffitiboardWindow = new GraffitiboardWindow();
                        graffitiboardWindow.DataContext = viewModel;
                        graffitiboardWindow.Owner = attendClassWindow;
                    }
                    graffitiboardWindow.Show();
                });
            }
        }
        /// <summary>
        /// 打开学生列表命令
        /// </summary>
        public ICommand OpenStudentCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    StudentViewModel studentViewModel = new StudentViewModel();
                    // EnsureAttendRecord hands the student view the same record instance that the
                    // camera, class record and save paths use, creating it if details have not
                    // loaded yet.
                    studentViewModel.CurrentAttendRecord = EnsureAttendRecord();
                    StudentWindow studentWindow = new StudentWindow();
                    studentWindow.Closed += new EventHandler(win_Closed);
                    studentWindow.DataContext = studentViewModel;
                    studentWindow.Owner = attendClassWindow;
                    studentWindow.Show();
                });
            }
        }
        /// <summary>
        /// 打开课堂记录命令
        /// </summary>
        public ICommand OpenClassRecordCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ClassRecordViewModel classRecordViewModel = new ClassRecordViewModel();
                    classRecordViewModel.CurrentAttendRecord = EnsureAttendRecord();
                    // Only photos marked IsClassRecord are shown here. currentAttendRecord is
                    // created above if courseware details have not loaded yet.
                    foreach(var item in currentAttendRecord.PhotoList.FindAll(t=>t.IsClassRecord))
                    {
                        classRecordViewModel.ClassRecordImageList.Add(item);
                    }
                    // Like the other child windows, this one is owned by the teaching window and
                    // reactivates it on close.
                    ClassRecordWindow classRecordWindow = new ClassRecordWindow();
                    classRecordWindow.Closed += new EventHandler(win_Closed);
                    classRecordWindow.DataContext = classRecordViewModel;
                    classRecordWindow.Owner = attendClassWindow;
                    classRecordWindow.Show();
                });
            }
        }
        /// <summary>
        /// 打开摄像头命令
        /// </summary>
        public ICommand OpenCameraCommand
        {
            get { return new RelayCommand(() => {
                LoadCameraWindow();
            }); }
        }
        /// <summary>
        /// 退出命令
        /// </summary>
        public ICommand ExitCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Blurs the teaching window while the modal exit dialog is open. Only
                    // ComeBackCommand removes the blur. Save and Try close the teaching window
                    // instead.
                    var bue = new BlurEffect();
                    bue.Radius = 6;
                    bue.KernelType = KernelType.Gaussian;
                    attendClassWindow.Effect = bue;
                    exitWindow = new ExitWindow();
                    // The dialog binds to this view model, so its buttons reach ComeBackCommand,
                    // SaveCommand and TryCommand here.
                    exitWindow.DataContext = this;
                    exitWindow.Closed += new EventHandler(win_Closed);
                    exitWindow.Owner = attendClassWindow;
                    // ShowDialog blocks until the dialog closes. The exitWindow field still refers
                    // to it afterwards.
                    exitWindow.ShowDialog();
                });
            }
        }
        /// <summary>
        /// 返回命令
        /// </summary>
        public ICommand ComeBackCommand { get { return new RelayCommand(() => {
            // Requires exitWindow to have been created by ExitCommand. This command removes the
            // blur and returns to teaching without saving.
            attendClassWindow.Effect = null;
            exitWindow.Close();
        }); } }

        /// <summary>
        /// 保存命令
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The record is queued for upload before either window closes. Closing the
                    // teaching window then triggers StopPlay through its Closed handler.
                    SaveAttendRecord();
                    exitWindow.Close();
                    attendClassWindow.Close();
                });
            }
        }
        /// <summary>
        /// 试讲命令
        /// </summary>
        public ICommand TryCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Closes without calling SaveAttendRecord, so photos and record details from
                    // this session are not queued for upload.
                    exitWindow.Close();
                    attendClassWindow.Close();
                });
            }
        }
        #endregion

        #region Method
        void win_Closed(object sender, EventArgs e)
        {
            // This handler is shared by the teach plan, student, class record and exit windows,
            // and it is hooked to the camera window's Closing event. Closing any of them clears
            // cameraWindow, so the next camera command builds a new camera window.
            cameraWindow = null;
            attendClassWindow.Activate();
        }
        void attendClassWindow_Closed(object sender, EventArgs e)
        {
            StopPlay();
        }
        void ucCourseAnimation_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Swaps the intro animation for the main grid and runs the window's ShowMenuStoryboard
            // resource. FindResource throws if that resource is missing. A hidden element is not
            // hit-tested, so later clicks on it do not restart loading.
            gridMain.Visibility = Visibility.Visible;
            ucCourseAnimation.Visibility = Visibility.Hidden;
            Storyboard sb = (Storyboard)attendClassWindow.FindResource("ShowMenuStoryboard");
            sb.Begin();
            ucCourseAnimation.StopMusic();
            LoadCoursewareDetail();
        }
        /// <summary>
        /// Created lazily by LoadCameraWindow and cleared by win_Closed.
        /// </summary>
        CameraControlWindow cameraWindow=null;
        void cameraWindow_CaptureCompleted(string iFileName)
        {
            // Each capture reported by the camera window becomes a class record photo.
            AddCaptureImage(iFileName);
        }
        private void LoadCameraWindow()
        {
            if (cameraWindow == null)
            {
                // Handlers are attached only when the window is created, so showing an existing
                // camera window again does not subscribe them twice.
                cameraWindow = new CameraControlWindow(ConfigBase.CaptureDirectory);
                cameraWindow.CaptureCompleted += new CameraControlWindow.CaptureCompletedHandler(cameraWindow_CaptureCompleted);
                cameraWindow.Closing += new CancelEventHandler(win_Closed);
                cameraWindow.Owner = attendClassWindow;
            }
            cameraWindow.Show();
        }
        private void AddCaptureImage(string iFileName)
        {
            var fileinfo = new FileInfo(iFileName);
            // Photos are matched by path. Capturing to a path already in the list reuses that
            // entry and only refreshes its thumbnail.
            var photoModel = EnsureAttendRecord().PhotoList.FirstOrDefault(t => t.ImagePath == iFileName);
            if (photoModel == null)
            {
                photoModel = new ClassRecordImageModel();
                photoModel.Id = Guid.NewGuid().ToString();
                photoModel.ImageName = fileinfo.Name;
                photoModel.ImagePath = fileinfo.FullName;
                // IsClassRecord true puts the capture in the class record window and in the
                // PhotoList of the cached record. Unflagged photos go to DrawboardList instead.
                photoModel.IsClassRecord = true;
                // currentAttendRecord is non-null here because EnsureAttendRecord ran two
                // statements above.
                currentAttendRecord.PhotoList.Add(photoModel);
            }
            try
            {
                // A 150 by 150 thumbnail is read from the file. If that fails, the error is logged
                // and the photo stays in the list without a thumbnail.
                photoModel.ThumbImageSource = FileHelper.GetThumbnail(fileinfo.FullName, 150, 150, ThumbnailOptions.ResizeThumbnail | ThumbnailOptions.UsePhoto);
            }
            catch(Exception ex)
            {
                LogHelper.Error(this.GetType(),ex);
               
            }
        }
        /// <summary>
        /// 加载课件具体信息
        /// </summary>
        private void LoadCoursewareDetail()
        {
            // The progress bar stays visible until the last stage of the task chain below has run
            // on the UI thread.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            // The four chained tasks run in order: read cache, show cached data, fetch from the
            // API, show the API result. Each continuation runs after the previous task completes.
            var getLocalDataTask = Task<ReturnDicModel>.Factory.StartNew(() => {
                var oParams = new Dictionary<string, string>();
                oParams.Add("coursewareId", selectedCourseModel.CoursewareId);
                oParams.Add("teacherId", ConfigBase.TeacherId);
                var json = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareInfo, oParams);
                if (!String.IsNullOrEmpty(json))
                {
                    CoursewareModel courseware = JsonHelper.ToObject<CoursewareModel>(json);
                    // False marks cached data as never matching, so ShowCoursewareDetail always
                    // applies it.
                    var returnModel = new ReturnDicModel(courseware, json, false);
                    return returnModel;
                }
                else
                {
                    return null;
                }
            });
            var loadLocalDataTask = getLocalDataTask.ContinueWith<ReturnDicModel>(t => {
                // UI work is posted to the dispatcher without waiting, so the API request can
                // start before the cached data is shown.
                attendClassWindow.Dispatcher.BeginInvoke(new Action(() => {
                    if (t.Result != null)
                    {
                        ShowCoursewareDetail(t.Result);
                        
                    }
                }));
                // Passes the cache result on so the network stage can compare the JSON text.
                return t.Result;
            });
            var getNetworkDataTask = loadLocalDataTask.ContinueWith<ReturnDicModel>(t =>
            {
                var oParams = new Dictionary<string, string>();
                oParams.Add("coursewareId", selectedCourseModel.CoursewareId);
                oParams.Add("teacherId", ConfigBase.TeacherId);
                var json = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareInfo, oParams);
                if (json != null)
                {
                    CoursewareModel courseware = JsonHelper.ToObject<CoursewareModel>(json.ToString());
                    // IsSameWithCache is true only when cached data existed and its JSON text is
                    // identical to the response. For example, cache "A" and response "A" make
                    // ShowCoursewareDetail do nothing, while no cache or a different text is
                    // applied.
                    var returnModel = new ReturnDicModel(courseware, json.ToString(), t.Result!=null && json.ToString() == t.Result.JsonValue);
                    return returnModel;
                }
                else
                {
                    return null;

                }
            }
            );
            // The failure message is shown only when the API returned null, even if cached details
            // are already on screen. The progress bar is hidden in both cases.
            var loadNetworkDataTask = getNetworkDataTask.ContinueWith(t =>
            {
                attendClassWindow.Dispatcher.BeginInvoke(new Action(() => {
                    if (t.Result != null)
                    {
                        ShowCoursewareDetail(t.Result);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });
        }
        /// <summary>
        /// 显示课件具体信息
        /// </summary>
        /// <param name="result"></param>
        private void ShowCoursewareDetail(ReturnDicModel result)
        {
           
            // Results identical to the cache are skipped entirely, including the attendance record
            // refresh.
            if (!result.IsSameWithCache)
            {
                var model = (CoursewareModel)result.Vaule;
                SelectedCourseModel.CoursewareName = model.CoursewareName;
                SelectedCourseModel.CoursewarePublisher = model.Publisher;
                SelectedCourseModel.CoursewareSeries = model.SeriesName;
                SelectedCourseModel.LastModifier = model.LastModifyPeople;
                SelectedCourseModel.LastModifyTime = model.LastModifyTime;
                SelectedCourseModel.CoursewareTeachPlan = model.TeachPlan;
                SelectedCourseModel.GradeName = model.GradeName;
                SelectedCourseModel.CoursewareType = model.SubjectName;
                // Any nonzero IsTheme turns the theme display on, but ThemePath is only replaced
                // when IsTheme is exactly 1. For example, IsTheme 2 shows the theme with the
                // previous ThemePath.
                SelectedCourseModel.IsShowTheme = model.IsTheme == 0 ? false : true;
                SelectedCourseModel.CoursewareTag = model.Tag;
                SelectedCourseModel.ThemeOriginalPath = model.CoverImg;
                SelectedCourseModel.Summary = model.Summary;
                if (model.IsTheme == 1)
                {
                    SelectedCourseModel.ThemePath = model.CoverImg;
                }
                // Merges by Id. Known resources are updated in place, new ones are appended at the
                // end, and resources missing from FileList stay in the list. The list is not
                // reordered here.
                foreach (var item in model.FileList)
                {
                    var currentItem = SelectedCourseModel.ResourceList.FirstOrDefault(r => r.Id == item.Id);
                    if (currentItem == null)
                    {
                        currentItem = new CourseResModel();
                        currentItem.Id = item.Id;
                        currentItem.ResourceType = (int)item.FileType;
                        switch (currentItem.ResourceType)
                        {
                            case (int)FileType.Animation:
                                currentItem.OrderNum = 0;
                                break;
                            case (int)FileType.Image:
                                currentItem.OrderNum = 2;
                                break;
                            case (int)FileType.Video:
                                currentItem.OrderNum = 1;
                                break;
                            case (int)FileType.Audio:
                                currentItem.OrderNum = 3;
                                break;
                        }
                        SelectedCourseModel.ResourceList.Add(currentItem);
                    }
                    currentItem.ResourceName = item.FileName;
                    currentItem.ResourceUrl = item.FilePath;
                    currentItem.ResourceThumbnail = item.Thumbnail;
                    // The order number from the server is applied to every item, whether it is new
                    // or already known.
                    currentItem.OrderNum = item.OrderNum;
                }
                // The attendance record is created once and its details are refreshed every time
                // changed data is shown. With a cache hit followed by a different live response,
                // this runs twice.
                LoadAttendRecord();

            }
        }
        /// <summary>
        /// 加载资源的详细信息
        /// </summary>
        private void LoadReourceDetail()
        {
            // Before anything loads, the progress bar is shown, the theme cover is hidden, and the
            // video, audio and flash players are stopped.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            SelectedCourseModel.IsShowTheme = false;
            StopPlay();
            // Captured in a local so the thread works on the resource chosen at this call, even if
            // CurrentResourceModel changes before it runs.
            var resource = currentResouceModel;
            // URL resolution runs on a background thread so the UI stays responsive. IsBackground
            // means the thread does not keep the process alive after the windows close.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                var url = resource.ResourceUrl;
                if (resource.ResourceType == (int)FileType.Animation)
                {
                    // Only animations are resolved through FileCache.FromUrl. Other types use
                    // their URL as stored.
                    url = FileCache.FromUrl(resource.ResourceUrl);
                }

                attendClassWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                    // This uses the resource captured when loading started, so the type always
                    // matches the URL resolved for it.
                    switch (resource.ResourceType)
                    {
                        case (int)FileType.Animation:
                            // Each case gives its player a new TranslateTransform at 0, which
                            // discards any offset held from a finished swipe animation.
                            flash.RenderTransform = new TranslateTransform(0, 0);
                            flash.Play(url);
                            break;
                        case (int)FileType.Image:
                            ixrovoImage.RenderTransform = new TranslateTransform(0, 0);
                            ixrovoImage.EJImageUrl = url;
                            break;
                        case (int)FileType.Video:
                            gridVideo.RenderTransform = new TranslateTransform(0, 0);
                            ucVideoPlayer.PlayVideo(url);
                            break;
                        case (int)FileType.Audio:
                            gridMusic.RenderTransform = new TranslateTransform(0, 0);
                            // Setting the empty string first ensures that assigning the same URL
                            // again is still a change from the current value.
                            musicPlayer.IxroVoSource = string.Empty;
                            musicPlayer.IxroVoSource = url;
                            break;
                    }
                }));
            }))
            {
                IsBackground = true
            };
            thread.Start();
        }

        /// <summary>
        /// 保存授课记录
        /// </summary>
        private void SaveAttendRecord()
        {
            // Nothing is queued when no record exists, which is the case if details never loaded
            // and no side window or capture created one.
            if (currentAttendRecord != null)
            {
                List<UploadFileModel> uploadFileList = new List<UploadFileModel>();
                foreach (var item in currentAttendRecord.PhotoList)
                {
                    string fileFullPath = item.ImagePath;
                    // The save name is a new GUID plus the extension taken from the last dot, so
                    // "C:\cap\a.jpg" becomes "<guid>.jpg". A path with no dot makes Substring(-1)
                    // throw.
                    string saveName = System.Guid.NewGuid().ToString() + fileFullPath.Substring(fileFullPath.LastIndexOf("."));
                    UploadFileModel uploadFile = new UploadFileModel()
                    {
                        FileId = item.Id,
                        FileName = fileFullPath.Substring(fileFullPath.LastIndexOf("\\") + 1),
                        FileUrl = fileFullPath,
                        FilePath = fileFullPath,
                        FileCreateDate = new FileInfo(fileFullPath).CreationTime,
                        IsAddButton = false,
                        FileType = 1,
                        IsUploadCompleted = false,
                        SaveName = saveName,
                        SavePath = ConfigBase.SoftConfigInfo.PathCourseware
                    };
                    uploadFileList.Add(uploadFile);
                }
                // One group per save. It targets the course's OriginalId, starts waiting with 0
                // uploaded out of the photo count, and carries the whole record as JSON from
                // CacheAttendRecord.
                UploadGroupModel ugModel = new UploadGroupModel()
                {
                    GroupId = System.Guid.NewGuid().ToString(),
                    TargetId = selectedCourseModel.OriginalId,
                    ClassId = ConfigBase.CurrentClass.ClassId,
                    TeacherId = ConfigBase.TeacherId,
                    UploadFileList = uploadFileList,
                    UploadGroupType = UploadGroupTypes.课堂记录,
                    UploadedCount = 0,
                    UploadTotalCount = uploadFileList.Count(),
                    UploadGroupStatus = UploadGroupStatus.等待上传,
                    UploadGroupLevel = 0,
                    GroupContent=CacheAttendRecord()
                };
                string json = JsonHelper.ToJson(ugModel);
                // The group is written to the upload data directory under its GroupId before the
                // MVVM Light messenger sends it to recipients registered for UploadGroupModel.
                DataCache.SaveCacheData(ConfigBase.UploadDataDirectory, ugModel.GroupId, json);
                Messenger.Default.Send<UploadGroupModel>(ugModel);
            }
        }

        /// <summary>
        /// Returns the attendance record, creating it first when the courseware details have not
        /// loaded yet.
        /// </summary>
        private ClassRecordModel EnsureAttendRecord()
        {
            if (currentAttendRecord == null)
            {
                // Besides creating the record, LoadAttendRecord fills its class, teacher and
                // course fields from ConfigBase and the selected course.
                LoadAttendRecord();
            }
            return currentAttendRecord;
        }

        /// <summary>
        /// 加载授课记录
        /// </summary>
        private void LoadAttendRecord()
        {
            // The record is created once, with a new RecordId and an empty appraise list. Later
            // calls keep that id and those lists and overwrite only the details below.
            if (CurrentAttendRecord == null)
            {
                CurrentAttendRecord = new ClassRecordModel();
                CurrentAttendRecord.RecordId = Guid.NewGuid().ToString();
                CurrentAttendRecord.AppraiseList = new List<CourseAppraiseModel>();
            }
            CurrentAttendRecord.ClassId = ConfigBase.CurrentClass.ClassId;
            CurrentAttendRecord.ClassName = ConfigBase.CurrentClass.ClassName;
            // Refreshed on each call, so the date reflects the latest load or refresh rather than
            // the first one.
            CurrentAttendRecord.CourseDate = DateTime.Now;
            CurrentAttendRecord.IsShare = true;
            CurrentAttendRecord.CoursewareId = selectedCourseModel.CoursewareId;
            CurrentAttendRecord.OriginalId = selectedCourseModel.OriginalId;
            CurrentAttendRecord.TeacherId = ConfigBase.TeacherId;
            CurrentAttendRecord.Summary = selectedCourseModel.Summary;
        }

        /// <summary>
        /// 缓存授课记录
        /// </summary>
        private string CacheAttendRecord()
        {
            // Flattens the record into the upload format. The caller guarantees
            // currentAttendRecord is non-null. Null appraise or photo lists leave the matching
            // arrays unset.
            CourseRecordModel model = new CourseRecordModel();
            if (currentAttendRecord.AppraiseList != null)
            {
                model.AppraiseList = currentAttendRecord.AppraiseList.ToArray();
            }
            model.ClassId = currentAttendRecord.ClassId;
            model.ClassName = currentAttendRecord.ClassName;
            model.CourseDate = currentAttendRecord.CourseDate;
            model.CoursewareId = currentAttendRecord.CoursewareId;
            if (currentAttendRecord.PhotoList != null)
            {
                // Photos are split by flag. For example, 3 photos with 1 flagged give 2
                // DrawboardList entries here and 1 PhotoList entry below.
                var photoListTemp = currentAttendRecord.PhotoList.FindAll(t => !t.IsClassRecord);
                List<CommonImageModel> list = new List<CommonImageModel>();
                foreach (var item in photoListTemp)
                {
                    ClassRecordImageModel modelTemp = item;
                    CommonImageModel addItem = new CommonImageModel()
                    {
                        ImageId = modelTemp.Id,
                        ImageName = modelTemp.ImageName,
                        ImagePath = modelTemp.ImagePath
                    };
                    list.Add(addItem);
                }
                model.DrawboardList  = list.ToArray();
                photoListTemp= currentAttendRecord.PhotoList.FindAll(t => t.IsClassRecord);
                 list = new List<CommonImageModel>();
                foreach (var item in photoListTemp)
                {
                    ClassRecordImageModel modelTemp = item;
                    CommonImageModel addItem = new CommonImageModel()
                    {
                        ImageId = modelTemp.Id,
                        ImageName = modelTemp.ImageName,
                        ImagePath = modelTemp.ImagePath
                    };
                    list.Add(addItem);
                }
                model.PhotoList  = list.ToArray();
            }
            // The shared flag is stored as 1 or 0.
            model.IsShare = currentAttendRecord.IsShare ? 1 : 0;
            model.OriginalId = currentAttendRecord.OriginalId;
            model.RecordId = currentAttendRecord.RecordId;
            model.Summary = currentAttendRecord.Summary;
            model.TeacherId = currentAttendRecord.TeacherId;
            var json = JsonHelper.ToJson(model);
            return json;
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        private void StopPlay()
        {
            // All three players are stopped whatever is showing. This runs before each resource
            // loads and when the teaching window closes.
            ucVideoPlayer.StopVideo();
            musicPlayer.StopMedia();
            flash.Stop();
        }
        #endregion
    }
}
