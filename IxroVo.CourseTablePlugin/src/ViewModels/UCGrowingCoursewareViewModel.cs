/*
 * Backs a paged, searchable list of growing courseware in a WPF view. The list is filled first
 * from a local cache and then refreshed from the server. The view's Loaded command stores the
 * view, whose Dispatcher every background step uses to touch bound properties, and starts
 * LoadSeries, which fills the series list and the first page. Search resets paging to the first
 * row, and reaching the bottom of the list advances paging by one page; both then call
 * LoadGrowingCoursewareList. Both loaders show cached data first, then server data only when its
 * JSON text differs, and AddGrowingCoursewareItem merges rows into the bound collection by
 * courseware id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CourseTablePlugin.Views;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.ObjectModel;

namespace IxroVo.CourseTablePlugin.ViewModels
{
    public class UCGrowingCoursewareViewModel : ViewModelBase
    {
        /// <summary>
        /// Set by the Loaded command. Every load step posts UI work through this view's Dispatcher,
        /// so a load must not start before the view has loaded.
        /// </summary>
        private UCGrowingCourseware ucGrowingCourseware;

        /// <summary>
        /// First row of the most recently requested page, 1 for the first page. Each request sends
        /// startNum and startNum + onePageNum, so with a page size of 20 the first page sends 1 and
        /// 21, and the next page sends 21 and 41.
        /// </summary>
        private int startNum = 1;
        private int onePageNum = ConfigBase.OnePageCount;

        private ObservableCollection<CourseModel> growingCoursewareList = new ObservableCollection<CourseModel>();
        /// <summary>
        /// Bound list that AddGrowingCoursewareItem clears and fills in place rather than
        /// replacing.
        /// </summary>
        public ObservableCollection<CourseModel> GrowingCoursewareList
        {
            get { return growingCoursewareList; }
            set { growingCoursewareList = value; }
        }

        private List<DicModel> seriesList;
        public List<DicModel> SeriesList
        {
            get { return seriesList; }
            set
            {
                seriesList = value;
                RaisePropertyChanged(() => SeriesList);
            }
        }

        private DicModel selectedSeries;
        /// <summary>
        /// Set to the first series after each series load. LoadGrowingCoursewareList sends its Id,
        /// or an empty id while it is null.
        /// </summary>
        public DicModel SelectedSeries
        {
            get { return selectedSeries; }
            set
            {
                selectedSeries = value;
                RaisePropertyChanged(() => SelectedSeries);
            }
        }

        /// <summary>
        /// Sent as searchContent on every courseware request, and read on the background thread at
        /// the moment the request runs.
        /// </summary>
        private string searchCondition = string.Empty;
        public string SearchCondition
        {
            get { return searchCondition; }
            set
            {
                searchCondition = value;
                RaisePropertyChanged(() => SearchCondition);
            }
        }

        public ICommand UCGrowingCoursewareLoaded
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The command parameter must be the UCGrowingCourseware view; any other type
                    // throws on this cast.
                    ucGrowingCourseware = (UCGrowingCourseware)x;

                    LoadSeries();
                });
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // Resetting to 1 makes AddGrowingCoursewareItem clear the list before adding
                    // the new results, instead of appending them to the old ones.
                    startNum = 1;
                    LoadGrowingCoursewareList(startNum, startNum + onePageNum, false);
                });
            }
        }

        public ICommand ScrollChangedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The command parameter must be the ScrollViewer whose positions are tested.
                    ScrollViewer sv = (ScrollViewer)x;

                    bool isScrollToButtom = false;
                    double verticalOffset = sv.VerticalOffset;
                    double viewportHeight = sv.ViewportHeight;
                    double extentHeight = sv.ExtentHeight;

                    // An offset of zero never counts as the bottom in this test. Exact equality is
                    // required, so an offset that stops a fraction short of the end does not count
                    // either.
                    if (verticalOffset != 0)
                    {
                        if (verticalOffset + viewportHeight == extentHeight)
                        {
                            isScrollToButtom = true;
                        }
                        else
                        {
                            isScrollToButtom = false;
                        }
                    }
                    else
                    {
                        isScrollToButtom = false;
                    }

                    // With Auto or Hidden visibility another page loads only while the rows do
                    // not yet fill the viewport.
                    if (((sv.VerticalScrollBarVisibility == ScrollBarVisibility.Auto) ||
                        (sv.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)) && extentHeight > 0 && extentHeight <= viewportHeight)
                    {
                        isScrollToButtom = true;
                    }

                    if (isScrollToButtom)
                    {
                        // Advances paging before the request, e.g. from 1 to 21 with a page size
                        // of 20. The next request then covers 21 to 41, and its rows are merged
                        // after the existing ones.
                        startNum = startNum + onePageNum;
                       LoadGrowingCoursewareList(startNum, startNum + onePageNum, false);
                    }
                });
            }
        }

        /// <summary>
        /// Runs the cache read, shows it, then queries the server and shows only what differs, each
        /// as a step in one task chain. A fault in an earlier step ends the chain with the
        /// load-failure message.
        /// </summary>
        private void LoadSeries()
        {
            // Reads the cached series and, for the first cached series, the cached courseware
            // page. Both keys are added up front as null, so later lookups never throw, and a null
            // entry means that source gave no data.
            Task<Dictionary<string, ReturnDicModel>> task = Task.Factory.StartNew(() =>
            {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("SeriesList", null);
                dicResult.Add("CoursewareList", null);

                string jsonResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl,
APIMethod.GetGrowingPublicSeries, null);
                string firstSeriesResult = string.Empty;
                if (!string.IsNullOrEmpty(jsonResult))
                {
                    List<DicModel> seriesList = JsonHelper.ToObject<List<DicModel>>(jsonResult);
                    dicResult["SeriesList"] = new ReturnDicModel(seriesList,
jsonResult, false);

                    if (seriesList != null && seriesList.Count > 0)
                    {
                        firstSeriesResult = seriesList[0].Id;
                    }
                }

                Dictionary<string, string> dicParameter;
                dicParameter = new Dictionary<string, string>();
                dicParameter.Add("teacherId", ConfigBase.TeacherId);
                // An empty string when the cache holds no series.
                dicParameter.Add("seriesId", firstSeriesResult);
                dicParameter.Add("searchContent", searchCondition);
                // startNum is read when this task runs, not when LoadSeries is called.
                dicParameter.Add("startNum", startNum.ToString());
                dicParameter.Add("endNum", (startNum + onePageNum).ToString());

                string cacheResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl,
                    APIMethod.GetGrowingCourseware, dicParameter);
                if (!string.IsNullOrEmpty(cacheResult))
                {
                    dicResult["CoursewareList"] = new
ReturnDicModel(JsonHelper.ToObject<List<CoursewareListModel>>(cacheResult),
cacheResult, false);
                }

                return dicResult;
            });

            Task<Dictionary<string, ReturnDicModel>> continueWidthTask =
task.ContinueWith(t =>
            {
                Dictionary<string, ReturnDicModel> dicResult = t.Result;

                // BeginInvoke only queues the update and returns, so the server step below can
                // start before the cached rows appear. The dispatcher still runs this update ahead
                // of the later server update, which is queued at the same priority.
                ucGrowingCourseware.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (dicResult["SeriesList"] != null)
                    {
                        SeriesList = (List<DicModel>)dicResult["SeriesList"].Vaule;
                        if (seriesList != null && seriesList.Count > 0)
                        {
                            SelectedSeries = seriesList[0];
                        }
                    }

                    if (dicResult["CoursewareList"] != null)
                    {
                        // IsSameWithCache is false for cached data, so these rows are always
                        // applied; a startNum of 1 clears the list first.
                        AddGrowingCoursewareItem(dicResult["CoursewareList"],
                            startNum, true);
                    }
                }));

                return t.Result;
            });

            continueWidthTask.ContinueWith(t =>
            {
                Dictionary<string, ReturnDicModel> dicResult = t.Result;

                Dictionary<string, ReturnDicModel> dicRealResult = new Dictionary<string, ReturnDicModel>();
                dicRealResult.Add("SeriesList", null);
                dicRealResult.Add("CoursewareList", null);

                object o = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl,
                APIMethod.GetGrowingPublicSeries, null);
                string firstSeriesResult = string.Empty;
                if (o != null)
                {
                    List<DicModel> seriesList = JsonHelper.ToObject<List<DicModel>>(o.ToString());
                    // IsSameWithCache is true only when a cached series JSON exists and matches
                    // the server text exactly. Any textual difference, even in formatting, counts
                    // as changed.
                    dicRealResult["SeriesList"] = new ReturnDicModel(seriesList,
o.ToString(), (dicResult["SeriesList"] != null && o.ToString() == dicResult["SeriesList"].JsonValue));

                    // An empty series list from the server leaves the series id empty.
                    if (seriesList != null && seriesList.Count > 0)
                    {
                        firstSeriesResult = seriesList[0].Id;
                    }
                }

                Dictionary<string, string> dicParameter;
                dicParameter = new Dictionary<string, string>();
                dicParameter.Add("teacherId", ConfigBase.TeacherId);
                // This page uses the server's first series, which can differ from the cached first
                // series shown earlier.
                dicParameter.Add("seriesId", firstSeriesResult);
                dicParameter.Add("searchContent", searchCondition);
                dicParameter.Add("startNum", startNum.ToString());
                dicParameter.Add("endNum", (startNum + onePageNum).ToString());
                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl,
                    APIMethod.GetGrowingCourseware, dicParameter);
                if (result != null)
                {
                    // When no cached page exists the comparison is false, so the server rows are
                    // applied.
                    dicRealResult["CoursewareList"] = new
ReturnDicModel(JsonHelper.ToObject<List<CoursewareListModel>>(result.ToString()), result.ToString(), (dicResult["CoursewareList"] != null && result.ToString() == dicResult["CoursewareList"].JsonValue));
                }

                return dicRealResult;
            }).ContinueWith(t =>
            {
                if (t.Exception != null)
                {
                    ucGrowingCourseware.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }));
                    return;
                }

                Dictionary<string, ReturnDicModel> dicResult = t.Result;

                ucGrowingCourseware.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Both entries are null when neither server call returned anything. The
                    // message is shown, and the checks below then find nothing to apply.
                    if (dicResult["SeriesList"] == null && dicResult["CoursewareList"] == null)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }

                    // The series list is replaced, and its first item reselected, only when the
                    // server text differs from the cached text.
                    if (dicResult["SeriesList"] != null && !dicResult["SeriesList"].IsSameWithCache)
                    {
                        SeriesList = (List<DicModel>)dicResult["SeriesList"].Vaule;
                        if (seriesList != null && seriesList.Count > 0)
                        {
                            SelectedSeries = seriesList[0];
                        }
                    }

                    if (dicResult["CoursewareList"] != null)
                    {
                        // Passed even when unchanged, because AddGrowingCoursewareItem itself
                        // skips any result whose IsSameWithCache is true.
                        AddGrowingCoursewareItem(dicResult["CoursewareList"],
                         startNum, true);
                    }
                }));
            });
        }

        /// <summary>
        /// Loads one page for the selected series and search text in the same two stages as
        /// LoadSeries. The cached page is shown first; the server page is then compared with it and
        /// shown only if its JSON text differs.
        /// </summary>
        private void LoadGrowingCoursewareList(int iStartNum, int iEndNum, bool
 iIsFirstLoad)
        {
            Task<ReturnDicModel> task = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                string seriesId = string.Empty;
                // With no series selected, the request sends an empty series id.
                if (selectedSeries != null)
                {
                    seriesId = selectedSeries.Id;
                }

                Dictionary<string, string> dicParameter = new
Dictionary<string, string>();
                dicParameter.Add("teacherId", ConfigBase.TeacherId);
                dicParameter.Add("seriesId", seriesId);
                dicParameter.Add("searchContent",
 searchCondition);
                dicParameter.Add("startNum", iStartNum.ToString());
                dicParameter.Add("endNum", iEndNum.ToString());

                string result = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl,
                    APIMethod.GetGrowingCourseware, dicParameter);
                if (!string.IsNullOrEmpty(result))
                {
                    return new
ReturnDicModel(JsonHelper.ToObject<List<CoursewareListModel>>(result), result,
 false);
                }
                // Null means no cached page, so the server step treats its own result as changed.
                return null;
            });

            Task<ReturnDicModel> continueWidthTask = task.ContinueWith<ReturnDicModel>
            (t =>
           {
               ucGrowingCourseware.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (t.Result !=
 null)
                        {
                            AddGrowingCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
                        }
                    }));

               return t.Result;
           });

            continueWidthTask.ContinueWith<ReturnDicModel>((t) =>
           {
               string seriesId = string.Empty;
               if (selectedSeries != null)
               {
                   seriesId = selectedSeries.Id;
               }

               Dictionary<string, string> dicParameter = new
Dictionary<string, string>();
               dicParameter.Add("teacherId", ConfigBase.TeacherId);
               dicParameter.Add("seriesId", seriesId);
               dicParameter.Add("searchContent",
 searchCondition);
               dicParameter.Add("startNum", iStartNum.ToString());
               dicParameter.Add("endNum", iEndNum.ToString());

               object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl,
                   APIMethod.GetGrowingCourseware, dicParameter);
               if (result != null)
               {
                   return new
ReturnDicModel(JsonHelper.ToObject<List<CoursewareListModel>>(result.ToString()), result.ToString(), (t.Result != null && result.ToString() == t.Result.JsonValue));
               }
               // A null here means the server returned nothing, which shows the load-failure
               // message even when cached rows are already on screen.
               return null;
           })
          .ContinueWith(t =>
          {
              ucGrowingCourseware.Dispatcher.BeginInvoke(new Action(() =>
                  {
                      if (t.Result != null)
                      {
                          AddGrowingCoursewareItem(t.Result, iStartNum, iIsFirstLoad);
                      }
                      else
                      {
                          IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                      }
                  }));
          });
        }

        /// <summary>
        /// Merges one result into the bound list. A result identical to the cache is ignored.
        /// Otherwise a first page (iStartNum of 1) clears the list, and each item updates the row
        /// with the same courseware id or is appended as a new row.
        /// </summary>
        private void AddGrowingCoursewareItem(ReturnDicModel result, int iStartNum, bool iIsFirstLoad)
        {
            if (!result.IsSameWithCache)
            {
                if (iStartNum == 1)
                {
                    growingCoursewareList.Clear();
                }

                foreach (var item in (List<CoursewareListModel>)result.Vaule)
                {
                    // Matching on id means a server page that repeats a cached row updates that
                    // row in place instead of duplicating it.
                    CourseModel cm = growingCoursewareList.FirstOrDefault(t => t.CoursewareId == item.Id);
                    if (cm == null)
                    {
                        cm = new CourseModel();
                        cm.CoursewareId = item.Id;
                        growingCoursewareList.Add(cm);
                    }

                    cm.AddDate = item.AddDate;
                    cm.CoursewareName = item.CoursewareName;
                    cm.GradeName = item.GradeName;
                    // The subject name is shown as the courseware type.
                    cm.CoursewareType = item.SubjectName;
                    // Any non-zero IsTeach means taught. An IsOriginal of 0 marks the row as
                    // modifiable; IsOriginal 1 gives IsModify false.
                    cm.IsTeach = item.IsTeach == 0 ? false :
 true;
                    cm.IsModify = item.IsOriginal == 0 ? true :
false;
                    cm.OriginalId = item.OriginalId;
                    cm.CoursewareFaceUri = item.CoverImg;
                }
            }
        }
    }
}
