/*
 * Backs a panel that shows either the class's workbooks or per-student workbook statistics,
 * loading each list first from a local cache and then from the API on background tasks, and
 * marshalling display work back onto the view's dispatcher. UCOpusSetLoadCommand must run first:
 * it captures the view, its owning window and the progress bar, which the loaders and every
 * child-window command then use. The other commands open play, create and edit windows owned by
 * the panel's window, or delete a workbook through the API. The create, edit and delete paths then
 * reload the workbook list.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.OpusSetPlugin.Views;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace IxroVo.OpusSetPlugin.ViewModels
{
    public class UCOpusSetViewModel
    {
        /// <summary>
        /// These three fields stay null until UCOpusSetLoadCommand runs; the loaders dereference
        /// the view and progress bar, and child windows use the window as their Owner.
        /// </summary>
        private Views.UCOpusSet ucOpusSet;
        private ModuleTemplateWindow opusSetWindow;
        private IxroVoSprocketProgressBar ixrovoProgressBar;

        /// <summary>
        /// The view model does not raise change notifications, so ShowOpusSetList clears and
        /// refills this same instance rather than replacing it, keeping any existing binding live.
        /// </summary>
        private ObservableCollection<WorkbookListModel> workbookList = new ObservableCollection<WorkbookListModel>();//习作集列表
        public ObservableCollection<WorkbookListModel> WorkbookList
        {
            get
            {
                return workbookList;
            }
            set
            {
                workbookList = value;
            }
        }
        /// <summary>
        /// Refilled in place by ShowStudentList for the same reason as the workbook list.
        /// </summary>
        private ObservableCollection<WorkbookStudentListModel> workbookStudentList = new ObservableCollection<WorkbookStudentListModel>();//学生习作统计列表
        public ObservableCollection<WorkbookStudentListModel> WorkbookStudentList
        {
            get
            {
                return workbookStudentList;
            }
            set
            {
                workbookStudentList = value;
            }
        }
        /// <summary>
        /// Holds the last radio parameter; only "OpusSet" and "Student" trigger a load, and any
        /// other value is stored but loads nothing.
        /// </summary>
        private string type = string.Empty;//标识显示方式：习作集或学生
        public ICommand UCOpusSetLoadCommand
        {
            get
            {
                // The parameter must be the UCOpusSet itself, whose Tag must hold the
                // ModuleTemplateWindow; a named element "ixrovoProgressBar" must exist in it,
                // otherwise a cast fails or the progress bar field is left null.
                return new RelayCommand<object>(x =>
                {
                    ucOpusSet = (Views.UCOpusSet)x;
                    ixrovoProgressBar = (IxroVoSprocketProgressBar)ucOpusSet.FindName("ixrovoProgressBar");
                    opusSetWindow = (ModuleTemplateWindow)ucOpusSet.Tag;
                    // The first load always shows workbooks, whatever type holds.
                    LoadViewByOpusSetList();//首页加载习作集
                });
            }
        }

        /// <summary>
        /// 单选按钮事件
        /// </summary>
        public ICommand RBtnClickCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // A null parameter throws here, before any load starts.
                    type = x.ToString();
                    if (type == "OpusSet")
                    {
                        LoadViewByOpusSetList();
                    }
                    else if (type == "Student")
                    {
                        LoadViewByStudentList();
                    }
                });
            }
        }

        /// <summary>
        /// 显示习作集内容
        /// </summary>
        public ICommand ShowOpusSetDetailCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    WorkbookListModel workbook = (WorkbookListModel)x;
                    // The same play window serves both views; the id passed and the BrowserMode
                    // decide whether it browses one workbook or one student's work.
                    PlayOpusSetWindow playOpusSetWindow = new PlayOpusSetWindow(workbook.BookId, BrowserMode.ByOpusSet);
                    // Returning focus to the panel's window when the player closes.
                    playOpusSetWindow.Closed += playOpusSetWindow_Closed;
                    playOpusSetWindow.Owner = opusSetWindow;
                    playOpusSetWindow.Show();
                });
            }
        }
        /// <summary>
        /// 显示学生习作内容
        /// </summary>
        public ICommand ShowStudentDetailCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    WorkbookStudentListModel studentWorkbook = (WorkbookStudentListModel)x;
                    PlayOpusSetWindow playOpusSetWindow = new PlayOpusSetWindow(studentWorkbook.StudentId, BrowserMode.ByStudent);
                    playOpusSetWindow.Closed += playOpusSetWindow_Closed;
                    playOpusSetWindow.Owner = opusSetWindow;
                    playOpusSetWindow.Show();
                });
            }
        }

        /// <summary>
        /// Reactivates the owning window so it comes back to the front after a child window closes.
        /// </summary>
        private void playOpusSetWindow_Closed(object sender, EventArgs e)
        {
            opusSetWindow.Activate();
        }

        /// <summary>
        /// 创建习作集
        /// </summary>
        public ICommand CreateOpusSetCommand
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        // The parameterless constructor opens the window for a new workbook; the
                        // edit command uses the five-argument overload instead.
                        EditOpusSetWindow editOpusSetWindow = new EditOpusSetWindow();
                        editOpusSetWindow.Owner = opusSetWindow;
                        editOpusSetWindow.Show();
                        // Reloads on any close, whether or not anything was saved.
                        editOpusSetWindow.Closed += (sender, e) =>
                        {
                            LoadViewByOpusSetList();
                        };
                    });
            }
        }

        /// <summary>
        /// 编辑习作集
        /// </summary>
        public ICommand EditWorkbookCommand
        {
            get
            {
                return new RelayCommand<object>(o =>
                {
                    WorkbookListModel workbook = (WorkbookListModel)o;
                    // The workbook's current fields are passed in so the editor opens with them.
                    EditOpusSetWindow editOpusSetWindow = new EditOpusSetWindow(workbook.BookId, workbook.BookName, workbook.TypeName, workbook.Intro, workbook.ActivityId);
                    editOpusSetWindow.Owner = opusSetWindow;
                    editOpusSetWindow.Show();
                    editOpusSetWindow.Closed += (sender, e) =>
                    {
                        LoadViewByOpusSetList();
                    };
                });
            }
        }


        /// <summary>
        /// 删除习作集
        /// </summary>
        public ICommand DelWorkbookCommand
        {
            get
            {
                return new RelayCommand<object>(o =>
                {
                    // Only a Yes answer proceeds; the prompt text comes from an application
                    // resource key, which must exist or the lookup throws.
                    if (IxroVoMessageBox.Show(System.Windows.Application.Current.Resources["IsDeleteOpusSet"].ToString(), "提示", IxroVoMessageBoxButton.YesNo, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.Yes)
                    {
                        WorkbookListModel workbook = (WorkbookListModel)o;
                        Dictionary<string, string> parames = new Dictionary<string, string>();
                        // The workbook is identified to the delete call only by its BookId under
                        // the key "id".
                        parames.Add("id", workbook.BookId);

                        object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelWorkbook, (string)null, parames, APIMethod.GetWorkBookList);
                        // A null result and a false result both show DeleteError; only a result
                        // that converts to true reports success and refreshes the list.
                        if (result != null)
                        {
                            if (Convert.ToBoolean(result))//删除成功
                            {
                                IxroVoMessageBox.Show(System.Windows.Application.Current.Resources["DeleteSuccess"].ToString() + "！");
                                //刷新
                                LoadViewByOpusSetList();
                            }
                            else
                            {
                                IxroVoMessageBox.Show(System.Windows.Application.Current.Resources["DeleteError"].ToString() + "！");
                            }
                        }
                        else
                        {
                            IxroVoMessageBox.Show(System.Windows.Application.Current.Resources["DeleteError"].ToString() + "！");
                        }
                    }
                });
            }
        }

        #region 显示已建习作集
        /// <summary>
        /// 异步获取已建习作集
        /// </summary>
        private void LoadViewByOpusSetList()
        {
            // Four chained stages: read cache on the thread pool, post the cached list to the UI,
            // fetch from the API, then post the fresh list and hide the progress bar.
            ixrovoProgressBar.Visibility = System.Windows.Visibility.Visible;
            Task<ReturnDicModel> cacheTask = Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> parames = new Dictionary<string, string>();
                parames.Add("classId", ConfigBase.CurrentClass.ClassId);
                // A null or empty cache string counts as no cache and makes this stage return
                // null, so nothing is shown from cache.
                string cacheResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetWorkBookList, parames);
                if (!string.IsNullOrEmpty(cacheResult))
                {
                    List<WorkbookListModel> workbookList = JsonHelper.ToObject<List<WorkbookListModel>>(cacheResult);
                    // The third argument false makes cached data always display, since
                    // ShowOpusSetList only skips when IsSameWithCache is true.
                    return new ReturnDicModel(workbookList, cacheResult, false);
                }
                return null;
            });
            // BeginInvoke only queues the display, so this stage returns immediately and the API
            // fetch runs while the UI renders the cached list.
            var o = cacheTask.ContinueWith(t =>
            {
                ucOpusSet.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        ShowOpusSetList(t.Result);
                    }
                }));
                // Passes the cached result on so the API stage can compare against its JSON.
                return t.Result;
            });
            Task<ReturnDicModel> result = o.ContinueWith(t =>
                {
                    Dictionary<string, string> parames = new Dictionary<string, string>();
                    parames.Add("classId", ConfigBase.CurrentClass.ClassId);
                    object deskResult = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetWorkBookList, parames);//通过接口获取数据

                    if (deskResult != null)
                    {
                        List<WorkbookListModel> workbookList = JsonHelper.ToObject<List<WorkbookListModel>>(deskResult.ToString());
                        // IsSameWithCache is true only when a cache existed and the API text
                        // equals the cached text exactly; e.g. identical strings give true and the
                        // list drawn from cache is kept, while any difference, even whitespace,
                        // rebuilds it.
                        return new ReturnDicModel(workbookList, deskResult.ToString(), t.Result != null && deskResult.ToString() == t.Result.JsonValue);
                    }
                    // With no API data the final stage shows nothing new, leaving the cached or
                    // previous list on screen.
                    return null;
                });
            // The progress bar is hidden here on the UI thread whether or not any data arrived.
            result.ContinueWith(t =>
                {

                    ucOpusSet.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (t.Result != null)
                        {
                            ShowOpusSetList(t.Result);
                        }
                        ixrovoProgressBar.Visibility = System.Windows.Visibility.Hidden;
                    }));
                });
        }

        /// <summary>
        /// 显示已建习作集
        /// </summary>
        /// <param name="result"></param>
        private void ShowOpusSetList(ReturnDicModel result)
        {
            // Skips rebuilding when the API data matched the cache that was already displayed.
            if (!result.IsSameWithCache)
            {
                // Vaule holds the list passed as the first constructor argument by the loader.
                List<WorkbookListModel> workbookList = (List<WorkbookListModel>)result.Vaule;
                // Clearing then adding item by item keeps the bound collection instance and raises
                // a change notification per item.
                this.workbookList.Clear();
                foreach (WorkbookListModel workbook in workbookList)
                {
                    this.workbookList.Add(workbook);
                }
            }
        }
        #endregion

        #region 按学生显示习作
        /// <summary>
        /// 异步获取学生习作统计
        /// </summary>
        private void LoadViewByStudentList()
        {
            // Same four-stage cache-then-API pipeline as the workbook loader, using the student
            // statistics API method and student models.
            ixrovoProgressBar.Visibility = System.Windows.Visibility.Visible;
            Task<ReturnDicModel> cacheTask = Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> parames = new Dictionary<string, string>();
                parames.Add("classId", ConfigBase.CurrentClass.ClassId);
                string cacheResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetWorkBookStudentList, parames);
                if (!string.IsNullOrEmpty(cacheResult))
                {
                    List<WorkbookStudentListModel> workbookStudentList = JsonHelper.ToObject<List<WorkbookStudentListModel>>(cacheResult);
                    return new ReturnDicModel(workbookStudentList, cacheResult, false);
                }
                return null;
            });
            // Queues the cached student list for display and forwards the cache result without
            // waiting for the UI.
            var o = cacheTask.ContinueWith(t =>
            {
                ucOpusSet.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        ShowStudentList(t.Result);
                    }
                }));
                return t.Result;
            });
            Task<ReturnDicModel> result = o.ContinueWith(t =>
            {
                Dictionary<string, string> parames = new Dictionary<string, string>();
                parames.Add("classId", ConfigBase.CurrentClass.ClassId);
                object deskResult = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetWorkBookStudentList, parames);//通过接口获取数据

                if (deskResult != null)
                {
                    List<WorkbookStudentListModel> workbookStudentList = JsonHelper.ToObject<List<WorkbookStudentListModel>>(deskResult.ToString());
                    // True only when cache existed and the API JSON text is identical, so
                    // ShowStudentList leaves the cached view untouched.
                    return new ReturnDicModel(workbookStudentList, deskResult.ToString(), t.Result != null && deskResult.ToString() == t.Result.JsonValue);
                }
                return null;
            });
            result.ContinueWith(t =>
            {

                ucOpusSet.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        ShowStudentList(t.Result);
                    }
                    // Hidden regardless of whether the API returned data.
                    ixrovoProgressBar.Visibility = System.Windows.Visibility.Hidden;
                }));
            });
        }
        /// <summary>
        /// 显示学生习作统计
        /// </summary>
        /// <param name="result"></param>
        private void ShowStudentList(ReturnDicModel result)
        {
            // Rebuilds only when the data differs from what the cache already displayed.
            if (!result.IsSameWithCache)
            {
                List<WorkbookStudentListModel> workbookStudentList = (List<WorkbookStudentListModel>)result.Vaule;
                this.workbookStudentList.Clear();
                foreach (WorkbookStudentListModel studentWorkbook in workbookStudentList)
                {
                    this.workbookStudentList.Add(studentWorkbook);
                }
            }
        }
        #endregion
    }
}
