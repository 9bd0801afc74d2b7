/*
 * Loads courseware lists for the courseware library plugin: one shared list for all school series
 * tabs, plus separate school, personal, recently viewed and growing lists, and the filter
 * dictionaries that drive them. No load can start until UCCoursewareLibPluginLoadedCommand has
 * captured the plugin control, its window, the progress bar and the tab control. Every load runs
 * the same four chained tasks: read the API cache on a worker, apply it on the dispatcher, fetch
 * from the server, then apply the server result only when its JSON differs from the cached text.
 * The selected tab's header, the shared paging counter startNum and the selected filters decide
 * which list a refresh, message or scroll reloads.
 */
using IxroVo.CustomControlLibrary;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoursewareLibPlugin.Views;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using IxroVo.SharePluginLibrary.ViewModels;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;

namespace IxroVo.CoursewareLibPlugin.ViewModels
{
    /// <summary>
    /// 课件库视图模型
    /// </summary>
    public class CoursewareLibViewModel : ViewModelBase
    {
        /// <summary>
        /// Header text of the selected tab, compared with resource strings to choose the list to
        /// reload. A school series tab stores its series display name here, which matches none of
        /// those strings, so it falls through to the branch that loads the shared CoursewareList.
        /// </summary>
        private string tabItemName = string.Empty;  //选中tab的名称
        /// <summary>
        /// One-based start row of the page last requested. All tabs share it; every reload resets
        /// it to 1, and reaching the bottom of a scroll advances it by onePageNum.
        /// </summary>
        private int startNum = 1;   //开始条数
        /// <summary>
        /// Page size. Each request asks for rows startNum to startNum + onePageNum, so with 20 the
        /// first page is 1 to 21 and the next one is 21 to 41.
        /// </summary>
        private int onePageNum = ConfigBase.OnePageCount;   //一页显示条数
        /// <summary>
        /// Number of recently viewed courses to ask for. It is sent as the onePageNum parameter of
        /// GetLastUseCourseware, and that list is never paged.
        /// </summary>
        private int lastViewNum = 8;   //最近浏览条数

        /// <summary>
        /// Owner of the edit, detail and attend-class windows. It is taken from the plugin
        /// control's Tag on load and activated again when an attend-class window closes.
        /// </summary>
        private ModuleTemplateWindow coursewareLibWindow;   //课件库窗口
        /// <summary>
        /// Plugin view captured on load. Its Dispatcher runs every UI-side step of the task chains,
        /// so no load may start before it is set.
        /// </summary>
        private IxroVo.CoursewareLibPlugin.Views.UCCoursewareLibPlugin ucCoursewareLibPlugin;   //UC课件库插件

        /// <summary>
        /// Receives one tab per school series, inserted by LoadSchoolSeries. Its SelectionChanged
        /// event is handled by tabControl_SelectionChanged.
        /// </summary>
        private TabControl tabControl;  //选项卡
        /// <summary>
        /// Shown at the start of every load and hidden in that load's last dispatcher step.
        /// </summary>
        private IxroVoSprocketProgressBar ixrovoProgressBar;    //进度条

        /// <summary>
        /// Backing list for all school series tabs. Each series tab's UCCoursewareLib is bound to
        /// this view model, so every series tab shows this one instance, and switching series
        /// replaces its contents.
        /// </summary>
        private ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel> coursewareList = new ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel>();    //整理过的课件总列表

        /// <summary>
        /// 整理过的课件总列表
        /// </summary>
        public ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel> CoursewareList
        {
            // None of the list property setters raise a change notification. The collections are
            // therefore cleared and refilled in place, and their ObservableCollection events
            // update the views.
            get { return coursewareList; }
            set { coursewareList = value; }
        }

        /// <summary>
        /// 校本课件list
        /// </summary>
        private ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel> schoolCoursewareList = new ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel>();

        /// <summary>
        /// 校本课件List
        /// </summary>
        public ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel> SchoolCoursewareList
        {
            // Filled by AddSchoolCoursewareItem for the school library tab, filtered by grade,
            // subject and status.
            get { return schoolCoursewareList; }
            set { schoolCoursewareList = value; }
        }
        /// <summary>
        /// 个人课件list
        /// </summary>
        private ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel> personalCoursewareList = new ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel>();

        /// <summary>
        /// 个人课件List
        /// </summary>
        public ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel> PersonalCousewareList
        {
            // Filled by AddPersonalCoursewareItem, which places each new course ahead of the first
            // entry with an older AddDate.
            get { return personalCoursewareList; }
            set { personalCoursewareList = value; }
        }
        /// <summary>
        /// 最近浏览课件List
        /// </summary>
        private ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel> lastViewCoursewareList = new ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel>();

        /// <summary>
        /// 最近浏览课件List
        /// </summary>
        public ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel> LastViewCoursewareList
        {
            // Rebuilt in full by AddLastViewCoursewareItem whenever the returned data changes.
            get { return lastViewCoursewareList; }
            set { lastViewCoursewareList = value; }
        }
        /// <summary>
        /// 成长课件List
        /// </summary>
        private ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel> growingCoursewareList = new ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel>();

        /// <summary>
        /// 成长课件List
        /// </summary>
        public ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel> GrowingCoursewareList
        {
            // Filled by AddGrowingCoursewareItem. What it holds depends on SelectedSeries and
            // SearchCondition at the moment each request runs.
            get { return growingCoursewareList; }
            set { growingCoursewareList = value; }
        }

        /// <summary>
        /// 离线课件List
        /// </summary>
        private ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel> offlineCoursewareList = new ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel>();

        /// <summary>
        /// 离线课件List
        /// </summary>
        public ObservableCollection<IxroVo.SharePluginLibrary.Models.CourseModel> OfflineCoursewareList
        {
            get { return offlineCoursewareList; }
            set { offlineCoursewareList = value; }
        }

        /// <summary>
        /// One entry per school series tab. LoadSchoolSeries adds a series here when it inserts its
        /// tab and checks this list by Id, so a series returned by both the cache and the server
        /// gets only one tab.
        /// </summary>
        private ObservableCollection<IxroVo.CoreLibrary.Models.DicModel> schoolSeriesList = new ObservableCollection<IxroVo.CoreLibrary.Models.DicModel>();    //校本课件系列列表

        /// <summary>
        /// 校本课件系列列表
        /// </summary>
        public ObservableCollection<IxroVo.CoreLibrary.Models.DicModel> SchoolSeriesList
        {
            get { return schoolSeriesList; }
            set { schoolSeriesList = value; }
        }

        /// <summary>
        /// Series whose courses CoursewareList holds. LoadSchoolSeries sets it for the first
        /// series, and tabControl_SelectionChanged sets it on a switch after comparing it by
        /// reference with the tab's Tag.
        /// </summary>
        private DicModel selectedSchoolSeries = null;    //选中的校本课件系列

        /// <summary>
        /// 选中的校本课件系列
        /// </summary>
        public DicModel SelectedSchoolSeries
        {
            get { return selectedSchoolSeries; }
            set
            {
                selectedSchoolSeries = value;
                RaisePropertyChanged("SelectedSchoolSeries");
            }
        }

        /// <summary>
        /// Public growing series dictionary. It is set from the cache and set again from the server
        /// only when the server JSON differs.
        /// </summary>
        private List<IxroVo.CoreLibrary.Models.DicModel> seriesList = null;    //系列列表

        /// <summary>
        /// 系列列表
        /// </summary>
        public List<IxroVo.CoreLibrary.Models.DicModel> SeriesList
        {
            get { return seriesList; }
            set
            {
                seriesList = value;
                RaisePropertyChanged("SeriesList");
            }
        }

        /// <summary>
        /// Sent as seriesId by LoadGrowingCoursewareList. It is reset to the first entry whenever
        /// SeriesList is replaced.
        /// </summary>
        private DicModel selectedSeries = null;    //选中的系列

        /// <summary>
        /// 选中的系列
        /// </summary>
        public DicModel SelectedSeries
        {
            get { return selectedSeries; }
            set
            {
                selectedSeries = value;
                RaisePropertyChanged("SelectedSeries");
            }
        }

        /// <summary>
        /// Free text sent as searchContent with the growing courseware request; SearchCommand runs
        /// that request.
        /// </summary>
        private string searchCondition = string.Empty;  //搜索条件

        /// <summary>
        /// 搜索条件
        /// </summary>
        public string SearchCondition
        {
            get { return searchCondition; }
            set
            {
                searchCondition = value;
                RaisePropertyChanged("SearchCondition");
            }
        }

        /// <summary>
        /// The course last opened for editing, viewing or creation. Each of those commands
        /// overwrites it.
        /// </summary>
        private IxroVo.SharePluginLibrary.Models.CourseModel selectedCourseModel = null;  //选中的课件

