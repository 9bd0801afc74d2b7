/*
 * Drives a browser for course-series courseware. It fills four filter drop-downs (series, subject
 * type, grade and taught status) and a courseware list, and reloads the list on search or when the
 * list is scrolled to its end. Every load runs as a task chain: it reads a cached response, shows
 * it on the UI thread, then asks the server for the same data and shows that only when its JSON
 * text differs from the cached text. The view must be handed in through the loaded command before
 * any load, because each chain posts its UI work through that view's dispatcher. AddCoursewareItem
 * is the one place where rows are merged into the bound courseware collection.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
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
using System.Windows.Input;
using System.Windows.Controls;

namespace IxroVo.CourseTablePlugin.ViewModels
{
    /// <summary>
    /// UCSeriesCourseware的ViewModel
    /// </summary>
    public class UCSeriesCoursewareViewModel : ViewModelBase
    {
        /// <summary>
        /// 页面对象
        /// </summary>
        UCSeriesCourseware ucSeriesCourseware;

        /// <summary>
        /// 当前下载的开始行数
        /// </summary>
        private int startNum = 1;

        /// <summary>
        /// 每页下载的个数
        /// </summary>
        private int onePageNum = ConfigBase.OnePageCount;
        /// <summary>
        /// The setter raises no change notification, so the view sees updates only through the
        /// collection's own events; loads clear and refill this one instance instead of replacing
        /// it.
        /// </summary>
        public ObservableCollection<DicModel> SchoolSeriesList
        {
            get { return schoolSeriesList; }
            set { schoolSeriesList = value; }
        }
        /// <summary>
        /// 选择的课程系列
        /// </summary>
        private DicModel selectedSchoolSeries;

        /// <summary>
        /// LoadCoursewareList reads the Id of this selection inside a background task, so a series
        /// must be selected before a search or scroll load runs.
        /// </summary>
        public DicModel SelectedSchoolSeries
        {
            get { return selectedSchoolSeries; }
            set { selectedSchoolSeries = value;RaisePropertyChanged("SelectedSchoolSeries"); }
        }
        /// <summary>
        /// 课程类型
        /// </summary>
        private List<DicModel> typeList;

        /// <summary>
        /// Type, grade and status lists are replaced as a whole on each load and raise a
        /// notification, unlike the series and courseware collections, which are edited in place.
        /// </summary>
        public List<DicModel> TypeList
        {
            get { return typeList; }
            set { typeList = value; RaisePropertyChanged("TypeList"); }
        }

        /// <summary>
        /// 选择的课程类型
        /// </summary>
        private DicModel selectedType;

        public DicModel SelectedType
        {
            get { return selectedType; }
            set { selectedType = value; RaisePropertyChanged("SelectedType"); }
        }

        /// <summary>
        /// 课程年级
        /// </summary>
        private List<DicModel> gradeList;

        public List<DicModel> GradeList
        {
            get { return gradeList; }
            set {  gradeList = value; RaisePropertyChanged("GradeList"); }
        }

        /// <summary>
        /// 选择的年级
        /// </summary>
        private DicModel selectedGrade;

        public DicModel SelectedGrade
        {
            get { return selectedGrade; }
            set {  selectedGrade = value; RaisePropertyChanged("SelectedGrade"); }
        }
       
        /// <summary>
        /// 状态列表
        /// </summary>
        private List<DicModel> statusList;

        public List<DicModel> StatusList
        {
            get { return statusList; }
            set { statusList = value; RaisePropertyChanged("StatusList"); }
        }

        /// <summary>
        /// 选择的状态
        /// </summary>
        private DicModel selectedStatus;

        public DicModel SelectedStatus
        {
            get { return selectedStatus; }
            set { selectedStatus = value; RaisePropertyChanged("SelectedStatus"); }
        }

        /// <summary>
        /// Created once, so bindings keep the same instance for the life of the view model while
        /// loads clear and refill it.
        /// </summary>
        private ObservableCollection<DicModel> schoolSeriesList = new ObservableCollection<DicModel>();

        private ObservableCollection<CourseModel> coursewareList = new ObservableCollection<CourseModel>();

        /// <summary>
        /// Only AddCoursewareItem adds to or clears this collection, and always from a dispatcher
        /// callback. Changing a bound ObservableCollection off the UI thread is not supported by
        /// WPF binding.
        /// </summary>
        public ObservableCollection<CourseModel> CoursewareList
        {
            get { return coursewareList; }
            set { coursewareList = value; }
        }


        /// <summary>
        /// 加载窗口的命令
        /// </summary>
        public ICommand UCSeriesCoursewareLoaded
        {
            get
            {
                // A new command object is built each time the property is read. The parameter is
                // expected to be the view itself, which is cast and kept for later dispatcher
                // calls.
                return new RelayCommand<object>(x =>
                {
                   ucSeriesCourseware = (UCSeriesCourseware)x;
                   // ucSeriesCourseware must be assigned before this call, because the
                   // continuations inside LoadConditions use that view's Dispatcher.
                   LoadConditions();
                });
            }
        }

        /// <summary>
        /// 查询命令
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // Search reloads rows 1 to 500 with the current filters. Because the start is
                    // 1, a result that differs from the cache replaces the whole list.
                    LoadCoursewareList(1, 500, false);
                });
            }
        }
        /// <summary>
        /// ScrollViewerChanged命令
        /// </summary>
        public ICommand ScrollChangedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The view is expected to pass its ScrollViewer as the command parameter.
                    ScrollViewer scroll = (ScrollViewer)x;
                    bool neeLoadData = false;
                    var verticalOffset = scroll.VerticalOffset;
                    var viewportHeight = scroll.ViewportHeight;
                    var extentHeight = scroll.ExtentHeight;
                    // An offset of zero means the list is at the top, and that is not treated as
                    // reaching the end, so an unscrolled list does not load through this branch.
                    if (verticalOffset != 0.0)
                    {
                        // A load is triggered when the bottom of the viewport meets the end of the
                        // content. For example, offset 300, viewport 200 and extent 500 give 300 +
                        // 200 = 500 and load, while offset 299 gives 499 and does not.
                        if (verticalOffset + viewportHeight == extentHeight)
                        {
                            neeLoadData = true;
                        }
                        else
                            neeLoadData = false;
                    }
                    else
                        neeLoadData = false;
                    // When the vertical scroll bar is disabled or hidden the user cannot scroll,
                    // so a load is forced whatever the offset test above decided.
                    if (scroll.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled||
                        scroll.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)
                        neeLoadData = true;
                    if (neeLoadData)
                    {
                        // The range is fixed at 1 to 500 and startNum is not advanced, so a load
                        // from scrolling requests the same first rows as a search.
                        LoadCoursewareList(1, 500, false);
                    }
                });
            }
        }

        /// <summary>
        /// 加载条件
        /// </summary>
        private void LoadConditions()
        {
            #region 异步处理
            // First stage: runs on a worker thread and reads only cached responses, storing each
            // under a fixed key. A key stays null when its cache text is null or empty, and the UI
            // stage skips that part.
            var taskGetFromCache = Task.Factory.StartNew<Dictionary<string, ReturnDicModel>>(() =>
            {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("SchoolSeries", null);
                dicResult.Add("TypeList", null);
                dicResult.Add("GradeList", null);
                dicResult.Add("StatusList", null);
                dicResult.Add("CoursewareList", null);
                Dictionary<string, string> param = new Dictionary<string, string>();
                // Series are requested per teacher; the subject, grade and status lists are
                // requested with no parameters.
                param.Add("teacherId", ConfigBase.TeacherId);
                //当前老师可以查看的课程系列
                string schoolSeriesResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolSeries,param);
                string serialId = string.Empty;
                if (!string.IsNullOrEmpty(schoolSeriesResult))
                {
                    List<DicModel> schoolSeriesList = JsonHelper.ToObject<List<DicModel>>(schoolSeriesResult);
                    dicResult["SchoolSeries"] = new ReturnDicModel(schoolSeriesList, schoolSeriesResult,false);
                    // The first series Id becomes the default for the initial courseware request,
                    // matching the selection the UI stage makes. An empty list leaves the Id as an
                    // empty string, and the same rule is used for subject and status below.
                    serialId = schoolSeriesList.Count > 0 ? schoolSeriesList[0].Id : string.Empty;
                }
                //课程类型
                string typeResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareSubjectList, null);
                string typeId = string.Empty;
                if (!string.IsNullOrEmpty(typeResult))
                {
                    List<DicModel> typeList = JsonHelper.ToObject<List<DicModel>>(typeResult);
                    dicResult["TypeList"] = new ReturnDicModel(typeList, typeResult,false);
                    typeId = typeList.Count > 0 ? typeList[0].Id : string.Empty;
                }
                //课程年级
                string gradeResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareGradeList, null);
                string gradeId = string.Empty;
                if (!string.IsNullOrEmpty(gradeResult))
                {
                    List<DicModel> gradeList = JsonHelper.ToObject<List<DicModel>>(gradeResult);
                    dicResult["GradeList"] = new ReturnDicModel(gradeList, gradeResult,false);
                    // The default grade is the first one whose Tag text equals the current class's
                    // grade level text; with no match the first grade is used. The UI stages apply
                    // the same rule, so the requested grade and the selected grade agree.
                    DicModel defaultSelectedGrade = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                    if (defaultSelectedGrade == null)
                        gradeId = gradeList[0].Id;
                    else
                        gradeId = defaultSelectedGrade.Id;
                }
                //状态
                string statusResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCourseStatus, null);
                string statusId = string.Empty;
                if (!string.IsNullOrEmpty(statusResult))
                {
                    List<DicModel> statusList = JsonHelper.ToObject<List<DicModel>>(statusResult);
                    dicResult["StatusList"] = new ReturnDicModel(statusList, statusResult,false);
                    statusId = statusList.Count > 0 ? statusList[0].Id : string.Empty;
                }

                //教材
                param = new Dictionary<string, string>();
                // The initial courseware query combines the default Ids chosen above; the status
                // Id travels as the isTeach parameter.
                param.Add("seriesId", serialId);
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("gradeId", gradeId);
                param.Add("subjectId", typeId);
                param.Add("isTeach", statusId);
                param.Add("startNum", "1");
                // The first page asks for rows 1 through OnePageCount + 1. For example, a page
                // count of 20 gives a request from "1" to "21".
                param.Add("endNum", (onePageNum + 1).ToString());
                string coursewareResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSeriesCoursewareList, param);
                if (!string.IsNullOrEmpty(coursewareResult))
                {
                    List<CoursewareListModel> coursewareList = JsonHelper.ToObject<List<CoursewareListModel>>(coursewareResult);
                    dicResult["CoursewareList"] = new ReturnDicModel(coursewareList, coursewareResult,false);
                }

                return dicResult;
            });
            // Second stage: posts the cached values to the UI thread. BeginInvoke returns without
            // waiting, so this stage passes the cache dictionary on at once, and the network stage
            // may start before the cached data is on screen.
            var taskShowCache = taskGetFromCache.ContinueWith<Dictionary<string, ReturnDicModel>>(t =>
            {
                ucSeriesCourseware.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result["SchoolSeries"] != null)
                    {
                        // The series collection is cleared and refilled in place, skipping any
                        // item whose Id was already added, so duplicate Ids in the response appear
                        // once. The first remaining series is then selected.
                        List<DicModel> schoolSeriesList = (List<DicModel>)t.Result["SchoolSeries"].Vaule;
                        this.schoolSeriesList.Clear();
                        foreach (var item in schoolSeriesList)
                        {
                            DicModel existItem = this.schoolSeriesList.FirstOrDefault(s => s.Id == item.Id);
                            if (existItem == null)
                            {
                                this.schoolSeriesList.Add(item);
                            }
                        }
                        if (this.schoolSeriesList.Count > 0)
                        {
                            SelectedSchoolSeries = this.schoolSeriesList[0];
                        }
                    }
                    if (t.Result["TypeList"] != null)
                    {
                        // FirstOrDefault leaves the selected type null when the list is empty.
                        this.TypeList = (List<DicModel>)t.Result["TypeList"].Vaule;
                        SelectedType = this.typeList.FirstOrDefault();
                    }
                    if (t.Result["GradeList"] != null)
                    {
                        this.GradeList = (List<DicModel>)t.Result["GradeList"].Vaule;
                        DicModel defaultSelectedGrade = this.gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                        if (defaultSelectedGrade == null)
                            SelectedGrade = this.gradeList[0];
                        else
                            SelectedGrade = defaultSelectedGrade;
                    }
                    if (t.Result["StatusList"] != null)
                    {
                        this.StatusList = (List<DicModel>)t.Result["StatusList"].Vaule;
                        SelectedStatus = this.statusList.FirstOrDefault();
                    }
                    if (t.Result["CoursewareList"] != null)
                    {
                        // startNum is reset to 1 so that AddCoursewareItem clears the list before
                        // adding the first page. Cached results carry IsSameWithCache false, so
                        // they always pass AddCoursewareItem's check.
                        startNum = 1;
                        AddCoursewareItem(t.Result["CoursewareList"], startNum, true);
                    }
                }));
                // The cache dictionary is handed on to the network stage, which compares each
                // server reply with the matching JsonValue.
                return t.Result;
            });
            // Third stage: repeats the same requests against the server with APIHelper.Get. It
            // returns an object, which is turned into text before parsing and comparing.
            var tasFromNet = taskShowCache.ContinueWith<Dictionary<string, ReturnDicModel>>(t =>
            {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("SchoolSeries", null);
                dicResult.Add("TypeList", null);
                dicResult.Add("GradeList", null);
                dicResult.Add("StatusList", null);
                dicResult.Add("CoursewareList", null);
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                //课程系列下拉框
                object schoolSeriesResult = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolSeries,param);
                string serialId = string.Empty;
                if (schoolSeriesResult != null)
                {
                    List<DicModel> schoolSeriesList = JsonHelper.ToObject<List<DicModel>>(schoolSeriesResult.ToString());
                    // IsSameWithCache is true only when a cached entry existed and its JSON text
                    // matches the server text exactly. With no cached entry the flag is false, so
                    // server data is always applied.
                    dicResult["SchoolSeries"] = new ReturnDicModel(schoolSeriesList, schoolSeriesResult.ToString(), t.Result["SchoolSeries"] != null && schoolSeriesResult.ToString() == t.Result["SchoolSeries"].JsonValue);
                    serialId = schoolSeriesList.Count > 0 ? schoolSeriesList[0].Id : string.Empty;
                }
                //类型
                object typeResult = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareSubjectList, null);
                string typeId = string.Empty;
                if (typeResult != null)
                {
                    List<DicModel> typeList = JsonHelper.ToObject<List<DicModel>>(typeResult.ToString());
                    dicResult["TypeList"] = new ReturnDicModel(typeList, typeResult.ToString(), t.Result["TypeList"] != null && typeResult.ToString() == t.Result["TypeList"].JsonValue);
                    typeId = typeList.Count > 0 ? typeList[0].Id : string.Empty;
                }
                //年级下拉框
                object gradeResult = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareGradeList, null);
                string gradeId = string.Empty;
                if (gradeResult != null)
                {
                    List<DicModel> gradeList = JsonHelper.ToObject<List<DicModel>>(gradeResult.ToString());
                    dicResult["GradeList"] = new ReturnDicModel(gradeList, gradeResult.ToString(), t.Result["GradeList"] != null && gradeResult.ToString() == t.Result["GradeList"].JsonValue);
                    DicModel defaultSelectedGrade = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                    if (defaultSelectedGrade == null)
                        gradeId = gradeList[0].Id;
                    else
                        gradeId = defaultSelectedGrade.Id;
                }
                //状态下拉框
                object statusResult = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCourseStatus, null);
                string statusId = string.Empty;
                if (statusResult != null)
                {
                    List<DicModel> statusList = JsonHelper.ToObject<List<DicModel>>(statusResult.ToString());
                    dicResult["StatusList"] = new ReturnDicModel(statusList, statusResult.ToString(), t.Result["StatusList"] != null && statusResult.ToString() == t.Result["StatusList"].JsonValue);
                    statusId = statusList.Count > 0 ? statusList[0].Id : string.Empty;
                }
                //教材列表
                param = new Dictionary<string, string>();
                param.Add("seriesId", serialId);
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("gradeId", gradeId);
                param.Add("subjectId", typeId);
                param.Add("isTeach", statusId);
                param.Add("startNum", "1");
                param.Add("endNum", (onePageNum + 1).ToString());
                // The filter Ids here come from the server lists, not the cached ones. When those
                // lists differ, this request can use other Ids than the cached courseware request
                // did.
                object coursewareResult = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSeriesCoursewareList, param);
                if (coursewareResult != null)
                {
                    List<CoursewareListModel> coursewareList = JsonHelper.ToObject<List<CoursewareListModel>>(coursewareResult.ToString());
                    dicResult["CoursewareList"] = new ReturnDicModel(coursewareList, coursewareResult.ToString(), t.Result["CoursewareList"] != null && coursewareResult.ToString() == t.Result["CoursewareList"].JsonValue);
                }
                return dicResult;
            });

            // Final stage, on the UI thread: replaces only the lists whose server text differs
            // from the cache, so identical data does not reset the user's selections. An entry
            // left null because APIHelper.Get returned null keeps what the cache stage showed.
            tasFromNet.ContinueWith(t =>
            {
                ucSeriesCourseware.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The series list is refilled with the same duplicate-skipping rule as the
                    // cache stage, and its first item is selected again.
                    if (t.Result["SchoolSeries"] != null && !t.Result["SchoolSeries"].IsSameWithCache)
                    {

                        List<DicModel> schoolSeriesList = (List<DicModel>)t.Result["SchoolSeries"].Vaule;
                        this.schoolSeriesList.Clear();
                        foreach (var item in schoolSeriesList)
                        {
                            DicModel existItem = this.schoolSeriesList.FirstOrDefault(s => s.Id == item.Id);
                            if (existItem == null)
                            {
                                this.schoolSeriesList.Add(item);
                            }
                        }
                        if (this.schoolSeriesList.Count > 0)
                        {
                            SelectedSchoolSeries = this.schoolSeriesList[0];
                        }

                    }
                    if (t.Result["TypeList"] != null && !t.Result["TypeList"].IsSameWithCache)
                    {
                        this.TypeList = (List<DicModel>)t.Result["TypeList"].Vaule;
                        SelectedType = this.typeList.FirstOrDefault();
                    }
                    if (t.Result["GradeList"] != null && !t.Result["GradeList"].IsSameWithCache)
                    {
                        this.GradeList = (List<DicModel>)t.Result["GradeList"].Vaule;
                        DicModel defaultSelectedGrade = this.gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                        if (defaultSelectedGrade == null)
                            SelectedGrade = this.gradeList[0];
                        else
                            SelectedGrade = defaultSelectedGrade;
                    }
                    if (t.Result["StatusList"] != null && !t.Result["StatusList"].IsSameWithCache)
                    {
                        this.StatusList = (List<DicModel>)t.Result["StatusList"].Vaule;
                        SelectedStatus = this.statusList.FirstOrDefault();
                    }
                    // The courseware entry is passed on even when it matches the cache.
                    // AddCoursewareItem checks IsSameWithCache itself and leaves the list
                    // untouched in that case.
                    if (t.Result["CoursewareList"] != null)
                    {
                        startNum = 1;
                        AddCoursewareItem(t.Result["CoursewareList"], startNum, true);
                    }

                }));
            });
            #endregion
        }

        /// <summary>
        /// Loads one range of the courseware list for the current filters, using the same
        /// cache-then-server chain as LoadConditions. iStartNum and iEndNum are sent as the row
        /// range, and an iStartNum of 1 makes a changed result replace the list. A series must be
        /// selected and the view must already be set.
        /// </summary>
        private void LoadCoursewareList(int iStartNum, int iEndNum, bool iIsFirstLoad)
        {
            // Grade, type and status Ids are read here on the calling thread, before the tasks
            // start; a missing selection is sent as an empty string.
            string gradeId = string.Empty;
            if (selectedGrade != null)
                gradeId = selectedGrade.Id;
            string typeId = string.Empty;
            if (selectedType != null)
                typeId = selectedType.Id;
            string statusId = string.Empty;
            if (selectedStatus != null)
                statusId = selectedStatus.Id;
            #region 异步处理
            var taskGetFromCache = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                // The series Id is read from the field when the task runs, not captured together
                // with the other filters above.
                param.Add("seriesId", selectedSchoolSeries.Id);
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("gradeId", gradeId);
                param.Add("subjectId", typeId);
                param.Add("isTeach", statusId);
                param.Add("startNum", iStartNum.ToString());
                param.Add("endNum", iEndNum.ToString());
                // Reads the cached response for exactly this parameter set. An empty cache makes
                // this stage return null, which the UI step below ignores.
                string filterResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSeriesCoursewareList, param);
                if (!string.IsNullOrEmpty(filterResult))
                {
                    List<CoursewareListModel> _coursewareList = JsonHelper.ToObject<List<CoursewareListModel>>(filterResult);
                    return new ReturnDicModel(_coursewareList, filterResult, false);
                }
                else
                    return null;
            });
            // Posts the cached rows to the UI thread and passes the cached result on without
            // waiting for that post to run.
            var taskGetFromServer = taskGetFromCache.ContinueWith<ReturnDicModel>(t =>
            {
                ucSeriesCourseware.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (t.Result != null)
                        {
                            AddCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
                        }
                    }));
                return t.Result;
            });

            // Asks the server for the same range. The reply is flagged as matching the cache only
            // when a cached result exists and the JSON text is identical.
            var taskGetKnowledgeFromServer = taskGetFromServer.ContinueWith<ReturnDicModel>(t =>
            {

                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("seriesId", selectedSchoolSeries.Id);
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("gradeId", gradeId);
                param.Add("subjectId", typeId);
                param.Add("isTeach", statusId);
                param.Add("startNum", iStartNum.ToString());
                param.Add("endNum", iEndNum.ToString());
                object filterResult = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSeriesCoursewareList, param);
                if (filterResult != null)
                {
                    List<CoursewareListModel> _coursewareList = JsonHelper.ToObject<List<CoursewareListModel>>(filterResult.ToString());
                    return new ReturnDicModel(_coursewareList, filterResult.ToString(), t.Result != null && filterResult.ToString() == t.Result.JsonValue);
                }
                else
                    return null;
            });
            #endregion
            // A result equal to the cache reaches AddCoursewareItem, which ignores it. A null
            // server result shows the LoadDataFail message even when cached rows are already on
            // screen.
            taskGetKnowledgeFromServer.ContinueWith(t =>
            {
                ucSeriesCourseware.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
                    }
                    else
                    {
                        // The message text is looked up by key in the application resources.
                        CustomControlLibrary.IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                }));
            });
        }

        /// <summary>
        /// 动态增加课程列表
        /// </summary>
        /// <param name="result"></param>
        /// <param name="iStartNum"></param>
        /// <param name="iIsFirstLoad"></param>
        private void AddCoursewareItem(ReturnDicModel result, int iStartNum, bool iIsFirstLoad)
        {
            // Nothing changes when the result matches the cache, which keeps the list, and any
            // scroll position, stable when the server repeats the cached data.
            if (!result.IsSameWithCache)
            {
                // A range that starts at row 1 replaces the list; any other start merges into the
                // rows already shown.
                if (iStartNum == 1)
                {
                    coursewareList.Clear();
                }
                List<CoursewareListModel> list = (List<CoursewareListModel>)result.Vaule;

                foreach (var item in list)
                {
                    // Rows are keyed by courseware Id. An existing card is updated in place and a
                    // new Id appends a card, so a response with a repeated Id yields one card
                    // holding the later row's values.
                    CourseModel existItem = coursewareList.FirstOrDefault(t => t.CoursewareId == item.Id);
                    if (existItem == null)
                    {
                        existItem = new CourseModel();
                        existItem.CoursewareId = item.Id;
                        coursewareList.Add(existItem);
                    }
                    existItem.AddDate = item.AddDate;
                    existItem.CoursewareName = item.CoursewareName;
                    existItem.GradeName = item.GradeName;
                    // The subject name is shown as the card's type.
                    existItem.CoursewareType = item.SubjectName;
                    // An IsOriginal of 0 marks the courseware as modifiable; any other value marks
                    // it as not modifiable.
                    existItem.IsModify = item.IsOriginal == 0 ? true : false;
                    // An IsTeach of 0 means not taught; any non-zero value means taught.
                    existItem.IsTeach = item.IsTeach == 0 ? false : true;
                    existItem.OriginalId = item.OriginalId;
                    existItem.CoursewareFaceUri = item.CoverImg;

                }
            }
        }
    }
}
