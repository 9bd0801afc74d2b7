/*
 * View model for a WPF view that lists school courseware, with subject, grade and status filter
 * lists and a page-by-page list that grows as the user scrolls. Each load runs as a chain of four
 * tasks: read the cached response with APIHelper.GetCache and show it, then call the server with
 * APIHelper.Get, compare its JSON with the cached text, and redraw only what changed. Loading the
 * view fetches the filter lists and the first page, Search restarts at row 1, and reaching the
 * bottom of the scroll viewer requests the next range. Every result is merged into
 * SchoolCoursewareList by AddSchoolCoursewareItem on the view's Dispatcher, so the Loaded command
 * must run first to store the view.
 */
using IxroVo.CoreLibrary;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CourseTablePlugin.Views;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxroVo.CourseTablePlugin.ViewModels
{
    public class UCSchoolCoursewareViewModel : ViewModelBase
    {
        #region PrivateProperty

        /// <summary>
        /// One-based index of the first row of the page being requested. Search and both display
        /// stages of LoadConditions reset it to 1, and each bottom-of-scroll event adds onePageNum
        /// to it.
        /// </summary>
        private int startNum = 1;

        /// <summary>
        /// Page size used to build each requested range startNum to startNum + onePageNum; with
        /// startNum 1 and a page size of 20 the request sends startNum "1" and endNum "21".
        /// </summary>
        private int onePageNum = ConfigBase.OnePageCount;

        /// <summary>
        /// The view passed to the Loaded command. Every UI update from a background task is posted
        /// through its Dispatcher, so it must be set before any load runs.
        /// </summary>
        private UCSchoolCourseware ucSchoolCourseware;

        private List<DicModel> typeList;

        private DicModel selectedType;

        private List<DicModel> gradeList;

        private DicModel selectedGrade;

        private List<DicModel> statusList;

        private DicModel selectedStatus;

        /// <summary>
        /// Collection bound to the list. It is only changed in place on the UI thread, and the
        /// setter of SchoolCoursewareList raises no change notification.
        /// </summary>
        private ObservableCollection<CourseModel> schoolCoursewareList = new ObservableCollection<CourseModel>();

        #endregion PrivateProperty

        #region PublicProperty

        /// <summary>
        /// The filter lists are replaced whole from parsed JSON and never edited in place. Each
        /// setter raises PropertyChanged so bound controls refresh.
        /// </summary>
        public List<DicModel> TypeList
        {
            get
            {
                return typeList;
            }
            set
            {
                typeList = value;
                RaisePropertyChanged("TypeList");
            }
        }

        /// <summary>
        /// Read by LoadSchoolCoursewareList when it is called. Setting it does not start a load by
        /// itself.
        /// </summary>
        public DicModel SelectedType
        {
            get
            {
                return selectedType;
            }
            set
            {
                selectedType = value;
                RaisePropertyChanged("SelectedType");
            }
        }

        public List<DicModel> GradeList
        {
            get
            {
                return gradeList;
            }
            set
            {
                gradeList = value;
                RaisePropertyChanged("GradeList");
            }
        }

        public DicModel SelectedGrade
        {
            get
            {
                return selectedGrade;
            }
            set
            {
                selectedGrade = value;
                RaisePropertyChanged("SelectedGrade");
            }
        }

        public List<DicModel> StatusList
        {
            get
            {
                return statusList;
            }
            set
            {
                statusList = value;
                RaisePropertyChanged("StatusList");
            }
        }

        public DicModel SelectedStatus
        {
            get
            {
                return selectedStatus;
            }
            set
            {
                selectedStatus = value;
                RaisePropertyChanged("SelectedStatus");
            }
        }

        public ObservableCollection<CourseModel> SchoolCoursewareList
        {
            get
            {
                return schoolCoursewareList;
            }
            set
            {
                schoolCoursewareList = value;
            }
        }

        /// <summary>
        /// The getter builds a new RelayCommand on every read. The parameter must be the
        /// UCSchoolCourseware view, or the cast throws InvalidCastException. The view is stored
        /// before LoadConditions because that method's continuations use its Dispatcher.
        /// </summary>
        public ICommand UCSchoolCoursewareLoaded
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    ucSchoolCourseware = (UCSchoolCourseware)x;

                    LoadConditions();
                });
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // Restarting at row 1 makes AddSchoolCoursewareItem clear the list before
                    // adding the filtered results.
                    startNum = 1;
                    LoadSchoolCoursewareList(startNum, startNum + onePageNum, false);
                });
            }
        }

        public ICommand ScrollChangedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The parameter must be a ScrollViewer. The handler decides whether the user
                    // has reached the bottom.
                    ScrollViewer s = (ScrollViewer)x;
                    bool scrollDownAtTheBottom = false;
                    double offset = s.VerticalOffset;
                    double viewport = s.ViewportHeight;
                    double extent = s.ExtentHeight;

                    // An offset of 0 means the view sits at the top and is not counted as the
                    // bottom. Otherwise the bottom is reached when offset plus viewport equals the
                    // extent exactly: offset 300, viewport 200 and extent 500 give 500 == 500.
                    if (offset != 0)
                    {
                        if (offset + viewport == extent)
                        {
                            scrollDownAtTheBottom = true;
                        }
                        else
                        {
                            scrollDownAtTheBottom = false;
                        }
                    }
                    else
                    {
                        scrollDownAtTheBottom = false;
                    }

                    // When the vertical scrollbar is disabled or hidden, this overrides the check
                    // above, so every scroll-changed event loads another page.
                    if (s.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled || s.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)
                    {
                        scrollDownAtTheBottom = true;
                    }

                    if (scrollDownAtTheBottom)
                    {
                        // The field is advanced before loading: startNum 1 with a page size of 20
                        // becomes 21, and rows 21 to 41 are requested. Nothing here checks whether
                        // the previous page came back short.
                        startNum = startNum + onePageNum;
                        LoadSchoolCoursewareList(startNum, startNum + onePageNum, false);
                    }
                });
            }
        }

        #endregion PublicProperty

        #region PrivateMethod

        /// <summary>
        /// Loads the filter lists and the first courseware page in four chained tasks: cache read,
        /// cache display, server read, server display. Both display stages are posted with
        /// BeginInvoke and return at once, so the server read can begin before the cached data
        /// appears on screen.
        /// </summary>
        private void LoadConditions()
        {
            var taskGetHandled = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // All five keys are added up front with null so the later indexer reads never
                // throw KeyNotFoundException. A null entry means that source returned nothing.
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("TypeList", null);
                dicResult.Add("GradeList", null);
                dicResult.Add("StatusList", null);
                dicResult.Add("SeriesList", null);
                dicResult.Add("CoursewareList", null);

                // GetCache returns a string, and a null or empty string is taken as no cached
                // response for this method.
                string resultType = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareSubjectList, null);
                string selectedTypeId = string.Empty;

                if (!string.IsNullOrEmpty(resultType))
                {
                    List<DicModel> typeList = JsonHelper.ToObject<List<DicModel>>(resultType);
                    // The third argument is false for cached data. The server stage instead passes
                    // the result of comparing its JSON with this cached text, which is kept here
                    // for that comparison.
                    dicResult["TypeList"] = new ReturnDicModel(typeList, resultType, false);
                    // An empty JSON array leaves the subject id empty.
                    selectedTypeId = typeList.Count > 0 ? typeList[0].Id : string.Empty;
                }

                string resultGrade = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareGradeList, null);
                string selectedGradeId = string.Empty;

                if (!string.IsNullOrEmpty(resultGrade))
                {
                    List<DicModel> gradeList = JsonHelper.ToObject<List<DicModel>>(resultGrade);
                    dicResult["GradeList"] = new ReturnDicModel(gradeList, resultGrade, false);
                    // The default grade is the entry whose Tag matches the current class's grade
                    // level, both compared as strings. If none matches it falls back to the first
                    // entry, or to an empty id when the list is empty.
                    DicModel selectedGrade = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());

                    if (selectedGrade == null)
                    {
                        selectedGradeId = gradeList.Count > 0 ? gradeList[0].Id : string.Empty;
                    }
                    else
                    {
                        selectedGradeId = selectedGrade.Id;
                    }
                }

                string resultStatus = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCourseStatus, null);
                string selectedStatusId = string.Empty;

                if (!string.IsNullOrEmpty(resultStatus))
                {
                    List<DicModel> statusList = JsonHelper.ToObject<List<DicModel>>(resultStatus);
                    dicResult["StatusList"] = new ReturnDicModel(statusList, resultStatus, false);
                    selectedStatusId = statusList.Count > 0 ? statusList[0].Id : string.Empty;
                }

                string resultSeries = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetGrowingPublicSeries, null);

                string selectedSeriesId = string.Empty;
                if (!string.IsNullOrEmpty(resultSeries))
                {
                    List<DicModel> seriesList = JsonHelper.ToObject<List<DicModel>>(resultSeries);
                    dicResult["SeriesList"] = new ReturnDicModel(seriesList, resultSeries, false);
                    selectedSeriesId = seriesList.Count > 0 ? seriesList[0].Id : string.Empty;
                }

                // The first page is requested with the ids chosen in this task, not the Selected
                // properties, which are only set later on the UI thread.
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                parameter.Add("teacherId", ConfigBase.TeacherId);
                parameter.Add("gradeId", selectedGradeId);
                parameter.Add("subjectId", selectedTypeId);
                parameter.Add("isTeach", selectedStatusId);
                parameter.Add("startNum", startNum.ToString());
                // Reads the shared startNum field from the background thread.
                parameter.Add("endNum", (startNum + onePageNum).ToString());

                string result = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolCoursewareList, parameter);

                if (!string.IsNullOrEmpty(result))
                {
                    List<CoursewareListModel> coursewareList = JsonHelper.ToObject<List<CoursewareListModel>>(result);
                    dicResult["CoursewareList"] = new ReturnDicModel(coursewareList, result, false);
                }

                return dicResult;
            });

            // Runs on a pool thread and only posts the UI work to the Dispatcher. It passes the
            // cache results on so the server stage can compare against them.
            var taskDisplayCache = taskGetHandled.ContinueWith(t =>
            {
                ucSchoolCourseware.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result["TypeList"] != null)
                    {
                        TypeList = (List<DicModel>)t.Result["TypeList"].Vaule;
                        // The list is assigned before the selection, so the selected item is an
                        // element of the list the control is bound to.
                        SelectedType = typeList.FirstOrDefault();
                    }

                    if (t.Result["GradeList"] != null)
                    {
                        GradeList = (List<DicModel>)t.Result["GradeList"].Vaule;
                        DicModel selectedGrade = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());

                        if (selectedGrade == null)
                        {
                            SelectedGrade = gradeList.FirstOrDefault();
                        }
                        else
                        {
                            SelectedGrade = selectedGrade;
                        }
                    }

                    if (t.Result["StatusList"] != null)
                    {
                        StatusList = (List<DicModel>)t.Result["StatusList"].Vaule;
                        SelectedStatus = statusList.FirstOrDefault();
                    }

                    if (t.Result["CoursewareList"] != null)
                    {
                        // Resetting to 1 makes AddSchoolCoursewareItem clear the list, replacing
                        // whatever was shown before.
                        startNum = 1;
                        AddSchoolCoursewareItem(t.Result["CoursewareList"], startNum, true);
                    }
                }));
                return t.Result;
            });

            // Server stage. Get returns an object, and null counts as a failed call for that
            // source. t.Result holds the cache results from the previous stage.
            var taskGetSever = taskDisplayCache.ContinueWith(t =>
            {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("TypeList", null);
                dicResult.Add("GradeList", null);
                dicResult.Add("StatusList", null);
                dicResult.Add("SeriesList", null);
                dicResult.Add("CoursewareList", null);

                object resultType = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareSubjectList, null);

                string selectedTypeId = string.Empty;
                if (resultType != null)
                {
                    List<DicModel> typeList = JsonHelper.ToObject<List<DicModel>>(resultType.ToString());
                    // The flag is true only when a cached entry exists and its JSON text equals
                    // the server response exactly. For example, identical text means the displayed
                    // list is kept as is, while a missing cache entry always gives false.
                    dicResult["TypeList"] = new ReturnDicModel(typeList, resultType.ToString(), t.Result["TypeList"] != null && resultType.ToString() == t.Result["TypeList"].JsonValue);
                    selectedTypeId = typeList.Count > 0 ? typeList[0].Id : string.Empty;
                }

                // Grade and status repeat the same pattern: parse the response, compare it with
                // the cached JSON, and pick the default id the same way as the cache stage.
                object resultGrade = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareGradeList, null);

                string selectedGradeId = string.Empty;
                if (resultGrade != null)
                {
                    List<DicModel> gradeList = JsonHelper.ToObject<List<DicModel>>(resultGrade.ToString());
                    dicResult["GradeList"] = new ReturnDicModel(gradeList, resultGrade.ToString(), t.Result["GradeList"] != null && resultGrade.ToString() == t.Result["GradeList"].JsonValue);
                    DicModel selectedGrade = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());

                    if (selectedGrade == null)
                    {
                        selectedGradeId = gradeList.Count > 0 ? gradeList[0].Id : string.Empty;
                    }
                    else
                    {
                        selectedGradeId = selectedGrade.Id;
                    }
                }

                object resultStatus = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCourseStatus, null);

                string selectedStatusId = string.Empty;

                if (resultStatus != null)
                {
                    List<DicModel> statusList = JsonHelper.ToObject<List<DicModel>>(resultStatus.ToString());
                    dicResult["StatusList"] = new ReturnDicModel(statusList, resultStatus.ToString(), t.Result["StatusList"] != null && resultStatus.ToString() == t.Result["StatusList"].JsonValue);
                    selectedStatusId = statusList.Count > 0 ? statusList[0].Id : string.Empty;
                }

                object resultSeries = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetGrowingPublicSeries, null);

                string selectedSeriesId = string.Empty;
                if (resultSeries != null)
                {
                    List<DicModel> seriesList = JsonHelper.ToObject<List<DicModel>>(resultSeries.ToString());
                    dicResult["SeriesList"] = new ReturnDicModel(seriesList, resultSeries.ToString(), t.Result["SeriesList"] != null && resultSeries.ToString() == t.Result["SeriesList"].JsonValue);
                    selectedSeriesId = seriesList.Count > 0 ? seriesList[0].Id : string.Empty;
                }

                // These parameters are built from the server-side ids, which can differ from the
                // ones used in the cache stage when the lists changed.
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                parameter.Add("teacherId", ConfigBase.TeacherId);
                parameter.Add("gradeId", selectedGradeId);
                parameter.Add("subjectId", selectedTypeId);
                parameter.Add("isTeach", selectedStatusId);
                parameter.Add("startNum", startNum.ToString());
                parameter.Add("endNum", (startNum + onePageNum).ToString());

                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolCoursewareList, parameter);

                if (result != null)
                {
                    List<CoursewareListModel> coursewareList = JsonHelper.ToObject<List<CoursewareListModel>>(result.ToString());
                    dicResult["CoursewareList"] = new ReturnDicModel(coursewareList, result.ToString(), t.Result["CoursewareList"] != null && result.ToString() == t.Result["CoursewareList"].JsonValue);
                }

                return dicResult;
            });

            // Final display stage. It is posted to the UI thread like the cache display.
            taskGetSever.ContinueWith(t =>
            {
                ucSchoolCourseware.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The failure message appears only when all five server calls returned null.
                    // If only some fail, the message is skipped and those lists keep their cached
                    // values. SeriesList is read only in this check.
                    if (t.Result["TypeList"] == null &&
                          t.Result["GradeList"] == null &&
                          t.Result["StatusList"] == null &&
                          t.Result["SeriesList"] == null &&
                          t.Result["CoursewareList"] == null)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }

                    // Lists identical to the cache are not reassigned, so a selection the user
                    // made after the cached display is kept.
                    if (t.Result["TypeList"] != null && !t.Result["TypeList"].IsSameWithCache)
                    {
                        TypeList = (List<DicModel>)t.Result["TypeList"].Vaule;
                        SelectedType = typeList.FirstOrDefault();
                    }

                    if (t.Result["GradeList"] != null && !t.Result["GradeList"].IsSameWithCache)
                    {
                        GradeList = (List<DicModel>)t.Result["GradeList"].Vaule;

                        DicModel selectedGrade = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());

                        if (selectedGrade == null)
                        {
                            SelectedGrade = gradeList.FirstOrDefault();
                        }
                        else
                        {
                            SelectedGrade = selectedGrade;
                        }
                    }

                    if (t.Result["StatusList"] != null && !t.Result["StatusList"].IsSameWithCache)
                    {
                        StatusList = (List<DicModel>)t.Result["StatusList"].Vaule;
                        SelectedStatus = statusList.FirstOrDefault();
                    }

                    // The courseware result is passed on whether or not it matches the cache,
                    // because AddSchoolCoursewareItem itself skips unchanged results.
                    if (t.Result["CoursewareList"] != null)
                    {
                        startNum = 1;
                        AddSchoolCoursewareItem(t.Result["CoursewareList"], startNum, true);
                    }
                }));
            });
        }

        /// <summary>
        /// Loads one range of courseware with the same cache-then-server chain. The filter ids are
        /// read on the calling thread before any task starts, so later selection changes do not
        /// affect this request, and a null selection sends an empty id.
        /// </summary>
        private void LoadSchoolCoursewareList(int iStartNum, int iEndNum, bool iIsFirstLoad)
        {
            string gradeId = string.Empty;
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

            var taskGetCache = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                parameter.Add("teacherId", ConfigBase.TeacherId);
                parameter.Add("gradeId", gradeId);
                parameter.Add("subjectId", typeId);
                parameter.Add("isTeach", statusId);
                parameter.Add("startNum", iStartNum.ToString());
                parameter.Add("endNum", iEndNum.ToString());

                // Cache lookup uses the same parameters as the server call below, so each filter
                // and range combination has its own cached response.
                string resultCoursewareList = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolCoursewareList, parameter);

                if (!string.IsNullOrEmpty(resultCoursewareList))
                {
                    List<CoursewareListModel> coursewareList = JsonHelper.ToObject<List<CoursewareListModel>>(resultCoursewareList);
                    return new ReturnDicModel(coursewareList, resultCoursewareList, false);
                }
                // Returning null means no cached page; the display stage then shows nothing and
                // the server stage compares against nothing.
                return null;
            });

            var taskDisplayCache = taskGetCache.ContinueWith(t =>
            {
                ucSchoolCourseware.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddSchoolCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
                    }
                }));
                // Passes the cache result on so the server stage can compare JSON text with it.
                return t.Result;
            });

            var taskGetSever = taskDisplayCache.ContinueWith(t =>
            {
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                parameter.Add("teacherId", ConfigBase.TeacherId);
                parameter.Add("gradeId", gradeId);
                parameter.Add("subjectId", typeId);
                parameter.Add("isTeach", statusId);
                parameter.Add("startNum", iStartNum.ToString());
                parameter.Add("endNum", iEndNum.ToString());

                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolCoursewareList, parameter);

                if (result != null)
                {
                    List<CoursewareListModel> coursewareList = JsonHelper.ToObject<List<CoursewareListModel>>(result.ToString());
                    // True only when a cached page existed and its JSON equals the server text, in
                    // which case the display stage leaves the list unchanged.
                    return new ReturnDicModel(coursewareList, result.ToString(), t.Result != null && result.ToString() == t.Result.JsonValue);
                }

                return null;
            });

            // A null server result shows the failure message, even when the cached page was
            // already displayed.
            taskGetSever.ContinueWith(t =>
            {
                ucSchoolCourseware.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        // For a later page this runs after the cache display, and merging by id
                        // updates the rows the cached pass added instead of duplicating them.
                        AddSchoolCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                }));
            });
        }

        /// <summary>
        /// Merges one page into the bound collection and must run on the UI thread. It does nothing
        /// when the result matches the cache. For row 1 the list is cleared first; for later rows,
        /// items are matched by courseware id, so existing rows are updated in place and new ones
        /// are appended.
        /// </summary>
        private void AddSchoolCoursewareItem(ReturnDicModel result, int iStartNum, bool iIsFirstLoad)
        {
            if (!result.IsSameWithCache)
            {
                if (iStartNum == 1)
                {
                    schoolCoursewareList.Clear();
                }

                // The value must be a List<CoursewareListModel>, otherwise the cast throws
                // InvalidCastException.
                foreach (var item in (List<CoursewareListModel>)result.Vaule)
                {
                    // Linear search per incoming item, so merging a page costs about page size
                    // times list length comparisons.
                    CourseModel cmItem = schoolCoursewareList.FirstOrDefault(t => t.CoursewareId == item.Id);

                    if (cmItem == null)
                    {
                        cmItem = new CourseModel();
                        cmItem.CoursewareId = item.Id;
                        schoolCoursewareList.Add(cmItem);
                    }

                    cmItem.AddDate = item.AddDate;
                    cmItem.CoursewareName = item.CoursewareName;
                    cmItem.GradeName = item.GradeName;
                    cmItem.CoursewareType = item.SubjectName;
                    // IsTeach 0 maps to false and any other value to true. IsOriginal 0 marks the
                    // item as modifiable.
                    cmItem.IsTeach = (item.IsTeach == 0 ? false : true);
                    cmItem.IsModify = (item.IsOriginal == 0 ? true : false);
                    cmItem.OriginalId = item.OriginalId;
                    cmItem.CoursewareFaceUri = item.CoverImg;
                }
            }
        }

        #endregion PrivateMethod
    }
}
