/*
 * Backs a paged list of the teacher's personal courseware. The Loaded command stores the view
 * control and requests the first page; the search command starts again from the first page; the
 * scroll command requests the next page once the viewer reaches its bottom. Each request first
 * shows the cached API response, then fetches the live response and applies it only if its JSON
 * differs from the cache. The shared startNum field tracks the current page start. Every load
 * posts its work through the stored control's Dispatcher, so the Loaded command must run before
 * the others.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.CourseTablePlugin.Views;
using IxroVo.SharePluginLibrary.Models;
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
using IxroVo.CoreLibrary.Models;

namespace IxroVo.CourseTablePlugin.ViewModels
{
    /// <summary>
    /// Derives from MvvmLight's ViewModelBase and exposes its commands as ICommand properties for
    /// the view to bind.
    /// </summary>
    public class UCPersonalCoursewareViewModel : ViewModelBase
    {
        #region 变量
        /// <summary>
        /// UC人的课件
        /// </summary>
        private UCPersonalCourseware ucPersonalCourseware;
        /// <summary>
        /// 起始数字
        /// </summary>
        private int startNum = 1;
        /// <summary>
        /// 一页个数
        /// </summary>
        private int onePageNum = ConfigBase.OnePageCount;
        /// <summary>
        /// 个人课件列表
        /// </summary>
        private ObservableCollection<CourseModel> personalCoursewareList = new ObservableCollection<CourseModel>();
        #endregion

        #region 属性
        /// <summary>
        /// 个人课件列表
        /// </summary>
        public ObservableCollection<CourseModel> PersonalCousewareList
        {
            get
            {
                return personalCoursewareList;
            }
            set
            {
                personalCoursewareList = value;
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// UC个人课件加载
        /// </summary>
        public ICommand UCPersonalCoursewareLoaded
        {
            // Each read of this property builds a new RelayCommand; the command parameter must be
            // the UCPersonalCourseware control itself.
            get
            {
                return new RelayCommand<object>(x =>
                {
                    ucPersonalCourseware = (UCPersonalCourseware)x;
                    // The end index is startNum plus one page. If OnePageCount were 20, this would
                    // request items 1 through 21.
                    LoadPersonalCoursewareList(startNum, startNum + onePageNum, true);
                });
            }
        }
        /// <summary>
        /// 搜索
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // Resetting to 1 makes AddPersonalCoursewareItem clear the list before it
                    // fills it. The request parameters are built the same way as for any other
                    // page.
                    startNum = 1;
                    LoadPersonalCoursewareList(startNum, startNum + onePageNum, false);
                });
            }
        }
        /// <summary>
        /// 滚动变化命令
        /// </summary>
        public ICommand ScrollChangedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    ScrollViewer sv = (ScrollViewer)x;
                    bool isLoadMore = false;
                    double from = sv.VerticalOffset;
                    double page = sv.ViewportHeight;
                    double all = sv.ExtentHeight;
                    // An offset of zero means the viewer is at the top, so no load is triggered
                    // even when the content is shorter than the viewport.
                    if (from != 0)
                    {
                        // Reaching the bottom is detected only by exact equality of offset plus
                        // viewport height with the extent height.
                        if (from + page == all)
                        {
                            isLoadMore = true;
                        }
                        else
                        {
                            isLoadMore = false;
                        }
                    }
                    else
                    {
                        isLoadMore = false;
                    }

                    // With Auto or Hidden bars another page loads only while the rows do not yet
                    // fill the viewport.
                    if ((sv.VerticalScrollBarVisibility == ScrollBarVisibility.Auto || sv.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden) && all > 0 && all <= page)
                    {
                        isLoadMore = true;
                    }

                    if (isLoadMore)
                    {
                        // Advances to the next page. With a page of 20, startNum goes from 1 to 21
                        // and the call requests 21 through 41.
                        startNum = startNum + onePageNum;
                        LoadPersonalCoursewareList(startNum, startNum + onePageNum, false);
                    }
                });
            }
        }
        #endregion

        #region 加载个人课件列表
        /// <summary>
        /// 加载个人课件列表
        /// </summary>
        /// <param name="iStartNum">起始项数</param>
        /// <param name="iEndNum">结束项数</param>
        /// <param name="iIsFirstLoad">是否首次加载</param>
        private void LoadPersonalCoursewareList(int iStartNum, int iEndNum, bool iIsFirstLoad)
        {
            // Runs on the thread pool and reads the cached response for the same parameters. It
            // yields null when no cache exists, and the cache result is marked as not matching.
            Task<ReturnDicModel> task_1 = Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("teacherId", ConfigBase.TeacherId);
                p.Add("isTeach", string.Empty);
                p.Add("startNum", iStartNum.ToString());
                p.Add("endNum", iEndNum.ToString());
                string casheStr = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetPersonalCoursewareList, p);
                if (!string.IsNullOrEmpty(casheStr))
                {
                    List<CoursewareListModel> clm = JsonHelper.ToObject<List<CoursewareListModel>>(casheStr);
                    return new ReturnDicModel(clm, casheStr, false);
                }
                else
                {
                    return null;
                }
            });

            // Marshals the cached page onto the UI thread. It passes the cached result on, so the
            // live request can compare against it.
            Task<ReturnDicModel> task_11 = task_1.ContinueWith(t =>
            {
                ucPersonalCourseware.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddPersonalCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
                    }
                }), null);
                return t.Result;
            });
            // The live request runs after the cache step whether or not a cache existed.
            // IsSameWithCache is true only when a cache existed and its raw JSON string equals the
            // live one.
            Task<ReturnDicModel> task_2 = task_11.ContinueWith(t =>
            {
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("teacherId", ConfigBase.TeacherId);
                p.Add("isTeach", string.Empty);
                p.Add("startNum", iStartNum.ToString());
                p.Add("endNum", iEndNum.ToString());
                object returnObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetPersonalCoursewareList, p);
                if (returnObj != null)
                {
                    List<CoursewareListModel> clm = JsonHelper.ToObject<List<CoursewareListModel>>(returnObj.ToString());
                    return new ReturnDicModel(clm, returnObj.ToString(), (t.Result != null) && (returnObj.ToString() == t.Result.JsonValue));
                }
                else
                {
                    return null;
                }
            });
            // A null live response shows the failure message, even if cached data was already
            // displayed.
            task_2.ContinueWith(t =>
            {
                ucPersonalCourseware.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddPersonalCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                }), null);
            });
        }
        #endregion

        #region 添加个人课件列表项
        /// <summary>
        /// 添加个人课件列表项
        /// </summary>
        /// <param name="result">个人课件列表集合</param>
        /// <param name="iStartNum">起始项数</param>
        /// <param name="iIsFirstLoad">是否首次加载</param>
        void AddPersonalCoursewareItem(ReturnDicModel result, int iStartNum, bool iIsFirstLoad)
        {
            // When the live JSON equals the cached JSON, that data is already on screen, so the
            // list is left unchanged.
            if (!result.IsSameWithCache)
            {
                // A page starting at 1 replaces the whole list, while later pages are appended to
                // it.
                if (iStartNum == 1)
                {
                    personalCoursewareList.Clear();
                }
                foreach (var item in (List<CoursewareListModel>)result.Vaule)
                {
                    // Items are matched by CoursewareId. For a later page, the cached pass adds
                    // the rows and the live pass then updates those same rows in place instead of
                    // duplicating them.
                    CourseModel cm = personalCoursewareList.FirstOrDefault(t => t.CoursewareId == item.Id);
                    if (cm == null)
                    {
                        cm = new CourseModel();
                        cm.CoursewareId = item.Id;
                        personalCoursewareList.Add(cm);
                    }

                    cm.AddDate = item.AddDate;
                    cm.CoursewareName = item.CoursewareName;
                    cm.GradeName = item.GradeName;
                    // CoursewareType is filled from the subject name.
                    cm.CoursewareType = item.SubjectName;
                    // Any nonzero IsTeach counts as taught.
                    cm.IsTeach = item.IsTeach == 0 ? false : true;
                    // Only items whose IsOriginal is 0 are flagged as modifiable.
                    cm.IsModify = item.IsOriginal == 0 ? true : false;
                    cm.OriginalId = item.OriginalId;
                    cm.CoursewareFaceUri = item.CoverImg;
                }
            }
        }
        #endregion
    }
}
