/*
 * Shows a class's activities as a timeline grouped by date and keeps that timeline in step with
 * loads, broadcasts and user actions. When the view's Loaded command fires, it captures the view,
 * its host window and a progress bar, and then starts a load. The load applies cached data first.
 * Fresh server data then replaces the list or merges into it on the UI thread, unless the server
 * data matches the cache exactly. Broadcast activities merge into the same date groups. Comment
 * broadcasts adjust the count of the activity last opened for detail. Delete, praise and
 * scroll-to-end commands call the API and update the bound models in place.
 */
using IxroVo.ClassActivityPlugin.Models;
using IxroVo.ClassActivityPlugin.Views;
using IxroVo.CoreLibrary;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxroVo.ClassActivityPlugin.ViewModels
{
    public class ClassActivityViewModel
    {
        /// <summary>
        /// Host window of the view, taken from the view's Tag on load and used as owner of every
        /// child window opened here.
        /// </summary>
        private ModuleTemplateWindow classActivityWindow;
        /// <summary>
        /// Date groups in display order; within a group an activity Id appears at most once,
        /// because merges match on Id.
        /// </summary>
        private ObservableCollection<ActivityTimeLineModel> activityTimeLineList = new ObservableCollection<ActivityTimeLineModel>();

        public ObservableCollection<ActivityTimeLineModel> ActivityTimeLineList
        {
            get { return activityTimeLineList; }
            set { activityTimeLineList = value; }
        }

        public ClassActivityViewModel()
        {
            //接受广播
            Messenger.Default.Register<DynamicModel>(this, (m) =>
            {
                // Bound collections are changed through the view's dispatcher, which relies on the
                // Loaded command having captured the view; only class-activity broadcasts are
                // merged.
                ucClassActivity.Dispatcher.BeginInvoke(new Action(() =>
                {
                    //添加到集合中
                    if (m.DynamicType == E_Dynamic_Type.班级活动)
                    {
                        AddClassActivityItem(m);
                    }
                }));
            });

            // The comment action arrives as a dictionary key and only changes the activity last
            // opened through ShowActivityDetailCommand; a message holding both keys leaves the
            // count unchanged.
            Messenger.Default.Register<Dictionary<string, CommentModel>>(this, (m) =>
            {
                if (selectedClassAcitvityModel == null)
                {
                    return;
                }
                if (m.ContainsKey("AddComment"))
                {
                    selectedClassAcitvityModel.CommentCount += 1;
                }
                if (m.ContainsKey("DeleteComment"))
                {
                    selectedClassAcitvityModel.CommentCount -= 1;
                }
            });
        }

        public ICommand UCClassActivityLoadedCommand
        {
            get
            {
                return new RelayCommand<Object>(x =>
                {
                    // The command parameter must be the view itself, and its Tag must hold the
                    // hosting ModuleTemplateWindow, or these casts throw.
                    ucClassActivity = (UCClassActivity)x;
                    classActivityWindow = (ModuleTemplateWindow)ucClassActivity.Tag;
                    // The view must contain an element with this name, since LoadClassActivityList
                    // shows and hides it.
                    ixrovoProgressBar = ucClassActivity.FindName("ixrovoProgressBar") as IxroVoSprocketProgressBar;

                    LoadClassActivityList(false);
                });
            }
        }

        public ICommand UCClassActivityUnloadedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    CloseWindow();
                });
            }
        }

        private UCClassActivity ucClassActivity;

        private void CloseWindow()
        {
            // Removes every message registration of this instance, so broadcasts stop touching the
            // timeline once the view is unloaded.
            Messenger.Default.Unregister(this);
        }

        /// <summary>
        /// 加载班级活动列表
        /// </summary>
        private void LoadClassActivityList(bool iIsLoadMore)
        {
            // Shown here and collapsed only in the last continuation, after the server result is
            // applied or the failure message shown.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            //获取页面数据
            Task<ReturnDicModel> TaskCache = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                // First stage, on a worker thread: reads the cached response for this class and
                // teacher; the false flag means a cached result is always applied when present.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("classId", ConfigBase.CurrentClass.ClassId);
                dic.Add("teacherId", ConfigBase.TeacherId);
                string jsonResultClassActivity = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetClassActivityList, dic);
                if (!string.IsNullOrEmpty(jsonResultClassActivity))
                {
                    List<DynamicModel> ClassActivityList = JsonHelper.ToObject<List<DynamicModel>>(jsonResultClassActivity);
                    return new ReturnDicModel(ClassActivityList, jsonResultClassActivity, false);
                }
                else
                {
                    // No cache entry: nothing is shown from cache, and the server stage treats its
                    // own result as new.
                    return null;
                }
            });
            Task<ReturnDicModel> TaskCacheGo = TaskCache.ContinueWith<ReturnDicModel>((t) =>
            {
                // BeginInvoke only queues the update, so the server request starts without waiting
                // for the cached items; both updates use the same dispatcher queue, so the cached
                // ones are applied first.
                ucClassActivity.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddClassActivityItem(t.Result, iIsLoadMore);
                    }
                }));
                // Passed on so the server stage can compare its JSON text with the cached text.
                return t.Result;
            });

            // Second stage: always queries the server after the cache stage, whether or not a
            // cache entry existed.
            Task<ReturnDicModel> covertOneToCloud = TaskCacheGo.ContinueWith<ReturnDicModel>((t) =>
            {
                //从网络获取数据
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("classId", ConfigBase.CurrentClass.ClassId);
                dic.Add("teacherId", ConfigBase.TeacherId);
                object jsonResultClassActivity = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetClassActivityList, dic);
                if (jsonResultClassActivity != null)
                {
                    List<DynamicModel> ClassActivityList = JsonHelper.ToObject<List<DynamicModel>>(jsonResultClassActivity.ToString());
                    // True only when a cache entry existed and the server JSON equals it character
                    // for character; AddClassActivityItem then skips the update and the cached
                    // items stay on screen.
                    return new ReturnDicModel(ClassActivityList, jsonResultClassActivity.ToString(), t.Result == null ? false : jsonResultClassActivity.ToString() == t.Result.JsonValue);
                }
                else
                {
                    return null;
                }
            });

            // Last stage: applies the server result on the UI thread, or shows the load-failure
            // message when nothing came back, and hides the progress bar either way.
            covertOneToCloud.ContinueWith((t) =>
            {
                ucClassActivity.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddClassActivityItem(t.Result, iIsLoadMore);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    ixrovoProgressBar.Visibility = Visibility.Collapsed;
                }));
            });
        }

        /// <summary>
        /// Applies a fetched list. A first load clears and rebuilds the groups, while load-more
        /// keeps them and merges. Each item joins the group labelled with its AddDate as year,
        /// month and day. A missing group is created and appended, so group order follows the order
        /// in which dates first appear.
        /// </summary>
        private void AddClassActivityItem(ReturnDicModel result, bool iIsLoadMore)
        {
            // Same text as the cache already shown, so there is nothing to change.
            if (!result.IsSameWithCache)
            {
                if (!iIsLoadMore)
                {
                    activityTimeLineList.Clear();
                }
                foreach (var item in (List<DynamicModel>)result.Vaule)
                {
                    ActivityTimeLineModel timeLine = activityTimeLineList.FirstOrDefault((t) => t.OrderByTime == item.AddDate.ToString("yyyy年MM月dd日"));
                    if (timeLine == null)
                    {
                        timeLine = new ActivityTimeLineModel();
                        timeLine.OrderByTime = item.AddDate.ToString("yyyy年MM月dd日");
                        activityTimeLineList.Add(timeLine);
                    }
                    // An activity already in the group with the same Id is updated in place, so
                    // repeated passes don't duplicate entries.
                    ActivityModel activityModel = timeLine.ClassActivityList.FirstOrDefault(t => t.Id == item.DynamicId);
                    if (activityModel == null)
                    {
                        activityModel = new ActivityModel();
                        timeLine.ClassActivityList.Add(activityModel);
                    }

                    activityModel.Id = item.DynamicId;
                    activityModel.CreaterId = item.SenderId;
                    activityModel.ActivityCreater = item.SenderName;
                    activityModel.ActivityDescription = item.Content;
                    activityModel.ActivityName = item.DynamicTitle;
                    activityModel.ActivityTime = item.AddDate;
                    activityModel.CommentCount = item.CommentNum;
                    activityModel.PraiseCount = item.PraiseCount;
                    // Any nonzero IsPraise value counts as praised.
                    activityModel.IsPraise = item.IsPraise == 0 ? false : true;
                    activityModel.AdderId = item.SenderId;
                    activityModel.CreaterPhoto = item.SenderPhoto;
                    // The cover is set only for class-activity items that have at least one image;
                    // otherwise a reused model keeps its earlier cover.
                    if (item.DynamicType == E_Dynamic_Type.班级活动)
                    {
                        if (item.ImageList.Count > 0)
                        {
                            activityModel.ActivityFaceUrl = item.ImageList[0].Thumbnail;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges one broadcast activity with the same date grouping and Id matching. A new date
        /// group goes to the top rather than the end, though within an existing group the activity
        /// is appended.
        /// </summary>
        private void AddClassActivityItem(DynamicModel item)
        {
            ActivityTimeLineModel timeLine = activityTimeLineList.FirstOrDefault((t) => t.OrderByTime == item.AddDate.ToString("yyyy年MM月dd日"));
            if (timeLine == null)
            {
                timeLine = new ActivityTimeLineModel();
                timeLine.OrderByTime = item.AddDate.ToString("yyyy年MM月dd日");
                activityTimeLineList.Insert(0, timeLine);
            }
            ActivityModel activityModel = timeLine.ClassActivityList.FirstOrDefault(t => t.Id == item.DynamicId);
            if (activityModel == null)
            {
                activityModel = new ActivityModel();
                timeLine.ClassActivityList.Add(activityModel);
            }

            activityModel.Id = item.DynamicId;
            activityModel.CreaterId = item.SenderId;
            activityModel.ActivityCreater = item.SenderName;
            activityModel.ActivityDescription = item.Content;
            activityModel.ActivityName = item.DynamicTitle;
            activityModel.ActivityTime = item.AddDate;
            activityModel.CommentCount = item.CommentNum;
            activityModel.PraiseCount = item.PraiseCount;
            activityModel.IsPraise = item.IsPraise == 0 ? false : true;
            activityModel.AdderId = item.SenderId;
            activityModel.CreaterPhoto = item.SenderPhoto;
            if (item.DynamicType == E_Dynamic_Type.班级活动)
            {
                if (item.ImageList.Count > 0)
                {
                    activityModel.ActivityFaceUrl = item.ImageList[0].Thumbnail;
                }
            }
        }

        /// <summary>
        /// Activity last opened for detail, and the target of comment-count broadcasts; nothing
        /// here clears it.
        /// </summary>
        private ActivityModel selectedClassAcitvityModel;

        public ActivityModel SelectedClassAcitvityModel
        {
            get { return selectedClassAcitvityModel; }
            set { selectedClassAcitvityModel = value; }
        }

        /// <summary>
        /// 查看班级活动详情
        /// </summary>
        public ICommand ShowActivityDetailCommand
        {
            get
            {
                return new RelayCommand<Object>((x) =>
                {
                    // Recorded before the window opens so that later comment broadcasts are
                    // applied to this activity.
                    SelectedClassAcitvityModel = (ActivityModel)x;
                    ShowActivityDetail(selectedClassAcitvityModel.Id);
                });
            }
        }

        public ICommand CreateActivityCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    CreateActivityWindow create = new CreateActivityWindow();
                    // Non-modal; the list is not reloaded by this command.
                    create.Owner = classActivityWindow;
                    create.Show();
                });
            }
        }

        public ICommand DeleteActivityCommand
        {
            get
            {
                return new RelayCommand<Object>((x) =>
                {
                    // Nothing is sent unless the user confirms with Yes.
                    if (IxroVoMessageBox.Show(Application.Current.Resources["IsDelActivity"].ToString() + "？", "提示", IxroVoMessageBoxButton.YesNo, IxroVoMessageBoxImage.Warning) == IxroVoMessageBoxResult.Yes)
                    {
                        ActivityModel activityModel = (ActivityModel)x;

                        DeleteActivity(activityModel);
                    }
                });
            }
        }

        public ICommand AddGoodCommand
        {
            get
            {
                return new RelayCommand<Object>((x) =>
                {
                    ActivityModel activityModel = (ActivityModel)x;
                    try
                    {
                        AddGoodModel addGoodModel = new AddGoodModel()
                        {
                            DynamicType = E_Dynamic_Type.班级活动,
                            ObjectId = activityModel.Id,
                            ObjectSenderId = activityModel.CreaterId,
                            UserId = ConfigBase.TeacherId,
                            StudentId = string.Empty
                        };
                        object jsonResult = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddOrDelGood, JsonHelper.ToJson(addGoodModel), null, APIMethod.GetClassActivityList);
                        // Only a reply reading true flips the praise state and moves the count by
                        // one, so 5 unpraised becomes 6 praised. Non-boolean text makes bool.Parse
                        // throw, and that exception is logged with the model unchanged.
                        if (jsonResult != null && bool.Parse(jsonResult.ToString()))
                        {
                            if (activityModel.IsPraise)
                            {
                                activityModel.IsPraise = false;
                                activityModel.PraiseCount -= 1;
                            }
                            else
                            {
                                activityModel.IsPraise = true;
                                activityModel.PraiseCount += 1;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Request and parse failures are only logged; the user sees no message.
                        LogHelper.Error(typeof(ClassActivityViewModel), ex);
                    }
                });
            }
        }

        private void ShowActivityDetail(string iClassActivityId)
        {
            // Opens the detail view for this activity Id in a non-modal window owned by the host.
            UCPreviewActivity ucPreviewActivity = new UCPreviewActivity(false, String.Empty, iClassActivityId, string.Empty, null);
            ModuleTemplateWindow classActivityDetailWindow = new ModuleTemplateWindow(Application.Current.Resources["LookActivity"].ToString(), ucPreviewActivity);
            classActivityDetailWindow.Owner = classActivityWindow;
            classActivityDetailWindow.Show();
        }

        /// <summary>
        /// 删除班级活动
        /// </summary>
        private void DeleteActivity(ActivityModel iActivityModel)
        {
            Dictionary<string, string> pars = new Dictionary<string, string>();
            pars.Add("activityId", iActivityModel.Id);
            pars.Add("teacherId", ConfigBase.TeacherId);
            // The Ids go as parameters with no body; only a reply that parses as true counts as a
            // deletion.
            object jsonResult = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelActivity, (string)null, pars, APIMethod.GetClassActivityList);
            bool deleted;
            if (jsonResult != null && bool.TryParse(jsonResult.ToString(), out deleted) && deleted)
            {
                // The group is found by reference, so the exact bound instance is removed; the
                // group stays even when it becomes empty.
                ActivityTimeLineModel timeLine = activityTimeLineList.FirstOrDefault(t => t.ClassActivityList.Contains(iActivityModel));
                if (timeLine != null)
                {
                    timeLine.ClassActivityList.Remove(iActivityModel);
                }

            }
            else
            {
                // Any other reply, including null or non-boolean text, shows the delete-error
                // message and leaves the list unchanged.
                IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
            }
        }

        /// <summary>
        /// 滚动滑动条
        /// </summary>
        public ICommand ScrollChangedCommand
        {
            get
            {
                return new RelayCommand<Object>((x) =>
                {
                    // Runs on every scroll change and triggers a load-more only at the very
                    // bottom.
                    ScrollViewer iScrollViewer = (ScrollViewer)x;

                    bool result = false;

                    double offset = iScrollViewer.VerticalOffset;
                    double viewport = iScrollViewer.ViewportHeight;
                    double extent = iScrollViewer.ExtentHeight;

                    // Offset 0 never loads by itself, and the bottom check needs exact equality:
                    // offset 600, viewport 400 and extent 1000 loads more, while offset 599.5 does
                    // not.
                    if (offset != 0)
                    {
                        if ((offset + viewport) == extent)
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                    // With the vertical bar disabled or hidden, the position check is bypassed and
                    // every scroll change loads more.
                    if(iScrollViewer.VerticalScrollBarVisibility==ScrollBarVisibility.Disabled
                        || iScrollViewer.VerticalScrollBarVisibility==ScrollBarVisibility.Hidden)
                    {
                        result=true;
                    }
                    if (result)
                    {
                        // Load-more repeats the same class and teacher request and merges without
                        // clearing, refreshing existing items and adding new ones instead of
                        // fetching a separate page.
                        LoadClassActivityList(true);
                    }
                });
            }
        }
        /// <summary>
        /// Found by name on load; visible while a load is running.
        /// </summary>
        private IxroVoSprocketProgressBar ixrovoProgressBar;
    }
}
