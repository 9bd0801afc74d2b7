/*
 * View model behind the main window: it finds the named controls once the window has loaded,
 * probes the network, checks the software version, asks the user to log in and then loads that
 * teacher's classes, semester and default album. Data loads in task chains. Each chain first
 * applies cached API results, then fetches fresh ones in the background and applies them on the
 * Dispatcher only if the JSON differs from the cache. A one-second timer refreshes the clock and
 * pings a host to grade the network. Mouse drags slide a three-panel strip, and commands open
 * plugin windows owned by the main window. Shared state goes through ConfigBase and the Messenger.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CoreLibrary.CacheLib;
using IxroVo.CustomControlLibrary;
using ClassPlat.Views;
using IxroVo.SharePluginLibrary;
using IxroVo.SharePluginLibrary.Views;
using IxroVo.SharePluginLibrary.ViewModels;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.CoreLibrary.CoreBase;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Windows.Media;
using System.IO;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Threading;
using IxroVo.GraffitiboardPlugin.Views;
using IxroVo.CartoonLibPlugin.Views;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Timers;
using System.Net.NetworkInformation;
using IxroVo.CoursewareLibPlugin.Views;
using System.Reflection;
using System.Diagnostics;
using IxroVo.ResourceCenterPlugin.Views;
using IxroVo.ClassActivityPlugin.Views;
using IxroVo.ClassAlbumPlugin.Views;
using IxroVo.CourseTablePlugin.Views;
using IxroVo.DrawBookPlugin.Views;
using IxroVo.OpusSetPlugin.Views;

namespace ClassPlat.ViewModels
{
    /// <summary>
    /// 主窗体视图模型
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        //提示框
        private Popup pop;
        //主窗口
        private Window mainWindow;
        //小面板窗口
        private ModuleTemplateWindow moduleTemplateWindow;
        //系统设置
        private SysConfigWindow sysConfigWindow;
        //涂鸦板窗口
        private IxroVo.GraffitiboardPlugin.Views.GraffitiboardWindow graffitiboardWindow;
        //班级进度条
        private IxroVoProgressBar ixrovoProgressBar;
        //班级列表
        private ComboBox cbClassList;
        //中间面板
        private Grid gridMiddle;
        //左侧面板
        private Grid gridLeft;
        /// <summary>
        /// Strip holding three panels side by side. It is three window widths wide, and its
        /// TranslateTransform X picks which panel is visible.
        /// </summary>
        private UniformGrid screen;
        //学生简介
        private IxroVo.SharePluginLibrary.Views.UCStudentInfoShow ucStudentInfoShow;
        //定时器
        System.Timers.Timer timer;
        //下载组件视图模型
        UCFileDownloadViewModel ucFileDownloadVM;
        //上传组件视图模型
        UCFileUploadViewModel ucFileUploadVM;
        //视频图片默认相册
        AlbumModel defaultAlbum;
        //是否为点击（非滑动）
        bool isClick = true;
        //断网提示框
        DisconnectedTipWindow disconnectedTipWindow;
        /// <summary>
        /// Passed as the UserState of every ping and set in ping_PingCompleted once the reply has
        /// been handled.
        /// </summary>
        AutoResetEvent waiter = new AutoResetEvent(false);
        /// <summary>
        /// Reset before each accept in ListenUDPConnect and set by AcceptCallback once a peer has
        /// sent its address. This lets the UI thread wait for the reply with a timeout.
        /// </summary>
        ManualResetEvent allDone = new ManualResetEvent(false);
        //网络超时框
        NetStatusTipWindow netStatusTipWindow = null;
        //超时次数
        int timeoutCount = 0;
        /// <summary>
        /// Gates RunPing. It is cleared when the user picks offline courseware from the timeout tip
        /// and set again whenever a child window wired to win_Closed closes.
        /// </summary>
        bool isPing = true;
        /// <summary>
        /// Mini player found by name on load. Its ClickPlaylist event opens the playlist window
        /// over the shared music library view model.
        /// </summary>
        IxroVo.SharePluginLibrary.Views.UCMiniMusicPlayer ucMiniMusicPlayer;

        /// <summary>
        /// Text shown while the progress bar acts as a busy mask; set by OpenMaskWindow.
        /// </summary>
        private string maskWindowContent;

        /// <summary>
        /// 掩藏窗口文本
        /// </summary>
        public string MaskWindowContent
        {
            get { return maskWindowContent; }
            set
            {
                maskWindowContent = value;
                RaisePropertyChanged("MaskWindowContent");
            }
        }

        /// <summary>
        /// Starts as the localized "not logged in" text. LogoutCommand puts it back, and
        /// loginWindow_Closed replaces it with the logged-in teacher's name.
        /// </summary>
        private string teacherName = Application.Current.Resources["NoLogin"].ToString();
        
        /// <summary>
        /// 教师姓名
        /// </summary>
        public string TeacherName
        {
            get { return teacherName; }
            set
            {
                teacherName = value;
                RaisePropertyChanged("TeacherName");
            }
        }

        private string teacherPhoto;

        /// <summary>
        /// 教师照片
        /// </summary>
        public string TeacherPhoto
        {
            get { return teacherPhoto; }
            set
            {
                teacherPhoto = value;
                RaisePropertyChanged("TeacherPhoto");
            }
        }

        private List<TeacherClassModel> teacherClassList;

        /// <summary>
        /// 教师班级列表
        /// </summary>
        public List<TeacherClassModel> TeacherClassList
        {
            get { return teacherClassList; }
            set
            {
                teacherClassList = value;
                RaisePropertyChanged("TeacherClassList");
            }
        }

        private TeacherClassModel currentTeacherClass;

        /// <summary>
        /// 当前班级
        /// </summary>
        public TeacherClassModel CurrentTeacherClass
        {
            get { return currentTeacherClass; }
            set
            {
                // The same value is mirrored into ConfigBase.CurrentClass. Code that reads the
                // shared config, such as MoveFileToUploadDir's ClassId, therefore always sees the
                // class chosen here.
                currentTeacherClass = value;
                ConfigBase.CurrentClass = value;               
                RaisePropertyChanged("CurrentTeacherClass");
            }
        }

        private string currentServerAddress;

        /// <summary>
        /// 当前IP地址
        /// </summary>
        public string CurrentServerAddress
        {
            get { return currentServerAddress; }
            set
            {
                currentServerAddress = value;
                RaisePropertyChanged("CurrentServerAddress");
            }
        }

        /// <summary>
        /// True once AcceptCallback has received a non-blank server address from a peer.
        /// </summary>
        private bool isConnectUDP;

        /// <summary>
        /// 是否连接到UDP
        /// </summary>
        public bool IsConnectUDP
        {
            get { return isConnectUDP; }
            set
            {
                isConnectUDP = value;
                RaisePropertyChanged("IsConnectUDP");
            }
        }

        /// <summary>
        /// Refreshed every second by timer_Elapsed while the timer runs.
        /// </summary>
        private DateTime currentTime = DateTime.Now;

        /// <summary>
        /// 当前时间
        /// </summary>
        public DateTime CurrentTime
        {
            get { return currentTime; }
            set
            {
                currentTime = value;
                RaisePropertyChanged("CurrentTime");
            }
        }

        /// <summary>
        /// One instance is shared by the music library plugin and the playlist window, so both show
        /// the same library state.
        /// </summary>
        private MusicLibViewModel musicLibVM = new MusicLibViewModel();

        /// <summary>
        /// 音频库视图模型
        /// </summary>
        public MusicLibViewModel MusicLibVM
        {
            get { return musicLibVM; }
            set 
            {
                musicLibVM = value;
                RaisePropertyChanged("MusicLibVM");
            }
        }

        /// <summary>
        /// Shared by uploads and downloads. The last message from either side decides it, so a
        /// download that reports it is not running hides the box even while an upload continues.
        /// </summary>
        private Visibility fileVisibility = Visibility.Hidden;

        /// <summary>
        /// 文件框可见性
        /// </summary>
        public Visibility FileVisibility
        {
            get { return fileVisibility; }
            set 
            {
                fileVisibility = value;
                RaisePropertyChanged("FileVisibility");
            }
        }

        /// <summary>
        /// Set from ping round-trip times and by ShowNetStatusTip. The Offline value also stops the
        /// timeout tip from being shown again.
        /// </summary>
        private NetStatus netStatus = NetStatus.Well;

        /// <summary>
        /// 网络状态
        /// </summary>
        public NetStatus NetStatus
        {
            get { return netStatus; }
            set 
            {
                netStatus = value;
                RaisePropertyChanged("NetStatus");
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MainWindowViewModel()
        {
            // The transfer view models register themselves by sending their instance through the
            // Messenger. The instance is kept for later calls such as ReadUploadRecord or
            // StopUpload, and its running flag drives FileVisibility.
            Messenger.Default.Register<UCFileUploadViewModel>(this, delegate(UCFileUploadViewModel m) 
            {
                ucFileUploadVM = m;
                if (m.IsUploading)
                {
                    FileVisibility = Visibility.Visible;
                }
                else
                {
                    FileVisibility = Visibility.Hidden;
                }
            });
            Messenger.Default.Register<UCFileDownloadViewModel>(this, delegate(UCFileDownloadViewModel m)
            {
                ucFileDownloadVM = m;
                if (m.IsDownloading)
                {
                    FileVisibility = Visibility.Visible;
                }
                else
                {
                    FileVisibility = Visibility.Hidden;
                }
            });
        }


        /// <summary>
        /// 加载分享模式插件指令
        /// </summary>
        public ICommand LoadSharePluginCommand
        {
            get
            {
                // A fresh RelayCommand is built on each get. The command parameter is the plugin
                // key, and the popup menu is closed before the chosen window opens.
                return new RelayCommand<object>(delegate(object x)
                {
                    pop.IsOpen = false;
                    LoadSharePlugins(x.ToString());
                });
            }
        }

        /// <summary>
        /// 加载插件指令
        /// </summary>
        public ICommand LoadPluginCommand
        {
            get
            {
                return new RelayCommand<object>(delegate(object x)
                {
                    // isClick is false when the last mouse-up ended a drag of more than
                    // offsetPixel pixels. A swipe that ends on a plugin tile therefore does not
                    // also open it.
                    if (isClick)
                    {
                        LoadPlugins(x.ToString());
                    }
                });
            }
        }

        /// <summary>
        /// 用户登录指令
        /// </summary>
        public ICommand UserLoginCommand
        {
            get
            {
                return new RelayCommand<object>(delegate(object x)
                {
                    ShowLoginWindow(0);
                });
            }
        }

        /// <summary>
        /// 退出登录指令
        /// </summary>
        public ICommand LogoutCommand
        {
            get
            {
                return new RelayCommand(delegate()
                {
                    // On confirmation the whole session is cleared from ConfigBase. The class list
                    // is put back to a single placeholder entry, and the login window is reopened
                    // in mode 1.
                    if (IxroVoMessageBox.Show(Application.Current.Resources["IsLogout"].ToString() + "？", "提示", IxroVoMessageBoxButton.YesNo, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.Yes)
                    {
                        ConfigBase.UserAccount = string.Empty;
                        ConfigBase.TeacherId = string.Empty;
                        ConfigBase.TeacherName = string.Empty;
                        ConfigBase.TeacherPhoto = string.Empty;
                        ConfigBase.IsLogin = false;
                        TeacherName = Application.Current.Resources["NoLogin"].ToString();
                        TeacherPhoto = string.Empty;
                        List<TeacherClassModel> tcLists = new List<TeacherClassModel>();
                        tcLists.Add(new TeacherClassModel() { ClassName = Application.Current.Resources["ToggleClass"].ToString() });
                        TeacherClassList = tcLists;
                        CurrentTeacherClass = tcLists[0];
                        ShowLoginWindow(1);
                    }
                });
            }
        }

        /// <summary>
        /// 系统设置指令
        /// </summary>
        public ICommand SysConfigCommand
        {
            get
            {
                return new RelayCommand(delegate()
                {
                    // Any open settings window is closed first, so at most one instance exists.
                    // win_Closed reactivates the main window afterwards.
                    if (sysConfigWindow != null)
                    {
                        sysConfigWindow.Close();
                        sysConfigWindow = null;
                    }
                    sysConfigWindow = new SysConfigWindow();
                    sysConfigWindow.Closed += new EventHandler(win_Closed);
                    sysConfigWindow.Owner = mainWindow;
                    sysConfigWindow.Show();
                });
            }
        }

        /// <summary>
        /// 主窗口加载完成指令
        /// </summary>
        public ICommand MainWindowLoadedCommand
        {
            get
            {
                return new RelayCommand<object>(delegate(object x)
                {
                    // The command parameter is the main window itself. Every FindName lookup below
                    // assumes that window defines controls with these exact names, and the casts
                    // fail if one is missing or has another type.
                    mainWindow = (Window)x;
                    ixrovoProgressBar = (IxroVoProgressBar)mainWindow.FindName("ixrovoProgressBar");
                    ucMiniMusicPlayer = (UCMiniMusicPlayer)mainWindow.FindName("ucMiniMusicPlayer");
                    ucMiniMusicPlayer.ClickPlaylist += new UCMiniMusicPlayer.ClickPlaylistHandler(ucMiniMusicPlayer_ClickPlaylist);
                    cbClassList = (ComboBox)mainWindow.FindName("cbClassList");
                    cbClassList.DropDownClosed += new EventHandler(cbClassList_DropDownClosed);
                    pop = (Popup)mainWindow.FindName("pop");
                    mainWindow.SizeChanged += new SizeChangedEventHandler(mainWindow_SizeChanged);
                    gridMiddle = (Grid)mainWindow.FindName("GridMiddle");
                    gridLeft = (Grid)mainWindow.FindName("GridLeft");
                    screen = (UniformGrid)mainWindow.FindName("screen");
                    screen.PreviewMouseDown += new MouseButtonEventHandler(screen_MouseDown);
                    screen.PreviewMouseMove += new MouseEventHandler(screen_MouseMove);
                    screen.PreviewMouseUp += new MouseButtonEventHandler(screen_MouseUp);
                    screen.MouseLeave += new MouseEventHandler(screen_MouseLeave);
                    // The strip is sized from the primary screen minus 80 pixels of height. The
                    // translate of minus one width starts on the middle panel, which matches
                    // screenNum = 1. For example, a 1920-wide screen gives a 5760-wide strip
                    // shifted to X = -1920.
                    double pscreenWidth = SystemParameters.PrimaryScreenWidth;
                    double pscreenHeight = SystemParameters.PrimaryScreenHeight - 80;
                    oneScreenSize = pscreenWidth;
                    screen.Width = pscreenWidth * 3;
                    screen.Height = pscreenHeight;
                    Canvas.SetLeft(screen, 0d);
                    ((TranslateTransform)screen.RenderTransform).X = -pscreenWidth;
                    List<TeacherClassModel> tcLists = new List<TeacherClassModel>();
                    tcLists.Add(new TeacherClassModel() { ClassName = Application.Current.Resources["ToggleClass"].ToString() });
                    TeacherClassList = tcLists;
                    CurrentTeacherClass = tcLists[0];
                    // This runs on the UI thread and can block for up to three seconds while
                    // waiting for a peer to answer the broadcast. The following check may see the
                    // server address that was received.
                    ListenUDPConnect();
                    // The app goes online if the machine reports a connection or a peer already
                    // supplied a server address. Only in the first case is the timer started, so
                    // ping-based network grading runs only when no server address is known.
                    if (ComputerHelper.IsConnect() || !string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                    {
                        if (string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                        {
                            timer = new System.Timers.Timer(1000);
                            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                            timer.Start();
                        }                        
                        // GetConfigInfo must run before login because it fills
                        // ConfigBase.SoftConfigInfo, whose ApiUrl and album paths are used by
                        // every later API call and upload.
                        APIHelper.SetTimeOffTicks();
                        GetConfigInfo();
                        ShowLoginWindow(0);
                    }
                    else
                    {
                        // Offline start: the main window is blurred and a modal tip offers
                        // refresh, offline courseware or exit. ShowDialog blocks until the tip
                        // closes.
                        NetStatus = NetStatus.Offline;
                        BlurEffect be = new BlurEffect();
                        be.Radius = 9;
                        be.KernelType = KernelType.Gaussian;
                        mainWindow.Effect = be;
                        disconnectedTipWindow = new DisconnectedTipWindow();
                        disconnectedTipWindow.Refresh += new DisconnectedTipWindow.RefreshHandler(disconnectedTipWindow_Refresh);
                        disconnectedTipWindow.OfflineCourseware += new DisconnectedTipWindow.OfflineCoursewareHandler(disconnectedTipWindow_OfflineCourseware);
                        disconnectedTipWindow.Exit += new DisconnectedTipWindow.ExitHandler(disconnectedTipWindow_Exit);
                        disconnectedTipWindow.Owner = mainWindow;
                        disconnectedTipWindow.ShowDialog();
                    }
                });
            }
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        public ICommand BtnCloseCommand
        {
            get
            {
                return new RelayCommand(delegate()
                {
                    CloseWindow();
                });
            }
        }

        /// <summary>
        /// 窗体最小化指令
        /// </summary>
        public ICommand BtnMinWindowCommand
        {
            get
            {
                return new RelayCommand(delegate()
                {
                    mainWindow.WindowState = WindowState.Minimized;
                });
            }
        }

        /// <summary>
        /// 显示帮助窗体指令
        /// </summary>
        public ICommand BtnHelpCommand
        {
            get
            {
                return new RelayCommand(delegate()
                {
                    HelpWindow win = new HelpWindow();
                    win.Closed += new EventHandler(win_Closed);
                    win.Owner = mainWindow;
                    win.Show();
                });
            }
        }

        /// <summary>
        /// 窗体大小发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void mainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Same layout rule as on load, but it uses the new window size. The strip is three
            // window widths wide, and the translate shows the middle panel again.
            double pscreenWidth = e.NewSize.Width;
            double pscreenHeight = e.NewSize.Height - 80;
            oneScreenSize = pscreenWidth;
            screen.Width = pscreenWidth * 3;
            screen.Height = pscreenHeight;
            Canvas.SetLeft(screen, 0d);
            ((TranslateTransform)screen.RenderTransform).X = -pscreenWidth;
        }

        /// <summary>
        /// 班级下拉列表关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cbClassList_DropDownClosed(object sender, EventArgs e)
        {
            // This runs on every drop-down close, even if the same class was picked again, so
            // semester and album data are reloaded each time.
            if (currentTeacherClass != null)
            {
                GetSemesterInfo();
            }
        }

        /// <summary>
        /// Index of the visible panel, from 0 (left) to 2 (right). The panel's translate X is
        /// -screenNum * oneScreenSize.
        /// </summary>
        private int screenNum = 1;

        /// <summary>
        /// Duration in milliseconds of the snap animation in ScreenTranslate.
        /// </summary>
        private int screenTime = 500;

        /// <summary>
        /// True between a mouse-down on the strip and the matching mouse-up or mouse-leave.
        /// </summary>
        private bool isMove = false;

        private Point startPoint;

        /// <summary>
        /// The strip's X at drag start, derived from screenNum rather than read from the transform,
        /// so the drag follows the snapped position.
        /// </summary>
        private double startTranslateX;

        /// <summary>
        /// A release more than this many pixels from the press counts as a drag and suppresses the
        /// plugin click.
        /// </summary>
        private int offsetPixel = 5;

        /// <summary>
        /// Width of one panel; set on load and on resize.
        /// </summary>
        private double oneScreenSize;

        /// <summary>
        /// 播放列表窗口
        /// </summary>
        /// <param name="sender"></param>
        void ucMiniMusicPlayer_ClickPlaylist(object sender)
        {
            // A new playlist window opens on each click, bound to the shared music library view
            // model.
            MusicListWindow musicListWin = new MusicListWindow();
            musicListWin.Closed += new EventHandler(win_Closed);
            musicListWin.DataContext = musicLibVM;
            musicListWin.Owner = mainWindow;
            musicListWin.Show();
        }

        #region 界面滑动

        void screen_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Presses on the mini music player do not start a drag, so its own controls keep
            // working.
            if (e.Source is UCMiniMusicPlayer)
            {
                
            }
            else
            {
                // Positions are measured against the main window, not the strip, so moving the
                // strip during the drag does not shift the reference point.
                startPoint = e.GetPosition(mainWindow);
                startTranslateX = -screenNum * oneScreenSize;
                isMove = true;
            }
        }

        void screen_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                // The strip follows the pointer only after more than 50 pixels of mostly
                // horizontal movement. Small or vertical motions leave the panel in place.
                double offsetX = e.GetPosition(mainWindow).X - startPoint.X;
                double offsetY = e.GetPosition(mainWindow).Y - startPoint.Y;
                if (Math.Abs(offsetX) > 50 && Math.Abs(offsetX) > Math.Abs(offsetY))
                {
                    double translateX = startTranslateX + offsetX;
                    // A new TranslateTransform replaces the animated one on each move. This drops
                    // any held animation, so the drag sets X directly.
                    screen.RenderTransform = new TranslateTransform(translateX, 0);
                }                
            }
        }

        void screen_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (isMove)
            {
                // Horizontal travel decides both the click flag and the panel change. For example,
                // a release 3 pixels from the press keeps isClick true, while one 200 pixels away
                // sets it false.
                isMove = false;
                double offsetX = e.GetPosition(mainWindow).X - startPoint.X;
                double offsetY = e.GetPosition(mainWindow).Y - startPoint.Y;
                if (Math.Abs(offsetX) > offsetPixel)
                {
                    isClick = false;
                }
                else
                {
                    isClick = true;
                }
                // If the movement was mostly vertical, the strip is not snapped.
                if (Math.Abs(offsetX) > Math.Abs(offsetY))
                {
                    // A drag of more than 50 pixels to the right shows the panel to the left, and
                    // one of more than 50 pixels to the left shows the panel to the right. The
                    // index stays clamped to the range 0 to 2. For example, from panel 1 a right
                    // drag of 120 pixels gives panel 0, and a further right drag stays at 0.
                    if (offsetX > 50)
                    {
                        if (screenNum != 0)
                        {
                            screenNum--;
                        }
                    }
                    else if (offsetX < -50)
                    {
                        if (screenNum != 2)
                        {
                            screenNum++;
                        }
                    }
                    // Horizontal releases of 50 pixels or less also snap back to the current
                    // panel, which undoes any partial drag offset.
                    ScreenTranslate();
                }                
            }
        }

        void screen_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                isMove = false;
                // Leaving the strip mid-drag ends the drag with the same 50-pixel rule, but
                // without the vertical check and without updating isClick.
                double offsetX = e.GetPosition(mainWindow).X - startPoint.X;
                if (offsetX > 50)
                {
                    if (screenNum != 0)
                    {
                        screenNum--;
                    }
                }
                else if (offsetX < -50)
                {
                    if (screenNum != 2)
                    {
                        screenNum++;
                    }
                }
                // The strip always snaps after a drag ends by leaving it.
                ScreenTranslate();
            }
        }

        private void ScreenTranslate()
        {
            double toPoint;
            double time = screenTime;
            // Target X for the chosen panel. For example, panel 2 on a 1920-wide window animates
            // to -3840 over 500 ms.
            toPoint = -screenNum * oneScreenSize;
            DoubleAnimation da = new DoubleAnimation(toPoint, TimeSpan.FromMilliseconds(time));
            // HoldEnd keeps the final X after the animation ends. Otherwise the transform would
            // fall back to its value before the animation.
            da.FillBehavior = FillBehavior.HoldEnd;
            screen.RenderTransform.BeginAnimation(TranslateTransform.XProperty, da);
        }

        #endregion

        /// <summary>
        /// 定时器执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread once per second. It updates the clock and starts one
            // ping per tick while isPing is set.
            CurrentTime = DateTime.Now;
            RunPing();
        }

        void win_Closed(object sender, EventArgs e)
        {
            // Shared close handler for child windows. It brings the main window forward and
            // re-enables pinging, which offline courseware may have turned off.
            mainWindow.Activate();
            isPing = true;
        }

        void ping_PingCompleted(object sender, PingCompletedEventArgs e)
        {
            // A failed, cancelled or errored ping is scored as 10000 ms, so it falls into the
            // timeout branch below.
            long time = 10000;
            if (!e.Cancelled && e.Error == null && e.Reply.Status == IPStatus.Success)
            {
                time = e.Reply.RoundtripTime;
            }
            // Five timeouts in a row are needed before acting. Any good reply resets the count.
            if (time > 9999)
            {
                timeoutCount++;
                if (timeoutCount >= 5)
                {
                    // If the OS still reports a connection, the network is marked Bad. The count
                    // stays at five or above, so each further timeout re-marks it. Without a
                    // connection, the count resets and the offline tip is shown.
                    if (ComputerHelper.IsConnect())
                    {
                        NetStatus = NetStatus.Bad;
                    }
                    else
                    {
                        // Resetting here means another five timeouts must pass before the tip is
                        // triggered again.
                        timeoutCount = 0;
                        ShowNetStatusTip();
                    }
                }
            }
            else
            {
                timeoutCount = 0;
                // Grading by round-trip time: up to 10 ms is Good, above 10 up to 300 ms is Well,
                // and above 500 ms is Bad. For example, a 42 ms reply gives Well and closes any
                // timeout tip.
                if (time <= 10)
                {
                    NetStatus = NetStatus.Good;
                }
                else if (time > 10 && time <= 300)
                {
                    NetStatus = NetStatus.Well;
                }
                else if (time > 500)
                {
                    NetStatus = NetStatus.Bad;
                }
                // Any successful reply closes the timeout tip.
                CloseNetStatusTip();
            }
            ((AutoResetEvent)e.UserState).Set();
        }

        void disconnectedTipWindow_Exit(object sender)
        {
            //退出
            CloseWindow();
        }

        void disconnectedTipWindow_OfflineCourseware(object sender)
        {
            //离线课件
            OpenOfflineCourseware();
        }

        void disconnectedTipWindow_Refresh(object sender)
        {
            //刷新
            if (ComputerHelper.IsConnect())
            {
                // Only when the machine reports a connection does refresh leave offline mode. It
                // then repeats the online start: timer, time offset, config, then login. Otherwise
                // the tip stays open.
                mainWindow.Effect = null;
                disconnectedTipWindow.Close();
                timer = new System.Timers.Timer(1000);
                timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                timer.Start();
                APIHelper.SetTimeOffTicks();
                GetConfigInfo();
                ShowLoginWindow(0);
            }           
        }

        /// <summary>
        /// 加载分享模式插件
        /// </summary>
        /// <param name="iTitle">插件标题</param>
        private void LoadSharePlugins(string iTitle)
        {
            try
            {
                switch (iTitle)
                {
                    case "UploadImage":
                        // Type 1 opens the album uploader for images.
                        UploadAlbumViewModel imgAlbumVM = new UploadAlbumViewModel();
                        imgAlbumVM.Type = 1;
                        UploadAlbumWindow imgWin = new UploadAlbumWindow();
                        imgWin.DataContext = imgAlbumVM;
                        imgWin.Closed += new EventHandler(win_Closed);
                        imgWin.Owner = mainWindow;
                        imgWin.Show();
                        break;
                    case "UploadVideo":
                        // Type 2 opens the same uploader for videos.
                        UploadAlbumViewModel vedioAlbumVM = new UploadAlbumViewModel();
                        vedioAlbumVM.Type = 2;
                        UploadAlbumWindow vedioWin = new UploadAlbumWindow();
                        vedioWin.DataContext = vedioAlbumVM;
                        vedioWin.Closed += new EventHandler(win_Closed);
                        vedioWin.Owner = mainWindow;
                        vedioWin.Show();
                        break;
                    case "CreateActivity":
                        CreateActivityWindow caw = new CreateActivityWindow();
                        caw.Closed += new EventHandler(win_Closed);
                        caw.Owner = mainWindow;
                        caw.Show();
                        break;
                    case "UploadResource":
                        UploadResourceWindow uw = new UploadResourceWindow();
                        uw.Closed += new EventHandler(win_Closed);
                        uw.Owner = mainWindow;
                        uw.Show();
                        break;
                    case "CreateCourseware":
                        CoursewareEditViewModel coursewareEditVM = new CoursewareEditViewModel();
                        coursewareEditVM.SelectedCourseModel = new CourseModel();
                        CoursewareEditWindow coursewareEditWin = new CoursewareEditWindow();
                        coursewareEditWin.Closed += new EventHandler(win_Closed);
                        coursewareEditWin.Owner = mainWindow;
                        coursewareEditWin.DataContext = coursewareEditVM;
                        coursewareEditWin.Show();
                        break;
                    case "Camera":
                        // The camera window is modal. Captured files are queued for upload through
                        // its completion events.
                        LoadCameraWindow();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(MainWindowViewModel), ex);
            }
        }

        /// <summary>
        /// 加载插件
        /// </summary>
        /// <param name="iWindowTitle"></param>
        private void LoadPlugins(string iWindowTitle)
        {
            try
            {
                switch (iWindowTitle)
                {
                    case "CoursewareLib":
                        //课件库
                        UCCoursewareLibPlugin courseware = new UCCoursewareLibPlugin();
                        // Each panel plugin is hosted in a new ModuleTemplateWindow titled with
                        // the localized text under the same resource key as the command parameter.
                        moduleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["CoursewareLib"].ToString(), courseware);
                        break;
                    case "ResourceCenter":
                        //资源中心
                        UCResourceCenterPlugin resourceCenter = new UCResourceCenterPlugin();
                        moduleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["ResourceCenter"].ToString(), resourceCenter);
                        break;
                    case "ListenMusic":
                        //音乐库
                        UCMusicLibPlugin musicLib = new UCMusicLibPlugin();
                        // The music plugin shares musicLibVM with the mini player and the playlist
                        // window, so playback state is common to all three.
                        musicLib.DataContext = musicLibVM;
                        moduleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["ListenMusic"].ToString(), musicLib);
                        break;
                    case "ClassActivity":
                        //班级活动
                        UCClassActivity activity = new UCClassActivity();
                        moduleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["ClassActivity"].ToString(), activity);
                        break;
                    case "Graffitiboard":
                        // The graffiti board window is created once and reused on later requests,
                        // so its content survives between openings.
                        if(graffitiboardWindow == null)
                        {
                            graffitiboardWindow = new IxroVo.GraffitiboardPlugin.Views.GraffitiboardWindow();
                            graffitiboardWindow.Owner = mainWindow;
                        }
                        graffitiboardWindow.Show();
                        break;
                    case "ClassAlbum":
                        UCClassAlbum classAlbum = new UCClassAlbum();
                        moduleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["ClassAlbum"].ToString(), classAlbum);
                        break;
                    case "CourseTable":
                        UCCourseTable courseTable = new UCCourseTable();
                        moduleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["CourseTable"].ToString(), courseTable);
                        break;
                    case "ReadDrawbook":
                        UCDrawBookPlugin drawbookPlugin = new UCDrawBookPlugin();
                        moduleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["ReadDrawbook"].ToString(), drawbookPlugin);
                        break;
                    case "WatchCartoon":
                        UCCartoonLibPlugin cartoonLib = new UCCartoonLibPlugin();
                        moduleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["WatchCartoon"].ToString(), cartoonLib);
                        break;
                    case "Instructions":
                        UCInstructions instructions = new UCInstructions();
                        moduleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["Instructions"].ToString(), instructions);
                        break;
                    case "OfflineCourseware":
                        UCOfflineCourseware offlineCourseware = new UCOfflineCourseware();
                        moduleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["OfflineCourseware"].ToString(), offlineCourseware);
                        break;
                    case "PhotoVideoDownload":
                        UCClassStatistics classStatistics = new UCClassStatistics();
                        moduleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["PhotoVideoDownload"].ToString(), classStatistics);
                        break;
                    case "OpusSet":
                        UCOpusSet opusSet = new UCOpusSet();
                        moduleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["OpusSet"].ToString(), opusSet);
                        break;
                    default:
                        break;
                }
                // The template window that was just set is owned by the main window, wired to
                // win_Closed and shown.
                if (moduleTemplateWindow != null)
                {
                    moduleTemplateWindow.Owner = mainWindow;
                    moduleTemplateWindow.Closed += new EventHandler(win_Closed);
                    moduleTemplateWindow.Show();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(MainWindowViewModel), ex);
            }
        }

        /// <summary>
        /// 加载摄像头窗体
        /// </summary>
        private void LoadCameraWindow()
        {
            // The main window stays blurred while the modal camera window is open. camera_Closing
            // removes the blur.
            BlurEffect be = new BlurEffect();
            be.Radius = 6;
            be.KernelType = KernelType.Gaussian;
            mainWindow.Effect = be;
            CameraControlWindow ccw = new CameraControlWindow();
            ccw.Closing += new System.ComponentModel.CancelEventHandler(camera_Closing);
            ccw.CaptureCompleted += new CameraControlWindow.CaptureCompletedHandler(camera_CaptureCompleted);
            ccw.RecordCompleted += new CameraControlWindow.RecordCompletedHandler(camera_RecordCompleted);
            ccw.Owner = mainWindow;
            // ShowDialog blocks here until the camera window closes. Capture and record events
            // fire while it is open.
            ccw.ShowDialog();
        }

        /// <summary>
        /// 摄像头拍照完成
        /// </summary>
        /// <param name="iFileName"></param>
        void camera_CaptureCompleted(string iFileName)
        {
            // Photos are queued at once with file type 1.
            MoveFileToUploadDir(iFileName, 1);
        }

        /// <summary>
        /// 摄像头录像完成
        /// </summary>
        /// <param name="iFileName"></param>
        void camera_RecordCompleted(string iFileName)
        {
            // Videos are queued only after the user confirms. If the user declines, the recorded
            // file is deleted from disk.
            if (IxroVoMessageBox.Show(Application.Current.Resources["IsUploadVideo"].ToString() + "？", string.Empty, IxroVoMessageBoxButton.YesNo, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.Yes)
            {
                MoveFileToUploadDir(iFileName, 2);
            }
            else
            {
                // The file is deleted only if it still exists, so a missing file does not throw.
                if (File.Exists(iFileName))
                {
                    File.Delete(iFileName);
                }
            }
        }

        /// <summary>
        /// 摄像头窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void camera_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clears the blur set by LoadCameraWindow and brings the main window forward.
            mainWindow.Effect = null;
            mainWindow.Activate();
        }

        /// <summary>
        /// 移动文件到上传目录
        /// </summary>
        /// <param name="iFileName">文件名</param>
        /// <param name="iFileType">文件类型</param>
        private void MoveFileToUploadDir(string iFileName, int iFileType)
        {
            try
            {
                // The stored name is a fresh GUID plus the original extension taken from the last
                // dot. For example, C:\cap\a.jpg keeps ".jpg". A path with no dot throws, and the
                // error is logged without queuing anything.
                string savename = Guid.NewGuid().ToString() + iFileName.Substring(iFileName.LastIndexOf("."));
                // FileName is the text after the last backslash. SavePath is the photo album path
                // for type 1 and the video album path for any other type.
                UploadFileModel uploadFile = new UploadFileModel()
                {
                    FileId = Guid.NewGuid().ToString(),
                    FileName = iFileName.Substring(iFileName.LastIndexOf("\\") + 1),
                    FileUrl = iFileName,
                    FilePath = iFileName,
                    FileCreateDate = new FileInfo(iFileName).CreationTime,
                    IsAddButton = false,
                    FileType = iFileType,
                    IsUploadCompleted = false,
                    SaveName = savename,
                    SavePath = iFileType == 1 ? ConfigBase.SoftConfigInfo.PathAlbumPhoto : ConfigBase.SoftConfigInfo.PathAlbumVideo
                };
                // Each captured file becomes its own one-file group aimed at the default album of
                // the current class. If defaultAlbum has not been found, the exception is logged
                // and nothing is queued.
                UploadGroupModel uploadGroup = new UploadGroupModel()
                {
                    GroupId = Guid.NewGuid().ToString(),
                    TargetId = defaultAlbum.AlbumId,
                    GroupContent = string.Empty,
                    ClassId = ConfigBase.CurrentClass.ClassId,
                    TeacherId = ConfigBase.TeacherId,
                    UploadFileList = new List<UploadFileModel>()
                    {
                        uploadFile
                    },
                    UploadGroupType = UploadGroupTypes.班级相册,
                    UploadedCount = 0,
                    UploadTotalCount = 1,
                    UploadGroupStatus = UploadGroupStatus.等待上传,
                    UploadGroupLevel = 0
                };
                // The group is written as JSON into the upload cache under its GroupId before it
                // is announced. Whoever receives the message can then rely on the cached record.
                string groupjson = JsonHelper.ToJson(uploadGroup);
                DataCache.SaveCacheData(ConfigBase.UploadDataDirectory, uploadGroup.GroupId, groupjson);
                // Listeners for UploadGroupModel messages pick up the new group to upload it.
                Messenger.Default.Send<UploadGroupModel>(uploadGroup);
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(MainWindowViewModel), ex);
            }
        }

        /// <summary>
        /// 重新绑定资源
        /// </summary>
        private void Init()
        {
            // OpenMaskWindow touches a control directly, so Init must be called on the UI thread.
            // CloseMaskWindow at the end of the chain dispatches itself.
            OpenMaskWindow(Application.Current.Resources["Initializing"].ToString());
            // Stage 1 (background): reads class list, semester and albums from the API cache.
            // Semester and albums are looked up only for the first class of the list. A key left
            // null means there was no cached data.
            Task<Dictionary<string, ReturnDicModel>> t = Task.Factory.StartNew<Dictionary<string, ReturnDicModel>>(delegate()
            {
                Dictionary<string, ReturnDicModel> cacheDic = new Dictionary<string, ReturnDicModel>();
                cacheDic.Add("ClassList", null);//班级列表
                cacheDic.Add("SemesterModel", null);//学期信息
                //根据教师Id获取班级列表
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("teacherId", ConfigBase.TeacherId);
                string json = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetClassListByTeacher, p);
                List<TeacherClassModel> tcList = null;
                if (!string.IsNullOrEmpty(json))
                {
                    tcList = JsonHelper.ToObject<List<TeacherClassModel>>(json);
                    cacheDic["ClassList"] = new ReturnDicModel(tcList, json, false);
                }
                string classId = string.Empty;
                if (tcList != null && tcList.Count > 0)
                {
                    classId = tcList[0].ClassId;
                    p = new Dictionary<string, string>();
                    p.Add("classId", classId);
                    json = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSemesterByClass, p);
                    if (!string.IsNullOrEmpty(json))
                    {
                        SemesterModel semesterModel = JsonHelper.ToObject<SemesterModel>(json);
                        cacheDic["SemesterModel"] = new ReturnDicModel(semesterModel, json, false);
                    }
                    //班级相册
                    json = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetClassAlbumList, p);
                    if (!string.IsNullOrEmpty(json))
                    {
                        List<AlbumModel> albumLists = JsonHelper.ToObject<List<AlbumModel>>(json);
                        if (albumLists != null && albumLists.Count > 0)
                        {
                            defaultAlbum = albumLists.FirstOrDefault(a => a.IsManage == 0 && a.AlbumName == "默认相册");
                        }
                    }
                }
                return cacheDic;
            }        
            );
            // Stage 2 queues the cached values to the UI thread so the screen fills quickly. The
            // same results are passed on so stage 3 can compare against them.
            Task<Dictionary<string, ReturnDicModel>> t1 = t.ContinueWith<Dictionary<string, ReturnDicModel>>(delegate(Task<Dictionary<string, ReturnDicModel>> result)
            {
                // BeginInvoke does not wait. This stage returns at once, and the network fetch in
                // stage 3 can overlap the UI update.
                mainWindow.Dispatcher.BeginInvoke(new Action(delegate()
                {
                    if (result.Result["ClassList"] != null)//ClassList
                    {
                        TeacherClassList = (List<TeacherClassModel>)result.Result["ClassList"].Vaule;
                        if (teacherClassList.Count > 0)
                        {
                            CurrentTeacherClass = teacherClassList.First<TeacherClassModel>();
                        }                     
                    }
                    if (result.Result["SemesterModel"] != null)//SemesterModel
                    {
                        ConfigBase.CurrentSemester = (SemesterModel)result.Result["SemesterModel"].Vaule;
                        GetStudentInfo();
                    }
                }));
                return result.Result;
            }
            );
            // Stage 3 (background): fetches the same three items live.
            Task<Dictionary<string, ReturnDicModel>> t2 = t1.ContinueWith<Dictionary<string, ReturnDicModel>>(delegate(Task<Dictionary<string, ReturnDicModel>> result)
            {
                Dictionary<string, ReturnDicModel> cacheDic = new Dictionary<string, ReturnDicModel>();
                cacheDic.Add("ClassList", null);//班级列表
                cacheDic.Add("SemesterModel", null);//学期信息
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("teacherId", ConfigBase.TeacherId);
                object json = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetClassListByTeacher, p);
                List<TeacherClassModel> tcList = null;
                if (json != null)
                {
                    tcList = JsonHelper.ToObject<List<TeacherClassModel>>(json.ToString());
                    // IsSameWithCache is true only if a cached value existed and its JSON text
                    // equals the live JSON. For example, a changed class name makes the strings
                    // differ, so the list is applied again in stage 4.
                    cacheDic["ClassList"] = new ReturnDicModel(tcList, json.ToString(), result.Result["ClassList"] != null && json.ToString() == result.Result["ClassList"].JsonValue);
                }
                string classId = string.Empty;
                if (tcList != null && tcList.Count > 0)
                {
                    classId = tcList[0].ClassId;
                    p = new Dictionary<string, string>();
                    p.Add("classId", classId);
                    json = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSemesterByClass, p);
                    if (json != null)
                    {
                        SemesterModel semesterModel = JsonHelper.ToObject<SemesterModel>(json.ToString());
                        cacheDic["SemesterModel"] = new ReturnDicModel(semesterModel, json.ToString(), result.Result["SemesterModel"] != null && json.ToString() == result.Result["SemesterModel"].JsonValue);
                    }
                    //班级相册
                    json = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetClassAlbumList, p);
                    if (json != null)
                    {
                        List<AlbumModel> albumLists = JsonHelper.ToObject<List<AlbumModel>>(json.ToString());
                        if (albumLists != null && albumLists.Count > 0)
                        {
                            defaultAlbum = albumLists.FirstOrDefault(a => a.IsManage == 0 && a.AlbumName == "默认相册");
                        }
                    }
                }
                return cacheDic;
            });
            // Stage 4 applies live data only where it differs from what stage 2 already showed.
            // This avoids resetting the selected class or reloading students for nothing.
            t2.ContinueWith(delegate(Task<Dictionary<string, ReturnDicModel>> result)
            {
                mainWindow.Dispatcher.BeginInvoke(new Action(delegate()
                {
                    // Applying a new list resets the selection to its first class. The semester,
                    // however, always belongs to the first class in the list.
                    if (result.Result["ClassList"] != null && !result.Result["ClassList"].IsSameWithCache)//ClassList
                    {
                        TeacherClassList = (List<TeacherClassModel>)result.Result["ClassList"].Vaule;
                        if (teacherClassList.Count > 0)
                        {
                            CurrentTeacherClass = teacherClassList.First<TeacherClassModel>();
                        }
                    }
                    if (result.Result["SemesterModel"] != null && !result.Result["SemesterModel"].IsSameWithCache)//SemesterModel
                    {
                        ConfigBase.CurrentSemester = (SemesterModel)result.Result["SemesterModel"].Vaule;
                        GetStudentInfo();
                    }
                }));
                // The busy mask is hidden after the final stage whether or not anything changed.
                CloseMaskWindow();
            });
        }

        /// <summary>
        /// 获取班级学期信息
        /// </summary>
        private void GetSemesterInfo()
        {
            // Same cache-then-live pattern as Init, for the selected class only. Stage 1 reads the
            // cached album list and semester, then returns null if there is no cached semester.
            Task<ReturnDicModel> t = Task<ReturnDicModel>.Factory.StartNew(delegate()
            {
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("classId", currentTeacherClass.ClassId);
                //班级相册
                string json = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetClassAlbumList, p);
                if (!string.IsNullOrEmpty(json))
                {
                    List<AlbumModel> albumLists = JsonHelper.ToObject<List<AlbumModel>>(json);
                    if (albumLists != null && albumLists.Count > 0)
                    {
                        defaultAlbum = albumLists.FirstOrDefault(a => a.IsManage == 0 && a.AlbumName == "默认相册");
                    }
                }
                json = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSemesterByClass, p);
                if (!string.IsNullOrEmpty(json))
                {
                    SemesterModel model = JsonHelper.ToObject<SemesterModel>(json);
                    return new ReturnDicModel(model, json, false);
                }
                else
                {
                    return null;
                }
            });
            // Cached semester data, if any, is applied on the UI thread before the live request
            // finishes.
            Task<ReturnDicModel> t1 = t.ContinueWith<ReturnDicModel>(delegate(Task<ReturnDicModel> result)
            {
                mainWindow.Dispatcher.BeginInvoke(new Action(delegate()
                {
                    if (result.Result != null)
                    {
                        ConfigBase.CurrentSemester = (SemesterModel)result.Result.Vaule;
                        // Creates the student panel when the first load found no semester.
                        GetStudentInfo();
                    }
                }));
                return result.Result;
            });
            // The live request runs inside a try block, so a failure is logged and returns null
            // instead of faulting the chain.
            Task<ReturnDicModel> t2 = t1.ContinueWith<ReturnDicModel>(delegate(Task<ReturnDicModel> result)
            {
                Dictionary<string, string> p = new Dictionary<string, string>();
                try
                {
                    p.Add("classId", currentTeacherClass.ClassId);
                    //班级相册
                    object json = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetClassAlbumList, p);
                    if (json != null)
                    {
                        List<AlbumModel> albumLists = JsonHelper.ToObject<List<AlbumModel>>(json.ToString());
                        if (albumLists != null && albumLists.Count > 0)
                        {
                            defaultAlbum = albumLists.FirstOrDefault(a => a.IsManage == 0 && a.AlbumName == "默认相册");
                        }
                    }
                    json = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSemesterByClass, p);
                    if (json != null)
                    {
                        SemesterModel model = JsonHelper.ToObject<SemesterModel>(json.ToString());
                        // Marked the same only when a cached semester existed and its JSON text
                        // equals the live response.
                        return new ReturnDicModel(model, json.ToString(), result.Result != null && json.ToString() == result.Result.JsonValue);
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(GetType(), ex);
                    return null;
                }
            });
            // The live semester is applied only if it differs from the cached one, which avoids a
            // second student reload.
            t2.ContinueWith(delegate(Task<ReturnDicModel> result)
            {
                mainWindow.Dispatcher.BeginInvoke(new Action(delegate()
                {
                    if (result.Result != null && !result.Result.IsSameWithCache)
                    {
                        ConfigBase.CurrentSemester = (SemesterModel)result.Result.Vaule;
                        GetStudentInfo();
                    }
                }));
            });
        }

        /// <summary>
        /// 显示登录窗口
        /// </summary>
        /// <param name="iOperateType">操作类型，0：正常登录，1：退出登录</param>
        private void ShowLoginWindow(int iOperateType)
        {
            // The main window is blurred while the login window is open. loginWindow_Closed
            // removes the blur only after a successful login.
            BlurEffect be = new BlurEffect();
            be.Radius = 6;
            be.KernelType = KernelType.Gaussian;
            mainWindow.Effect = be;
            LoginWindow lw = new LoginWindow();
            // Mode 1 (after logout) replaces the login window's DataContext with a view model
            // flagged OperateType = 1. Mode 0 keeps the window's own DataContext.
            if (iOperateType == 1)
            {
                LoginWindowViewModel loginVM = new LoginWindowViewModel();
                loginVM.OperateType = 1;
                lw.DataContext = loginVM;
            }
            // The Closing handler vetoes closing while no one is logged in. The user can then only
            // log in or confirm an exit of the whole application.
            lw.Closing += new System.ComponentModel.CancelEventHandler(loginWindow_Closing);
            lw.Closed += new EventHandler(loginWindow_Closed);
            lw.Owner = mainWindow;
            lw.Show();
        }

        /// <summary>
        /// 登录窗口关闭之前
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void loginWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A successful login is read from ConfigBase.IsLogin, which the login flow is expected
            // to set before closing.
            if (ConfigBase.IsLogin)
            {
                e.Cancel = false;
            }
            else
            {
                // The close is cancelled and the exit confirmation is shown instead. If the user
                // confirms, the main window closes.
                e.Cancel = true;
                CloseWindow();
            }
        }

        /// <summary>
        /// 登录窗口关闭之后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void loginWindow_Closed(object sender, EventArgs e)
        {
            // After login, the teacher is shown, saved upload and download records are reloaded,
            // and Init fetches classes and semester. The transfer view models must already have
            // arrived through the Messenger, because both are used here without a null check.
            if (ConfigBase.IsLogin)
            {
                mainWindow.Effect = null;
                mainWindow.Activate();
                TeacherName = ConfigBase.TeacherName;
                TeacherPhoto = ConfigBase.TeacherPhoto;
                ucFileUploadVM.ReadUploadRecord();
                ucFileDownloadVM.ReadDownloadRecord();
                Init();
            }
        }

        /// <summary>
        /// 获取学生简介
        /// </summary>
        private void GetStudentInfo()
        {
            // The student panel is created lazily on the first semester load, inserted into the
            // left panel with 80-pixel side margins, and reused after that.
            if (ucStudentInfoShow == null)
            {
                ucStudentInfoShow = new UCStudentInfoShow();
                ucStudentInfoShow.Margin = new Thickness(80, 0, 80, 0);
                gridLeft.Children.Add(ucStudentInfoShow);
            }
            else
            {
                // Another login or semester: the panel shows the new class's pupils.
                ucStudentInfoShow.ReLoadStudentInfo();
            }
        }

        /// <summary>
        /// 检查XVID是否安装
        /// </summary>
        private bool CheckXvid()
        {
            // Reports whether an uninstall entry named xvid exists under HKLM. Any registry error
            // counts as not installed.
            try
            {
                Microsoft.Win32.RegistryKey hk = Microsoft.Win32.Registry.LocalMachine;
                // OpenSubKey returns null when the key is absent, so the check is a plain null
                // test.
                Microsoft.Win32.RegistryKey xp = hk.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\xvid");
                return xp != null;
            }
            catch
            {
                return false;
            }
        }

        #region 掩藏窗口

        private void OpenMaskWindow(string iContent)
        {
            // Must run on the UI thread because it sets the progress bar's Visibility directly.
            MaskWindowContent = iContent;
            ixrovoProgressBar.Visibility = System.Windows.Visibility.Visible;
        }

        private void CloseMaskWindow()
        {
            // Dispatched so it can be called from task continuations on background threads.
            mainWindow.Dispatcher.BeginInvoke(new Action(delegate()
            {
                ixrovoProgressBar.Visibility = System.Windows.Visibility.Hidden;
            }));
        }

        #endregion

        /// <summary>
        /// 检查网络
        /// </summary>
        private void RunPing()
        {
            try
            {
                // Skipped while isPing is false, which is the case after the user chose offline
                // courseware from the timeout tip.
                if (isPing)
                {
                    // A fixed host name is used as the reachability target.
                    string address = "www.baidu.com";
                    Ping p = new Ping();
                    p.PingCompleted += new PingCompletedEventHandler(ping_PingCompleted);
                    // SendAsync uses a 10-second timeout and a 32-byte zero payload, and passes
                    // waiter as the UserState. A new Ping is created on every tick.
                    p.SendAsync(address, 10000, new byte[32], waiter);
                }
            }
            catch (PingException pex)
            {
                // A synchronous ping failure shows the offline tip only if the OS also reports no
                // connection. It is logged either way.
                if (!ComputerHelper.IsConnect())
                {
                    ShowNetStatusTip();
                }
                LogHelper.Error(GetType(), pex);
            }
            catch (Exception ex)
            {
                LogHelper.Error(GetType(), ex);
            }
        }

        /// <summary>
        /// 显示网络超时提示
        /// </summary>
        private void ShowNetStatusTip()
        {
            mainWindow.Dispatcher.BeginInvoke(new Action(delegate()
            {
                // The tip appears only on the change to Offline. While already Offline, later
                // calls just keep the status and show nothing.
                if (NetStatus != NetStatus.Offline) //处于离线模式时怎么滑动都不提示
                {
                    if (netStatusTipWindow == null)
                    {
                        netStatusTipWindow = new NetStatusTipWindow();
                        netStatusTipWindow.Owner = mainWindow;
                        netStatusTipWindow.OfflineClick += new NetStatusTipWindow.OfflineClickHandler(netStatusTipWindow_OfflineClick);
                        netStatusTipWindow.Closed += new EventHandler(netStatusTipWindow_Closed);
                    }
                    netStatusTipWindow.Show();
                }
                // Set after the check above, so the tip is shown once and repeated timeouts stay
                // silent until a good ping changes the status.
                NetStatus = NetStatus.Offline;
            }));
        }

        /// <summary>
        /// 关闭网络超时提示
        /// </summary>
        private void CloseNetStatusTip()
        {
            mainWindow.Dispatcher.BeginInvoke(new Action(delegate()
            {
                // The tip window closes through its own WinClose. Its Closed event then clears the
                // field below.
                if (netStatusTipWindow != null)
                {
                    netStatusTipWindow.WinClose();
                }                
            }));
        }

        /// <summary>
        /// 网络超时窗口关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void netStatusTipWindow_Closed(object sender, EventArgs e)
        {
            // Clearing the field lets the next ShowNetStatusTip build a fresh window.
            netStatusTipWindow = null;
        }

        /// <summary>
        /// 网络超时窗口点击离线课件
        /// </summary>
        /// <param name="sender"></param>
        void netStatusTipWindow_OfflineClick(object sender)
        {
            CloseNetStatusTip();
            // Pinging stops so the tip does not come back while offline content is in use.
            // win_Closed turns it back on.
            isPing = false;            
            OpenOfflineCourseware();
        }

        /// <summary>
        /// 打开离线课件面板
        /// </summary>
        private void OpenOfflineCourseware()
        {
            // A minimized main window is maximized first so the panel is visible.
            if (mainWindow.WindowState == WindowState.Minimized)
            {
                mainWindow.WindowState = WindowState.Maximized;
            }
            UCOfflineCourseware offlineCourseware = new UCOfflineCourseware();
            // Any open template window is closed first, so only the offline courseware panel
            // remains.
            if (moduleTemplateWindow != null)
            {
                moduleTemplateWindow.Close();
                moduleTemplateWindow = null;
            }
            moduleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["OfflineCourseware"].ToString(), offlineCourseware);
            moduleTemplateWindow.Owner = mainWindow;
            moduleTemplateWindow.Closed += new EventHandler(win_Closed);
            moduleTemplateWindow.Show();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void CloseWindow()
        {
            // Nothing is closed unless the user confirms. This method is also reached from the
            // login window's Closing handler.
            if (IxroVoMessageBox.Show(Application.Current.Resources["IsExitGrowing"].ToString() + "？", "提示", IxroVoMessageBoxButton.YesNo, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.Yes)
            {
                if (ucFileDownloadVM != null)
                {
                    ucFileDownloadVM.StopDownload();
                }
                if (ucFileUploadVM != null)
                {
                    ucFileUploadVM.StopUpload();
                }
                if (SharePluginConfig.PopWindow != null)
                {
                    SharePluginConfig.PopWindow.Close();
                    SharePluginConfig.PopWindow = null;
                }
                // Transfers are stopped and the Messenger registrations and timer are released
                // before the main window closes.
                Messenger.Default.Unregister(this);
                if (timer != null)
                {
                    timer.Stop();
                }
                mainWindow.Close();
            }
        }

        /// <summary>
        /// 获取系统配置信息
        /// </summary>
        private void GetConfigInfo()
        {
            // The task is started and then waited on through Result, so this call blocks its
            // caller until the version request returns.
            Task<object> t = new Task<object>(delegate()
            {
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("appId", APIHelper.AppID);
                // The current build's Revision number is sent as the version and also compared
                // below.
                p.Add("versionNum", Assembly.GetExecutingAssembly().GetName().Version.Revision.ToString());
                object json = APIHelper.Get(ConfigBase.SoftAPIWebSite, APIMethod.GetClassPlatSoftInfo, p, false, false);
                return json;
            });
            t.Start();
            // The reply fills ConfigBase.SoftConfigInfo, which later API calls need. A null reply
            // leaves it unchanged.
            if (t.Result != null)
            {
                SoftInfoModel smodel = JsonHelper.ToObject<SoftInfoModel>(t.Result.ToString());
                ConfigBase.SoftConfigInfo = smodel;
                if (smodel.NewVersion != null)
                {
                    Version version = Assembly.GetExecutingAssembly().GetName().Version;
                    // The updater starts only when the server's version number is higher. For
                    // example, Revision 12 against VersionNum 15 starts the updater, while 15
                    // against 15 does not.
                    if (version.Revision < smodel.NewVersion.VersionNum)
                    {
                        Process process = new Process();
                        // The updater is started with its download path as one quoted argument,
                        // without a shell or a console window.
                        ProcessStartInfo psinfo = new ProcessStartInfo("AutoUpdate.exe", "\"" + smodel.NewVersion.DownloadPath + "\"");
                        psinfo.UseShellExecute = false;
                        psinfo.CreateNoWindow = true;
                        process.StartInfo = psinfo;
                        process.Start();
                    }
                }
            }
        }

        /// <summary>
        /// 监听UDP协议
        /// </summary>
        private void ListenUDPConnect()
        {
            try
            {
                // If no IPv4 address is found, the empty string fails IPAddress.Parse. The catch
                // below then swallows the error, and no peer discovery happens.
                string ip = GetAddressIP();
                int port = 7789;
                // A TCP listener on the local address, port 7789, receives the server address that
                // a peer sends back in reply to the broadcast.
                Socket socketWatch = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp); //创建监听套接字
                //套接字绑定端口和IP地址
                socketWatch.Bind(new IPEndPoint(IPAddress.Parse(ip), port));
                //开启监听
                socketWatch.Listen(0);
                // The loop body ends in break, so it runs exactly once.
                while (true)
                {
                    allDone.Reset();
                    // Accepting starts before the broadcast goes out, so a peer that answers at
                    // once still finds the listener ready.
                    socketWatch.BeginAccept(new AsyncCallback(AcceptCallback), socketWatch);
                    //广播方式
                    UdpClient udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
                    IPEndPoint ep = new IPEndPoint(IPAddress.Broadcast, 7788);
                    // The payload is this machine's address and listener port as "ip:port",
                    // encoded with the system default code page.
                    byte[] bufferUdp = Encoding.Default.GetBytes(string.Format("{0}:{1}", ip, port));
                    udpClient.Send(bufferUdp, bufferUdp.Length, ep); //使用udp发送广播
                    udpClient.Close();
                    // Waits up to 3000 ms for AcceptCallback to store an address. After a timeout,
                    // the start-up continues without one.
                    allDone.WaitOne(3000, false);//最多等待3秒
                    break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Accept回调函数
        /// </summary>
        /// <param name="ar"></param>
        private void AcceptCallback(IAsyncResult ar)
        {
            // The listening socket comes back through AsyncState, as passed to BeginAccept.
            Socket socketWatch = (Socket)ar.AsyncState;
            //连接到客户端的套接字
            Socket socketConnect = socketWatch.EndAccept(ar);
            byte[] buffer = new byte[1024];
            //获取客户端发送过来的地址
            int r = socketConnect.Receive(buffer);
            // A single Receive of up to 1024 bytes becomes the server address. Whatever the first
            // read returns is taken as the whole message.
            ConfigBase.UDPServerAddress = Encoding.Default.GetString(buffer, 0, r);
            //地址保存后再通知等待的界面线程
            allDone.Set();
            // UI updates are sent to the Dispatcher because this callback runs on an I/O thread.
            // An empty or blank reply marks the UDP link as not connected.
            mainWindow.Dispatcher.BeginInvoke(new Action(delegate()
            {
                ixrovoProgressBar.Visibility = System.Windows.Visibility.Hidden;
                CurrentServerAddress = ConfigBase.UDPServerAddress;
                if(!string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                {
                    IsConnectUDP = true;
                }
                else
                {
                    IsConnectUDP = false;
                }
            }));
        }

        /// <summary>
        /// 获取IP地址
        /// </summary>
        private string GetAddressIP()
        {
            string strip = string.Empty;
            // Each IPv4 entry overwrites the previous one, so the last IPv4 address of the host
            // wins.
            System.Net.IPAddress[] addressList = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            for (int i = 0; i < addressList.Length; i++)
            {
                IPAddress ip = addressList[i];
                if (ip.AddressFamily.ToString() == "InterNetwork")
                {
                    strip = ip.ToString();
                }
            }
            // Returns an empty string when the host has no IPv4 address.
            return strip;
        }
    }
}
