/*
 * Two view models drive detail views: one for a single student's works and one for a single
 * workbook's pages. Each one starts when its load command receives the view. That command captures
 * the view, its progress bar and its owning window, then loads data in stages. A cached API
 * response is shown first. A live request follows, and its data replaces the display unless its
 * JSON text equals the cached text. The play commands open a PlayOpusSetWindow owned by the detail
 * window over the loaded page list, and closing that window re-activates the detail window. The
 * load command must run before any play command or load step, because those use the fields it
 * sets.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Dialog;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.OpusSetPlugin.Models;
using IxroVo.OpusSetPlugin.Views;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;

namespace IxroVo.OpusSetPlugin.ViewModels
{
    /// <summary>
    /// Backs the student detail view, where the page list and header are one student's. Pages play
    /// in BrowserMode.ByStudent and are titled with the student's name.
    /// </summary>
    public class UCStudentOpusSetDetailViewModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// Set only by the load command. Its Dispatcher is used to bring background results back to
        /// the UI thread.
        /// </summary>
        private Views.UCStudentOpusSetDetail ucStudentOpusSetDetail;
        private ModuleTemplateWindow studentOpusSetDetailWindow;
        private IxroVoSprocketProgressBar ixrovoProgressBar;

        #region 学生作品集详情
        /// <summary>
        /// StudentId on this instance is sent as the request parameter, so it must hold a value
        /// before loading. Loaded data is copied into this same instance rather than assigned
        /// through the property, so no change is raised for StudentWorkbookInfo itself.
        /// </summary>
        private StudentWorkbookInfoModel studentWorkbookInfo = new StudentWorkbookInfoModel();

        public StudentWorkbookInfoModel StudentWorkbookInfo
        {
            get { return studentWorkbookInfo; }
            set
            {
                studentWorkbookInfo = value;
                RaisePropertyChanged("StudentWorkbookInfo");
            }
        }       
        #endregion

        #endregion

        #region 命令
        /// <summary>
        /// The getter builds a new RelayCommand on every read. Its parameter must be the
        /// UCStudentOpusSetDetail view whose Tag is the ModuleTemplateWindow; any other value makes
        /// a cast throw.
        /// </summary>
        public ICommand UCStudentOpusSetDetailLoadCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    ucStudentOpusSetDetail = (Views.UCStudentOpusSetDetail)x;
                    // FindName returns null when no element has this name, and the load would then
                    // throw when it sets Visibility.
                    ixrovoProgressBar = (IxroVoSprocketProgressBar)ucStudentOpusSetDetail.FindName("ixrovoProgressBar");
                    studentOpusSetDetailWindow = (ModuleTemplateWindow)ucStudentOpusSetDetail.Tag;
                    LoadStudentWorkbookInfo();
                });
            }
        }

        #region 播放ppt命令
        /// <summary>
        /// Plays from the beginning, since the current page is null. It does nothing while the page
        /// list is null or empty.
        /// </summary>
        public ICommand BrowserModeCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (studentWorkbookInfo.PageList != null && studentWorkbookInfo.PageList.Count > 0)
                    {
                        Views.PlayOpusSetWindow window = new PlayOpusSetWindow(null, studentWorkbookInfo.PageList, BrowserMode.ByStudent, studentWorkbookInfo.StudentName);
                        window.Closed += playOpusSetWindow_Closed;
                        window.Owner = studentOpusSetDetailWindow;
                        window.Show();
                    }
                });
            }
        }
        /// <summary>
        /// The command parameter is the page to start from. No empty-list check is made here, so it
        /// relies on being invoked from an existing page.
        /// </summary>
        public ICommand PlayOpusSetCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    PageModel currentPage = (PageModel)x;
                    Views.PlayOpusSetWindow window = new PlayOpusSetWindow(currentPage, studentWorkbookInfo.PageList, BrowserMode.ByStudent, studentWorkbookInfo.StudentName);
                    window.Closed += playOpusSetWindow_Closed;
                    window.Owner = studentOpusSetDetailWindow;
                    window.Show();
                });
            }
        }

        /// <summary>
        /// Returns focus to the detail window after a player window closes.
        /// </summary>
        void playOpusSetWindow_Closed(object sender, EventArgs e)
        {
            studentOpusSetDetailWindow.Activate();

        }
        #endregion

        #endregion

        #region Private Functions

        /// <summary>
        /// 获取学生作品集详情
        /// / </summary>
        private void LoadStudentWorkbookInfo()
        {
            // Stays visible until the last continuation collapses it on the UI thread.
            ixrovoProgressBar.Visibility = Visibility.Visible;
           
            // Stage one runs on the thread pool and reads the cached response. An empty or null
            // cache yields a null result, so nothing is shown yet. The flag is false, so any
            // cached data is displayed.
            Task<ReturnDicModel> task = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                System.Collections.Generic.Dictionary<string, string> getParas = new System.Collections.Generic.Dictionary<string, string>();
                getParas.Add("studentId", studentWorkbookInfo.StudentId);
                getParas.Add("classId", ConfigBase.CurrentClass.ClassId);
                string jsonStr = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetStudentWorkbookInfo, getParas);
                if (!string.IsNullOrEmpty(jsonStr))
                {
                    StudentWorkbookInfoModel info = JsonHelper.ToObject<StudentWorkbookInfoModel>(jsonStr);
                    return new ReturnDicModel(info, jsonStr, false);
                }
                else
                {
                    return null;
                }
            });

            // Stage two queues the display on the UI thread without waiting for it. It passes the
            // cached result on unchanged so stage three can compare against it.
            Task<ReturnDicModel> task1 = task.ContinueWith<ReturnDicModel>(new Func<Task<ReturnDicModel>, ReturnDicModel>((t) =>
            {
                this.ucStudentOpusSetDetail.Dispatcher.BeginInvoke(new Action(delegate
                {
                    if (t.Result != null)
                    {
                        this.ShowStudentWorkbookInfo(t.Result);
                    }
                }), new object[0]);
                return t.Result;
            }));

            // Stage three fetches live data. For example, if the cached JsonValue and the live
            // text are both the same string, IsSameWithCache is true and the display keeps the
            // cached values. If stage one returned null, the flag is false and the live data is
            // shown.
            Task<ReturnDicModel> task2 = task1.ContinueWith<ReturnDicModel>(new Func<Task<ReturnDicModel>, ReturnDicModel>((t) =>
            {
                System.Collections.Generic.Dictionary<string, string> getParas = new System.Collections.Generic.Dictionary<string, string>();
                getParas.Add("studentId", studentWorkbookInfo.StudentId);
                getParas.Add("classId", ConfigBase.CurrentClass.ClassId);
                object jsonObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetStudentWorkbookInfo, getParas);
                if (jsonObj != null)
                {
                    StudentWorkbookInfoModel info = JsonHelper.ToObject<StudentWorkbookInfoModel>(jsonObj.ToString());
                    return new ReturnDicModel(info, jsonObj.ToString(), t.Result != null && jsonObj.ToString() == t.Result.JsonValue);
                }
                else
                {
                    return null;
                }
            }));

            // Runs after the live request and shows its result if there is one. The progress bar
            // is hidden even when the live result is null.
            task2.ContinueWith((t) =>
            {
                this.ucStudentOpusSetDetail.Dispatcher.BeginInvoke(new Action(delegate
                {
                    if (t.Result != null)
                    {
                        this.ShowStudentWorkbookInfo(t.Result);
                    }
                    ixrovoProgressBar.Visibility = Visibility.Collapsed;
                }), new object[0]);
            });
        }

        /// <summary>
        /// Copies name, photo, counts and page list into the bound instance, leaving StudentId
        /// untouched. The copy is skipped when the live JSON matched the cache.
        /// </summary>
        private void ShowStudentWorkbookInfo(ReturnDicModel result)
        {
            if (!result.IsSameWithCache)
            {
                StudentWorkbookInfoModel workbookInfo = result.Vaule as StudentWorkbookInfoModel;
                studentWorkbookInfo.StudentName = workbookInfo.StudentName;
                studentWorkbookInfo.HeadPhoto = workbookInfo.HeadPhoto;
                studentWorkbookInfo.JoinWorkbookNum = workbookInfo.JoinWorkbookNum;
                studentWorkbookInfo.TotalFileNum = workbookInfo.TotalFileNum;
                studentWorkbookInfo.PageList = workbookInfo.PageList;
            }
        }

        #endregion
    }

    /// <summary>
    /// Same flow as the student view model, but keyed by workbook. Pages play in
    /// BrowserMode.ByOpusSet and are titled with the book name.
    /// </summary>
    public class UCOpusSetDetailViewModel:ViewModelBase
    {
        #region 属性

        private Views.UCOpusSetDetail ucOpusSetDetail;
        private ModuleTemplateWindow opusSetDetailWindow;
        private IxroVoSprocketProgressBar ixrovoProgressBar;

        #region 作品集详情
        /// <summary>
        /// BookId must hold a value before loading because it is the request key. Results are
        /// copied into this instance rather than replacing it.
        /// </summary>
        private WorkbookInfoModel workbookInfo = new WorkbookInfoModel();

        public WorkbookInfoModel WorkbookInfo
        {
            get { return workbookInfo; }
            set
            {
                workbookInfo = value;
                RaisePropertyChanged("WorkbookInfo");
            }
        }
        #endregion

        #endregion

        #region 命令
        /// <summary>
        /// The parameter must be a UCOpusSetDetail whose Tag is the ModuleTemplateWindow that will
        /// own the player windows.
        /// </summary>
        public ICommand UCOpusSetDetailLoadCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    ucOpusSetDetail = (Views.UCOpusSetDetail)x;
                    ixrovoProgressBar = (IxroVoSprocketProgressBar)ucOpusSetDetail.FindName("ixrovoProgressBar");
                    opusSetDetailWindow = (ModuleTemplateWindow)ucOpusSetDetail.Tag;
                    LoadWorkbookInfo();
                });
            }
        }

        #region 播放ppt命令

        /// <summary>
        /// Plays the whole workbook from its first page, but only when pages were loaded.
        /// </summary>
        public ICommand BrowserModeCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (workbookInfo.PageList != null && workbookInfo.PageList.Count > 0)
                    {
                        Views.PlayOpusSetWindow window = new PlayOpusSetWindow(null, workbookInfo.PageList, BrowserMode.ByOpusSet, workbookInfo.BookName);
                        window.Closed += playOpusSetWindow_Closed;
                        window.Owner = opusSetDetailWindow;
                        window.Show();
                    }
                });
            }
        }
        /// <summary>
        /// Starts the player at the page passed as the parameter, with the full page list available
        /// for navigation.
        /// </summary>
        public ICommand PlayOpusSetCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    PageModel currentPage = (PageModel)x;
                    Views.PlayOpusSetWindow window = new PlayOpusSetWindow(currentPage, workbookInfo.PageList, BrowserMode.ByOpusSet, workbookInfo.BookName);
                    window.Closed += playOpusSetWindow_Closed;
                    window.Owner = opusSetDetailWindow;
                    window.Show();
                });
            }
        }

        void playOpusSetWindow_Closed(object sender, EventArgs e)
        {
            opusSetDetailWindow.Activate();

        }
        #endregion

        #endregion

        #region Private Functions

        /// <summary>
        /// 获取作品集详情
        /// / </summary>
        private void LoadWorkbookInfo()
        {
            ixrovoProgressBar.Visibility = Visibility.Visible;

            // Reads the cached workbook response off the UI thread. An empty string gives a null
            // result and skips the first display.
            Task<ReturnDicModel> task = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> getParas = new Dictionary<string, string>();
                getParas.Add("bookId", workbookInfo.BookId);
                getParas.Add("classId", ConfigBase.CurrentClass.ClassId);
                string jsonStr = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetWorkBookInfo, getParas);
                if (!string.IsNullOrEmpty(jsonStr))
                {
                    WorkbookInfoModel info = JsonHelper.ToObject<WorkbookInfoModel>(jsonStr);
                    return new ReturnDicModel(info, jsonStr, false);
                }
                else
                {
                    return null;
                }
            });

            // Hands the cached result to the UI thread for display, then returns it unchanged so
            // the live stage can compare against it.
            Task<ReturnDicModel> task1 = task.ContinueWith<ReturnDicModel>(new Func<Task<ReturnDicModel>, ReturnDicModel>((t) =>
            {
                this.ucOpusSetDetail.Dispatcher.BeginInvoke(new Action(delegate
                {
                    if (t.Result != null)
                    {
                        this.ShowWorkbookInfo(t.Result);
                    }
                }), new object[0]);

                return t.Result;
            }));

            // Repeats the request without the cache. An identical JSON string marks the result as
            // the same as the cache, so the displayed values are not rewritten.
            Task<ReturnDicModel> task2 = task1.ContinueWith<ReturnDicModel>(new Func<Task<ReturnDicModel>, ReturnDicModel>((t) =>
            {
                Dictionary<string, string> getParas = new Dictionary<string, string>();
                getParas.Add("bookId", workbookInfo.BookId);
                getParas.Add("classId", ConfigBase.CurrentClass.ClassId);
                object jsonObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetWorkBookInfo, getParas);
                if (jsonObj != null)
                {
                    WorkbookInfoModel info = JsonHelper.ToObject<WorkbookInfoModel>(jsonObj.ToString());
                    return new ReturnDicModel(info, jsonObj.ToString(),t.Result!=null && jsonObj.ToString()==t.Result.JsonValue);
                }
                else
                {
                    return null;
                }
            }));

            // The final step on the UI thread shows any live result and always collapses the
            // progress bar.
            task2.ContinueWith((t) =>
            {
                this.ucOpusSetDetail.Dispatcher.BeginInvoke(new Action(delegate
                {
                    if (t.Result != null)
                    {
                        this.ShowWorkbookInfo(t.Result);
                    }
                    ixrovoProgressBar.Visibility = Visibility.Collapsed;
                }), new object[0]);
            });
        }

        private void ShowWorkbookInfo(ReturnDicModel result)
        {
            if (!result.IsSameWithCache)
            {
                // This local shadows the field, so the assignments below go through the
                // WorkbookInfo property to reach the bound instance. BookId is not copied.
                WorkbookInfoModel workbookInfo = result.Vaule as WorkbookInfoModel;
                WorkbookInfo.BookName = workbookInfo.BookName;
                WorkbookInfo.Intro = workbookInfo.Intro;
                WorkbookInfo.JoinStudentNum = workbookInfo.JoinStudentNum;
                WorkbookInfo.TotalFileNum = workbookInfo.TotalFileNum;
                WorkbookInfo.PageList = workbookInfo.PageList;
            }
        }

        #endregion
    }
}
