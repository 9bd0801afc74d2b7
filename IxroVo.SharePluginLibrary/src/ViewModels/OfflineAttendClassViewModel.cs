/*
 * Drives an offline class window, showing one course resource at a time and letting the user step
 * through the course's resources. The window's loaded command must run first: it pauses the home
 * page background music, looks up the named controls in the window and in the content control's
 * template, and hooks the intro animation's mouse-down. A click on that animation reveals the main
 * grid, plays the menu storyboard and reads the cached courseware file into SelectedCourseModel.
 * Assigning CurrentResourceModel stops playback, resolves the resource on a background thread and
 * shows it in the flash, image, video or music control on the UI thread. Assignments come from the
 * arrow commands or from a horizontal drag whose slide animation picks the next resource when it
 * completes.
 */
using IxroVo.CoreLibrary.CacheLib;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace IxroVo.SharePluginLibrary.ViewModels
{
    public class OfflineAttendClassViewModel : ViewModelBase
    {
        /// <summary>
        /// Set by the loaded command and used throughout: as the reference for mouse coordinates,
        /// as owner of child windows and for its Dispatcher.
        /// </summary>
        private OfflineAttendClassWindow attendClassWindow = null;
        private UCCourseAnimation ucCourseAnimation = null;
        private Grid gridMain = null;
        private ContentControl contentControl;
        private IxroVoImage ixrovoImage;
        /// <summary>
        /// This and the other template parts are found inside contentControl's template, so they
        /// stay null until the loaded command runs.
        /// </summary>
        private UCFlashDetail flash;
        private Grid gridMusic;
        private Grid gridVideo;
        private UCVideoPlayer ucVideoPlayer;
        private IxroVoProgressBar ixrovoProgressBar;
        private IxroVoSprocketProgressBar sprocketControl;
        private Border borderResource;
        private StackPanel spMenu = null;
        private ExitWindow exitWindow = null;
        private IxroVoMediaElement musicPlayer;
        private CourseModel selectedCourseModel;//当前课程
        private CourseResModel currentResouceModel;//当前资源
        private bool canSaveRecord = false;//是否可以开始录制
        private int screenNum = 0;//滑动页码,-1左滑，1右滑，0初始值
        /// <summary>
        /// Duration in milliseconds of the slide animation built in ScreenTranslate.
        /// </summary>
        private int screenTime = 500;//滑动动画所需时间

        /// <summary>
        /// 标记是否可以滑动的bool值
        /// </summary>
        private bool isMove = false;
        /// <summary>
        /// Compared with the absolute horizontal drag distance when the mouse is released or leaves
        /// the element.
        /// </summary>
        private int offsetPixel = 5;  //只有超过设定的偏离值，才会出发滑动功能
        /// <summary>
        /// Window-relative X of the pointer at mouse-down; every later offset is measured from it.
        /// </summary>
        private double startX = 0.0;
        private double startTranslateX = 0.0;

        /// <summary>
        /// Forms the folder segment of the cached courseware path, so it must be set before the
        /// intro animation is clicked.
        /// </summary>
        private string seriesId;

        //所选则需上课课程
        public CourseModel SelectedCourseModel
        {
            get { return selectedCourseModel; }
            set { selectedCourseModel = value; }
        }
        /// <summary>
        /// Raises the change notice and then loads the resource, so assigning the same item again
        /// reloads it and resets its position. Assigning null only notifies; playback is not
        /// stopped.
        /// </summary>
        public CourseResModel CurrentResourceModel
        {
            get
            {
                return currentResouceModel;
            }
            set
            {
                currentResouceModel = value;
                RaisePropertyChanged("CurrentResourceModel");
                if (value != null) LoadReourceDetail();
            }
        }

        //是否可以保存录制的视频
        public bool CanSaveRecord
        {
            get { return canSaveRecord; }
            set
            {
                canSaveRecord = value;
                RaisePropertyChanged("CanSaveRecord");
            }
        }

        public string SeriesId
        {
            get { return seriesId; }
            set { seriesId = value; }
        }

        /// <summary>
        /// The command parameter must be the OfflineAttendClassWindow itself, or the cast throws.
        /// Template parts can only be found once the template has been applied to contentControl.
        /// Subscribing to Closed makes playback stop when the window closes.
        /// </summary>
        public ICommand OfflineAttendClassWindowViewLoadedCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    if (SharePluginConfig.MusicPlayer != null)
                    {
                        SharePluginConfig.MusicPlayer.PauseMedia();  //暂停首页背景音乐
                    }

                    attendClassWindow = (OfflineAttendClassWindow)x;
                    attendClassWindow.Closed += new EventHandler(attendClassWindow_Closed);
                    gridMain = (Grid)attendClassWindow.FindName("gridMain");
                    borderResource = (Border)attendClassWindow.FindName("borderResource");
                    spMenu = (StackPanel)attendClassWindow.FindName("spMenu");
                    contentControl = (ContentControl)attendClassWindow.FindName("contentControl");
                    ixrovoImage = ((IxroVoImage)((contentControl.Template)).FindName("ixrovoImage", contentControl));
                    gridMusic = (Grid)((contentControl.Template).FindName("gridMusic", contentControl));
                    gridVideo = (Grid)((contentControl.Template).FindName("gridVideo", contentControl));
                    ucVideoPlayer = (UCVideoPlayer)((contentControl.Template).FindName("ucVideoPlayer", contentControl));
                    flash = (UCFlashDetail)((contentControl.Template).FindName("flash", contentControl));
                    sprocketControl = (IxroVoSprocketProgressBar)((contentControl.Template).FindName("sprocketControl", contentControl));
                    musicPlayer = ((IxroVoMediaElement)((contentControl.Template).FindName("musicPlayer", contentControl)));
                    ixrovoProgressBar = (IxroVoProgressBar)attendClassWindow.FindName("ixrovoProgressBar");
                    ucCourseAnimation = attendClassWindow.FindName("ucCourseAnimation") as UCCourseAnimation;
                    ucCourseAnimation.MouseDown += new MouseButtonEventHandler(ucCourseAnimation_MouseDown);
                });
            }
        }

        /// <summary>
        /// 执行图片或其他资源的播放动作（播放和暂停正好相反，先发起播放）
        /// </summary>
        public ICommand PlayMusicCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // The parameter must be a boxed bool: true plays the music control and false
                    // pauses it.
                    bool state = (bool)x;
                    if (state)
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

        public ICommand LineLeftCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // IndexOf gives -1 when the current item is not in the list, which clamps to
                    // 0, the first resource. On the first item, index -1 clamps back to 0, so the
                    // same item is reassigned and reloaded. An empty list makes the indexer throw.
                    int index = selectedCourseModel.ResourceList.IndexOf(currentResouceModel);
                    index--;
                    if (index < 0) index = 0;
                    CurrentResourceModel = selectedCourseModel.ResourceList[index];
                });
            }
        }

        public ICommand LineRightCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // From the last of 4 items, index 4 clamps to Count - 1 = 3, so the last item
                    // is reassigned. If the current item is missing, -1 + 1 = 0 selects the first
                    // item. With an empty list the bound is -1 and the indexer throws.
                    int index = selectedCourseModel.ResourceList.IndexOf(currentResouceModel);
                    index++;
                    if (index > selectedCourseModel.ResourceList.Count - 1) index = selectedCourseModel.ResourceList.Count - 1;
                    CurrentResourceModel = selectedCourseModel.ResourceList[index];
                });
            }
        }

        //拖拽操作
        public ICommand MouseDownCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Each press starts a new drag from the element's rest position, so the
                    // element follows the pointer from zero offset.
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
                return new RelayCommand<object>((x) =>
                {
                    FrameworkElement element = (FrameworkElement)x;
                    if (isMove)
                    {
                        //鼠标实时变化坐标
                        double x1 = Mouse.GetPosition(attendClassWindow).X;
                        // Example: pressing at X 300 and moving to 240 gives offset -60, so the
                        // element is drawn 60 px to the left.
                        double offset = x1 - startX;
                        double translateX = startTranslateX + offset;
                        // A fresh TranslateTransform is set on every move; ScreenTranslate later
                        // animates whichever transform is current.
                        element.RenderTransform = new TranslateTransform(translateX, 0.0);
                    }
                });
            }
        }

        public ICommand MouseUpCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    FrameworkElement element = (FrameworkElement)x;
                    if (isMove)
                    {
                        // The flag is cleared first so that further moves no longer drag the
                        // element once the release has been handled.
                        isMove = false;
                        double x1 = Mouse.GetPosition(attendClassWindow).X;
                        double offset = x1 - startX;

                        // A drag of 5 px or less does nothing. Between 5 and 50 px, screenNum
                        // is 0 and the element slides back into place. Only
                        // beyond 50 px is a direction set.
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
                            // Example: a release at offset -80 sets screenNum to 1, the element
                            // slides out to the left, and completion selects the next resource.
                            ScreenTranslate(element);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Applies the same release logic when the pointer leaves the element mid-drag, so the
        /// swipe finishes instead of leaving the element displaced.
        /// </summary>
        public ICommand MouseLeaveCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    FrameworkElement element = (FrameworkElement)x;
                    if (isMove)
                    {
                        isMove = false;
                        double x1 = Mouse.GetPosition(attendClassWindow).X;
                        double offset = x1 - startX;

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
                            ScreenTranslate(element);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 滑动切换资源的动画
        /// </summary>
        /// <param name="iElement"></param>
        private void ScreenTranslate(FrameworkElement iElement)
        {
            //需要滑动的距离
            double endX = 0.0;
            double totalTime = screenTime;
            // With a width of 800, screenNum 1 gives -800 (out to the left), -1 gives 800 and 0
            // gives 0, back to rest. The animation has only a target, so it starts from the
            // current drag offset.
            endX = -screenNum * contentControl.ActualWidth;
            DoubleAnimation da = new DoubleAnimation(endX, TimeSpan.FromMilliseconds(totalTime));
            da.Completed += new EventHandler(da_Completed);
            // HoldEnd keeps the final offset until a new transform replaces it. LoadReourceDetail
            // assigns a zeroed TranslateTransform to the control it shows.
            da.FillBehavior = FillBehavior.HoldEnd;

            iElement.RenderTransform.BeginAnimation(TranslateTransform.XProperty, da);
        }

        /// <summary>
        /// screenNum is not reset here; every release past the threshold sets it afresh. At either
        /// end of the list the clamped index reassigns the same item, which reloads it.
        /// </summary>
        private void da_Completed(object sender, EventArgs e)
        {
            // Only a negative screenNum steps back and only a positive one steps forward. With 0
            // the resource stays.
            if (screenNum < 0)
            {
                int index = selectedCourseModel.ResourceList.IndexOf(currentResouceModel);
                index--;
                if (index < 0) index = 0;
                CurrentResourceModel = selectedCourseModel.ResourceList[index];

            }
            else if (screenNum > 0)
            {
                int index = selectedCourseModel.ResourceList.IndexOf(currentResouceModel);
                index++;
                if (index > selectedCourseModel.ResourceList.Count - 1) index = selectedCourseModel.ResourceList.Count - 1;
                CurrentResourceModel = selectedCourseModel.ResourceList[index];

            }
        }

        /// <summary>
        /// 打开上课规划
        /// </summary>
        public ICommand OpenTeachPlanCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The plan window is modeless and owned by the class window; closing it
                    // reactivates the class window through win_Closed.
                    TeachPlanViewModel model = new TeachPlanViewModel();
                    model.TeachPlanContent = SelectedCourseModel.CoursewareTeachPlan;
                    TeachPlanWindow win = new TeachPlanWindow();
                    win.Closed += new EventHandler(win_Closed);
                    win.DataContext = model;
                    win.Owner = attendClassWindow;
                    win.Show();
                });
            }
        }

        public ICommand ExitCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // A Gaussian blur of radius 6 dims the class window while the modal exit
                    // dialog is shown. ShowDialog blocks until that dialog closes.
                    BlurEffect ble = new BlurEffect();
                    ble.Radius = 6.0;
                    ble.KernelType = KernelType.Gaussian;
                    attendClassWindow.Effect = ble;
                    exitWindow = new ExitWindow();
                    // The dialog binds to this view model, so its buttons run ComeBackCommand,
                    // SaveCommand and TryCommand.
                    exitWindow.DataContext = this;
                    exitWindow.Closed += new EventHandler(win_Closed);
                    exitWindow.Owner = attendClassWindow;
                    exitWindow.ShowDialog();
                });
            }
        }

        public ICommand ComeBackCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Only this path removes the blur, because Save and Try close the class window
                    // as well. Closing the dialog then triggers win_Closed, which reactivates the
                    // class window.
                    attendClassWindow.Effect = default(Effect);
                    exitWindow.Close();
                });
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Closes the dialog first and then the class window, whose Closed handler
                    // stops all playback. TryCommand does the same.
                    exitWindow.Close();
                    attendClassWindow.Close();
                });
            }
        }

        public ICommand TryCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    exitWindow.Close();
                    attendClassWindow.Close();
                });
            }
        }

        /// <summary>
        /// Shared by the teach plan window and the exit dialog to give focus back to the class
        /// window.
        /// </summary>
        private void win_Closed(object sender, EventArgs e)
        {
            attendClassWindow.Activate();
        }

        private void attendClassWindow_Closed(object sender, EventArgs e)
        {
            StopPlay();
        }

        /// <summary>
        /// Hides the intro animation and shows the main grid, starts the menu storyboard, silences
        /// the animation's music, and then loads the courseware.
        /// </summary>
        private void ucCourseAnimation_MouseDown(object sender, MouseButtonEventArgs e)
        {
            gridMain.Visibility = Visibility.Visible;
            ucCourseAnimation.Visibility = Visibility.Hidden;
            Storyboard storyboard = (Storyboard)attendClassWindow.FindResource("ShowMenuStoryboard");
            storyboard.Begin();
            ucCourseAnimation.StopMusic();
            // Relies on SeriesId and SelectedCourseModel having been set by the caller.
            LoadOfflineCoursewareDetail();
        }

        private void LoadOfflineCoursewareDetail()
        {

            try
            {
                string directoryName = ConfigBase.OfflineCoursewareDirectory;//完整的目录名称
                // Example: <directory>\<SeriesId>\CacheData\<CoursewareId>.data.
                string offlineCoursewarePath = string.Format(@"{0}\{1}\CacheData\{2}.data", directoryName, SeriesId, selectedCourseModel.CoursewareId);//离线课件路径
                // If the file is missing, the model keeps its current data, but the progress bar
                // is still hidden below.
                if (File.Exists(offlineCoursewarePath))
                {
                    string serializerStr = File.ReadAllText(offlineCoursewarePath);
                    if (ConfigBase.IsEncrypt)
                    {
                        // The text is decrypted only when the configuration says cached data is
                        // encrypted; otherwise it is parsed as read.
                        serializerStr = DESEncryptHelper.Decrypt(serializerStr);//解密
                    }
                    // A null result leaves SelectedCourseModel untouched.
                    CourseModel model = JsonHelper.ToObject<CourseModel>(serializerStr);
                    if (model != null)
                    {
                        SelectedCourseModel.CoursewareName = model.CoursewareName;
                        SelectedCourseModel.CoursewarePublisher = model.CoursewarePublisher;
                        SelectedCourseModel.CoursewareSeries = model.CoursewareSeries;
                        SelectedCourseModel.LastModifier = model.LastModifier;
                        SelectedCourseModel.LastModifyTime = model.LastModifyTime;
                        SelectedCourseModel.CoursewareTeachPlan = model.CoursewareTeachPlan;
                        SelectedCourseModel.GradeName = model.GradeName;
                        SelectedCourseModel.CoursewareType = model.CoursewareType;
                        SelectedCourseModel.IsShowTheme = model.IsShowTheme;
                        SelectedCourseModel.CoursewareTag = model.CoursewareTag;
                        SelectedCourseModel.ThemeOriginalPath = model.ThemeOriginalPath;
                        SelectedCourseModel.OriginalId = model.OriginalId;

                        // ThemePath is overwritten only when the file has a theme path, so an
                        // existing path survives a null one.
                        if (model.ThemeOriginalPath != null)
                        {
                            SelectedCourseModel.ThemePath = model.ThemeOriginalPath;
                        }

                        // The existing list instance is cleared and refilled rather than replaced,
                        // so anything holding that list sees the new items.
                        SelectedCourseModel.ResourceList.Clear();
                        foreach (CourseResModel item in model.ResourceList)
                        {
                            if (item.ResourceThumbnail != null)
                            {
                                item.ResourceThumbnail = item.ResourceThumbnail;
                            }
                            if (item.ResourceUrl != null)
                            {
                                item.ResourceUrl = item.ResourceUrl;
                            }

                            // Resource types 1 and 2 swap order numbers (1 gets 2, 2 gets 1),
                            // while 0 and 3 keep their own; any other type keeps the order number
                            // read from the file. Items are still added in file order.
                            switch (item.ResourceType)
                            {
                                case 0: item.OrderNum = 0; break;
                                case 1: item.OrderNum = 2; break;
                                case 2: item.OrderNum = 1; break;
                                case 3: item.OrderNum = 3; break;
                                default: break;
                            }

                            SelectedCourseModel.ResourceList.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading, decrypting or parsing is logged and swallowed, and
                // the method goes on to hide the progress bar.
                LogHelper.Error(typeof(AttendClassViewModel), ex);
            }
           
            // Runs after both success and failure, ending the loading indicator.
            ixrovoProgressBar.Visibility = Visibility.Hidden;
        }


        private void LoadReourceDetail()
        {
            // Shows the loading indicator, hides the theme and stops the current playback before
            // the new resource is fetched.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            SelectedCourseModel.IsShowTheme = false;
            StopPlay();
            // The background thread keeps FileCache.FromUrl, used only for type 0 resources, off
            // the UI thread. The other types use ResourceUrl unchanged.
            Thread queryThrad = new Thread(new ThreadStart(() =>
            {
                string url =currentResouceModel.ResourceUrl;
                if (currentResouceModel.ResourceType == 0)
                {
                    //获取资料包中资源的文件流
                    url = FileCache.FromUrl(currentResouceModel.ResourceUrl);
                }
                // Controls are touched only inside this Dispatcher callback, because the thread
                // that resolves the URL is not the UI thread.
                attendClassWindow.Dispatcher.BeginInvoke((System.Action)(() =>
                {
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                    switch (currentResouceModel.ResourceType)
                    {
                        case 0:
                            flash.RenderTransform = new TranslateTransform(0, 0);
                            flash.Play(url);
                            break;
                        case 1:
                            ixrovoImage.RenderTransform = new TranslateTransform(0, 0);
                            ixrovoImage.EJImageUrl =url;
                            break;
                        case 2:
                            gridVideo.RenderTransform = new TranslateTransform(0, 0);
                            ucVideoPlayer.PlayVideo(url);
                            break;
                        case 3:
                            gridMusic.RenderTransform = new TranslateTransform(0, 0);
                            // Clearing the source first means the next assignment differs from the
                            // current value, even when the same track is selected again.
                            musicPlayer.IxroVoSource =string.Empty;
                            musicPlayer.IxroVoSource = url;
                            break;
                        default:
                            break;
                    }
                }), null);
            }));
            // A background thread does not keep the process alive if the application exits during
            // a load.
            queryThrad.IsBackground = true;
            queryThrad.Start();
        }

        /// <summary>
        /// Called before each resource load and when the class window closes. It stops video and
        /// flash and pauses music; images need no stopping.
        /// </summary>
        private void StopPlay()
        {
            ucVideoPlayer.StopVideo();
            musicPlayer.PauseMedia();
            flash.Stop();
        }
    }
}
