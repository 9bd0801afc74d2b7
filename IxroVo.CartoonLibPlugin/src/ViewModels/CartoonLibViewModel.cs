/*
 * Drives a cartoon library plugin. When the views' Loaded commands fire, it stores their controls,
 * then fetches the suggested, hot, last-played, type and search lists into observable collections
 * that the views bind to. Each loader runs a chain of four tasks: read cached JSON, queue a UI
 * update from it, call the live API and compare its JSON text with the cached text, then queue a
 * second UI update and hide the progress bar. The Add*Item helpers skip a result flagged as
 * identical to the cache, so an unchanged reply leaves the shown list alone. The plugin's Loaded
 * command must run first, because every loader uses the progress bar and dispatcher it stores.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using IxroVo.CartoonLibPlugin.Models;
using IxroVo.SharePluginLibrary.Views;
using IxroVo.CustomControlLibrary;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CartoonLibPlugin.Views;

using System.Threading;
using System.Threading.Tasks;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.CoreBase;

namespace IxroVo.CartoonLibPlugin.ViewModels
{
    /// <summary>
    /// Controls reach this view model only through the command parameters of the Loaded commands.
    /// Those commands cast the parameters to their concrete types and keep them in the fields
    /// below.
    /// </summary>
    public class CartoonLibViewModel : ViewModelBase
    {
        #region 私有字段
        /// <summary>
        /// Host window taken from the plugin control's Tag; it becomes the Owner of every detail
        /// window opened from here.
        /// </summary>
        private ModuleTemplateWindow cartoonLibWindow = null;
        /// <summary>
        /// Plugin root control whose Dispatcher receives every queued UI update, so it must be set
        /// before any loader runs.
        /// </summary>
        private UCCartoonLibPlugin ucCartoonLibPlugin = null;
        /// <summary>
        /// Shared busy indicator. Each loader shows it on start and hides it when its own network
        /// stage finishes, so with two loads in flight the first to finish hides it.
        /// </summary>
        private IxroVoSprocketProgressBar ixrovoProgressBar = null;
        /// <summary>
        /// Areas of the hot view that are measured once to size the suggest request (grid) and the
        /// hot-play request (grid1).
        /// </summary>
        private Grid grid = null;
        private Grid grid1 = null;

        /// <summary>
        /// Stays null until the library tab's first Loaded event; once set, it stops the type list
        /// from loading again.
        /// </summary>
        private UCCartoonLib ucCartoonLib = null;

        //加载插件控件的取消标识
        private CancellationTokenSource ucCartoonCTS = null;
        //加载插件控件工厂
        private TaskFactory ucCartoonTF = null;

        /// <summary>
        /// One-based start index of the current type or search page. A new search or type choice
        /// resets it to 1, and each scroll to the bottom raises it by onePageNum.
        /// </summary>
        private int startNum = 1;
        /// <summary>
        /// Added to startNum to form endNum, and added again to startNum for the next page: the
        /// first page asks for 1..30, the next for 30..59.
        /// </summary>
        private int onePageNum = 29;

        /// <summary>
        /// Request sizes for the suggest and hot-play lists. The hot view's Loaded command replaces
        /// them with measured cell counts before it calls LoadHotCartoonList.
        /// </summary>
        private int suggestNum = 10;
        private int hotPlayNum = 10;


        /// <summary>
        /// Chooses which loader the scroll handler calls for the next page: true means the type
        /// listing for currentTypeId, false means the text search with searchCondition.
        /// </summary>
        private bool searchByType = false;
        private string currentTypeId = string.Empty;

        /// <summary>
        /// All four collections are created once and then cleared or appended in place, so bound
        /// views keep watching the same instances.
        /// </summary>
        private ObservableCollection<CartoonSeriesModel> hotPlaySeriesList = new ObservableCollection<CartoonSeriesModel>();

        private ObservableCollection<CartoonSeriesModel> lastPlaySeriesList = new ObservableCollection<CartoonSeriesModel>();

        private ObservableCollection<CartoonSeriesModel> suggestSeriesList = new ObservableCollection<CartoonSeriesModel>();

        private ObservableCollection<CartoonSeriesModel> searchSeriesList = new ObservableCollection<CartoonSeriesModel>();

        private CartoonSeriesModel selectedCartoonSeriesModel = null;

        /// <summary>
        /// Text bound to the search box. Each search task reads and trims it when the task runs,
        /// not when the search starts.
        /// </summary>
        private string searchCondition = string.Empty;

        /// <summary>
        /// Replaced as a whole list by the type loader, with a change notice so the type selector
        /// rebinds.
        /// </summary>
        private List<DicModel> cartoonTypes = null;
        private DicModel selectedCartoonType = null;
        #endregion

        #region 属性
        /// <summary>
        /// The setters of these four list properties raise no change notice. Views pick up changes
        /// through the collections' own events, which is why the loaders mutate the existing
        /// instances instead of assigning new ones.
        /// </summary>
        public ObservableCollection<CartoonSeriesModel> HotPlaySeriesList
        {
            get { return hotPlaySeriesList; }
            set { hotPlaySeriesList = value; }
        }

        public ObservableCollection<CartoonSeriesModel> LastPlaySeriesList
        {
            get { return lastPlaySeriesList; }
            set { lastPlaySeriesList = value; }
        }

        public ObservableCollection<CartoonSeriesModel> SuggestSeriesList
        {
            get { return suggestSeriesList; }
            set { suggestSeriesList = value; }
        }

        public ObservableCollection<CartoonSeriesModel> SearchSeriesList
        {
            get { return searchSeriesList; }
            set { searchSeriesList = value; }
        }

        /// <summary>
        /// Set by ShowCartoonDetailCommand just before the detail window opens.
        /// </summary>
        public CartoonSeriesModel SelectedCartoonSeriesModel
        {
            get { return selectedCartoonSeriesModel; }
            set
            {
                selectedCartoonSeriesModel = value;
                RaisePropertyChanged("SelectedCartoonSeriesModel");
            }
        }

        public List<DicModel> CartoonTypes
        {
            get { return cartoonTypes; }
            set
            {
                cartoonTypes = value;
                RaisePropertyChanged("CartoonTypes");
            }
        }

        /// <summary>
        /// The type loader sets this to the first type. SelectTypeCommand does not set it; it takes
        /// the type from its command parameter.
        /// </summary>
        public DicModel SelectedCartoonType
        {
            get { return selectedCartoonType; }
            set
            {
                selectedCartoonType = value;
                RaisePropertyChanged("SelectedCartoonType");
            }
        }

        public string SearchCondition
        {
            get { return searchCondition; }
            set
            {
                searchCondition = value;
                RaisePropertyChanged("SearchCondition");
            }
        }
        #endregion

        #region 事件命令
        public ICommand UCCartoonLibPluginLoadedCommand
        {
            get
            {
                // Must run before the other load commands. It stores the plugin control, its host
                // window read from Tag, and the progress bar that every loader touches.
                return new RelayCommand<object>(x => 
                {
                    ucCartoonLibPlugin = (UCCartoonLibPlugin)x;
                    cartoonLibWindow = (ModuleTemplateWindow)ucCartoonLibPlugin.Tag;
                    ixrovoProgressBar = (IxroVoSprocketProgressBar)ucCartoonLibPlugin.FindName("ixrovoProgressBar");

                    // A new token source and factory are created on each Loaded event, so a plugin
                    // shown again after Unloaded gets a fresh, uncancelled source.
                    ucCartoonCTS = new CancellationTokenSource();
                    ucCartoonTF = new TaskFactory();
                });
            }
        }

        public ICommand UCCartoonLibPluginUnloadedCommand
        {
            get
            {
                return new RelayCommand(() => 
                {
                    // Cancels the source created by the plugin's Loaded command, so that command
                    // must have run first; a later Loaded event replaces the source.
                    ucCartoonCTS.Cancel();
                });
            }
        }

        public ICommand UCHotCartoonLoadedCommand
        {
            get
            {
                return new RelayCommand<object>(x => 
                {
                    // The hot view's controls are cast directly; FindName must find both grids for
                    // the measurement below to work.
                    UCHotCartoon ucHotCartoon = (UCHotCartoon)x;

                    grid = (Grid)ucHotCartoon.FindName("grid");
                    grid1 = (Grid)ucHotCartoon.FindName("grid1");

                    // Counts how many whole 165-by-205 cells fit in the grid and uses that count
                    // as the request size. For example, a 700 x 450 grid gives Floor(4.24) = 4 by
                    // Floor(2.19) = 2, so suggestNum = 8; a grid narrower than 165 gives 0.
                    int w = Convert.ToInt32(Math.Floor(grid.ActualWidth / 165));
                    int h = Convert.ToInt32(Math.Floor(grid.ActualHeight / 205));

                    suggestNum = w * h;

                    int w1 = Convert.ToInt32(Math.Floor(grid1.ActualWidth / 165));
                    int h1 = Convert.ToInt32(Math.Floor(grid1.ActualHeight / 205));

                    hotPlayNum = w1 * h1;

                    // Called only after both counts are set, because the request tasks read
                    // suggestNum and hotPlayNum.
                    LoadHotCartoonList();
                });
            }
        }

        public ICommand UCCartoonLibLoadedCommand
        {
            get 
            {
                return new RelayCommand<object>(x => 
                {
                    // The first Loaded event, when the tab is first shown, stores the control and
                    // loads the type list and the first page of the first type. Later Loaded
                    // events (switching back to the tab) keep the list as it is.
                    if (ucCartoonLib == null)
                    {
                        // The control is stored before LoadCartoonTypes runs, and its being
                        // non-null is the flag checked above.
                        ucCartoonLib = (UCCartoonLib)x;
                        LoadCartoonTypes();
                    }
                });
            }
        }

        public ICommand SelectTypeCommand
        {
            get
            {
                return new RelayCommand<object>(x => 
                {
                    // Choosing a type restarts paging at 1. AddSearchSeriesItem therefore clears
                    // the list before adding the type's first page, 1..30, and later scrolls page
                    // through this same type.
                    searchByType = true;
                    DicModel dic = (DicModel)x;
                    currentTypeId = dic.Id;
                    startNum = 1;
                    LoadSearchSeriesListByType(dic.Id, startNum, startNum + onePageNum, false);
                });
            }
        }

        public ICommand SearchCommand
        {
            get 
            {
                return new RelayCommand(() => 
                {
                    // A text search also restarts at 1 and switches the scroll handler to the
                    // text-search loader for later pages.
                    searchByType = false;
                    startNum = 1;
                    LoadSearchSeriesList(startNum, startNum + onePageNum);
                });
            }
        }

        public ICommand ShowCartoonDetailCommand
        {
            get 
            { 
                return new RelayCommand<object>(x => 
                {
                    CartoonSeriesModel cartoonSeriesModel = (CartoonSeriesModel)x;
                    // Sets the selection first, then opens a non-modal detail window owned by the
                    // host window.
                    SelectedCartoonSeriesModel = cartoonSeriesModel;
                    UCCartoonDetail ucCartoonDetail = new UCCartoonDetail(cartoonSeriesModel);
                    ModuleTemplateWindow cartoonDetailWindow = new ModuleTemplateWindow(Application.Current.Resources["CartoonDetail"].ToString(), ucCartoonDetail);
                    cartoonDetailWindow.Owner = cartoonLibWindow;
                    // Each opened window gets its own Closed handler, so closing any detail window
                    // refreshes the last-played list.
                    cartoonDetailWindow.Closed += new EventHandler(cartoonDetailWindow_Closed);
                    cartoonDetailWindow.Show();
                });
            }
        }

        public ICommand ScrollChangedCommand
        {
            get 
            {
                return new RelayCommand<object>(x => 
                {
                    // The command parameter must be the list's ScrollViewer; the measurements
                    // below are in its own units.
                    ScrollViewer scrollViewer = (ScrollViewer)x;

                    //指示是否滚动条已经到底
                    Boolean isEnd = false;

                    //当前Offset的位置
                    Double currentOffset = scrollViewer.VerticalOffset;

                    //显示区域的高度
                    Double viewPortHeight = scrollViewer.ViewportHeight;

                    //总内容高度
                    Double totalHeight = scrollViewer.ExtentHeight;

                    //当前位置不为0，且将当前滚动条位置加上显示区域高度之和与总内容高度相等时，表示已经滚动到底了
                    if (currentOffset != 0)
                    {
                        if ((currentOffset + viewPortHeight) == totalHeight)
                        {
                            isEnd = true;
                        }
                        else
                        {
                            isEnd = false;
                        }
                    }
                    else
                    {
                        isEnd = false;
                    }

                    //当滚动条隐藏时，表示滚动到底了
                    if (scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled || scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)
                    {
                        isEnd = true;
                    }

                    // At the end, startNum advances before the request. For example, with extent
                    // 1200, viewport 400 and offset 800, 800 + 400 = 1200, so startNum goes from 1
                    // to 30 and the request asks for 30..59.
                    if (isEnd)
                    {
                        startNum += onePageNum;
                        // The mode set by the last type choice or search decides which loader
                        // fetches the next page; the type loader also sets it for the preselected
                        // first type.
                        if (searchByType)
                        {
                            LoadSearchSeriesListByType(currentTypeId, startNum, startNum + onePageNum, false);
                        }
                        else
                        {
                            LoadSearchSeriesList(startNum, startNum + onePageNum);
                        }
                        
                    }
                });
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Handler shared by every detail window; it ignores the sender and the event args.
        /// </summary>
        void cartoonDetailWindow_Closed(object sender, EventArgs e)
        {
            LoadLastPlaySeriesList();
        }

        /// <summary>
        /// 加载热门推荐和热播正在播放列表的方法
        /// </summary>
        private void LoadHotCartoonList()
        {
            // Shown before the chain starts and hidden only in the final UI step.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            // Stage 1 runs on a pool thread and reads cached JSON for all three lists. Every key
            // starts as null and stays null when its cache entry is empty, which the UI stage
            // treats as nothing to show.
            Task<Dictionary<string, ReturnDicModel>> taskGetCache = Task.Factory.StartNew(() => {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("SuggestList", null);
                dicResult.Add("HotPlayList", null);
                dicResult.Add("LastPlayList", null);

                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("onePageNum", suggestNum.ToString());
                string result = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSuggestCartoonList, param);
                if (!string.IsNullOrEmpty(result))
                {
                    List<CartoonListModel> suggestList = JsonHelper.ToObject<List<CartoonListModel>>(result.ToString());
                    // Cache results are always flagged as not the same as the cache, so the Add
                    // helpers always apply them.
                    dicResult["SuggestList"] = new ReturnDicModel(suggestList, result, false);
                }

                param = new Dictionary<string, string>();
                param.Add("onePageNum", hotPlayNum.ToString());
                string result1 = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetHotPlayCartoonList, param);
                if (!string.IsNullOrEmpty(result1))
                {
                    List<CartoonListModel> hotPlayList = JsonHelper.ToObject<List<CartoonListModel>>(result1.ToString());
                    dicResult["HotPlayList"] = new ReturnDicModel(hotPlayList, result1, false);
                }

                param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                // The last-played request is fixed at 10 rows, unlike the two measured counts.
                param.Add("onePageNum", "10");
                string result2 = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetLastPlayCartoonList, param);
                if (!string.IsNullOrEmpty(result2))
                {
                    List<CartoonListModel> lastPlayList = JsonHelper.ToObject<List<CartoonListModel>>(result2.ToString());
                    dicResult["LastPlayList"] = new ReturnDicModel(lastPlayList, result2, false);
                }

                return dicResult;
            });

            // Stage 2 queues the cached lists onto the UI thread. It passes the cached dictionary
            // on at once, without waiting for the queued update to run.
            Task<Dictionary<string, ReturnDicModel>> taskUIShow = taskGetCache.ContinueWith((t) => 
            {
                ucCartoonLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (t.Result["SuggestList"] != null)
                        {
                            AddSuggestSeriesItem(t.Result["SuggestList"]);
                        }
                        if (t.Result["HotPlayList"] != null)
                        {
                            AddHotPlaySeriesItem(t.Result["HotPlayList"]);
                        }
                        if (t.Result["LastPlayList"] != null)
                        {
                            AddLastPlaySeriesItem(t.Result["LastPlayList"]);
                        }
                    }));

                return t.Result;
            });

            // Stage 3 repeats the three requests against the live API. Each result is flagged
            // same-as-cache when its JSON text equals the cached text for that key; with no cache
            // entry the flag is false.
            Task<Dictionary<string, ReturnDicModel>> taskGetFromNetWork = taskUIShow.ContinueWith((t) => 
            {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("SuggestList", null);
                dicResult.Add("HotPlayList", null);
                dicResult.Add("LastPlayList", null);

                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("onePageNum", suggestNum.ToString());
                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSuggestCartoonList, param);
                if (result != null)
                {
                    List<CartoonListModel> suggestList = JsonHelper.ToObject<List<CartoonListModel>>(result.ToString());
                    // If the reply text matches the cached text exactly, the flag is true, and
                    // AddSuggestSeriesItem leaves the list as stage 2 filled it.
                    dicResult["SuggestList"] = new ReturnDicModel(suggestList, result.ToString(), t.Result["SuggestList"] == null ? false : (result.ToString() == t.Result["SuggestList"].JsonValue));
                }

                param = new Dictionary<string, string>();
                param.Add("onePageNum", hotPlayNum.ToString());
                object result1 = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetHotPlayCartoonList, param);
                if (result1 != null)
                {
                    List<CartoonListModel> hotPlayList = JsonHelper.ToObject<List<CartoonListModel>>(result1.ToString());
                    dicResult["HotPlayList"] = new ReturnDicModel(hotPlayList, result1.ToString(), t.Result["HotPlayList"] == null ? false : (result1.ToString() == t.Result["HotPlayList"].JsonValue));
                }

                param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("onePageNum", "10");
                object result2 = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetLastPlayCartoonList, param);
                if (result2 != null)
                {
                    List<CartoonListModel> lastPlayList = JsonHelper.ToObject<List<CartoonListModel>>(result2.ToString());
                    dicResult["LastPlayList"] = new ReturnDicModel(lastPlayList, result2.ToString(), t.Result["LastPlayList"] == null ? false : (result2.ToString() == t.Result["LastPlayList"].JsonValue));
                }

                return dicResult;
            });

            // Stage 4 is queued on the same dispatcher after the stage 2 update, so at equal
            // priority the network lists are applied after the cached ones.
            taskGetFromNetWork.ContinueWith((t) => 
            {
                ucCartoonLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The failure message appears only when all three requests returned nothing; a
                    // partial result is shown without a message.
                    if (t.Result["SuggestList"] == null && t.Result["HotPlayList"] == null && t.Result["LastPlayList"] == null)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }

                    if (t.Result["SuggestList"] != null)
                    {
                        AddSuggestSeriesItem(t.Result["SuggestList"]);
                    }
                    if (t.Result["HotPlayList"] != null)
                    {
                        AddHotPlaySeriesItem(t.Result["HotPlayList"]);
                    }
                    if (t.Result["LastPlayList"] != null)
                    {
                        AddLastPlaySeriesItem(t.Result["LastPlayList"]);
                    }

                    // Hides the bar whether or not anything loaded.
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                    
                }));
                
            });
        }

        /// <summary>
        /// 加载推荐数据到显示列表的方法
        /// </summary>
        private void AddSuggestSeriesItem(ReturnDicModel result)
        {
            // A result equal to the cache is skipped entirely, leaving the list as it was.
            if (!result.IsSameWithCache)
            {
                // Clears and rebuilds, so the list follows the reply order. The lookup below then
                // only merges rows with the same CartoonId within one reply, and a later row
                // overwrites the earlier entry's fields in place.
                suggestSeriesList.Clear();
                List<CartoonListModel> cartoonList1 = (List<CartoonListModel>)result.Vaule;
                foreach (CartoonListModel cartoonListModel in cartoonList1)
                {

                    CartoonSeriesModel cartoonSeriesModel = suggestSeriesList.FirstOrDefault((t) =>
                    {
                        return (t.CartoonId == cartoonListModel.CartoonId);
                    });

                    if (cartoonSeriesModel == null)
                    {
                        cartoonSeriesModel = new CartoonSeriesModel();
                        suggestSeriesList.Add(cartoonSeriesModel);
                    }
                    cartoonSeriesModel.CartoonId = cartoonListModel.CartoonId;
                    cartoonSeriesModel.CartoonName = cartoonListModel.CartoonName;
                    cartoonSeriesModel.CartoonSummary = cartoonListModel.Des;
                    cartoonSeriesModel.PlayCount = cartoonListModel.TotalPlayNum;
                    cartoonSeriesModel.MovieCount = cartoonListModel.SingleNum;
                    // Any nonzero IsSingle value counts as true.
                    cartoonSeriesModel.IsSingle = (cartoonListModel.IsSingle == 0 ? false : true);
                    cartoonSeriesModel.CartoonFaceUrl = cartoonListModel.CoverImg;
                }
            }
        }

        /// <summary>
        /// 加载热门数据到显示列表的方法
        /// </summary>
        private void AddHotPlaySeriesItem(ReturnDicModel result)
        {
            if (!result.IsSameWithCache)
            {
                // Uses the same skip, clear and merge-by-CartoonId rules as the suggest list.
                hotPlaySeriesList.Clear();
                List<CartoonListModel> cartoonList = (List<CartoonListModel>)result.Vaule;
                foreach (CartoonListModel cartoonListModel in cartoonList)
                {

                    CartoonSeriesModel cartoonSeriesModel = hotPlaySeriesList.FirstOrDefault((t) =>
                    {
                        return (t.CartoonId == cartoonListModel.CartoonId);
                    });

                    if (cartoonSeriesModel == null)
                    {
                        cartoonSeriesModel = new CartoonSeriesModel();
                        hotPlaySeriesList.Add(cartoonSeriesModel);
                    }
                    cartoonSeriesModel.CartoonId = cartoonListModel.CartoonId;
                    cartoonSeriesModel.CartoonName = cartoonListModel.CartoonName;
                    cartoonSeriesModel.CartoonSummary = cartoonListModel.Des;
                    cartoonSeriesModel.PlayCount = cartoonListModel.TotalPlayNum;
                    cartoonSeriesModel.MovieCount = cartoonListModel.SingleNum;
                    cartoonSeriesModel.IsSingle = (cartoonListModel.IsSingle == 0 ? false : true);
                    cartoonSeriesModel.CartoonFaceUrl = cartoonListModel.CoverImg;
                }
            }
        }

        /// <summary>
        /// 加载继续播放列表的方法
        /// </summary>
        private void LoadLastPlaySeriesList()
        {
            // Runs the same four-stage chain as LoadHotCartoonList, but for the last-played list
            // alone; it is triggered when a detail window closes.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            Task<ReturnDicModel> taskGetCache = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("onePageNum", "10");
                string result = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetLastPlayCartoonList, param);
                if (!string.IsNullOrEmpty(result))
                {
                    List<CartoonListModel> lastPlayList = JsonHelper.ToObject<List<CartoonListModel>>(result.ToString());
                    return new ReturnDicModel(lastPlayList, result, false);
                }
                else
                    return null;
            });
            // Queues the cached list for display and passes it on, so stage 3 can compare its
            // reply with it.
            Task<ReturnDicModel> taskUIShow = taskGetCache.ContinueWith((t) =>
            {
                ucCartoonLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddLastPlaySeriesItem(t.Result);
                    }
                }));

                return t.Result;
            });
            Task<ReturnDicModel> taskGetFromNetWork = taskUIShow.ContinueWith<ReturnDicModel>((t) =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("onePageNum", "10");
                object result1 = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetLastPlayCartoonList, param);
                if (result1 != null)
                {
                    List<CartoonListModel> lastPlayList = JsonHelper.ToObject<List<CartoonListModel>>(result1.ToString());
                    // The reply is flagged same-as-cache only when a cache entry existed and its
                    // JSON text equals the reply text.
                    return new ReturnDicModel(lastPlayList, result1.ToString(), (t.Result == null ? false : (result1.ToString() == t.Result.JsonValue)));
                }
                else
                    return null;
            });
            taskGetFromNetWork.ContinueWith((t) =>
            {
                ucCartoonLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddLastPlaySeriesItem(t.Result);
                    }
                    else
                    {
                        // Unlike the combined loader, a null network reply here always shows the
                        // failure message, even if a cached list is already on screen.
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }

                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));

            });

        }

        /// <summary>
        /// 加载继续播放数据到显示列表的方法
        /// </summary>
        private void AddLastPlaySeriesItem(ReturnDicModel result)
        {
            if (!result.IsSameWithCache)
            {
                // Uses the same skip, clear and merge-by-CartoonId rules as the other list
                // helpers.
                lastPlaySeriesList.Clear();
                List<CartoonListModel> cartoonList2 = (List<CartoonListModel>)result.Vaule;
                foreach (CartoonListModel cartoonListModel in cartoonList2)
                {

                    CartoonSeriesModel cartoonSeriesModel = lastPlaySeriesList.FirstOrDefault((t) =>
                    {
                        return (t.CartoonId == cartoonListModel.CartoonId);
                    });

                    if (cartoonSeriesModel == null)
                    {
                        cartoonSeriesModel = new CartoonSeriesModel();
                        lastPlaySeriesList.Add(cartoonSeriesModel);
                    }
                    cartoonSeriesModel.CartoonId = cartoonListModel.CartoonId;
                    cartoonSeriesModel.CartoonName = cartoonListModel.CartoonName;
                    cartoonSeriesModel.CartoonSummary = cartoonListModel.Des;
                    cartoonSeriesModel.PlayCount = cartoonListModel.TotalPlayNum;
                    cartoonSeriesModel.MovieCount = cartoonListModel.SingleNum;
                    cartoonSeriesModel.IsSingle = (cartoonListModel.IsSingle == 0 ? false : true);
                    cartoonSeriesModel.CartoonFaceUrl = cartoonListModel.CoverImg;

                }
            }
        }

        /// <summary>
        /// 加载动画类型列表的方法
        /// </summary>
        private void LoadCartoonTypes()
        {
            // Loads the type list and the first type's first page in one chain. The page request
            // is made only when the type list is not empty.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            Task<Dictionary<string, ReturnDicModel>> taskGetCache = Task.Factory.StartNew<Dictionary<string, ReturnDicModel>>(() =>
            {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("TypeList", null);
                dicResult.Add("CartoonList", null);

                string result = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCartoonTypeList, null);
                if (!string.IsNullOrEmpty(result))
                {
                    List<DicModel> typeList = JsonHelper.ToObject<List<DicModel>>(result);
                    dicResult["TypeList"] = new ReturnDicModel(typeList, result, false);

                    if (typeList.Count > 0)
                    {
                        Dictionary<string, string> param = new Dictionary<string, string>();
                        param.Add("typeId", typeList[0].Id);
                        param.Add("teacherId", ConfigBase.TeacherId);
                        // startNum is read here when the task runs; at first load it is 1, so the
                        // range is 1..30.
                        param.Add("startNum", startNum.ToString());
                        param.Add("endNum", (startNum + onePageNum).ToString());

                        string result1 = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetAllCartoonListByType, param);
                        if (!string.IsNullOrEmpty(result1))
                        {
                            List<CartoonListModel> cartoonList = JsonHelper.ToObject<List<CartoonListModel>>(result1.ToString());
                            dicResult["CartoonList"] = new ReturnDicModel(cartoonList, result1, false);
                        }
                    }
                }

                return dicResult;
            });

            Task<Dictionary<string, ReturnDicModel>> taskUIShow = taskGetCache.ContinueWith((t) =>
            {
                ucCartoonLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result["TypeList"] != null)
                    {
                        // Applying the cached type list selects the first type and sets the paging
                        // mode and type id, so later scrolls page through that type.
                        CartoonTypes = (List<DicModel>)t.Result["TypeList"].Vaule;
                        if (cartoonTypes.Count > 0)
                        {
                            SelectedCartoonType = cartoonTypes[0];
                            // Later pages follow the preselected type, as after SelectTypeCommand.
                            searchByType = true;
                            currentTypeId = cartoonTypes[0].Id;
                        }
                    }

                    if (t.Result["CartoonList"] != null)
                    {
                        // startNum is passed on, so a first-page load with startNum 1 clears the
                        // search list before filling it.
                        AddSearchSeriesItem(t.Result["CartoonList"], startNum, true);
                    }
                }));

                return t.Result;
            });

            Task<Dictionary<string, ReturnDicModel>> taskGetFromNetWork = taskUIShow.ContinueWith((t) =>
            {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("TypeList", null);
                dicResult.Add("CartoonList", null);

                object result3 = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCartoonTypeList, null);
                if (result3 != null)
                {
                    List<DicModel> typeList = JsonHelper.ToObject<List<DicModel>>(result3.ToString());
                    // Same-as-cache is decided by exact text equality with the cached type list,
                    // and is false when there was none.
                    dicResult["TypeList"] = new ReturnDicModel(typeList, result3.ToString(), t.Result["TypeList"] == null ? false : (result3.ToString() == t.Result["TypeList"].JsonValue));

                    if (typeList.Count > 0)
                    {
                        Dictionary<string, string> param = new Dictionary<string, string>();
                        param.Add("typeId", typeList[0].Id);
                        param.Add("teacherId", ConfigBase.TeacherId);
                        param.Add("startNum", startNum.ToString());
                        param.Add("endNum", (startNum + onePageNum).ToString());

                        object result4 = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetAllCartoonListByType, param);
                        if (result4 != null)
                        {
                            List<CartoonListModel> cartoonList = JsonHelper.ToObject<List<CartoonListModel>>(result4.ToString());
                            dicResult["CartoonList"] = new ReturnDicModel(cartoonList, result4.ToString(), (t.Result["CartoonList"] == null ? false : (result4.ToString() == t.Result["CartoonList"].JsonValue)));
                        }
                    }
                }

                return dicResult;
            });

            taskGetFromNetWork.ContinueWith((t) =>
            {
                ucCartoonLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The message appears only when both the type list and the page came back
                    // null.
                    if (t.Result["TypeList"] == null && t.Result["CartoonList"] == null)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    // The network type list replaces the cached one only when its text differs;
                    // otherwise the selection made in stage 2 stays.
                    if (t.Result["TypeList"] != null && !t.Result["TypeList"].IsSameWithCache)
                    {
                        CartoonTypes = (List<DicModel>)t.Result["TypeList"].Vaule;
                        if (cartoonTypes.Count > 0)
                        {
                            SelectedCartoonType = cartoonTypes[0];
                            // Later pages follow the preselected type, as after SelectTypeCommand.
                            searchByType = true;
                            currentTypeId = cartoonTypes[0].Id;
                        }
                    }

                    if (t.Result["CartoonList"] != null)
                    {
                        // The page goes through AddSearchSeriesItem, which itself skips a reply
                        // flagged as the same as the cache.
                        AddSearchSeriesItem(t.Result["CartoonList"], startNum, true);
                    }

                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));

            });

        }

        /// <summary>
        /// 搜索
        /// </summary>
        private void LoadSearchSeriesList(int iStartNum, int iEndNum)
        {
            // Runs a text search for the page iStartNum..iEndNum through the same
            // cache-then-network chain. The bounds are fixed arguments, but searchCondition is
            // read again in each stage.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            Task<ReturnDicModel> taskGetCache = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("searchContent", searchCondition.Trim());
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("startNum", iStartNum.ToString());
                param.Add("endNum", iEndNum.ToString());
                string result = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSearchCartoonList, param);
                if (!string.IsNullOrEmpty(result))
                {
                    List<CartoonListModel> cartoonList = JsonHelper.ToObject<List<CartoonListModel>>(result);
                    return new ReturnDicModel(cartoonList, result, false);
                }
                else
                    return null;
            });

            Task<ReturnDicModel> taskUIShow = taskGetCache.ContinueWith((t) =>
            {
                ucCartoonLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        // Whether the list is cleared depends only on iStartNum inside
                        // AddSearchSeriesItem: page 1 replaces the list, and later pages append.
                        AddSearchSeriesItem(t.Result, iStartNum, false);
                    }
                }));

                return t.Result;
            });

            Task<ReturnDicModel> taskGetFromNetWork = taskUIShow.ContinueWith<ReturnDicModel>((t) =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("searchContent", searchCondition.Trim());
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("startNum", iStartNum.ToString());
                param.Add("endNum", iEndNum.ToString());
                object result3 = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSearchCartoonList, param);
                if (result3 != null)
                {
                    List<CartoonListModel> cartoonList = JsonHelper.ToObject<List<CartoonListModel>>(result3.ToString());
                    // The reply counts as unchanged only when the cache stage found an entry with
                    // identical text.
                    return new ReturnDicModel(cartoonList, result3.ToString(), (t.Result == null ? false : (result3.ToString() == t.Result.JsonValue)));
                }
                else
                    return null;
            });

            taskGetFromNetWork.ContinueWith((t) =>
            {
                ucCartoonLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddSearchSeriesItem(t.Result, iStartNum, false);
                    }
                    else
                    {
                        // A null network reply shows the failure message even if the cached page
                        // is displayed.
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }

                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });

        }

        /// <summary>
        /// Loads one page of a type listing. iTypeId and the bounds are captured once, so both
        /// stages request the same page even if the user picks another type meanwhile.
        /// </summary>
        private void LoadSearchSeriesListByType(string iTypeId, int iStartNum, int iEndNum, bool iIsFirstLoad)
        {
            ixrovoProgressBar.Visibility = Visibility.Visible;
            Task<ReturnDicModel> taskGetCache = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("typeId", iTypeId);
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("startNum", iStartNum.ToString());
                param.Add("endNum", iEndNum.ToString());

                string result = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetAllCartoonListByType, param);
                if (!string.IsNullOrEmpty(result))
                {
                    List<CartoonListModel> cartoonList = JsonHelper.ToObject<List<CartoonListModel>>(result);
                    return new ReturnDicModel(cartoonList, result, false);
                }
                else
                    return null;
            });

            Task<ReturnDicModel> taskUIShow = taskGetCache.ContinueWith((t) =>
            {
                ucCartoonLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        // As in the text search, the cached page is applied first and the network
                        // page after it.
                        AddSearchSeriesItem(t.Result, iStartNum, iIsFirstLoad);
                    }
                }));

                return t.Result;
            });

            Task<ReturnDicModel> taskGetFromNetWork = taskUIShow.ContinueWith<ReturnDicModel>((t) =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("typeId", iTypeId);
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("startNum", iStartNum.ToString());
                param.Add("endNum", iEndNum.ToString());

                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetAllCartoonListByType, param);
                if (result != null)
                {
                    List<CartoonListModel> cartoonList = JsonHelper.ToObject<List<CartoonListModel>>(result.ToString());
                    // The reply is flagged same-as-cache when its JSON text equals the cached text
                    // for this page, and is false when there was no cache entry.
                    return new ReturnDicModel(cartoonList, result.ToString(), (t.Result == null ? false : (result.ToString() == t.Result.JsonValue)));
                }
                else
                    return null;
            });

            taskGetFromNetWork.ContinueWith((t) =>
            {
                ucCartoonLibPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddSearchSeriesItem(t.Result, iStartNum, iIsFirstLoad);
                    }
                    else
                    {
                        // A null network reply shows the failure message and leaves whatever the
                        // cache stage added.
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }

                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });

        }

        /// <summary>
        /// 加载搜索数据到显示列表的方法
        /// </summary>
        private void AddSearchSeriesItem(ReturnDicModel result, int iStartNum, bool iIsFirstLoad)
        {
            // Skips replies flagged as the same as the cache. Page 1 clears the list and other
            // pages append, merging by CartoonId, so a row that appears again in a later page
            // updates the existing entry instead of adding a second one.
            if (!result.IsSameWithCache)
            {
                if (iStartNum == 1)
                {
                    // Only a start of exactly 1 clears the list. When both stages deliver page 1
                    // with different text, the network stage's clear removes the cached rows
                    // before re-adding.
                    searchSeriesList.Clear();
                }
                List<CartoonListModel> cartoonList3 = (List<CartoonListModel>)result.Vaule;
                foreach (CartoonListModel cartoonListModel in cartoonList3)
                {

                    CartoonSeriesModel cartoonSeriesModel = searchSeriesList.FirstOrDefault((t) =>
                    {
                        return (t.CartoonId == cartoonListModel.CartoonId);
                    });

                    if (cartoonSeriesModel == null)
                    {
                        cartoonSeriesModel = new CartoonSeriesModel();
                        searchSeriesList.Add(cartoonSeriesModel);
                    }
                    cartoonSeriesModel.CartoonId = cartoonListModel.CartoonId;
                    cartoonSeriesModel.CartoonName = cartoonListModel.CartoonName;
                    cartoonSeriesModel.CartoonSummary = cartoonListModel.Des;
                    cartoonSeriesModel.PlayCount = cartoonListModel.TotalPlayNum;
                    cartoonSeriesModel.MovieCount = cartoonListModel.SingleNum;
                    cartoonSeriesModel.IsSingle = (cartoonListModel.IsSingle == 0 ? false : true);
                    // Fields are copied on every match, so an existing entry takes the values of
                    // the newest row with its CartoonId.
                    cartoonSeriesModel.CartoonFaceUrl = cartoonListModel.CoverImg;
                }
            }
        }

        #endregion
    }
}
