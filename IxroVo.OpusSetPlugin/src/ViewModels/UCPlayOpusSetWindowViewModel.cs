/*
 * Plays an opus set in a window: either one workbook's pages for the current class or one
 * student's pages, depending on Mode. The window's load command stores the window and its shade
 * border, then starts a background API request. That request's continuation returns to the
 * window's dispatcher, copies the result into the bound info model, and turns the completed pages
 * into OSPageModel items handed to the window. The menu command opens a detail view bound to this
 * same view model, and choosing a page there shows it in the window and closes the menu. The load
 * command must run before every other command, since they all use the stored window.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.OpusSetPlugin.Models;
using IxroVo.OpusSetPlugin.Views;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IxroVo.CustomControlLibrary;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace IxroVo.OpusSetPlugin.ViewModels
{
    /// <summary>
    /// 播放作品集界面 模型
    /// </summary>
    public class UCPlayOpusSetWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only by PlayOpusSetWindowLoadCommand. The loaders, continuations and other commands
        /// dereference it, so they fail with a null reference if used before the window has loaded.
        /// </summary>
        private PlayOpusSetWindow playOpusSetWindow;//界面

        /// <summary>
        /// Found by name in the window on load and made visible when a request starts; in this code
        /// only the branch where a request returns nothing hides it.
        /// </summary>
        private Border shadeBorder;//加载条

        /// <summary>
        /// Replaced each time the menu is opened. PlayOpusSetCommand closes whichever menu was
        /// opened last, so it relies on OpenMenuCommand having run first.
        /// </summary>
        private ModuleTemplateWindow menuWindow;//菜单界面

        /// <summary>
        /// Exposed through PageList and filled by LoadPages with the finished pages. The window
        /// receives its pages through ShowPages.
        /// </summary>
        private ObservableCollection<OSPageModel> pageList = new ObservableCollection<OSPageModel>();

        private OSPageModel currentPage;//当前页面模型
        public OSPageModel CurrentPage
        {
            get { return currentPage; }
            set
            {
                currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }
        /// <summary>
        /// Neither this setter nor LoadPages raises a change notification when the collection is
        /// replaced.
        /// </summary>
        public ObservableCollection<OSPageModel> PageList
        {
            get { return pageList; }
            set { pageList = value; }
        }

        /// <summary>
        /// Its BookId must be set before the load command runs, because LoadWorkbookInfo sends it
        /// as the bookId parameter; loaded fields are later copied into this same instance.
        /// </summary>
        private WorkbookInfoModel workbookInfo = new WorkbookInfoModel();

        /// <summary>
        /// 作品集信息
        /// </summary>
        public WorkbookInfoModel WorkbookInfo
        {
            get
            {
                return workbookInfo;
            }

            set
            {
                workbookInfo = value;
                RaisePropertyChanged("WorkbookInfo");
            }
        }

        /// <summary>
        /// Its StudentId must be set before loading in student mode, where it is sent as the
        /// studentId parameter.
        /// </summary>
        private StudentWorkbookInfoModel studentWorkbookInfo = new StudentWorkbookInfoModel();

        /// <summary>
        /// 学生作品集信息
        /// </summary>
        public StudentWorkbookInfoModel StudentWorkbookInfo
        {
            get
            {
                return studentWorkbookInfo;
            }

            set
            {
                studentWorkbookInfo = value;
                RaisePropertyChanged("StudentWorkbookInfo");
            }
        }

        /// <summary>
        /// Must be set before the window loads. ByOpusSet selects the workbook request and detail
        /// view, and any other value selects the student ones.
        /// </summary>
        public BrowserMode Mode { get; set; }

        /// <summary>
        /// 作品集界面加载完后方法
        /// </summary>
        public ICommand PlayOpusSetWindowLoadCommand
        {
            get
            {
                return new RelayCommand<object>(
                    x =>
                    {
                        // The command parameter must be the PlayOpusSetWindow itself; any other
                        // object makes the cast throw.
                        playOpusSetWindow = (PlayOpusSetWindow)x;
                        // FindName returns null when no element has this name, and the loaders
                        // would then fail on setting its visibility.
                        shadeBorder = (Border)playOpusSetWindow.FindName("shadeBorder");
                        if (Mode == BrowserMode.ByOpusSet)
                        {
                            LoadWorkbookInfo();
                        }
                        else
                        {
                            LoadStudentWorkbookInfo();
                        }
                    });

            }
        }

        /// <summary>
        /// 关闭命令
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        playOpusSetWindow.Close();
                    });
            }
        }

        /// <summary>
        /// 打开菜单命令
        /// </summary>
        public ICommand OpenMenuCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        if (Mode == BrowserMode.ByOpusSet)
                        {
                            //加载界面并打开菜单窗体

                            UCOpusSetDetail ucOpusSetDetail = new UCOpusSetDetail();
                            // The detail view binds to this view model, so its page list and
                            // PlayOpusSetCommand reach the same window and page data.
                            ucOpusSetDetail.DataContext = this;//初始化数据

                            // The title comes from the OpusSet application resource; a missing key
                            // gives null and ToString then throws.
                            menuWindow = new ModuleTemplateWindow(Application.Current.Resources["OpusSet"].ToString(), ucOpusSetDetail);
                            // With the play window as owner, WPF keeps the menu above it and
                            // closes the menu along with it.
                            menuWindow.Owner = playOpusSetWindow;
                            menuWindow.Show();
                        }
                        else
                        {
                            //加载界面并打开菜单窗体

                            UCStudentOpusSetDetail ucStudentOpusSetDetail = new UCStudentOpusSetDetail();
                            ucStudentOpusSetDetail.DataContext = this;//初始化数据

                            menuWindow = new ModuleTemplateWindow(Application.Current.Resources["OpusSet"].ToString(), ucStudentOpusSetDetail);
                            menuWindow.Owner = playOpusSetWindow;
                            menuWindow.Show();
                        }
                    });
            }
        }

        /// <summary>
        /// 播放作品集命令
        /// </summary>
        public ICommand PlayOpusSetCommand
        {
            get
            {
                return new RelayCommand<object>(
                    o =>
                    {
                        // The parameter is the raw PageModel chosen in the menu, not the
                        // OSPageModel built by LoadPages, so the match is made by PageId.
                        PageModel pageModel = (PageModel)o;
                        // Only pages with IsComplete equal to 1 were copied into pageList, so this
                        // check keeps the lookup below from coming back empty.
                        if (pageModel.IsComplete == 1)
                        {
                            playOpusSetWindow.ShowPage(pageList.FirstOrDefault(p => p.PageId == pageModel.PageId));
                            menuWindow.Close();
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["OpussetNoComplate"].ToString());
                        }
                    });
            }
        }

        /// <summary>
        /// 加载教师端作品集
        /// </summary>
        private void LoadWorkbookInfo()
        {
            shadeBorder.Visibility = Visibility.Visible;
            // The HTTP request runs on a pool thread so the UI thread stays free while the shade
            // is shown; a null response becomes a null result.
            Task<WorkbookInfoModel> task = Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> dicPara = new Dictionary<string, string>();
                dicPara.Add("bookId", workbookInfo.BookId);
                // Uses the globally selected class, so ConfigBase.CurrentClass must be set before
                // loading.
                dicPara.Add("classId", ConfigBase.CurrentClass.ClassId);
                object json = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetWorkBookInfo, dicPara);
                if (json != null)
                {
                    WorkbookInfoModel model = JsonHelper.ToObject<WorkbookInfoModel>(json.ToString());
                    return model;
                }
                return null;
            });

            // The continuation runs after the task finishes, so reading Result does not block; if
            // the request threw, Result rethrows it wrapped in an AggregateException.
            task.ContinueWith(_ =>
            {
                // Continuations run on a pool thread, while the shade, message box and window may
                // only be touched on the window's dispatcher thread.
                playOpusSetWindow.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        // A null result means the service returned nothing. Then the shade is
                        // hidden and the load failure is shown.
                        if (task.Result != null)
                        {
                            ShowWorkbookInfo(task.Result);
                        }
                        else
                        {
                            shadeBorder.Visibility = Visibility.Hidden;
                            IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                        }
                    }));
            });
        }

        private void ShowWorkbookInfo(WorkbookInfoModel result)
        {
            WorkbookInfoModel workbookInfoModel = result;
            // Fields are copied into the existing workbookInfo rather than replacing it. Views
            // already bound to that object keep it, and the WorkbookInfo setter is not called.
            workbookInfo.BookName = workbookInfoModel.BookName;
            // A blank or whitespace-only intro is replaced by the NoOpusSetDes resource text.
            workbookInfo.Intro = string.IsNullOrWhiteSpace(workbookInfoModel.Intro) ? Application.Current.Resources["NoOpusSetDes"].ToString() : workbookInfoModel.Intro;
            workbookInfo.JoinStudentNum = workbookInfoModel.JoinStudentNum;
            workbookInfo.TotalFileNum = workbookInfoModel.TotalFileNum;
            workbookInfo.PageList = workbookInfoModel.PageList;
            workbookInfo.AddDate = workbookInfoModel.AddDate;
            workbookInfo.TeacherName = workbookInfoModel.TeacherName;
            workbookInfo.CoverImg = workbookInfoModel.CoverImg;

            LoadPages(workbookInfo.PageList);//作品集页面列表
        }

        /// <summary>
        /// 加载学生端作品集
        /// </summary>
        private void LoadStudentWorkbookInfo()
        {
            shadeBorder.Visibility = Visibility.Visible;
            // Follows the same pattern as the workbook load, using the student id and the student
            // workbook API method.
            Task<StudentWorkbookInfoModel> task = Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> dicPara = new Dictionary<string, string>();
                dicPara.Add("studentId", studentWorkbookInfo.StudentId);
                dicPara.Add("classId", ConfigBase.CurrentClass.ClassId);
                object json = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetStudentWorkbookInfo, dicPara);
                if (json != null)
                {
                    StudentWorkbookInfoModel model = JsonHelper.ToObject<StudentWorkbookInfoModel>(json.ToString());
                    return model;
                }
                return null;
            });

            task.ContinueWith(_ =>
            {
                playOpusSetWindow.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        // As in the workbook load, a null result hides the shade and shows the
                        // LoadDataFail message.
                        if (task.Result != null)
                        {
                            ShowStudentWorkbookInfo(task.Result);
                        }
                        else
                        {
                            shadeBorder.Visibility = Visibility.Hidden;
                            IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                        }
                    }));
            });
        }

        private void ShowStudentWorkbookInfo(StudentWorkbookInfoModel result)
        {
            // Copies into the existing studentWorkbookInfo as ShowWorkbookInfo does. Fields not
            // copied, such as StudentId, keep the values set before loading.
            StudentWorkbookInfoModel StudentWorkbookInfoModel = result;
            studentWorkbookInfo.StudentName = StudentWorkbookInfoModel.StudentName;
            studentWorkbookInfo.HeadPhoto = StudentWorkbookInfoModel.HeadPhoto;
            studentWorkbookInfo.JoinWorkbookNum = StudentWorkbookInfoModel.JoinWorkbookNum;
            studentWorkbookInfo.TotalFileNum = StudentWorkbookInfoModel.TotalFileNum;
            studentWorkbookInfo.PageList = StudentWorkbookInfoModel.PageList;
            LoadPages(studentWorkbookInfo.PageList);

        }

        /// <summary>
        /// 加载作品集界面
        /// </summary>
        private void LoadPages(List<PageModel> list)
        {
            // The pageList field is refilled from this list before ShowPages. Pages go to the
            // window only through ShowPages.
            List<OSPageModel> finishedPages = new List<OSPageModel>();
            // A null list still reaches ShowPages as an empty list and leaves pageList empty.
            if (list != null)
            {

                int locationIndex = 0;
                // Pages whose IsComplete is anything other than 1 are skipped and never reach the
                // window.
                foreach (PageModel pageModel in list.Where(p => p.IsComplete == 1))
                {
                    OSPageModel osp = new OSPageModel();
                    osp.AddDate = pageModel.AddDate;
                    osp.CommentContent = pageModel.CommentContent;
                    osp.CommentId = pageModel.CommentId;
                    osp.CommentVoicePath = pageModel.CommentVoicePath;
                    osp.CoverImg = pageModel.CoverImg;
                    osp.IsComplete = pageModel.IsComplete;
                    // The index counts only completed pages, so sides alternate from the left. For
                    // IsComplete values 1, 0, 1, 1: the first page is Left, the second is skipped,
                    // the third is Right and the fourth is Left.
                    osp.Location = (locationIndex % 2) == 0 ? Locations.Left : Locations.Right;
                    osp.PageId = pageModel.PageId;
                    osp.PageName = pageModel.PageName;
                    osp.VoiceSecond = pageModel.VoiceSecond;
                    osp.CommentTeacherName = pageModel.CommentTeacherName;
                    osp.FileId = pageModel.FileId;
                    osp.FileIntro = pageModel.FileIntro;
                    osp.FilePath = pageModel.FilePath;
                    osp.FileType = pageModel.FileType;
                    osp.IsExcellent = pageModel.IsExcellent;
                    osp.Thumbnail = pageModel.Thumbnail;
                    finishedPages.Add(osp);
                    locationIndex++;
                }
            }
            // PlayOpusSetCommand looks up pages by PageId in this new collection.
            pageList = new ObservableCollection<OSPageModel>(finishedPages);
            // The window receives the same finished list that pageList was built from.
            playOpusSetWindow.ShowPages(finishedPages);
        }
    }
}
