/*
 * Drives the duty panel: it loads the class's students and duty items for a chosen date, assigns
 * selected students to a duty item and cancels single duty assignments through the API. The Loaded
 * command must run first, because it stores the UCDuty view that every other command and loader
 * reads for controls, the dispatcher and the close callback. Both loaders chain four tasks: read
 * the cached response, show it on the UI thread, fetch the live response, then show it unless it
 * matches the cached text exactly. The student loader also stamps each run with a load number, so
 * that only the newest run may touch the list.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace IxroVo.SharePluginLibrary.ViewModels.MainPageViewModel
{
    /// <summary>
    /// 值日页面的ViewModel
    /// </summary>
    public class UCDutyViewModel : ViewModelBase
    {
        /// <summary>
        /// 值日页面
        /// </summary>
        private UCDuty ucDuty;

        /// <summary>
        /// 学生列表加载序号
        /// </summary>
        private int loadVersion;

        /// <summary>
        /// 值日日期
        /// </summary>
        private DateTime dutyDate = DateTime.Now;

        /// <summary>
        /// 值日日期
        /// </summary>
        public DateTime DutyDate
        {
            // The setter only raises the change notification and does not reload the student list;
            // reloading is hooked only to the date picker's SelectedDateChanged event.
            get { return dutyDate; }
            set
            {
                dutyDate = value;
                RaisePropertyChanged("DutyDate");
            }
        }

        /// <summary>
        /// 值日学生
        /// </summary>
        private ObservableCollection<MainStudentInfoModel> dutyStudentList;

        /// <summary>
        /// 值日人员
        /// </summary>
        public ObservableCollection<MainStudentInfoModel> DutyStudentList
        {
            get
            {
                // The backing collection is created on first read and kept afterwards, so bindings
                // always see the same instance, which is cleared and refilled in place.
                return dutyStudentList == null ? (dutyStudentList = new ObservableCollection<MainStudentInfoModel>()) : dutyStudentList;
            }
        }

        /// <summary>
        /// 值日项目
        /// </summary>
        private ObservableCollection<MainDutyItemModel> dutyItemList;

        /// <summary>
        /// 值日项目
        /// </summary>
        public ObservableCollection<MainDutyItemModel> DutyItemList
        {
            get
            {
                return dutyItemList == null ? (dutyItemList = new ObservableCollection<MainDutyItemModel>()) : dutyItemList;
            }
        }

        /// <summary>
        /// 值日页面的初始化
        /// </summary>
        public ICommand UCDutyLoadedCommand
        {
            get
            {
                // The argument must be the UCDuty view, or the cast throws; the stored reference
                // is what the other commands and both loaders use.
                return new RelayCommand<object>(x =>
                {
                    ucDuty = (UCDuty)x;
                    //加载每日的考勤人员
                    ucDuty.dpDate.SelectedDateChanged += (sender, e) =>
                {
                    // A cleared date picker (no SelectedDate) triggers no reload, so the list
                    // keeps showing the previous day.
                    if (ucDuty.dpDate.SelectedDate.HasValue)
                    {
                        LoadStudentInfoList();
                    }
                };

                });
            }
        }

        /// <summary>
        /// 取消值日
        /// </summary>
        public ICommand DeleteDutyCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    try
                    {
                        // Nothing is sent unless the user confirms with OK; Cancel leaves the
                        // assignment untouched.
                        if (IxroVoMessageBox.Show(Application.Current.Resources["IsDelDuty"].ToString() + "？", "提示:", IxroVoMessageBoxButton.OKCancel, IxroVoMessageBoxImage.Information) == IxroVoMessageBoxResult.OK)
                        {
                            MainStudentInfoModel info = (MainStudentInfoModel)x;
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            dic.Add("studentDutyId", info.Duty.DutyId);
                            // The bound item's Duty.DutyId is sent as the form field
                            // studentDutyId; the item must be a MainStudentInfoModel that holds a
                            // Duty, or the exception path below shows the failure message.
                            object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelDuty, (string)null, dic, APIMethod.GetStudentSituationList);
                            // The reply must read as a boolean; text other than True or False
                            // makes bool.Parse throw, which ends in the same failure message
                            // through the catch.
                            if (result != null && bool.Parse(result.ToString()))
                            {
                                // The local item is updated straight away instead of reloading the
                                // list, so the row loses its duty state without waiting for
                                // another request.
                                info.IsDuty = false;
                                info.Duty = null;

                                IxroVoMessageBox.Show(Application.Current.Resources["DeleteSuccess"].ToString() + "！");//取消成功
                                // Passing true tells the view that data changed, unlike
                                // CloseDutyCommand, which passes false.
                                ucDuty.OnDutyClosed(true);
                            }
                            else
                            {
                                IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");//取消失败
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex);
                        IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");//取消失败
                    }
                });
            }
        }

        /// <summary>
        /// 前一天
        /// </summary>
        public ICommand PreviousDayCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Moving by one day goes through the property setter, which notifies the view
                    // but does not itself call LoadStudentInfoList.
                    DutyDate = DutyDate.AddDays(-1);
                });
            }
        }

        /// <summary>
        /// 后一天
        /// </summary>
        public ICommand NextDayCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    DutyDate = DutyDate.AddDays(1);
                });
            }
        }

        /// <summary>
        /// 值日
        /// </summary>
        public ICommand DutyCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    try
                    {
                        MainDutyItemModel item = (MainDutyItemModel)x;
                        // The selected students come straight from the view's list box, not from
                        // the view model, so this depends on the view stored by the Loaded
                        // command.
                        if (ucDuty.lboxDuty.SelectedItems.Count > 0)
                        {
                            AddStudentDutyModel model = new AddStudentDutyModel()
                            {
                                AddDate = DutyDate,
                                ClassId = ConfigBase.CurrentClass.ClassId,
                                DutyItemId = item.DutyItemId,
                                TeacherId = ConfigBase.TeacherId,
                                StudentIdList = new List<string>()
                            };
                            // Each selected item must be a MainStudentInfoModel; all selected IDs
                            // go into one request, so three selected students become one call with
                            // three IDs.
                            foreach (MainStudentInfoModel info in ucDuty.lboxDuty.SelectedItems)
                            {
                                model.StudentIdList.Add(info.StudentId);
                            }
                            object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AssignStudentDuty, JsonHelper.ToJson(model), null, APIMethod.GetStudentSituationList);
                            if (result != null && bool.Parse(result.ToString()))
                            {
                                // A successful assignment reloads the whole list for the shown
                                // date to pick up the new duty state from the server.
                                LoadStudentInfoList();
                                // Only an assignment for today's date closes the panel with a
                                // refresh signal; assigning for another day keeps the panel open.
                                if (DutyDate.Date == DateTime.Now.Date)
                                {
                                    //刷新首页（显示今日考勤）
                                    ucDuty.OnDutyClosed(true);
                                }
                            }
                            // The selection is cleared after any completed request, whether it
                            // succeeded or not, but not when an exception was thrown.
                            ucDuty.lboxDuty.UnselectAll();
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["NoDutyStudent"].ToString() + "！");//请选择至少一个值日人员
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex);//值日失败
                        IxroVoMessageBox.Show(Application.Current.Resources["DutyFail"].ToString() + "！");
                    }
                });
            }
        }

        /// <summary>
        /// 关闭值日面板
        /// </summary>
        public ICommand CloseDutyCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ucDuty.OnDutyClosed(false);
                });
            }
        }

        /// <summary>
        /// 刷新学生学生列表
        /// </summary>
        public void LoadStudentInfoList()
        {
            // Each call takes a new load number; the UI steps below compare it with the current
            // field, so when two loads overlap only the newest one may change the list.
            int version = System.Threading.Interlocked.Increment(ref loadVersion);
            Task<ReturnDicModel> taskLoadCache = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("classId", ConfigBase.CurrentClass.ClassId);
                dic.Add("date", DutyDate.ToString("yyyy-MM-dd"));
                // DutyDate is read when this task runs on a pool thread, not when the method is
                // called, and it is formatted as yyyy-MM-dd, for example 2024-03-05.
                var cache = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetStudentSituationList, dic);
                if (!string.IsNullOrEmpty(cache))
                {
                    var result = JsonHelper.ToObject<List<StudentSituationModel>>(cache);
                    // The raw cached JSON is kept as JsonValue so the live response can later be
                    // compared with it as text.
                    return new ReturnDicModel(result, cache, false);
                }
                else
                {
                    return null;
                }
            });
            Task<ReturnDicModel> taskCacheUIUpdate = taskLoadCache.ContinueWith<ReturnDicModel>(t =>
            {
                // Invoke is synchronous, so the live request in the next step starts only after
                // the cached list has been drawn.
                ucDuty.Dispatcher.Invoke(new Action(() =>
                {
                    // Both conditions are checked on the UI thread: an empty cache draws nothing,
                    // and an older load whose number has been overtaken is dropped.
                    if (t.Result != null && version == loadVersion)
                    {
                        AddStudentInfoItem(t.Result);
                    }
                }), DispatcherPriority.Normal);
                // The cached result is passed on so the next step can compare the live JSON with
                // it.
                return t.Result;
            });
            Task<ReturnDicModel> taskLoadFromApi = taskCacheUIUpdate.ContinueWith<ReturnDicModel>(t =>
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("classId", ConfigBase.CurrentClass.ClassId);
                dic.Add("date", DutyDate.ToString("yyyy-MM-dd"));
                var result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetStudentSituationList, dic);
                if (result != null)
                {
                    var model = JsonHelper.ToObject<List<StudentSituationModel>>(result.ToString());
                    // IsSameWithCache is true only when the live JSON text equals the cached text
                    // exactly, for example when the same string comes back. If there was no cache
                    // it is false, so the live data is always drawn.
                    return new ReturnDicModel(model, result.ToString(), t.Result != null && result.ToString() == t.Result.JsonValue);
                }
                else
                {
                    return null;
                }
            });
            Task taskApiUIUpdate = taskLoadFromApi.ContinueWith(t =>
            {
                ucDuty.Dispatcher.Invoke(new Action(() =>
                {
                    // An outdated load ends here silently, without drawing or showing an error,
                    // because a newer load will update the list.
                    if (version != loadVersion)
                    {
                        return;
                    }
                    if (t.Result != null)
                    {
                        AddStudentInfoItem(t.Result);
                    }
                    else
                    {
                        // A null live response shows the load-failure message even when cached
                        // data was already drawn.
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());//数据加载失败
                    }
                }), DispatcherPriority.Normal);
            });
        }

        /// <summary>
        /// 添加学生信息项
        /// </summary>
        /// <param name="result">结果</param>
        void AddStudentInfoItem(ReturnDicModel result)
        {
            try
            {
                // A result marked identical to the cache is skipped, which leaves the list as
                // already drawn from the cache.
                if (!result.IsSameWithCache)
                {
                    // The list is emptied first, so students missing from the new response
                    // disappear; the lookup below then only merges duplicate StudentId entries
                    // inside this one response, where the later entry overwrites the fields.
                    this.DutyStudentList.Clear();
                    foreach (StudentSituationModel item in (List<StudentSituationModel>)result.Vaule)
                    {
                        var model = this.DutyStudentList.FirstOrDefault(t => t.StudentId == item.StudentId);
                        if (model == null)
                        {
                            model = new MainStudentInfoModel();
                            model.StudentId = item.StudentId;
                            this.DutyStudentList.Add(model);
                        }
                        model.StudentName = item.StudentName;
                        model.StudentNo = item.StudentNo;
                        model.SignStatusId = item.SignStatusId;
                        model.IsSignIn = item.IsSignIn;
                        model.IsSignOut = item.IsSignOut;
                        // A student counts as on duty only when Duty and its DutyId are both
                        // present; newly created items otherwise keep no Duty object.
                        if (item.Duty != null && item.Duty.DutyId != null)//值日了
                        {
                            model.IsDuty = true;
                            model.Duty = new MainDutyModel()
                            {
                                DutyId = item.Duty.DutyId,
                                AddDate = item.Duty.AddDate,
                                DutyName = item.Duty.DutyName,
                                DutyLogo = item.Duty.DutyLogo
                            };
                        }
                        else//未值日
                        {
                            model.IsDuty = false;
                        }
                        model.StudentHeader=item.StudentHeader;
                    }
                }
            }
            catch (Exception ex)
            {
                // An error is logged and swallowed, so the list can stay partly filled with the
                // items added before the failure.
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// 加载值日选择列表
        /// </summary>
        public void LoadDutyItems()
        {
            // Follows the same cache-then-live pattern as LoadStudentInfoList but has no load
            // number, so overlapping calls are not filtered.
            Task<ReturnDicModel> taskLoadCache = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("classId", ConfigBase.CurrentClass.ClassId);
                var cache = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDutyItem, dic);
                if (!string.IsNullOrEmpty(cache))
                {
                    var result = JsonHelper.ToObject<List<DutyItemModel>>(cache);
                    return new ReturnDicModel(result, cache, false);
                }
                else
                {
                    return null;
                }
            });
            Task<ReturnDicModel> taskCacheUIUpdate = taskLoadCache.ContinueWith<ReturnDicModel>(t =>
            {
                // BeginInvoke queues the update and returns at once, so the live request can start
                // before the cached items are drawn. Both updates use the same dispatcher
                // priority, and the cached one is queued first.
                ucDuty.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddDutyItem(t.Result);
                    }
                }), DispatcherPriority.Normal);
                return t.Result;
            });
            Task<ReturnDicModel> taskLoadFromApi = taskCacheUIUpdate.ContinueWith<ReturnDicModel>(t =>
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("classId", ConfigBase.CurrentClass.ClassId);
                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDutyItem, dic);
                if (result != null)
                {
                    List<DutyItemModel> model = JsonHelper.ToObject<List<DutyItemModel>>(result.ToString());
                    // As in the student loader, the flag is true only for an exact text match
                    // between the live and cached JSON.
                    return new ReturnDicModel(model, result.ToString(), t.Result != null && result.ToString() == t.Result.JsonValue);
                }
                else
                {
                    return null;
                }
            });
            Task taskApiUIUpdate = taskLoadFromApi.ContinueWith(t =>
            {
                ucDuty.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddDutyItem(t.Result);
                    }
                    else
                    {
                        // A failed live request shows the failure message even if the cached items
                        // are on screen.
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());//数据加载失败
                    }
                }), DispatcherPriority.Normal);
            });
        }

        /// <summary>
        /// 添加值日项目
        /// </summary>
        /// <param name="result">结果</param>
        void AddDutyItem(ReturnDicModel result)
        {
            try
            {
                if (!result.IsSameWithCache)
                {
                    // Unlike the student list, the duty items are not cleared: existing items are
                    // matched by DutyItemId and updated, new IDs are appended, and items absent
                    // from the response stay in the collection.
                    foreach (DutyItemModel item in (List<DutyItemModel>)result.Vaule)
                    {
                        var model = dutyItemList.FirstOrDefault(t => t.DutyItemId == item.DutyItemId);
                        if (model == null)
                        {
                            model = new MainDutyItemModel();
                            model.DutyItemId = item.DutyItemId;
                            // Items are added to the backing field directly, which the
                            // DutyItemList getter creates on first read.
                            dutyItemList.Add(model);
                        }
                        model.AddDate = item.AddDate;
                        model.DutyName = item.DutyItemName;
                        model.DutyLogo = item.DutyItemLogo;
                    }
                }
            }
            catch (Exception ex)
            {
                // An error is logged and swallowed, leaving any items already merged in place.
                LogHelper.Error(ex);
            }
        }
    }
}