        /// <summary>
        /// 选中的课件
        /// </summary>
        public IxroVo.SharePluginLibrary.Models.CourseModel SelectedCourseModel
        {
            get { return selectedCourseModel; }
            set { selectedCourseModel = value; }
        }

        /// <summary>
        /// Subject dictionary; the Id of the selected entry is sent as subjectId by the series and
        /// school list loads.
        /// </summary>
        private List<IxroVo.CoreLibrary.Models.DicModel> typeList = null;    //课件类型列表

        /// <summary>
        /// 课件类型列表
        /// </summary>
        public List<IxroVo.CoreLibrary.Models.DicModel> TypeList
        {
            get { return typeList; }
            set
            {
                typeList = value;
                RaisePropertyChanged("TypeList");
            }
        }

        /// <summary>
        /// Selected subject. When it is null, subjectId is sent empty.
        /// </summary>
        private DicModel selectedType = null;    //选中的课件类型

        /// <summary>
        /// 选中的课件类型
        /// </summary>
        public DicModel SelectedType
        {
            get { return selectedType; }
            set
            {
                selectedType = value;
                RaisePropertyChanged("SelectedType");
            }
        }

        /// <summary>
        /// Grade dictionary; the Id of the selected entry is sent as gradeId.
        /// </summary>
        private List<IxroVo.CoreLibrary.Models.DicModel> gradeList = null;    //年级列表

        /// <summary>
        /// 年级列表
        /// </summary>
        public List<IxroVo.CoreLibrary.Models.DicModel> GradeList
        {
            get { return gradeList; }
            set
            {
                gradeList = value;
                RaisePropertyChanged("GradeList");
            }
        }

        /// <summary>
        /// Defaults to the grade whose Tag text equals the text of the current class's GradeLevel,
        /// or to the first grade when none matches.
        /// </summary>
        private DicModel selectedGrade = null;    //选中的年级

        /// <summary>
        /// 选中的年级
        /// </summary>
        public DicModel SelectedGrade
        {
            get { return selectedGrade; }
            set
            {
                selectedGrade = value;
                RaisePropertyChanged("SelectedGrade");
            }
        }

        /// <summary>
        /// Course status dictionary; the Id of the selected entry is sent as isTeach.
        /// </summary>
        private List<IxroVo.CoreLibrary.Models.DicModel> statusList = null;    //状态列表

        /// <summary>
        /// 状态列表
        /// </summary>
        public List<IxroVo.CoreLibrary.Models.DicModel> StatusList
        {
            get { return statusList; }
            set
            {
                statusList = value;
                RaisePropertyChanged("StatusList");
            }
        }

        /// <summary>
        /// Reset to the first status whenever StatusList is replaced.
        /// </summary>
        private DicModel selectedStatus = null;    //选中的状态

        /// <summary>
        /// 选中的状态
        /// </summary>
        public DicModel SelectedStatus
        {
            get { return selectedStatus; }
            set
            {
                selectedStatus = value;
                RaisePropertyChanged("SelectedStatus");
            }
        }

        /// <summary>
        /// 课件库ViewModel
        /// </summary>
        public CoursewareLibViewModel()
        {
            // Any AddCoursewareModel message reloads the first page of the list behind the
            // selected tab. The last branch covers every header that matches none of the three
            // names, series tabs included, and reloads CoursewareList for selectedSchoolSeries.
            // These loads use the progress bar and the plugin's dispatcher, which exist only after
            // the loaded command has run.
            Messenger.Default.Register<AddCoursewareModel>(this, m =>
            {
                // Paging restarts at 1. The true argument makes the add step clear the list before
                // merging, so only a fresh first page remains.
                startNum = 1;
                if (tabItemName == Application.Current.Resources["SchoolCoursewareLib"].ToString())
                {
                    LoadSchoolCoursewareList(startNum, startNum + onePageNum, true);
                }
                else if (tabItemName == Application.Current.Resources["PersonalCourseware"].ToString())
                {
                    LoadPersonalCoursewareList(startNum, startNum + onePageNum, true);                  
                }
                else if (tabItemName == Application.Current.Resources["GrowingCoursewareCenter"].ToString())
                {
                    LoadGrowingCoursewareList(startNum, startNum + onePageNum, true);
                }
                else
                {
                    LoadCoursewareList(startNum, startNum + onePageNum, true);
                }
            });
        }

        /// <summary>
        /// 删除课件事件处理程序
        /// </summary>
        void ucCoursewareDetail_DeleteCompleted()
        {
            // Handles a detail window's DeleteCompleted. It reloads the first page of the personal
            // list and the recently viewed list whichever tab is selected, so both are read again
            // after a delete.
            startNum = 1;
            LoadPersonalCoursewareList(startNum, startNum + onePageNum, true);
            LoadLastViewCoursewareList();
        }

        /// <summary>
        /// 装载学校系列列表，岗位类型列表，年级列表，课件状态列表，系列列表，课件列表
        /// </summary>
        private void LoadSchoolSeries()
        {
            // Called once from the loaded command, before any tab is chosen. It chains four tasks:
            // cache read, cached apply, server read and server apply. The bar stays visible until
            // the last of them.
            ixrovoProgressBar.Visibility = Visibility.Visible;

            //从缓存中拿出课件数据
            Task<Dictionary<string, ReturnDicModel>> taskLoadCourseDataFromCache = Task.Factory.StartNew<Dictionary<string, ReturnDicModel>>(() =>
            {
                // All six keys are added up front with null, so the apply steps can index any of
                // them without a missing-key exception. A null entry means that source gave
                // nothing.
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();    //向UI主线程返回的字典
                dicResult.Add("SchoolSeries", null);
                dicResult.Add("TypeList", null);
                dicResult.Add("GradeList", null);
                dicResult.Add("StatusList", null);
                dicResult.Add("SeriesList", null);
                dicResult.Add("CoursewareList", null);

                #region 返回学校系列
                //学校系列
                Dictionary<string, string> paramSeries = new Dictionary<string, string>();
                paramSeries.Add("teacherId", ConfigBase.TeacherId);
                string resultSeriesCacheJson = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolSeries, paramSeries);
                string schoolSeriesId = string.Empty;   //学校系列ID
                // An empty cache result leaves the entry null and schoolSeriesId empty, so the
                // cached course request is sent without a series.
                if (!string.IsNullOrEmpty(resultSeriesCacheJson))
                {
                    //反序列化
                    List<IxroVo.CoreLibrary.Models.DicModel> seriesList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.DicModel>>(resultSeriesCacheJson);
                    dicResult["SchoolSeries"] = new ReturnDicModel(seriesList, resultSeriesCacheJson, false);
                    if (seriesList.Count > 0)
                    {
                        // The first series becomes the default for the course request below,
                        // matching the tab the apply step selects.
                        schoolSeriesId = seriesList[0].Id;
                    }
                }
                #endregion

                #region 返回岗位类型列表
                //岗位类型列表
                string resultTypeCache = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareSubjectList, null);
                string subjectId = string.Empty;   //学科ID
                if (!string.IsNullOrEmpty(resultTypeCache))
                {
                    List<IxroVo.CoreLibrary.Models.DicModel> typeList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.DicModel>>(resultTypeCache);
                    dicResult["TypeList"] = new ReturnDicModel(typeList, resultTypeCache, false);
                    if (typeList.Count > 0)
                    {
                        // The first subject is the default subjectId, just as the apply step sets
                        // SelectedType to the first entry.
                        subjectId = typeList[0].Id;
                    }
                }
                #endregion

                #region 返回年级列表
                //年级列表
                string resultGradeCache = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareGradeList, null);
                string gradeId = string.Empty;   //年级ID
                if (!string.IsNullOrEmpty(resultGradeCache))
                {
                    List<IxroVo.CoreLibrary.Models.DicModel> gradeList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.DicModel>>(resultGradeCache);
                    dicResult["GradeList"] = new ReturnDicModel(gradeList, resultGradeCache, false);

                    // The grade is matched on text: a Tag whose text is "3" matches a GradeLevel
                    // whose text is "3". With no match the first grade is used, and with an empty
                    // list gradeId stays empty.
                    var dicModel = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                    if (dicModel == null)
                    {
                        if (gradeList.Count > 0)
                        {
                            gradeId = gradeList[0].Id;
                        }
                    }
                    else
                    {
                        gradeId = dicModel.Id;
                    }
                }
                #endregion

                #region 返回课件状态列表
                //课件状态列表
                string resultStatusCache = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCourseStatus, null);
                string isTeachId = string.Empty;   //是否关联上课ID
                if (!string.IsNullOrEmpty(resultStatusCache))
                {
                    List<IxroVo.CoreLibrary.Models.DicModel> statusList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.DicModel>>(resultStatusCache);
                    dicResult["StatusList"] = new ReturnDicModel(statusList, resultStatusCache, false);
                    if (statusList.Count > 0)
                    {
                        // The first status is the default isTeach value.
                        isTeachId = statusList[0].Id;
                    }
                }
                #endregion

                #region 返回系列列表
                //系列列表
                string resultSeries = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetGrowingPublicSeries, null);
                string seriesId1 = string.Empty;   //系列ID
                if (!string.IsNullOrEmpty(resultSeries))
                {
                    List<IxroVo.CoreLibrary.Models.DicModel> seriesList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.DicModel>>(resultSeries);
                    dicResult["SeriesList"] = new ReturnDicModel(seriesList, resultSeries, false);
                    if (seriesList.Count > 0)
                    {
                        seriesId1 = seriesList[0].Id;
                    }
                }
                #endregion

                #region 返回校本课件列表
                //缓存的课件列表参数
                Dictionary<string, string> paramCourse = new Dictionary<string, string>();
                // The course request is built from the defaults picked above, not from the
                // Selected properties, because those are only set later by the dispatcher step.
                paramCourse.Add("seriesId", schoolSeriesId);
                paramCourse.Add("teacherId", ConfigBase.TeacherId);
                paramCourse.Add("gradeId", gradeId);
                paramCourse.Add("subjectId", subjectId);
                paramCourse.Add("isTeach", isTeachId);
                paramCourse.Add("startNum", "1");
                // endNum is onePageNum + 1, the same range startNum + onePageNum gives with
                // startNum at 1, so later pages follow on from this one.
                paramCourse.Add("endNum", (onePageNum + 1).ToString());
                string resultCourseCacheJson = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSeriesCoursewareList, paramCourse);
                if (!string.IsNullOrEmpty(resultCourseCacheJson))
                {
                    //反序列化
                    List<IxroVo.CoreLibrary.Models.CoursewareListModel> courseList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.CoursewareListModel>>(resultCourseCacheJson);
                    // Stored with its raw JSON so the server step can compare the two texts. The
                    // false flag marks it as not yet compared.
                    dicResult["CoursewareList"] = new ReturnDicModel(courseList, resultCourseCacheJson, false);
                }
                #endregion



                return dicResult;
            });

            //处理从缓存中拿出的课件数据，把数据绑定到UI，用UI主线程做
            Task<Dictionary<string, ReturnDicModel>> taskReadCourseDataFromCache = taskLoadCourseDataFromCache.ContinueWith(t =>
            {
                // BeginInvoke queues the apply and returns at once, so this continuation passes
                // the cached results to the server step without waiting. The cached apply is still
                // queued on the dispatcher ahead of the server apply.
                ucCoursewareLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    #region 加入校本课件系列页
                    //加入校本课件系列页
                    if (t.Result["SchoolSeries"] != null)
                    {
                        List<IxroVo.CoreLibrary.Models.DicModel> seriesList = t.Result["SchoolSeries"].Vaule as List<IxroVo.CoreLibrary.Models.DicModel>;

                        // A tab is added for each series not yet in schoolSeriesList, which is
                        // empty when the plugin first loads, so each cached series gets a tab.
                        foreach (var item in seriesList)
                        {
                            var seriesModel = schoolSeriesList.FirstOrDefault(s => s.Id == item.Id);
                            TabItem tabItem = new TabItem();
                            tabItem.Header = item.DisplayName;

                            if (seriesModel == null)
                            {
                                tabItem.Tag = item;
                                schoolSeriesList.Add(item);

                                // Only the series at index 0 is selected and made current.
                                // SelectedSchoolSeries is set before the tab is inserted, so
                                // tabControl_SelectionChanged finds the Tag already equal to it
                                // and does not start a second load.
                                if (seriesList.IndexOf(item) == 0)
                                {
                                    tabItem.IsSelected = true;

                                    this.SelectedSchoolSeries = item;
                                }

                                // Each tab is inserted at its series' index in the returned list,
                                // so series tabs come ahead of the tabs already in the control and
                                // keep the server's order.
                                tabControl.Items.Insert(seriesList.IndexOf(item), tabItem);
                                // Each tab gets its own UCCoursewareLib, but they all use this
                                // view model as DataContext and so show the same CoursewareList.
                                UCCoursewareLib ucCoursewareLib = new UCCoursewareLib();
                                ucCoursewareLib.DataContext = this;
                                tabItem.Content = ucCoursewareLib;
                            }
                        }
                    }
                    #endregion

                    #region 显示岗位类型
                    if (t.Result["TypeList"] != null)
                    {
                        this.TypeList = t.Result["TypeList"].Vaule as List<IxroVo.CoreLibrary.Models.DicModel>;
                        // The first entry becomes the default filter; an empty list selects none.
                        this.SelectedType = typeList.FirstOrDefault();
                    }
                    #endregion

                    #region 显示年级
                    if (t.Result["GradeList"] != null)
                    {
                        this.GradeList = t.Result["GradeList"].Vaule as List<IxroVo.CoreLibrary.Models.DicModel>;
                        // Uses the same grade rule as the worker step, so the selection matches
                        // the gradeId already sent in the cached course request.
                        var dicModel = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                        if (dicModel == null)
                        {
                            this.SelectedGrade = gradeList.FirstOrDefault();
                        }
                        else
                        {
                            this.SelectedGrade = dicModel;
                        }
                    }
                    #endregion

                    #region 显示课件状态
                    if (t.Result["StatusList"] != null)
                    {
                        this.StatusList = t.Result["StatusList"].Vaule as List<IxroVo.CoreLibrary.Models.DicModel>;
                        this.SelectedStatus = statusList.FirstOrDefault();
                    }
                    #endregion

                    #region 显示系列
                    if (t.Result["SeriesList"] != null)
                    {
                        // Replacing a dictionary resets its selection to the first entry.
                        this.SeriesList = t.Result["SeriesList"].Vaule as List<IxroVo.CoreLibrary.Models.DicModel>;
                        this.SelectedSeries = seriesList.FirstOrDefault();
                    }
                    #endregion

                    #region 显示课件
                    if (t.Result["CoursewareList"] != null)
                    {
                        // The cached first page replaces whatever CoursewareList held before.
                        startNum = 1;
                        AddCoursewareItem(t.Result["CoursewareList"], startNum, true);
                    }
                    #endregion
                }));
                return t.Result;
            });

            //从服务器拿出课件数据
            Task<Dictionary<string, ReturnDicModel>> taskLoadCourseDataFromServer = taskReadCourseDataFromCache.ContinueWith(t =>
            {
                // Uses the same six keys as the cache step. A null entry here means the server
                // returned nothing for that source, and the apply step then leaves the cached data
                // on screen.
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();    //向UI主线程返回的字典
                dicResult.Add("SchoolSeries", null);
                dicResult.Add("TypeList", null);
                dicResult.Add("GradeList", null);
                dicResult.Add("StatusList", null);
                dicResult.Add("SeriesList", null);
                dicResult.Add("CoursewareList", null);

                #region 返回学校系列
                //学校系列
                Dictionary<string, string> paramSeries = new Dictionary<string, string>();
                paramSeries.Add("teacherId", ConfigBase.TeacherId);
                object resultSeries = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolSeries, paramSeries);
                string schoolSeriesId = string.Empty;   //学校系列ID
                // A null response leaves the entry null and schoolSeriesId empty. A non-null one
                // is turned into text with ToString, both for parsing and for comparison.
                if (resultSeries != null)
                {
                    //反序列化
                    List<IxroVo.CoreLibrary.Models.DicModel> seriesList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.DicModel>>(resultSeries.ToString());
                    // The flag is true only when a cached entry existed and its JsonValue equals
                    // the server text exactly. Any difference, even in spacing, counts as changed.
                    dicResult["SchoolSeries"] = new ReturnDicModel(seriesList, resultSeries.ToString(), t.Result["SchoolSeries"] != null &&
                        resultSeries.ToString() == t.Result["SchoolSeries"].JsonValue);
                    if (seriesList.Count > 0)
                    {
                        // The defaults are worked out again from the server lists, so if the
                        // dictionaries changed, the server course request can use other ids than
                        // the cached one.
                        schoolSeriesId = seriesList[0].Id;
                    }
                }
                #endregion

                #region 返回岗位类型列表
                //岗位类型列表
                object resultType = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareSubjectList, null);
                string subjectId = string.Empty;   //学科ID
                if (resultType != null)
                {
                    List<IxroVo.CoreLibrary.Models.DicModel> typeList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.DicModel>>(resultType.ToString());
                    dicResult["TypeList"] = new ReturnDicModel(typeList, resultType.ToString(), t.Result["TypeList"] != null &&
                        resultType.ToString() == t.Result["TypeList"].JsonValue);
                    if (typeList.Count > 0)
                    {
                        subjectId = typeList[0].Id;
                    }
                }
                #endregion

                #region 返回年级列表
                //年级列表
                object resultGradeList = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareGradeList, null);
                string gradeId = string.Empty;   //年级ID
                if (resultGradeList != null)
                {
                    List<IxroVo.CoreLibrary.Models.DicModel> gradeList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.DicModel>>(resultGradeList.ToString());
                    dicResult["GradeList"] = new ReturnDicModel(gradeList, resultGradeList.ToString(), t.Result["GradeList"] != null &&
                        resultGradeList.ToString() == t.Result["GradeList"].JsonValue);

                    var dicModel = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                    if (dicModel == null)
                    {

                        if (gradeList.Count > 0)
                        {
                            gradeId = gradeList[0].Id;
                        }
                    }
                    else
                    {
                        gradeId = dicModel.Id;
                    }
                }
                #endregion

                #region 返回课件状态列表
                //课件状态列表
                object resultStatusList = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCourseStatus, null);
                string isTeachId = string.Empty;   //是否关联上课ID
                if (resultStatusList != null)
                {
                    List<IxroVo.CoreLibrary.Models.DicModel> statusList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.DicModel>>(resultStatusList.ToString());
                    dicResult["StatusList"] = new ReturnDicModel(statusList, resultStatusList.ToString(), t.Result["StatusList"] != null &&
                        resultStatusList.ToString() == t.Result["StatusList"].JsonValue);
                    if (statusList.Count > 0)
                    {
                        isTeachId = statusList[0].Id;
                    }
                }
                #endregion

                #region 返回系列列表
                //系列列表
                object resultSeries1 = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetGrowingPublicSeries, null);
                string seriesId = string.Empty;   //系列ID
                if (resultSeries1 != null)
                {
                    List<IxroVo.CoreLibrary.Models.DicModel> seriesList = JsonHelper.ToObject<List<DicModel>>(resultSeries1.ToString());
                    dicResult["SeriesList"] = new ReturnDicModel(seriesList, resultSeries1.ToString(), t.Result["SeriesList"] != null &&
                        resultSeries1.ToString() == t.Result["SeriesList"].JsonValue);
                    if (seriesList.Count > 0)
                    {
                        seriesId = seriesList[0].Id;
                    }
                }
                #endregion

                #region 返回校本课件列表
                //缓存的课件列表参数
                Dictionary<string, string> paramCourse = new Dictionary<string, string>();
                // Built the same way as the cached request, so both texts answer the same query
                // and can be compared.
                paramCourse.Add("seriesId", schoolSeriesId);
                paramCourse.Add("teacherId", ConfigBase.TeacherId);
                paramCourse.Add("gradeId", gradeId);
                paramCourse.Add("subjectId", subjectId);
                paramCourse.Add("isTeach", isTeachId);
                paramCourse.Add("startNum", "1");
                paramCourse.Add("endNum", (onePageNum + 1).ToString());
                object resultCourse = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSeriesCoursewareList, paramCourse);
                if (resultCourse != null)
                {
                    //反序列化
                    List<IxroVo.CoreLibrary.Models.CoursewareListModel> courseList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.CoursewareListModel>>(resultCourse.ToString());
                    // Compared with the cached course JSON. When the two are equal,
                    // AddCoursewareItem leaves the cached page on screen.
                    dicResult["CoursewareList"] = new ReturnDicModel(courseList, resultCourse.ToString(), t.Result["CoursewareList"] != null &&
                        resultCourse.ToString() == t.Result["CoursewareList"].JsonValue);
                }
                #endregion

                return dicResult;
            });

            //处理课件数据
            taskLoadCourseDataFromServer.ContinueWith(t =>
            {
                ucCoursewareLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    #region 加入校本课件系列页
                    //加入校本课件系列页
                    if (t.Result["SchoolSeries"] != null)
                    {
                        // Tabs are only added when the series JSON changed, and only for series
                        // missing from schoolSeriesList. Tabs already present are never removed
                        // here.
                        if (!t.Result["SchoolSeries"].IsSameWithCache)
                        {
                            List<IxroVo.CoreLibrary.Models.DicModel> seriesList = t.Result["SchoolSeries"].Vaule as List<IxroVo.CoreLibrary.Models.DicModel>;

                            foreach (var item in seriesList)
                            {
                                var seriesModel = schoolSeriesList.FirstOrDefault(s => s.Id == item.Id);
                                TabItem tabItem = new TabItem();
                                tabItem.Header = item.DisplayName;

                                if (seriesModel == null)
                                {
                                    tabItem.Tag = item;
                                    schoolSeriesList.Add(item);

                                    // If the cache had no series, the first server series is
                                    // selected here. If it had some, index 0 is usually present
                                    // already and nothing is selected again.
                                    if (seriesList.IndexOf(item) == 0)
                                    {
                                        tabItem.IsSelected = true;

                                        this.SelectedSchoolSeries = item;
                                    }

                                    tabControl.Items.Insert(seriesList.IndexOf(item), tabItem);
                                    UCCoursewareLib ucCoursewareLib = new UCCoursewareLib();
                                    ucCoursewareLib.DataContext = this;
                                    tabItem.Content = ucCoursewareLib;
                                }
                            }
                        }
                    }
                    #endregion

                    #region 显示岗位类型
                    if (t.Result["TypeList"] != null)
                    {
                        // An unchanged dictionary keeps both its list and the user's current
                        // selection. A changed one is replaced and its selection reset to the
                        // first entry.
                        if (!t.Result["TypeList"].IsSameWithCache)
                        {
                            this.TypeList = t.Result["TypeList"].Vaule as List<IxroVo.CoreLibrary.Models.DicModel>;
                            this.SelectedType = typeList.FirstOrDefault();
                        }
                    }
                    #endregion

                    #region 显示年级
                    if (t.Result["GradeList"] != null)
                    {
                        if (!t.Result["GradeList"].IsSameWithCache)
                        {
                            this.GradeList = t.Result["GradeList"].Vaule as List<IxroVo.CoreLibrary.Models.DicModel>;
                            var dicModel = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                            if (dicModel == null)
                            {
                                this.SelectedGrade = gradeList.FirstOrDefault();
                            }
                            else
                            {
                                this.SelectedGrade = dicModel;
                            }
                        }
                    }
                    #endregion

                    #region 显示课件状态
                    if (t.Result["StatusList"] != null)
                    {
                        if (!t.Result["StatusList"].IsSameWithCache)
                        {
                            this.StatusList = t.Result["StatusList"].Vaule as List<IxroVo.CoreLibrary.Models.DicModel>;
                            this.SelectedStatus = statusList.FirstOrDefault();
                        }
                    }
                    #endregion

                    #region 显示系列
                    if (t.Result["SeriesList"] != null)
                    {
                        if (!t.Result["SeriesList"].IsSameWithCache)
                        {
                            this.SeriesList = t.Result["SeriesList"].Vaule as List<IxroVo.CoreLibrary.Models.DicModel>;
                            this.SelectedSeries = seriesList.FirstOrDefault();
                        }
                    }
                    #endregion

                    #region 显示课件
                    // Called even when nothing changed, because AddCoursewareItem itself skips a
                    // result flagged as the same as the cache.
                    if (t.Result["CoursewareList"] != null)
                    {
                        startNum = 1;
                        AddCoursewareItem(t.Result["CoursewareList"], startNum, true);
                    }
                    #endregion

                    // Only this final step hides the bar, so it stays visible through the whole
                    // server fetch.
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });
        }

        /// <summary>
        /// 装载课件列表
        /// </summary>
        /// <param name="iStartNum">开始条数</param>
        /// <param name="iEndNum">结束条数</param>
        /// <param name="iIsFirstLoad">是否第一次装载</param>
        private void LoadCoursewareList(int iStartNum, int iEndNum, bool iIsFirstLoad)
        {
            // Loads one page of the selected school series' courses into CoursewareList, first
            // from the cache and then from the server.
            ixrovoProgressBar.Visibility = Visibility.Visible;

            //把选中的条件赋值到临时变量中
            string gradeId = string.Empty;
            // The filters are copied into locals on the calling thread. Both worker steps then
            // send the same values, even if the user changes a filter in between.
            if (selectedGrade != null)
            {
                gradeId = selectedGrade.Id;
            }
            string typeId = string.Empty;
            if (selectedType != null)
            {
                typeId = selectedType.Id;
            }
            string statusId = string.Empty;
            if (selectedStatus != null)
            {
                statusId = selectedStatus.Id;
            }
            // With no school series selected, the series is sent empty.
            string schoolSeriesId = string.Empty;
            if (selectedSchoolSeries != null)
            {
                schoolSeriesId = selectedSchoolSeries.Id;
            }

            //从缓存中拿出课件数据
            Task<ReturnDicModel> taskLoadCourseDataFromCache = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("seriesId", schoolSeriesId);
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("gradeId", gradeId);
                param.Add("subjectId", typeId);
                param.Add("isTeach", statusId);
                param.Add("startNum", iStartNum.ToString()); ;
                param.Add("endNum", iEndNum.ToString());
                // On a cache miss the step returns null. The apply step then shows nothing, and
                // the server step has nothing to compare with.
                string resultCache = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSeriesCoursewareList, param);
                if (!string.IsNullOrEmpty(resultCache))
                {
                    List<IxroVo.CoreLibrary.Models.CoursewareListModel> courseList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.CoursewareListModel>>(resultCache);
                    return new ReturnDicModel(courseList, resultCache, false);
                }
                return null;
            });

            //处理从缓存中拿出的课件数据，把数据绑定到UI，用UI主线程做
            Task<ReturnDicModel> taskReadCourseDataFromCache = taskLoadCourseDataFromCache.ContinueWith(t =>
            {
                ucCoursewareLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Cached data goes on screen at once. With iIsFirstLoad true, the list is
                    // cleared first.
                    if (t.Result != null)
                    {
                        AddCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
                    }
                }));
                return t.Result;
            });

            //从服务器拿出课件数据
            Task<ReturnDicModel> taskLoadCourseDataFromServer = taskReadCourseDataFromCache.ContinueWith(t =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("seriesId", schoolSeriesId);
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("gradeId", gradeId);
                param.Add("subjectId", typeId);
                param.Add("isTeach", statusId);
                param.Add("startNum", iStartNum.ToString()); ;
                param.Add("endNum", iEndNum.ToString());
                // The server request runs whether or not the cache had data.
                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSeriesCoursewareList, param);
                if (result != null)
                {
                    List<IxroVo.CoreLibrary.Models.CoursewareListModel> courseList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.CoursewareListModel>>(result.ToString());
                    // The flag is true only when the cache had data and its text equals the server
                    // text. A server page with no cached counterpart always counts as changed.
                    return new ReturnDicModel(courseList, result.ToString(), t.Result != null &&
                        result.ToString() == t.Result.JsonValue);
                }
                return null;
            });

            //处理课件数据
            taskLoadCourseDataFromServer.ContinueWith(t =>
            {
                ucCoursewareLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A null server result shows LoadDataFail even when cached items are already
                    // on screen; those items stay.
                    if (t.Result != null)
                    {
                        AddCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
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
        /// 添加课件item到整理过的课件总列表中
        /// </summary>
        /// <param name="result">返回的学校课件字符串</param>
        /// <param name="iStartNum">开始条数</param>
        /// <param name="iIsFirstLoad">是否第一次装载</param>
        private void AddCoursewareItem(ReturnDicModel result, int iStartNum, bool iIsFirstLoad)
        {
            // An unchanged result does nothing, so a server page identical to the cached page
            // keeps the items the cache step created.
            if (!result.IsSameWithCache)
            {
                List<IxroVo.CoreLibrary.Models.CoursewareListModel> store = result.Vaule as List<IxroVo.CoreLibrary.Models.CoursewareListModel>;

                // A first page replaces the list, and later pages are merged into it.
                if (iIsFirstLoad)
                {
                    //首次载入数据
                    coursewareList.Clear();
                }

                foreach (var item in store)
                {
                    #region 转换并添加进总列表中
                    // Courses are matched by Id, so a course returned in two overlapping pages, or
                    // by both cache and server, is updated in place rather than added twice. For
                    // example, a list of A, B merged with a page of B, C gives A, B, C.
                    var courseItem = coursewareList.FirstOrDefault(t => t.CoursewareId == item.Id);
                    if (courseItem == null)
                    {
                        courseItem = new IxroVo.SharePluginLibrary.Models.CourseModel();
                        courseItem.CoursewareId = item.Id;
                        // The cover image is set only when the entry is created. The fields below
                        // are refreshed on every merge.
                        courseItem.CoursewareFaceUri = item.CoverImg;
                        coursewareList.Add(courseItem);
                    }
                    courseItem.AddDate = item.AddDate;
                    courseItem.CoursewareName = item.CoursewareName;
                    courseItem.GradeName = item.GradeName;
                    courseItem.CoursewareType = item.SubjectName;
                    // IsModify is true only when IsOriginal is 0, and IsTeach is false only when
                    // IsTeach is 0. For example, IsOriginal 1 with IsTeach 2 gives IsModify false
                    // and IsTeach true.
                    courseItem.IsModify = item.IsOriginal == 0 ? true : false;
                    courseItem.IsTeach = item.IsTeach == 0 ? false : true;
                    courseItem.OriginalId = item.OriginalId;
                    #endregion
                }
            }
        }

        /// <summary>
        /// 装载校本课件列表
        /// </summary>
        /// <param name="iStartNum">开始条数</param>
        /// <param name="iEndNum">结束条数</param>
        /// <param name="iIsFirstLoad">是否第一次装载</param>
        private void LoadSchoolCoursewareList(int iStartNum, int iEndNum, bool iIsFirstLoad)
        {
            // Loads a page of school courseware into SchoolCoursewareList with the same four-step
            // chain as LoadCoursewareList. It filters by grade, subject and status but not by
            // series.
            ixrovoProgressBar.Visibility = Visibility.Visible;

            //把选中的条件赋值到临时变量中
            string gradeId = string.Empty;
            // The filters are captured once, so the cached and server requests match and their
            // texts can be compared.
            if (selectedGrade != null)
            {
                gradeId = selectedGrade.Id;
            }
            string typeId = string.Empty;
            if (selectedType != null)
            {
                typeId = selectedType.Id;
            }
            string statusId = string.Empty;
            if (selectedStatus != null)
            {
                statusId = selectedStatus.Id;
            }

            //从缓存中拿出课件数据
            Task<ReturnDicModel> taskLoadCourseDataFromCache = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("gradeId", gradeId);
                param.Add("subjectId", typeId);
                param.Add("isTeach", statusId);
                param.Add("startNum", iStartNum.ToString());
                param.Add("endNum", iEndNum.ToString());
                // GetSchoolCoursewareList is called without a seriesId, unlike the course request
                // for the series tabs.
                string resultCache = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolCoursewareList, param);
                if (!string.IsNullOrEmpty(resultCache))
                {
                    List<IxroVo.CoreLibrary.Models.CoursewareListModel> courseList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.CoursewareListModel>>(resultCache);
                    return new ReturnDicModel(courseList, resultCache, false);
                }
                return null;
            });

            //处理从缓存中拿出的课件数据，把数据绑定到UI，用UI主线程做
            Task<ReturnDicModel> taskReadCourseDataFromCache = taskLoadCourseDataFromCache.ContinueWith(t =>
            {
                ucCoursewareLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddSchoolCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
                    }
                }));
                return t.Result;
            });

            //从服务器拿出课件数据
            Task<ReturnDicModel> taskLoadCourseDataFromServer = taskReadCourseDataFromCache.ContinueWith(t =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("gradeId", gradeId);
                param.Add("subjectId", typeId);
                param.Add("isTeach", statusId);
                param.Add("startNum", iStartNum.ToString());
                param.Add("endNum", iEndNum.ToString());
                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolCoursewareList, param);
                if (result != null)
                {
                    List<IxroVo.CoreLibrary.Models.CoursewareListModel> courseList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.CoursewareListModel>>(result.ToString());
                    return new ReturnDicModel(courseList, result.ToString(), t.Result != null &&
                        result.ToString() == t.Result.JsonValue);
                }
                return null;
            });

            //处理课件数据
            taskLoadCourseDataFromServer.ContinueWith(t =>
            {
                ucCoursewareLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // On failure the message is shown and any cached items stay in the list.
                    if (t.Result != null)
                    {
                        AddSchoolCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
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
        /// 添加课件item到整理过的课件总列表中
        /// </summary>
        /// <param name="result">返回的学校课件字符串</param>
        /// <param name="iStartNum">开始条数</param>
        /// <param name="iIsFirstLoad">是否第一次装载</param>
        private void AddSchoolCoursewareItem(ReturnDicModel result, int iStartNum, bool iIsFirstLoad)
        {
            // Merges the same way as AddCoursewareItem, but into schoolCoursewareList, and it
            // refreshes the cover image on every merge rather than only on creation.
            if (!result.IsSameWithCache)
            {
                List<IxroVo.CoreLibrary.Models.CoursewareListModel> store = result.Vaule as List<IxroVo.CoreLibrary.Models.CoursewareListModel>;

                if (iIsFirstLoad)
                {
                    //首次载入数据
                    schoolCoursewareList.Clear();
                }

                foreach (var item in store)
                {
                    #region 转换并添加进总列表中
                    // Matching by Id keeps one entry per course across pages and across the cache
                    // and server steps.
                    var courseItem = schoolCoursewareList.FirstOrDefault(t => t.CoursewareId == item.Id);
                    if (courseItem == null)
                    {
                        courseItem = new IxroVo.SharePluginLibrary.Models.CourseModel();
                        courseItem.CoursewareId = item.Id;
                        schoolCoursewareList.Add(courseItem);
                    }
                    courseItem.AddDate = item.AddDate;
                    courseItem.CoursewareName = item.CoursewareName;
                    courseItem.GradeName = item.GradeName;
                    courseItem.CoursewareType = item.SubjectName;
                    courseItem.IsTeach = item.IsTeach == 0 ? false : true;
                    courseItem.IsModify = item.IsOriginal == 0 ? true : false;
                    courseItem.OriginalId = item.OriginalId;
                    courseItem.CoursewareFaceUri = item.CoverImg;
                    #endregion
                }
            }
        }

        /// <summary>
        /// 装载个人课件列表
        /// </summary>
        /// <param name="iStartNum">开始条数</param>
        /// <param name="iEndNum">结束条数</param>
        /// <param name="iIsFirstLoad">是否第一次装载</param>
        private void LoadPersonalCoursewareList(int iStartNum, int iEndNum, bool iIsFirstLoad)
        {
            // Loads the teacher's own courseware with no filters: isTeach is sent empty every
            // time.
            ixrovoProgressBar.Visibility = Visibility.Visible;

            //从缓存中拿出课件数据
            Task<ReturnDicModel> taskLoadCourseDataFromCache = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("isTeach", string.Empty);
                param.Add("startNum", iStartNum.ToString());
                param.Add("endNum", iEndNum.ToString());
                string resultCache = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetPersonalCoursewareList, param);
                if (!string.IsNullOrEmpty(resultCache))
                {
                    List<IxroVo.CoreLibrary.Models.CoursewareListModel> courseList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.CoursewareListModel>>(resultCache);
                    return new ReturnDicModel(courseList, resultCache, false);
                }
                return null;
            });

            //处理从缓存中拿出的课件数据，把数据绑定到UI，用UI主线程做
            Task<ReturnDicModel> taskReadCourseDataFromCache = taskLoadCourseDataFromCache.ContinueWith(t =>
            {
                ucCoursewareLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddPersonalCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
                    }
                }));
                return t.Result;
            });

            //从服务器拿出课件数据
            Task<ReturnDicModel> taskLoadCourseDataFromServer = taskReadCourseDataFromCache.ContinueWith(t =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("isTeach", string.Empty);
                param.Add("startNum", iStartNum.ToString());
                param.Add("endNum", iEndNum.ToString());
                // Uses the same parameters as the cache request, so the two texts can be compared.
                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetPersonalCoursewareList, param);
                if (result != null)
                {
                    List<IxroVo.CoreLibrary.Models.CoursewareListModel> courseList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.CoursewareListModel>>(result.ToString());
                    return new ReturnDicModel(courseList, result.ToString(), t.Result != null &&
                        result.ToString() == t.Result.JsonValue);
                }
                return null;
            });

            //处理课件数据
            taskLoadCourseDataFromServer.ContinueWith(t =>
            {
                ucCoursewareLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddPersonalCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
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
        /// 添加课件item到整理过的课件总列表中
        /// </summary>
        /// <param name="result">返回的学校课件字符串</param>
        /// <param name="iStartNum">开始条数</param>
        /// <param name="iIsFirstLoad">是否第一次装载</param>
        private void AddPersonalCoursewareItem(ReturnDicModel result, int iStartNum, bool iIsFirstLoad)
        {
            // Skips unchanged results. Otherwise it clears the list on a first page and merges by
            // Id.
            if (!result.IsSameWithCache)
            {
                List<IxroVo.CoreLibrary.Models.CoursewareListModel> store = result.Vaule as List<IxroVo.CoreLibrary.Models.CoursewareListModel>;

                if (iIsFirstLoad)
                {
                    //首次载入数据
                    personalCoursewareList.Clear();
                }

                foreach (var item in store)
                {
                    #region 转换并添加进总列表中
                    var courseItem = personalCoursewareList.FirstOrDefault(t => t.CoursewareId == item.Id);
                    if (courseItem == null)
                    {
                        courseItem = new IxroVo.SharePluginLibrary.Models.CourseModel();
                        courseItem.CoursewareId = item.Id;
                        // A new course goes before the first existing entry with an older AddDate,
                        // or at the end if there is none. For example, with AddDates day 5 and day
                        // 1 and a new course from day 3, the first older entry is day 1 at index
                        // 1, giving day 5, day 3, day 1.
                        var oldItem = personalCoursewareList.FirstOrDefault(t => t.AddDate < item.AddDate);
                        if (oldItem != null)
                        {
                            var index = personalCoursewareList.IndexOf(oldItem);
                            personalCoursewareList.Insert(index, courseItem);
                        }
                        else
                        {
                            personalCoursewareList.Add(courseItem);
                        }
                    }
                    // AddDate is written after the entry is positioned, and an existing entry
                    // whose date changes is not moved.
                    courseItem.AddDate = item.AddDate;
                    courseItem.CoursewareName = item.CoursewareName;
                    courseItem.GradeName = item.GradeName;
                    courseItem.CoursewareType = item.SubjectName;
                    courseItem.IsTeach = item.IsTeach == 0 ? false : true;
                    courseItem.IsModify = item.IsOriginal == 0 ? true : false;
                    courseItem.OriginalId = item.OriginalId;
                    courseItem.CoursewareFaceUri = item.CoverImg;
                    #endregion
                }
            }
        }

        /// <summary>
        /// 装载成长课件列表
        /// </summary>
        /// <param name="iStartNum">开始条数</param>
        /// <param name="iEndNum">结束条数</param>
        /// <param name="iIsFirstLoad">是否第一次装载</param>
        private void LoadGrowingCoursewareList(int iStartNum, int iEndNum, bool iIsFirstLoad)
        {
            // Loads growing courseware for SelectedSeries and SearchCondition into
            // GrowingCoursewareList with the same cache-then-server chain.
            ixrovoProgressBar.Visibility = Visibility.Visible;

            //从缓存中拿出课件数据
            Task<ReturnDicModel> taskLoadCourseDataFromCache = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                // The series and search text are read here on the worker when this step runs, not
                // when the method is called, and the server step reads them again.
                string seriesId = string.Empty;
                if (selectedSeries != null)
                {
                    seriesId = selectedSeries.Id;
                }

                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("seriesId", seriesId);
                param.Add("searchContent", searchCondition);
                param.Add("startNum", iStartNum.ToString());
                param.Add("endNum", iEndNum.ToString());
                string resultCache = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetGrowingCourseware, param);
                if (!string.IsNullOrEmpty(resultCache))
                {
                    List<IxroVo.CoreLibrary.Models.CoursewareListModel> courseList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.CoursewareListModel>>(resultCache);
                    return new ReturnDicModel(courseList, resultCache, false);
                }
                return null;
            });

            //处理从缓存中拿出的课件数据，把数据绑定到UI，用UI主线程做
            Task<ReturnDicModel> taskReadCourseDataFromCache = taskLoadCourseDataFromCache.ContinueWith(t =>
            {
                ucCoursewareLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddGrowingCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
                    }
                }));
                return t.Result;
            });

            //从服务器拿出课件数据
            Task<ReturnDicModel> taskLoadCourseDataFromServer = taskReadCourseDataFromCache.ContinueWith(t =>
            {
                // Read again here, so this request uses whatever series and search text are
                // current when it runs.
                string seriesId = string.Empty;
                if (selectedSeries != null)
                {
                    seriesId = selectedSeries.Id;
                }

                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("seriesId", seriesId);
                param.Add("searchContent", searchCondition);
                param.Add("startNum", iStartNum.ToString());
                param.Add("endNum", iEndNum.ToString());
                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetGrowingCourseware, param);
                if (result != null)
                {
                    List<IxroVo.CoreLibrary.Models.CoursewareListModel> courseList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.CoursewareListModel>>(result.ToString());
                    return new ReturnDicModel(courseList, result.ToString(), t.Result != null &&
                        result.ToString() == t.Result.JsonValue);
                }
                return null;
            });

            //处理课件数据
            taskLoadCourseDataFromServer.ContinueWith(t =>
            {
                ucCoursewareLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddGrowingCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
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
        /// 添加课件item到整理过的课件总列表中
        /// </summary>
        /// <param name="result">返回的字典</param>
        /// <param name="iStartNum">开始条数</param>
        /// <param name="iIsFirstLoad">是否第一次装载</param>
        private void AddGrowingCoursewareItem(ReturnDicModel result, int iStartNum, bool iIsFirstLoad)
        {
            // Uses the same Id merge as the other lists and appends new entries in the order
            // returned.
            if (!result.IsSameWithCache)
            {
                List<IxroVo.CoreLibrary.Models.CoursewareListModel> store = result.Vaule as List<IxroVo.CoreLibrary.Models.CoursewareListModel>;

                if (iIsFirstLoad)
                {
                    //首次载入数据
                    growingCoursewareList.Clear();
                }

                foreach (var item in store)
                {
                    #region 转换并添加进总列表中
                    var courseItem = growingCoursewareList.FirstOrDefault(t => t.CoursewareId == item.Id);
                    if (courseItem == null)
                    {
                        courseItem = new IxroVo.SharePluginLibrary.Models.CourseModel();
                        courseItem.CoursewareId = item.Id;
                        growingCoursewareList.Add(courseItem);
                    }
                    courseItem.AddDate = item.AddDate;
                    courseItem.CoursewareName = item.CoursewareName;
                    courseItem.GradeName = item.GradeName;
                    courseItem.CoursewareType = item.SubjectName;
                    courseItem.IsModify = item.IsOriginal == 0 ? true : false;
                    courseItem.IsTeach = item.IsTeach == 0 ? false : true;
                    courseItem.OriginalId = item.OriginalId;
                    courseItem.CoursewareFaceUri = item.CoverImg;
                    #endregion
                }
            }
        }

        /// <summary>
        /// 加载最近浏览课件列表
        /// </summary>
        private void LoadLastViewCoursewareList()
        {
            // Asks for lastViewNum recent courses. There is no paging, so each changed result
            // replaces the whole list.
            ixrovoProgressBar.Visibility = Visibility.Visible;

            //从缓存中拿出课件数据
            Task<ReturnDicModel> taskLoadCourseDataFromCache = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("onePageNum", lastViewNum.ToString());
                string resultCache = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetLastUseCourseware, param);
                if (!string.IsNullOrEmpty(resultCache))
                {
                    List<IxroVo.CoreLibrary.Models.CoursewareListModel> courseList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.CoursewareListModel>>(resultCache);
                    return new ReturnDicModel(courseList, resultCache, false);
                }
                return null;
            });

            //处理从缓存中拿出的课件数据，把数据绑定到UI，用UI主线程做
            Task<ReturnDicModel> taskReadCourseDataFromCache = taskLoadCourseDataFromCache.ContinueWith(t =>
            {
                ucCoursewareLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddLastViewCoursewareItem(t.Result);
                    }
                }));
                return t.Result;
            });

            //从服务器拿出课件数据
            Task<ReturnDicModel> taskLoadCourseDataFromServer = taskReadCourseDataFromCache.ContinueWith(t =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("onePageNum", lastViewNum.ToString());
                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetLastUseCourseware, param);
                if (result != null)
                {
                    List<IxroVo.CoreLibrary.Models.CoursewareListModel> courseList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.CoursewareListModel>>(result.ToString());
                    return new ReturnDicModel(courseList, result.ToString(), t.Result != null &&
                        result.ToString() == t.Result.JsonValue);
                }
                return null;
            });

            //处理课件数据
            taskLoadCourseDataFromServer.ContinueWith(t =>
            {
                ucCoursewareLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddLastViewCoursewareItem(t.Result);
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
        /// 添加课件item到整理过的课件总列表中
        /// </summary>
        /// <param name="result">返回的字典</param>
        private void AddLastViewCoursewareItem(ReturnDicModel result)
        {
            // An unchanged result leaves the list as it is.
            if (!result.IsSameWithCache)
            {
                List<IxroVo.CoreLibrary.Models.CoursewareListModel> store = result.Vaule as List<IxroVo.CoreLibrary.Models.CoursewareListModel>;

                // Cleared every time, because the result is the whole list rather than a page.
                lastViewCoursewareList.Clear();

                foreach (var item in store)
                {
                    #region 转换并添加进总列表中
                    // After the clear, this lookup only finds an entry when the same Id appears
                    // twice in one response. The later occurrence then overwrites the earlier
                    // one's fields.
                    var courseItem = lastViewCoursewareList.FirstOrDefault(t => t.CoursewareId == item.Id);
                    if (courseItem == null)
                    {
                        courseItem = new IxroVo.SharePluginLibrary.Models.CourseModel();
                        courseItem.CoursewareId = item.Id;
                        lastViewCoursewareList.Add(courseItem);
                    }
                    courseItem.AddDate = item.AddDate;
                    courseItem.CoursewareName = item.CoursewareName;
                    courseItem.GradeName = item.GradeName;
                    courseItem.CoursewareType = item.SubjectName;
                    courseItem.IsTeach = item.IsTeach == 0 ? false : true;
                    courseItem.IsModify = item.IsOriginal == 0 ? true : false;
                    courseItem.OriginalId = item.OriginalId;
                    courseItem.CoursewareFaceUri = item.CoverImg;
                    #endregion
                }
            }
        }

        /// <summary>
        /// 选中下拉列表后，根据条件查找搜索
        /// </summary>
        public ICommand SelectTypeCommand
        {
            get
            {
                // Bound to the filter drop-downs. It reloads the first page of the current tab's
                // list with the new filters.
                return new RelayCommand<object>(x =>
                {
                    //搜索课件
                    startNum = 1;
                    // startNum is reset first because each load below computes its endNum from it.
                    if (tabItemName == Application.Current.Resources["SchoolCoursewareLib"].ToString())
                    {
                        // The list is emptied here, so it stays blank while loading, and then
                        // loaded as a first page: the server page replaces the cached one rather
                        // than being merged into it.
                        schoolCoursewareList.Clear();
                        LoadSchoolCoursewareList(startNum, startNum + onePageNum, true);
                    }
                    else if(tabItemName == Application.Current.Resources["GrowingCoursewareCenter"].ToString())
                    {
                        growingCoursewareList.Clear();
                        LoadGrowingCoursewareList(startNum, startNum + onePageNum, true);
                    }
                    else
                    {
                        // Every header other than the school and growing names, series tabs
                        // included, clears and reloads CoursewareList for selectedSchoolSeries.
                        coursewareList.Clear();
                        LoadCoursewareList(startNum, startNum + onePageNum, true);
                    }
                });
            }
        }

        /// <summary>
        /// 搜索关键字命令
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                // The search applies only to growing courseware, whatever tab is selected. The
                // list is cleared at once and the first page is reloaded with the current
                // SearchCondition.
                return new RelayCommand(() =>
                {
                    startNum = 1;
                    growingCoursewareList.Clear();
                    LoadGrowingCoursewareList(startNum, startNum + onePageNum, true);
                });
            }
        }

        /// <summary>
        /// 创建新课件命令
        /// </summary>
        public ICommand MakeNewCourserwareCommand
        {
            get
            {
                // A blank CourseModel goes to a new non-modal edit window owned by the library
                // window. Nothing here reloads a list afterwards; refreshes come through the
                // AddCoursewareModel registration in the constructor.
                return new RelayCommand(() =>
                {
                    selectedCourseModel = new CourseModel();
                    CoursewareEditViewModel coursewareEditViewModel = new CoursewareEditViewModel();  //课件编辑ViewModel
                    coursewareEditViewModel.SelectedCourseModel = selectedCourseModel;
                    CoursewareEditWindow coursewareEditWindow = new CoursewareEditWindow()
                    {
                        Owner = coursewareLibWindow,
                        DataContext = coursewareEditViewModel
                    };
                    coursewareEditWindow.Show();
                });
            }
        }

        /// <summary>
        /// 修改课件命令
        /// </summary>
        public ICommand ModifyCoursewareCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The command parameter is the clicked course. It becomes selectedCourseModel
                    // and is handed to a new non-modal edit window owned by the library window.
                    selectedCourseModel = x as CourseModel;
                    CoursewareEditViewModel coursewareEditViewModel = new CoursewareEditViewModel();
                    coursewareEditViewModel.SelectedCourseModel = selectedCourseModel;
                    CoursewareEditWindow coursewareEditWindow = new CoursewareEditWindow()
                    {
                        Owner = coursewareLibWindow,
                        DataContext = coursewareEditViewModel
                    };
                    coursewareEditWindow.Show();
                });
            }
        }

        /// <summary>
        /// 选择内容改变命令
        /// </summary>
        public ICommand SelectionChangedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    //显示课件资料窗体
                    CourseModel courseModel = x as CourseModel;
                    // Each selection opens a new detail window. Its control's DeleteCompleted is
                    // wired to ucCoursewareDetail_DeleteCompleted, so a delete refreshes the
                    // personal and recently viewed lists.
                    selectedCourseModel = courseModel;
                    UCCoursewareDetail ucCoursewareDetail = new UCCoursewareDetail(selectedCourseModel);
                    ucCoursewareDetail.DeleteCompleted += new UCCoursewareDetail.DeleteCompletedHandler(ucCoursewareDetail_DeleteCompleted);
                    ModuleTemplateWindow ixrovoModuleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["CoursewareDetail"].ToString(), ucCoursewareDetail)
                    {
                        Owner = coursewareLibWindow
                    };
                    ixrovoModuleTemplateWindow.Show();
                });
            }
        }

        /// <summary>
        /// 上课命令
        /// </summary>
        public ICommand AttendClassCommand
        {
            get 
            {
                return new RelayCommand<object>(x =>
                {
                    // Opens a non-modal attend-class window for the clicked course. Its Closed
                    // handler brings the library window back to the front.
                    CourseModel courseModel = x as CourseModel;   //选择的课件
                    AttendClassViewModel attendClassViewModel = new AttendClassViewModel();
                    attendClassViewModel.SelectedCourseModel = courseModel;
                    AttendClassWindow attendClassWindow = new AttendClassWindow();
                    attendClassWindow.Closed += new EventHandler(attendClassWindow_Closed);
                    attendClassWindow.Owner = coursewareLibWindow;
                    attendClassWindow.DataContext = attendClassViewModel;
                    attendClassWindow.Show();                
                });
            }
        }

        /// <summary>
        /// 当关闭上课窗体后，激活当前窗体
        /// </summary>
        /// <param name="sender">触发事件的对象</param>
        /// <param name="e">事件参数</param>
        void attendClassWindow_Closed(object sender, EventArgs e)
        {
            // Brings the owning library window back to the foreground once the attend-class window
            // has closed.
            coursewareLibWindow.Activate();
        }

        /// <summary>
        /// UCCoursewareLibPlugin加载时发生
        /// </summary>
        public ICommand UCCoursewareLibPluginLoadedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // Must run before any load. It captures the plugin control, the owning window
                    // from the control's Tag, and the progress bar and tab control by name. Every
                    // Load method uses that progress bar and the control's Dispatcher.
                    ucCoursewareLibPlugin = x as IxroVo.CoursewareLibPlugin.Views.UCCoursewareLibPlugin;
                    coursewareLibWindow = ucCoursewareLibPlugin.Tag as IxroVo.SharePluginLibrary.Views.ModuleTemplateWindow;
                    ixrovoProgressBar = ucCoursewareLibPlugin.FindName("ixrovoProgressBar") as IxroVoSprocketProgressBar;
                    tabControl = ucCoursewareLibPlugin.FindName("tabControl") as TabControl;
                    // Hooked up before LoadSchoolSeries, so tab selections made while series tabs
                    // are inserted reach the handler.
                    tabControl.SelectionChanged += new SelectionChangedEventHandler(tabControl_SelectionChanged);

                    //开始从缓存夹加载课件数据
                    LoadSchoolSeries();
                });
            }
        }

        /// <summary>
        /// 当tabcontrol选项改变时
        /// </summary>
        /// <param name="sender">触发事件的对象</param>
        /// <param name="e">事件参数</param>
        void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so selection changes in lists or combo
            // boxes inside a tab also arrive here. Only events raised by the tab control itself
            // pass this check.
            if (sender.Equals(e.Source))
            {
                TabItem tabItem = (TabItem)tabControl.SelectedItem;  //选中的标签
                if (tabItem != null)
                {
                    // The other handlers compare this header string against resource names.
                    tabItemName = tabItem.Header.ToString();

                    // Fixed tabs have no Tag and are told apart by their header. Series tabs carry
                    // their DicModel in Tag.
                    if (tabItem.Tag == null)
                    {
                        if (tabItemName == Application.Current.Resources["SchoolCoursewareLib"].ToString())
                        {
                            startNum = 1;
                            LoadSchoolCoursewareList(startNum, startNum + onePageNum, true);
                        }
                        else if (tabItemName == Application.Current.Resources["PersonalCourseware"].ToString())
                        {
                            startNum = 1;
                            // The personal tab also loads the recently viewed list; the only other
                            // place that loads it is the delete handler.
                            LoadPersonalCoursewareList(startNum, startNum + onePageNum, true);
                            LoadLastViewCoursewareList();
                        }
                        else if (tabItemName == Application.Current.Resources["GrowingCoursewareCenter"].ToString())
                        {
                            startNum = 1;
                            LoadGrowingCoursewareList(startNum, startNum + onePageNum, true);
                        }
                    }
                    else
                    {
                        // All series tabs show the one CoursewareList, so choosing another series
                        // reloads it for that series. The first series is already the selected one
                        // when LoadSchoolSeries adds its tab, and that load fills the list.
                        if (selectedSchoolSeries != tabItem.Tag)
                        {
                            // The field is set before loading because LoadCoursewareList reads
                            // selectedSchoolSeries for its seriesId. Writing the field directly
                            // raises no change notification for SelectedSchoolSeries.
                            selectedSchoolSeries = tabItem.Tag as DicModel;
                            startNum = 1;
                            LoadCoursewareList(startNum, startNum + onePageNum, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 滚动条滚动命令
        /// </summary>
        public ICommand ScrollChangedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // Runs when a list's ScrollViewer reports a scroll change. Once the bottom is
                    // reached, it loads the next page of the current tab's list and merges it in.
                    ScrollViewer scrollViewer = x as ScrollViewer;
                    // Bottom means a non-zero offset where offset plus viewport height equals the
                    // extent exactly. Offset 300, viewport 500 and extent 800 count as bottom;
                    // offset 0 never does, even when all content fits.
                    bool bScrollbottom = false;     //是否滚动到最低端

                    //获取竖直滚动条的偏移量
                    double verticalOffset = scrollViewer.VerticalOffset;

                    //获取滚动条的可视范围的高度
                    double viewportHeight = scrollViewer.ViewportHeight;

                    //获取滚轮的绝对高度
                    double extentHeight = scrollViewer.ExtentHeight;

                    //当竖直滚动条的偏移量不为0
                    if (verticalOffset != 0)
                    {
                        //判断竖直滚动条的偏移量+滚动条的可视范围的高度是否等于滚轮的绝对高度
                        if ((verticalOffset + viewportHeight) == extentHeight)
                        {
                            //说明滚动条已经滚动到最底下
                            bScrollbottom = true;
                        }
                        else
                        {
                            bScrollbottom = false;
                        }
                    }
                    else
                    {
                        bScrollbottom = false;
                    }

                    //判断滚动条是否隐藏
                    if (scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled || scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)
                    {
                        //说明滚动条已经滚动到最底下,没有下一个了
                        bScrollbottom = true;
                    }

                    // A hidden or disabled vertical scrollbar also counts as bottom, so such a
                    // list requests a further page on every scroll change it reports.
                    if (bScrollbottom)
                    {
                        // Moves the shared counter on by one page. With onePageNum 20, startNum
                        // goes from 1 to 21 and the request covers 21 to 41. The false argument
                        // merges the page rather than clearing the list.
                        startNum += onePageNum;    //递加起始条数
                        if (tabItemName == Application.Current.Resources["SchoolCoursewareLib"].ToString())
                        {
                            LoadSchoolCoursewareList(startNum, startNum + onePageNum, false);
                        }
                        else if (tabItemName == Application.Current.Resources["PersonalCourseware"].ToString())
                        {
                            LoadPersonalCoursewareList(startNum, startNum + onePageNum, false);
                        }
                        else if (tabItemName == Application.Current.Resources["GrowingCoursewareCenter"].ToString())
                        {
                            LoadGrowingCoursewareList(startNum, startNum + onePageNum, false);
                        }
                        else
                        {
                            // Series tabs, and any other header that matches none of the names,
                            // page CoursewareList for selectedSchoolSeries.
                            LoadCoursewareList(startNum, startNum + onePageNum, false);
                        }
                    }
                });
            }
        }
    }
}
