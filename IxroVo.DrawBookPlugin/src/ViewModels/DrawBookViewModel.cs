/*
 * Drives a WPF picture-book browser with a recommended tab, a personal-collection tab, a growing
 * library tab and a school library tab, and fills the observable collections those views bind to.
 * Each loader runs a four-stage task chain. It first reads cached JSON with APIHelper.GetCache and
 * shows it, then fetches live JSON with APIHelper.Get and redraws only when the text differs from
 * the cache. Worker stages do the requests and JSON parsing, and each collection change is sent
 * back through the plugin control's Dispatcher. Paging state is shared in startNum, onePageNum,
 * searchByType and tabItemName: tab changes, searches and filters reset it, and scrolling advances
 * it. The loaded command must run first, because it captures the controls and dispatcher every
 * loader uses.
 */
using IxroVo.CoreLibrary;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.DrawBookPlugin.Models;
using IxroVo.DrawBookPlugin.Views;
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

namespace IxroVo.DrawBookPlugin.ViewModels
{
    /// <summary>
    /// View model for the picture-book plugin control, derived from MVVM Light's ViewModelBase so
    /// setters can call RaisePropertyChanged. It owns one collection per list on screen, the filter
    /// dictionaries, the text search inputs and the open-window map. It talks to the service only
    /// through APIHelper, with the endpoint names taken from APIMethod.
    /// </summary>
    public class DrawBookViewModel : ViewModelBase
    {
        /// <summary>
        /// Sent as the onePageNum parameter of the suggested-books request in both the cached and
        /// the live stage of LoadHomePageData, so at most this many items are asked for.
        /// </summary>
        private int suggestNum = 16; //推荐绘本显示个数
        /// <summary>
        /// Sent as onePageNum for the hot-books request in LoadHomePageData, in the cached stage
        /// and again in the live stage.
        /// </summary>
        private int mostReadNum = 16; //热门绘本显示个数
        /// <summary>
        /// Sent as searchCount to the school latest-update request in InitSchoolDrawbook. It is the
        /// only parameter besides teacherId, so that list is never paged.
        /// </summary>
        private int lastUpdateNum = 20; //校本最新绘本显示个数

        /// <summary>
        /// startNum is the 1-based position of the first item of the next page. It is reset to 1 by
        /// a new search, a new filter and entering a paged tab.
        /// </summary>
        private int startNum = 1; //查询绘本数据起始值
        /// <summary>
        /// Page width shared by every paged loader. A request covers startNum to startNum +
        /// onePageNum, so with a width of 20 the first page asks for 1 to 21, and the next scroll
        /// moves startNum to 21 and asks for 21 to 41.
        /// </summary>
        private int onePageNum = ConfigBase.OnePageCount; //每页固定加载绘本数

        /// <summary>
        /// Tells ScrollChangedCommand which query to continue when it loads the next page. True
        /// continues the grade, series and type filter. False continues the text search. The filter
        /// command and entering the library or school tab set it to true, and both search commands
        /// set it to false.
        /// </summary>
        private bool searchByType = false; //是否按类型查询

        //绘本数据集合
        private ObservableCollection<DrawBookModel> drawBookList = new ObservableCollection<DrawBookModel>();
        /// <summary>
        /// Books for the growing library tab. AddDrawBookItem fills it from both the text search
        /// and the filter queries. The setter swaps the field without raising PropertyChanged, so
        /// the loaders always change this same instance instead of replacing it.
        /// </summary>
        public ObservableCollection<DrawBookModel> DrawBookList
        {
            get { return drawBookList; }
            set { drawBookList = value; }
        }

        //推荐绘本集合
        private ObservableCollection<DrawBookModel> suggestList = new ObservableCollection<DrawBookModel>();
        /// <summary>
        /// Books for the suggested row on the recommended tab. AddSuggestDrawBookItem clears and
        /// refills it whenever the data differs from the cache.
        /// </summary>
        public ObservableCollection<DrawBookModel> SuggestList
        {
            get { return suggestList; }
            set { suggestList = value; }
        }

        //最受欢迎绘本
        private ObservableCollection<DrawBookModel> mostReadList = new ObservableCollection<DrawBookModel>();
        /// <summary>
        /// Books for the hot row on the recommended tab. AddMostReadDrawBookItem rebuilds it from
        /// the hot-books response.
        /// </summary>
        public ObservableCollection<DrawBookModel> MostReadList
        {
            get { return mostReadList; }
            set { mostReadList = value; }
        }

        //最近查看绘本
        private ObservableCollection<DrawBookModel> lastReadList = new ObservableCollection<DrawBookModel>();
        /// <summary>
        /// Recently viewed books on the recommended tab. AddLastReadDrawBookItem rebuilds it, both
        /// from LoadHomePageData and from LoadLastReadDrawBook, which Window_Closed calls after a
        /// book is read.
        /// </summary>
        public ObservableCollection<DrawBookModel> LastReadList
        {
            get { return lastReadList; }
            set { lastReadList = value; }
        }

        //自建绘本
        private ObservableCollection<DrawBookModel> drawBookSelfList = new ObservableCollection<DrawBookModel>();
        /// <summary>
        /// Books in the personal collection tab. Later pages are merged in, and Window_Closed
        /// removes a book from this list when it is no longer a favourite.
        /// </summary>
        public ObservableCollection<DrawBookModel> DrawBookSelfList
        {
            get { return drawBookSelfList; }
            set { drawBookSelfList = value; }
        }

        //校本最新上架
        private ObservableCollection<DrawBookModel> lastUpdateDrawbookList = new ObservableCollection<DrawBookModel>();
        /// <summary>
        /// School library's newest arrivals. InitSchoolDrawbook fills it through
        /// AddSchoolLastUpdateDrawbook, and the list is never paged.
        /// </summary>
        public ObservableCollection<DrawBookModel> LastUpdateDrawbookList
        {
            get { return lastUpdateDrawbookList; }
            set { lastUpdateDrawbookList = value; }
        }

        //校本
        private ObservableCollection<DrawBookModel> schoolDrawbookList = new ObservableCollection<DrawBookModel>();
        /// <summary>
        /// Paged book list on the school library tab. It is filled by the school search and the
        /// grade filter through AddSchoolDrawBookItem.
        /// </summary>
        public ObservableCollection<DrawBookModel> SchoolDrawbookList
        {
            get { return schoolDrawbookList; }
            set { schoolDrawbookList = value; }
        }

        /// <summary>
        /// This holds the book whose window was opened last.
        /// </summary>
        private DrawBookModel selectedDrawBookModel;
        /// <summary>
        /// Maps each open reading or detail window, keyed by the window object, to the book it
        /// shows. ShowDrawBookDetailCommand adds an entry before it calls Show, and Window_Closed
        /// reads the entry and removes it. Because of the key, several windows can be open at once
        /// and each close still finds its own book.
        /// </summary>
        private Dictionary<object, DrawBookModel> openedBookModels = new Dictionary<object, DrawBookModel>();
        /// <summary>
        /// Raises PropertyChanged so bindings follow the most recently opened book. Window_Closed
        /// reads the map instead of this property, because the selection may have moved on by the
        /// time a window closes.
        /// </summary>
        public DrawBookModel SelectedDrawBookModel
        {
            get { return selectedDrawBookModel; }
            set
            {
                selectedDrawBookModel = value;
                RaisePropertyChanged("SelectedDrawBookModel");
            }
        }

        //筛选类型
        private List<DicModel> typeList;
        /// <summary>
        /// Type choices for the library filter, replaced as a whole by LoadConditions. The
        /// notification lets a bound selector pick up the new list.
        /// </summary>
        public List<DicModel> TypeList
        {
            get { return typeList; }
            set
            {
                typeList = value;
                RaisePropertyChanged("TypeList");
            }
        }
        private DicModel selectedType;
        /// <summary>
        /// Read only on the library tab. SelectTypeCommand requires it to be non-null, and
        /// LoadDrawBookListByType sends its Id as typeId. LoadConditions resets it to the first
        /// type whenever it sets the list.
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

        //筛选年级
        private List<DicModel> gradeList;
        /// <summary>
        /// Grade choices shared by the library and school tabs. LoadConditions and
        /// InitSchoolDrawbook both assign it, so the tab entered last decides its contents.
        /// </summary>
        public List<DicModel> GradeList
        {
            get { return gradeList; }
            set
            {
                gradeList = value;
                RaisePropertyChanged("GradeList");
            }
        }
        private DicModel selectedGrade;
        /// <summary>
        /// Used by both tabs. Both filter loaders read its Id on a worker thread. Whenever a grade
        /// list is applied, it is set to the grade whose Tag text equals
        /// ConfigBase.CurrentClass.GradeLevel, or to the first grade when none matches.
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

        //筛选系列
        private List<DicModel> seriesList;
        /// <summary>
        /// Series choices for the library filter, filled by LoadConditions.
        /// </summary>
        public List<DicModel> SeriesList
        {
            get { return seriesList; }
            set
            {
                seriesList = value;
                RaisePropertyChanged("SeriesList");
            }
        }
        private DicModel selectedSeries;
        /// <summary>
        /// Its Id is sent as seriesId by LoadDrawBookListByType. SelectTypeCommand on the library
        /// tab requires it to be set.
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

        private string searchCondition;
        /// <summary>
        /// Text sent as searchContent by LoadDrawBookList, for the first search page and for every
        /// later page loaded by scrolling.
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

        private string schoolSearchCondition;
        /// <summary>
        /// Text sent as searchContent by LoadSchoolDrawBookList. It is kept apart from
        /// SearchCondition so each tab has its own query.
        /// </summary>
        public string SchoolSearchCondition
        {
            get { return schoolSearchCondition; }
            set
            {
                schoolSearchCondition = value;
                RaisePropertyChanged("SchoolSearchCondition");
            }
        }

        /// <summary>
        /// Plugin control captured by the loaded command. Every loader sends its collection updates
        /// through this control's Dispatcher, so it must be set before any load starts.
        /// </summary>
        private UCDrawBookPlugin ucDrawBookPlugin;
        /// <summary>
        /// Host window, taken from the plugin control's Tag. It becomes the Owner of each reading
        /// or detail window and is activated again when one of them closes.
        /// </summary>
        private ModuleTemplateWindow drawBookWindow;

        private TabControl tabControl;
        /// <summary>
        /// Busy indicator. Each loader shows it at the start and hides it in the last stage of its
        /// chain.
        /// </summary>
        private IxroVoSprocketProgressBar ixrovoProgressBar;

        /// <summary>
        /// Header text of the selected tab. Commands and handlers compare it with localized
        /// resource strings to decide which query to run, so the headers must match those resources
        /// exactly.
        /// </summary>
        private string tabItemName;

        /// <summary>
        /// Localized school-tab header, read once from application resources when the view model is
        /// built. It serves both as a bound title and as the value tabItemName is compared against.
        /// </summary>
        private string schoolDrawbookName = Application.Current.Resources["SchoolDrawbookLib"].ToString();
        public string SchoolDrawbookName
        {
            get { return schoolDrawbookName; }
            set
            {
                schoolDrawbookName = value;
                RaisePropertyChanged("SchoolDrawbookName");
            }
        }

        /// <summary>
        /// Runs once the plugin control has loaded, passing itself as the parameter. It stores the
        /// control, its host window, the tab control and the progress bar by name lookup, hooks tab
        /// changes and loads the recommended tab, which the code treats as the first tab shown.
        /// Each get builds a new RelayCommand.
        /// </summary>
        public ICommand UCDrawBookPluginLoadedCommand
        {
            get
            {
                return new RelayCommand<Object>((x) =>
                {
                    ucDrawBookPlugin = (UCDrawBookPlugin)x;
                    // The host window must already be in the control's Tag, otherwise the cast
                    // gives null and the Owner and Activate calls later on use a null window.
                    drawBookWindow = (ModuleTemplateWindow)ucDrawBookPlugin.Tag;

                    var ucRecommend = (UCRecommend)ucDrawBookPlugin.FindName("ucRecommend");
                    var grid = (Grid)ucRecommend.FindName("grid");
                    var grid1 = (Grid)ucRecommend.FindName("grid1");

                    tabControl = (TabControl)ucDrawBookPlugin.FindName("tabControl");
                    // Tab switches are handled in code, because that handler has to choose and
                    // reset the paging state before it loads.
                    tabControl.SelectionChanged += new SelectionChangedEventHandler(tabControl_SelectionChanged);
                    ixrovoProgressBar = (IxroVoSprocketProgressBar)ucDrawBookPlugin.FindName("ixrovoProgressBar");

                    // Set before the first load so that scroll and close handling behave as on the
                    // recommended tab until the user switches tabs.
                    tabItemName = Application.Current.Resources["RecommandDrawbook"].ToString();

                    LoadHomePageData();
                });
            }
        }

        #region 分隔
        /// <summary>
        /// Applies the current filter, restarting at the first page. On the school tab only a grade
        /// is needed. On the library tab all three selections must be set, and if any is null
        /// nothing happens.
        /// </summary>
        public ICommand SelectTypeCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (tabItemName == schoolDrawbookName)
                    {
                        if (selectedGrade != null)//Grade
                        {
                            searchByType = true;
                            // Resetting to 1 makes AddSchoolDrawBookItem clear the list, so the
                            // filtered results replace the previous ones instead of being added to
                            // them.
                            startNum = 1;

                            LoadSchoolDrawBookListByType(startNum, startNum + onePageNum, false);
                        }
                    }
                    else
                    {
                        if (selectedGrade != null && selectedSeries != null && selectedType != null)
                        {
                            searchByType = true;
                            startNum = 1;

                            // The range is 1 to 1 + onePageNum, and AddDrawBookItem clears
                            // drawBookList because the start is 1.
                            LoadDrawBookListByType(startNum, startNum + onePageNum, false);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Runs the library text search from page one. With searchByType cleared, scrolling then
        /// pages through the search instead of the filter.
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    searchByType = false;
                    startNum = 1;

                    LoadDrawBookList(startNum, startNum + onePageNum, false);
                });
            }
        }

        /// <summary>
        /// Runs the school text search from page one. The school loader sends startNum minus one,
        /// so this first request goes out as 0 to onePageNum + 1.
        /// </summary>
        public ICommand SearchSchoolCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    searchByType = false;
                    startNum = 1;

                    LoadSchoolDrawBookList(startNum, startNum + onePageNum, false);
                });
            }
        }

        /// <summary>
        /// Opens the clicked book. On the school tab it opens a reading window built from the book
        /// Id alone. On the other tabs it opens a detail window holding the model itself, with an
        /// MPP-specific control when IsMpp is set. Every window is owned by the host window and
        /// shares the Window_Closed handler.
        /// </summary>
        public ICommand ShowDrawBookDetailCommand
        {
            get
            {
                return new RelayCommand<Object>((x) =>
                {
                    DrawBookModel selectedModel = (DrawBookModel)x;
                    // The selection is stored before the window opens, and each window is mapped to
                    // its book so Window_Closed reads the right one when the window goes away.
                    SelectedDrawBookModel = selectedModel;

                    // The tab is decided by the selected header, not by which list the book came
                    // from.
                    if (tabItemName == schoolDrawbookName)
                    {
                        ReadDrawBookWindow readDrawBookWindow = new ReadDrawBookWindow(selectedModel.DrawBookId);
                        // Adding the map entry before subscribing and calling Show means
                        // Window_Closed always finds an entry for this window.
                        openedBookModels[readDrawBookWindow] = selectedModel;
                        readDrawBookWindow.Closed += new EventHandler(Window_Closed);
                        readDrawBookWindow.Owner = drawBookWindow;
                        readDrawBookWindow.Show();
                    }
                    else
                    {
                        // IsMpp comes from the service's integer flag, so any nonzero value
                        // chooses the MPP detail control.
                        if (selectedModel.IsMpp)
                        {
                            UCMppDrawBookDetail ucMppDrawBookDetail = new UCMppDrawBookDetail(selectedModel);
                            ModuleTemplateWindow drawBookDetailWindow = new ModuleTemplateWindow(Application.Current.Resources["DrawbookDetail"].ToString(), ucMppDrawBookDetail);
                            openedBookModels[drawBookDetailWindow] = selectedModel;
                            drawBookDetailWindow.Closed += new EventHandler(Window_Closed);
                            drawBookDetailWindow.Owner = drawBookWindow;
                            drawBookDetailWindow.Show();
                        }
                        else
                        {
                            UCDrawBookDetail ucDrawBookDetail = new UCDrawBookDetail(selectedModel);
                            ModuleTemplateWindow drawBookDetailWindow = new ModuleTemplateWindow(Application.Current.Resources["DrawbookDetail"].ToString(), ucDrawBookDetail);
                            openedBookModels[drawBookDetailWindow] = selectedModel;
                            drawBookDetailWindow.Closed += new EventHandler(Window_Closed);
                            drawBookDetailWindow.Owner = drawBookWindow;
                            drawBookDetailWindow.Show();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Loads the next page when the list's ScrollViewer reaches the bottom or shows no vertical
        /// scroll bar. Only the personal, library and school tabs load more. On the recommended tab
        /// startNum still advances but nothing is fetched.
        /// </summary>
        public ICommand ScrollChangedCommand
        {
            get
            {
                return new RelayCommand<Object>((x) =>
                {
                    ScrollViewer scrollViewer = (ScrollViewer)x;

                    bool loadChanged = false;

                    double verticalOffset = scrollViewer.VerticalOffset;
                    double viewportHeight = scrollViewer.ViewportHeight;
                    double extentHeight = scrollViewer.ExtentHeight;

                    // An offset of zero means the view is at the top, so nothing loads. This keeps
                    // the first layout pass from requesting page two.
                    if (verticalOffset != 0)
                    {
                        // Exact double equality between offset plus viewport height and extent
                        // height. For example 600 + 400 = 1000 on a 1000-high extent triggers a
                        // load, while any fractional gap does not.
                        if ((verticalOffset + viewportHeight) == extentHeight)
                        {
                            loadChanged = true;
                        }
                        else
                    {
                        loadChanged = false;
                        }
                    }
                    else
                    {
                        loadChanged = false;
                    }

                    // With the scroll bar disabled or hidden, the user cannot scroll to the
                    // bottom, so each call of this command loads another page.
                    if (scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled || scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)
                    {
                        loadChanged = true;
                    }

                    if (loadChanged)
                    {
                        // Moves the window forward by one page width. For a width of 20, startNum
                        // goes 1, 21, 41, and the range sent is startNum to startNum + 20.
                        startNum += onePageNum;

                        if (tabItemName == Application.Current.Resources["PersonalCollect"].ToString())
                        {
                            LoadDrawBookSelf(startNum, startNum + onePageNum, false);
                        }
                        else if (tabItemName == Application.Current.Resources["GrowingDrawbookLib"].ToString())
                        {
                            // searchByType decides whether the next page continues the filter or
                            // the text search, so the pages that are added match the first page
                            // shown.
                            if (searchByType)
                            {
                                LoadDrawBookListByType(startNum, startNum + onePageNum, false);
                            }
                            else
                            {
                                LoadDrawBookList(startNum, startNum + onePageNum, false);
                            }
                        }
                        else if (tabItemName == schoolDrawbookName)
                        {
                            if (searchByType)
                            {
                                LoadSchoolDrawBookListByType(startNum, startNum + onePageNum, false);
                            }
                            else
                            {
                                LoadSchoolDrawBookList(startNum, startNum + onePageNum, false);
                            }
                        }
                    }
                });
            }
        }
        #endregion

        /// <summary>
        /// This is the shared Closed handler for the reading and detail windows. It records the
        /// view for the book mapped to the window that just closed.
        /// </summary>
        void Window_Closed(object sender, EventArgs e)
        {
            // Each window that gets this handler was added to the map first, so the lookup finds
            // it. Removing the entry releases the window reference held by the map.
            DrawBookModel closedDrawBookModel = openedBookModels[sender];
            openedBookModels.Remove(sender);
            // Brings the host window back to the front after the child window closes.
            drawBookWindow.Activate();

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("teacherId", ConfigBase.TeacherId);
            param.Add("bookId", closedDrawBookModel.DrawBookId);

            // Posts a view record for this teacher and book. The extra argument is the last-viewed
            // endpoint name.
            Object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddDrawbookViewRecord, null, param,
                new string[] { APIMethod.GetLastViewDrawbook });
            // The reply must be Boolean text such as "True". Only a true reply increments
            // ReaderCount. Since the same model instance sits in the list, the change shows where
            // that list is bound.
            if (result != null && bool.Parse(result.ToString()))
            {
                closedDrawBookModel.ReaderCount++;
            }

            // On the personal tab, a book whose IsFavorite is false when its window closes is
            // dropped from the list. On the recommended tab the recent list is reloaded to include
            // the book just read.
            if (tabItemName == Application.Current.Resources["PersonalCollect"].ToString() && !closedDrawBookModel.IsFavorite)
            {
                drawBookSelfList.Remove(closedDrawBookModel);
            }
            else if (tabItemName == Application.Current.Resources["RecommandDrawbook"].ToString())
            {
                LoadLastReadDrawBook();
            }
        }

        /// <summary>
        /// Resets paging and loads data for the newly selected tab. It identifies the tab by header
        /// text, so renaming a header resource changes which branch runs.
        /// </summary>
        void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event, so selectors inside the tabs, such as filter
            // lists, raise it too. Only events raised by this tab control itself are handled.
            if (sender.Equals(e.Source))
            {
                TabControl tabcontrol = (TabControl)sender;
                TabItem tabitem = (TabItem)tabcontrol.SelectedItem;
                if (tabitem != null)
                {
                    tabItemName = tabitem.Header.ToString();

                    if (tabItemName == Application.Current.Resources["PersonalCollect"].ToString())
                    {
                        // Each paged tab resets startNum when it is entered.
                        // The library and school tabs load their first page with fixed ranges in
                        // LoadConditions and InitSchoolDrawbook.
                        startNum = 1;
                        LoadDrawBookSelf(startNum, startNum + onePageNum, true);
                    }
                    else if (tabItemName == Application.Current.Resources["GrowingDrawbookLib"].ToString())
                    {
                        // Entering the library starts in filter mode, because LoadConditions fills
                        // the first page with the default filter. Scrolling afterwards continues
                        // that filter from startNum.
                        searchByType = true;
                        startNum = 1;
                        LoadConditions();
                    }
                    else if (tabItemName == Application.Current.Resources["RecommandDrawbook"].ToString())
                    {
                        // The recommended tab has no paging and is rebuilt from scratch each time
                        // it is entered.
                        LoadHomePageData();
                    }
                    else if (tabItemName == schoolDrawbookName)
                    {
                        // InitSchoolDrawbook loads the first page by grade, so searchByType must
                        // be true for scrolling to continue the grade query.
                        searchByType = true;
                        startNum = 1;
                        InitSchoolDrawbook();
                    }
                }
            }
        }

        #region 分隔
        /// <summary>
        /// Loads the suggested, hot and recent lists. Stage one reads the three cached answers and
        /// stage two shows them. Stage three fetches the live answers and marks each one equal to
        /// its cached text, and stage four shows only those that differ, then hides the progress
        /// bar.
        /// </summary>
        private void LoadHomePageData()
        {
            ixrovoProgressBar.Visibility = Visibility.Visible;

            // Runs on a worker thread. A missing or empty cache entry leaves its slot null, so
            // stage two skips that list.
            Task<Dictionary<string, ReturnDicModel>> task = Task.Factory.StartNew<Dictionary<string, ReturnDicModel>>(() =>
                {
                    Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                    // The three keys are added up front with null values, so later stages can
                    // index them without a KeyNotFoundException.
                    dicResult.Add("SuggestList", null);
                    dicResult.Add("HotList", null);
                    dicResult.Add("LastViewList", null);

                    //推荐绘本
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    param.Add("onePageNum", suggestNum.ToString());
                    string jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSuggestDrawbook, param);
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonString);
                        dicResult["SuggestList"] = new ReturnDicModel(drawbookList, jsonString, false);
                    }

                    //热门绘本
                    param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    param.Add("onePageNum", mostReadNum.ToString());
                    jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetHotDrawbook, param);
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonString);
                        dicResult["HotList"] = new ReturnDicModel(drawbookList, jsonString, false);
                    }

                    //最近查看绘本
                    param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    // The recent list is always limited to 10 books, here and in
                    // LoadLastReadDrawBook.
                    param.Add("onePageNum", "10");
                    jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetLastViewDrawbook, param);
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonString);
                        dicResult["LastViewList"] = new ReturnDicModel(drawbookList, jsonString, false);
                    }

                    return dicResult;
                });

            // Sends the cached lists to the UI and passes the same dictionary on, so stage three
            // can compare the live text against it. BeginInvoke queues the work without waiting
            // for it.
            Task<Dictionary<string, ReturnDicModel>> task1 = task.ContinueWith<Dictionary<string, ReturnDicModel>>((t) =>
                {
                    Dictionary<string, ReturnDicModel> dicResult = t.Result;
                    // Dispatcher work at the same priority runs in the order it was queued. These
                    // cached updates are queued before stage four's live updates, so live data is
                    // never overwritten by the cache.
                    ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (dicResult["SuggestList"] != null)
                            {
                                AddSuggestDrawBookItem(dicResult["SuggestList"]);
                            }
                            if (dicResult["HotList"] != null)
                            {
                                AddMostReadDrawBookItem(dicResult["HotList"]);
                            }
                            if (dicResult["LastViewList"] != null)
                            {
                                AddLastReadDrawBookItem(dicResult["LastViewList"]);
                            }
                        }));

                    return t.Result;
                });

            // Fetches the live data on a worker thread. A null reply from APIHelper.Get leaves its
            // slot null, and that list keeps showing whatever the cache provided.
            Task<Dictionary<string, ReturnDicModel>> task2 = task1.ContinueWith<Dictionary<string, ReturnDicModel>>((t) =>
                {
                    Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                    dicResult.Add("SuggestList", null);
                    dicResult.Add("HotList", null);
                    dicResult.Add("LastViewList", null);

                    //推荐绘本
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    param.Add("onePageNum", suggestNum.ToString());
                    Object jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSuggestDrawbook, param);
                    if (jsonStringObj != null)
                    {
                        List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonStringObj.ToString());
                        // The flag is true only when a cached answer existed and its text equals
                        // the live text. For example, with no cache the flag is false, so the live
                        // list is always drawn.
                        dicResult["SuggestList"] = new ReturnDicModel(drawbookList, jsonStringObj.ToString(),
                            t.Result["SuggestList"] != null && jsonStringObj.ToString() == t.Result["SuggestList"].JsonValue);
                    }

                    //热门绘本
                    param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    param.Add("onePageNum", mostReadNum.ToString());
                    jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetHotDrawbook, param);
                    if (jsonStringObj != null)
                    {
                        List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonStringObj.ToString());
                        dicResult["HotList"] = new ReturnDicModel(drawbookList, jsonStringObj.ToString(),
                            t.Result["HotList"] != null && jsonStringObj.ToString() == t.Result["HotList"].JsonValue);
                    }

                    //最近查看绘本
                    param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    param.Add("onePageNum", "10");
                    jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetLastViewDrawbook, param);
                    if (jsonStringObj != null)
                    {
                        List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonStringObj.ToString());
                        dicResult["LastViewList"] = new ReturnDicModel(drawbookList, jsonStringObj.ToString(),
                            t.Result["LastViewList"] != null && jsonStringObj.ToString() == t.Result["LastViewList"].JsonValue);
                    }

                    return dicResult;
                });

            // Last stage. It applies only live lists whose text differs from the cache. No error
            // message is shown if a live request failed.
            task2.ContinueWith((t) =>
            {
                Dictionary<string, ReturnDicModel> dicResult = t.Result;
                ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (dicResult["SuggestList"] != null)
                        {
                            AddSuggestDrawBookItem(dicResult["SuggestList"]);
                        }
                        if (dicResult["HotList"] != null)
                        {
                            AddMostReadDrawBookItem(dicResult["HotList"]);
                        }
                        if (dicResult["LastViewList"] != null)
                        {
                            AddLastReadDrawBookItem(dicResult["LastViewList"]);
                        }
                        // Hidden inside the dispatched action, so the indicator stays up until the
                        // live lists are on screen.
                        ixrovoProgressBar.Visibility = Visibility.Collapsed;
                    }));
            });
        }

        /// <summary>
        /// 添加推荐绘本元素
        /// </summary>
        /// <param name="result">返回结果值</param>
        private void AddSuggestDrawBookItem(ReturnDicModel result)
        {
            // Skipped when the live reply matched the cache, because stage two already drew the
            // same data.
            if (!result.IsSameWithCache)
            {
                #region 页面处理
                // Cleared first, so the list holds exactly the books in this reply in their order.
                // The lookup below only merges a book that appears twice in the same reply.
                suggestList.Clear();

                List<DrawbookListModel> drawbookList = (List<DrawbookListModel>)result.Vaule;
                foreach (DrawbookListModel item in drawbookList)
                {
                    // Matches by DrawBookId. If a book repeats in the reply, it is updated in
                    // place instead of being added again.
                    DrawBookModel drawbookModel = suggestList.FirstOrDefault<DrawBookModel>(t => t.DrawBookId == item.BookId);
                    if (drawbookModel == null)
                    {
                        drawbookModel = new DrawBookModel();
                        drawbookModel.DrawBookId = item.BookId;
                        suggestList.Add(drawbookModel);
                    }

                    drawbookModel.DrawBookName = item.BookName;
                    drawbookModel.AddDate = item.AddDate;
                    drawbookModel.CollectCount = item.FavoriteNum;
                    drawbookModel.Score = item.Score;
                    drawbookModel.ScorerCount = item.ScorePeopleNum;
                    drawbookModel.ReaderCount = item.ViewNum;
                    drawbookModel.Publisher = item.Publisher;
                    drawbookModel.DrawBookSummary = item.Intro;
                    drawbookModel.Author = item.Author;
                    // The service sends flags as integers. Zero means false and any other value
                    // means true.
                    drawbookModel.IsFavorite = item.IsFavorite == 0 ? false : true;
                    drawbookModel.IsRecommend = item.IsRecommend == 0 ? false : true;
                    drawbookModel.IsScore = item.IsScore == 0 ? false : true;
                    drawbookModel.IsSelf = false;
                    drawbookModel.DrawBookFaceUrl = item.CoverImg;

                    drawbookModel.IsMpp = item.IsMpp == 0 ? false : true;
                    drawbookModel.MppCount = item.MppCount;
                }
                #endregion
            }
        }

        /// <summary>
        /// 添加最受欢迎绘本元素
        /// </summary>
        /// <param name="result">返回结果值</param>
        private void AddMostReadDrawBookItem(ReturnDicModel result)
        {
            // Same rules as AddSuggestDrawBookItem. A reply equal to the cache is ignored,
            // otherwise the hot list is cleared and rebuilt in reply order.
            if (!result.IsSameWithCache)
            {
                #region 页面处理
                mostReadList.Clear();

                List<DrawbookListModel> drawbookList = (List<DrawbookListModel>)result.Vaule;
                foreach (DrawbookListModel item in drawbookList)
                {
                    DrawBookModel drawbookModel = mostReadList.FirstOrDefault<DrawBookModel>(t => t.DrawBookId == item.BookId);
                    if (drawbookModel == null)
                    {
                        drawbookModel = new DrawBookModel();
                        drawbookModel.DrawBookId = item.BookId;
                        mostReadList.Add(drawbookModel);
                    }

                    drawbookModel.DrawBookName = item.BookName;
                    drawbookModel.AddDate = item.AddDate;
                    drawbookModel.CollectCount = item.FavoriteNum;
                    drawbookModel.Score = item.Score;
                    drawbookModel.ScorerCount = item.ScorePeopleNum;
                    drawbookModel.ReaderCount = item.ViewNum;
                    drawbookModel.Publisher = item.Publisher;
                    drawbookModel.DrawBookSummary = item.Intro;
                    drawbookModel.Author = item.Author;
                    drawbookModel.IsFavorite = item.IsFavorite == 0 ? false : true;
                    drawbookModel.IsRecommend = item.IsRecommend == 0 ? false : true;
                    drawbookModel.IsScore = item.IsScore == 0 ? false : true;
                    drawbookModel.IsSelf = false;
                    drawbookModel.DrawBookFaceUrl = item.CoverImg;

                    drawbookModel.IsMpp = item.IsMpp == 0 ? false : true;
                    drawbookModel.MppCount = item.MppCount;
                }
                #endregion
            }
        }

        /// <summary>
        /// 加载最近阅读绘本
        /// </summary>
        private void LoadLastReadDrawBook()
        {
            // Refreshes only the recent list, using the same cache-then-live chain. Window_Closed
            // calls it on the recommended tab so a book just read shows up.
            ixrovoProgressBar.Visibility = Visibility.Visible;

            Task<ReturnDicModel> task = Task.Factory.StartNew<ReturnDicModel>(() =>
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    param.Add("onePageNum", "10");
                    string jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetLastViewDrawbook, param);
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        List<DrawbookListModel> drawbookList1 = JsonHelper.ToObject<List<DrawbookListModel>>(jsonString);
                        return new ReturnDicModel(drawbookList1, jsonString, false);
                    }
                    // Null means no usable cache. Stage two then skips the UI, and stage three's
                    // comparison gives false.
                    return null;
                });

            Task<ReturnDicModel> task1 = task.ContinueWith<ReturnDicModel>((t) =>
                {
                    ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (t.Result != null)
                        {
                            AddLastReadDrawBookItem(t.Result);
                        }
                    }));

                    return t.Result;
                });

            Task<ReturnDicModel> task2 = task1.ContinueWith<ReturnDicModel>((t) =>
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    param.Add("onePageNum", "10");
                    Object jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetLastViewDrawbook, param);
                    if (jsonStringObj != null)
                    {
                        List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonStringObj.ToString());
                        // The comparison handles a null cached result by returning false, so the
                        // live list is always drawn in that case.
                        return new ReturnDicModel(drawbookList, jsonStringObj.ToString(),
                            t.Result != null && jsonStringObj.ToString() == t.Result.JsonValue);
                    }
                    return null;
                });

            task2.ContinueWith((t) =>
            {
                ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (t.Result != null)
                        {
                            AddLastReadDrawBookItem(t.Result);
                        }
                        else
                        {
                            // A null live result means the request failed. The user is told so,
                            // but any cached list already shown stays on screen.
                            IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                        }
                        ixrovoProgressBar.Visibility = Visibility.Collapsed;
                    }));
            });
        }

        /// <summary>
        /// 添加最近查看绘本元素
        /// </summary>
        /// <param name="result">返回结果值</param>
        private void AddLastReadDrawBookItem(ReturnDicModel result)
        {
            // Same rules as the other home rows. The recent list is rebuilt only when the live
            // reply differs from the cache.
            if (!result.IsSameWithCache)
            {
                #region 页面处理
                lastReadList.Clear();

                List<DrawbookListModel> drawbookList = (List<DrawbookListModel>)result.Vaule;
                foreach (DrawbookListModel item in drawbookList)
                {
                    DrawBookModel drawbookModel = lastReadList.FirstOrDefault<DrawBookModel>(t => t.DrawBookId == item.BookId);
                    if (drawbookModel == null)
                    {
                        drawbookModel = new DrawBookModel();
                        drawbookModel.DrawBookId = item.BookId;
                        lastReadList.Add(drawbookModel);
                    }

                    drawbookModel.DrawBookName = item.BookName;
                    drawbookModel.AddDate = item.AddDate;
                    drawbookModel.CollectCount = item.FavoriteNum;
                    drawbookModel.Score = item.Score;
                    drawbookModel.ScorerCount = item.ScorePeopleNum;
                    drawbookModel.ReaderCount = item.ViewNum;
                    drawbookModel.Publisher = item.Publisher;
                    drawbookModel.DrawBookSummary = item.Intro;
                    drawbookModel.Author = item.Author;
                    drawbookModel.IsFavorite = item.IsFavorite == 0 ? false : true;
                    drawbookModel.IsRecommend = item.IsRecommend == 0 ? false : true;
                    drawbookModel.IsScore = item.IsScore == 0 ? false : true;
                    drawbookModel.IsSelf = false;
                    drawbookModel.DrawBookFaceUrl = item.CoverImg;

                    drawbookModel.IsMpp = item.IsMpp == 0 ? false : true;
                    drawbookModel.MppCount = item.MppCount;
                }
                #endregion
            }
        }

        /// <summary>
        /// 加载自建绘本
        /// </summary>
        private void LoadDrawBookSelf(int iStartNum, int iEndNum, bool iIsFirstLoad)
        {
            // Loads one page of the teacher's personal collection for the range given, with the
            // same cache-then-live chain. The tab handler asks for page one with iIsFirstLoad
            // true, and the scroll command asks for later pages with iIsFirstLoad false.
            ixrovoProgressBar.Visibility = Visibility.Visible;

            Task<ReturnDicModel> task = Task.Factory.StartNew<ReturnDicModel>(() =>
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    // The personal request sends the range unchanged, so page one is 1 to 1 +
                    // onePageNum.
                    param.Add("startNum", iStartNum.ToString());
                    param.Add("endNum", iEndNum.ToString());
                    string jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetPersonalDrawbook, param);
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        List<DrawbookListModel> drawbookList1 = JsonHelper.ToObject<List<DrawbookListModel>>(jsonString);
                        return new ReturnDicModel(drawbookList1, jsonString, false);
                    }
                    return null;
                });

            Task<ReturnDicModel> task1 = task.ContinueWith<ReturnDicModel>((t) =>
                {
                    ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (t.Result != null)
                        {
                            // iIsFirstLoad travels with the result, so both the cached and the
                            // live update clear the list only for the first page.
                            AddDrawBookSelfItem(t.Result, iIsFirstLoad);
                        }
                    }));

                    return t.Result;
                });

            Task<ReturnDicModel> task2 = task1.ContinueWith<ReturnDicModel>((t) =>
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    param.Add("startNum", iStartNum.ToString());
                    param.Add("endNum", iEndNum.ToString());
                    Object jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetPersonalDrawbook, param);
                    if (jsonStringObj != null)
                    {
                        List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonStringObj.ToString());
                        return new ReturnDicModel(drawbookList, jsonStringObj.ToString(),
                            t.Result != null && jsonStringObj.ToString() == t.Result.JsonValue);
                    }
                    return null;
                });

            task2.ContinueWith((t) =>
            {
                ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (t.Result != null)
                        {
                            AddDrawBookSelfItem(t.Result, iIsFirstLoad);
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
        /// 添加自建绘本元素
        /// </summary>
        /// <param name="result">返回结果值</param>
        private void AddDrawBookSelfItem(ReturnDicModel result, bool iIsFirstLoad)
        {
            if (!result.IsSameWithCache)
            {
                #region 页面处理
                // Clearing depends on iIsFirstLoad here, while the library and school lists clear
                // when iStartNum is 1.
                if (iIsFirstLoad)
                {
                    drawBookSelfList.Clear();
                }

                List<DrawbookListModel> drawbookList = (List<DrawbookListModel>)result.Vaule; ;
                foreach (DrawbookListModel item in drawbookList)
                {
                    // On later pages, a book already in the list from an earlier page is updated
                    // in place instead of being added twice.
                    DrawBookModel drawbookModel = drawBookSelfList.FirstOrDefault<DrawBookModel>(t => t.DrawBookId == item.BookId);
                    if (drawbookModel == null)
                    {
                        drawbookModel = new DrawBookModel();
                        drawbookModel.DrawBookId = item.BookId;
                        drawBookSelfList.Add(drawbookModel);
                    }

                    drawbookModel.DrawBookName = item.BookName;
                    drawbookModel.AddDate = item.AddDate;
                    drawbookModel.CollectCount = item.FavoriteNum;
                    drawbookModel.Score = item.Score;
                    drawbookModel.ScorerCount = item.ScorePeopleNum;
                    drawbookModel.ReaderCount = item.ViewNum;
                    drawbookModel.Publisher = item.Publisher;
                    drawbookModel.DrawBookSummary = item.Intro;
                    drawbookModel.Author = item.Author;
                    drawbookModel.IsFavorite = item.IsFavorite == 0 ? false : true;
                    drawbookModel.IsRecommend = item.IsRecommend == 0 ? false : true;
                    drawbookModel.IsScore = item.IsScore == 0 ? false : true;
                    // Marks every book on this tab as self-built. All other lists set IsSelf to
                    // false.
                    drawbookModel.IsSelf = true;
                    drawbookModel.DrawBookFaceUrl = item.CoverImg;

                    drawbookModel.IsMpp = item.IsMpp == 0 ? false : true;
                    drawbookModel.MppCount = item.MppCount;
                }
                #endregion
            }
        }

        /// <summary>
        /// 加载并初始化查询条件
        /// </summary>
        private void LoadConditions()
        {
            // Fills the library's series, type and grade lists and the first filtered page of
            // books, through the cache-then-live chain. The first entry of each list is the
            // default filter, and the first page is requested as 1 to onePageNum + 1.
            ixrovoProgressBar.Visibility = Visibility.Visible;

            Task<Dictionary<string, ReturnDicModel>> task = Task.Factory.StartNew<Dictionary<string, ReturnDicModel>>(() =>
                {
                    // Four keys are added with null values. If the try block fails partway, the
                    // entries already filled are still returned and the others stay null.
                    Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                    dicResult.Add("SeriesList", null);
                    dicResult.Add("TypeList", null);
                    dicResult.Add("GradeList", null);
                    dicResult.Add("DrawbookList", null);

                    // A failure in any request or parse is logged and stops the rest of this
                    // stage. The remaining stages then work with what was collected.
                    try
                    {
                        string jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDrawbookSeries, null);
                        string seriesId = string.Empty;
                        if (!string.IsNullOrEmpty(jsonString))
                        {
                            List<DicModel> seriesList = JsonHelper.ToObject<List<DicModel>>(jsonString);
                            dicResult["SeriesList"] = new ReturnDicModel(seriesList, jsonString, false);
                            if (seriesList.Count > 0)
                            {
                                // The first series becomes the default seriesId. An empty or
                                // missing list leaves it as an empty string, which is still sent.
                                seriesId = seriesList[0].Id;
                            }
                        }

                        jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDrawbookTypes, null);
                        string typeId = string.Empty;
                        if (!string.IsNullOrEmpty(jsonString))
                        {
                            List<DicModel> typeList = JsonHelper.ToObject<List<DicModel>>(jsonString);
                            dicResult["TypeList"] = new ReturnDicModel(typeList, jsonString, false);
                            if (typeList.Count > 0)
                            {
                                typeId = typeList[0].Id;
                            }
                        }

                        jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDrawbookGrades, null);
                        string gradesId = string.Empty;
                        if (!string.IsNullOrEmpty(jsonString))
                        {
                            List<DicModel> gradeList = JsonHelper.ToObject<List<DicModel>>(jsonString);
                            dicResult["GradeList"] = new ReturnDicModel(gradeList, jsonString, false);
                            if (gradeList.Count > 0)
                            {
                                gradesId = gradeList[0].Id;
                            }
                        }

                        Dictionary<string, string> param = new Dictionary<string, string>();
                        param.Add("teacherId", ConfigBase.TeacherId);
                        param.Add("gradeId", gradesId);
                        param.Add("seriesId", seriesId);
                        param.Add("typeId", typeId);
                        param.Add("startNum", "1");
                        // Same range that SelectTypeCommand produces with startNum 1. For a width
                        // of 20 this sends 1 and 21.
                        param.Add("endNum", (onePageNum + 1).ToString());
                        jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetFilterDrawbook, param);
                        if (!string.IsNullOrEmpty(jsonString))
                        {
                            List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonString);
                            dicResult["DrawbookList"] = new ReturnDicModel(drawbookList, jsonString, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex);
                    }

                    return dicResult;
                });

            Task<Dictionary<string, ReturnDicModel>> task1 = task.ContinueWith<Dictionary<string, ReturnDicModel>>((t) =>
                {
                    Dictionary<string, ReturnDicModel> dicResult = t.Result;
                    ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (dicResult["SeriesList"] != null)
                            {
                                // Setting the properties raises change notifications, and the
                                // setters run on the UI thread inside BeginInvoke. Each selector
                                // then points at the first item.
                                SeriesList = (List<DicModel>)dicResult["SeriesList"].Vaule;
                                if (seriesList.Count > 0)
                                {
                                    SelectedSeries = seriesList[0];
                                }
                            }
                            if (dicResult["TypeList"] != null)
                            {
                                TypeList = (List<DicModel>)dicResult["TypeList"].Vaule;
                                if (typeList.Count > 0)
                                {
                                    SelectedType = typeList[0];
                                }
                            }
                            if (dicResult["GradeList"] != null)
                            {
                                GradeList = (List<DicModel>)dicResult["GradeList"].Vaule;
                                if (gradeList.Count > 0)
                                {
                                    // Prefers the grade whose Tag text equals the current class's
                                    // grade level, and falls back to the first grade when none
                                    // matches.
                                    DicModel dic = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                                    if (dic == null)
                                    {
                                        SelectedGrade = gradeList[0];
                                    }
                                    else
                                    {
                                        SelectedGrade = dic;
                                    }
                                }
                            }
                            if (dicResult["DrawbookList"] != null)
                            {
                                // Passing 1 as the start clears drawBookList, so the default
                                // filtered page replaces earlier content.
                                AddDrawBookItem(dicResult["DrawbookList"], 1, true);
                            }
                        }));

                    return t.Result;
                });

            // Runs the same four requests live. Each entry is flagged as equal to the cache when
            // its text matches the cached text in t.Result.
            Task<Dictionary<string, ReturnDicModel>> task2 = task1.ContinueWith<Dictionary<string, ReturnDicModel>>((t) =>
                {
                    Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                    dicResult.Add("SeriesList", null);
                    dicResult.Add("TypeList", null);
                    dicResult.Add("GradeList", null);
                    dicResult.Add("DrawbookList", null);

                    try
                    {
                        Object jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDrawbookSeries, null);
                        string seriesId = string.Empty;
                        if (jsonStringObj != null)
                        {
                            List<DicModel> seriesList = JsonHelper.ToObject<List<DicModel>>(jsonStringObj.ToString());
                            dicResult["SeriesList"] = new ReturnDicModel(seriesList, jsonStringObj.ToString(),
                                t.Result["SeriesList"] != null && jsonStringObj.ToString() == t.Result["SeriesList"].JsonValue);
                            if (seriesList.Count > 0)
                            {
                                seriesId = seriesList[0].Id;
                            }
                        }

                        jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDrawbookTypes, null);
                        string typeId = string.Empty;
                        if (jsonStringObj != null)
                        {
                            List<DicModel> typeList = JsonHelper.ToObject<List<DicModel>>(jsonStringObj.ToString());
                            dicResult["TypeList"] = new ReturnDicModel(typeList, jsonStringObj.ToString(),
                                t.Result["TypeList"] != null && jsonStringObj.ToString() == t.Result["TypeList"].JsonValue);
                            if (typeList.Count > 0)
                            {
                                typeId = typeList[0].Id;
                            }
                        }

                        jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDrawbookGrades, null);
                        string gradesId = string.Empty;
                        if (jsonStringObj != null)
                        {
                            List<DicModel> gradeList = JsonHelper.ToObject<List<DicModel>>(jsonStringObj.ToString());
                            dicResult["GradeList"] = new ReturnDicModel(gradeList, jsonStringObj.ToString(),
                                t.Result["GradeList"] != null && jsonStringObj.ToString() == t.Result["GradeList"].JsonValue);
                            if (gradeList.Count > 0)
                            {
                                gradesId = gradeList[0].Id;
                            }
                        }

                        Dictionary<string, string> param = new Dictionary<string, string>();
                        param.Add("teacherId", ConfigBase.TeacherId);
                        param.Add("gradeId", gradesId);
                        param.Add("seriesId", seriesId);
                        param.Add("typeId", typeId);
                        param.Add("startNum", "1");
                        param.Add("endNum", (onePageNum + 1).ToString());
                        jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetFilterDrawbook, param);
                        if (jsonStringObj != null)
                        {
                            List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonStringObj.ToString());
                            dicResult["DrawbookList"] = new ReturnDicModel(drawbookList, jsonStringObj.ToString(),
                                t.Result["DrawbookList"] != null && jsonStringObj.ToString() == t.Result["DrawbookList"].JsonValue);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex);
                    }

                    return dicResult;
                });

            task2.ContinueWith((t) =>
            {
                Dictionary<string, ReturnDicModel> dicResult = t.Result;
                    ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The lists and their selections are reassigned only when the live
                            // text differs from the cache. When nothing changed, the user's
                            // current choices are kept.
                            if (dicResult["SeriesList"] != null && !dicResult["SeriesList"].IsSameWithCache)
                            {
                                SeriesList = (List<DicModel>)dicResult["SeriesList"].Vaule;
                                if (seriesList.Count > 0)
                                {
                                    SelectedSeries = seriesList[0];
                                }
                            }
                            if (dicResult["TypeList"] != null && !dicResult["TypeList"].IsSameWithCache)
                            {
                                TypeList = (List<DicModel>)dicResult["TypeList"].Vaule;
                                if (typeList.Count > 0)
                                {
                                    SelectedType = typeList[0];
                                }
                            }
                            if (dicResult["GradeList"] != null && !dicResult["GradeList"].IsSameWithCache)
                            {
                                GradeList = (List<DicModel>)dicResult["GradeList"].Vaule;
                                if (gradeList.Count > 0)
                                {
                                    DicModel dic = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                                    if (dic == null)
                                    {
                                        SelectedGrade = gradeList[0];
                                    }
                                    else
                                    {
                                        SelectedGrade = dic;
                                    }
                                }
                            }
                            // The book page has no check here, because AddDrawBookItem itself
                            // skips a reply that equals the cache.
                            if (dicResult["DrawbookList"] != null)
                            {
                                AddDrawBookItem(dicResult["DrawbookList"], 1, true);
                            }
                            ixrovoProgressBar.Visibility = Visibility.Collapsed;
                        }));
            });
        }
        #endregion

        #region 校本绘本处理
        /// <summary>
        /// Fills the school tab: the grade list, the newest arrivals, and the first page of books
        /// for the current class's grade, through the cache-then-live chain. The grade Id used for
        /// the request is the one matching ConfigBase.CurrentClass.GradeLevel, or the first grade.
        /// </summary>
        private void InitSchoolDrawbook()
        {
            ixrovoProgressBar.Visibility = Visibility.Visible;

            Task<Dictionary<string, ReturnDicModel>> task = Task.Factory.StartNew<Dictionary<string, ReturnDicModel>>(() =>
            {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("GradeList", null);
                dicResult.Add("LastUpdateDrawbookList", null);
                dicResult.Add("DrawbookList", null);

                try
                {
                    string jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDrawbookGrades, null);
                    string gradesId = string.Empty;
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        List<DicModel> gradeList = JsonHelper.ToObject<List<DicModel>>(jsonString);
                        dicResult["GradeList"] = new ReturnDicModel(gradeList, jsonString, false);
                        if (gradeList.Count > 0)
                        {
                            // The grade whose Tag text matches the current class's level is used.
                            // If none matches, the first grade is used.
                            var gradeObj = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                            if (gradeObj == null)
                            {
                                gradesId = gradeList[0].Id;
                            }
                            else
                            {
                                gradesId = gradeObj.Id;
                            }
                        }
                    }

                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    param.Add("searchCount", lastUpdateNum.ToString());
                    jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolLastUpdateDrawbook, param);
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonString);
                        dicResult["LastUpdateDrawbookList"] = new ReturnDicModel(drawbookList, jsonString, false);
                    }

                    param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    param.Add("gradeId", gradesId);
                    // School ranges start at 0. Here the first page is sent as 0 to onePageNum.
                    // For a width of 20 that is 0 and 20.
                    param.Add("startNum", "0");
                    param.Add("endNum", onePageNum.ToString());
                    jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolFilterDrawbook, param);
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonString);
                        dicResult["DrawbookList"] = new ReturnDicModel(drawbookList, jsonString, false);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }

                return dicResult;
            });

            Task<Dictionary<string, ReturnDicModel>> task1 = task.ContinueWith<Dictionary<string, ReturnDicModel>>((t) =>
            {
                Dictionary<string, ReturnDicModel> dicResult = t.Result;
                ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (dicResult["GradeList"] != null)
                    {
                        GradeList = (List<DicModel>)dicResult["GradeList"].Vaule;
                        if (gradeList.Count > 0)
                        {
                            DicModel dic = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                            if (dic == null)
                            {
                                SelectedGrade = gradeList[0];
                            }
                            else
                            {
                                SelectedGrade = dic;
                            }
                        }
                    }

                    if (dicResult["LastUpdateDrawbookList"] != null)
                    {
                        // The newest-arrivals list has no paging, so each result fully replaces
                        // it.
                        AddSchoolLastUpdateDrawbook(dicResult["LastUpdateDrawbookList"]);
                    }

                    if (dicResult["DrawbookList"] != null)
                    {
                        // A start of 1 makes AddSchoolDrawBookItem clear the school list before
                        // adding the first page.
                        AddSchoolDrawBookItem(dicResult["DrawbookList"], 1, true);
                    }
                }));

                return t.Result;
            });

            Task<Dictionary<string, ReturnDicModel>> task2 = task1.ContinueWith<Dictionary<string, ReturnDicModel>>((t) =>
            {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("GradeList", null);
                dicResult.Add("LastUpdateDrawbookList", null);
                dicResult.Add("DrawbookList", null);

                try
                {
                    Object jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDrawbookGrades, null);
                    string gradesId = string.Empty;
                    if (jsonStringObj != null)
                    {
                        List<DicModel> gradeList = JsonHelper.ToObject<List<DicModel>>(jsonStringObj.ToString());
                        dicResult["GradeList"] = new ReturnDicModel(gradeList, jsonStringObj.ToString(),
                            t.Result["GradeList"] != null && jsonStringObj.ToString() == t.Result["GradeList"].JsonValue);
                        if (gradeList.Count > 0)
                        {
                            var gradeObj = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                            if (gradeObj == null)
                            {
                                gradesId = gradeList[0].Id;
                            }
                            else
                            {
                                gradesId = gradeObj.Id;
                            }
                        }
                    }

                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    param.Add("searchCount", lastUpdateNum.ToString());
                    jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolLastUpdateDrawbook, param);
                    if (jsonStringObj != null)
                    {
                        List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonStringObj.ToString());
                        dicResult["LastUpdateDrawbookList"] = new ReturnDicModel(drawbookList, jsonStringObj.ToString(),
                            t.Result["LastUpdateDrawbookList"] != null && jsonStringObj.ToString() == t.Result["LastUpdateDrawbookList"].JsonValue);
                    }

                    param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    param.Add("gradeId", gradesId);
                    param.Add("startNum", "0");
                    param.Add("endNum", onePageNum.ToString());
                    jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolFilterDrawbook, param);
                    if (jsonStringObj != null)
                    {
                        List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonStringObj.ToString());
                        dicResult["DrawbookList"] = new ReturnDicModel(drawbookList, jsonStringObj.ToString(),
                            t.Result["DrawbookList"] != null && jsonStringObj.ToString() == t.Result["DrawbookList"].JsonValue);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }

                return dicResult;
            });

            task2.ContinueWith((t) =>
            {
                Dictionary<string, ReturnDicModel> dicResult = t.Result;
                ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // As in LoadConditions, the grade list and selection are replaced only when
                    // the live text differs from the cache.
                    if (dicResult["GradeList"] != null && !dicResult["GradeList"].IsSameWithCache)
                    {
                        GradeList = (List<DicModel>)dicResult["GradeList"].Vaule;
                        if (gradeList.Count > 0)
                        {
                            DicModel dic = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                            if (dic == null)
                            {
                                SelectedGrade = gradeList[0];
                            }
                            else
                            {
                                SelectedGrade = dic;
                            }
                        }
                    }

                    if (dicResult["LastUpdateDrawbookList"] != null)
                    {
                        AddSchoolLastUpdateDrawbook(dicResult["LastUpdateDrawbookList"]);
                    }

                    if (dicResult["DrawbookList"] != null)
                    {
                        AddSchoolDrawBookItem(dicResult["DrawbookList"], 1, true);
                    }
                    ixrovoProgressBar.Visibility = Visibility.Collapsed;
                }));
            });
        }

        /// <summary>
        /// Pages through the school text search with the cache-then-live chain. iStartNum is
        /// 1-based like the other loaders, and iEndNum is passed through unchanged.
        /// </summary>
        private void LoadSchoolDrawBookList(int iStartNum, int iEndNum, bool iIsFirstLoad)
        {
            ixrovoProgressBar.Visibility = Visibility.Visible;

            Task<ReturnDicModel> task = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("searchContent", schoolSearchCondition);
                // The school endpoints get a start one lower than startNum. For a width of 20, the
                // first page goes out as 0 and 21, and the page after a scroll as 20 and 41.
                param.Add("startNum", (iStartNum - 1).ToString());
                param.Add("endNum", iEndNum.ToString());
                string jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolSearchDrawbook, param);
                if (!string.IsNullOrEmpty(jsonString))
                {
                    List<DrawbookListModel> drawbookList1 = JsonHelper.ToObject<List<DrawbookListModel>>(jsonString);
                    return new ReturnDicModel(drawbookList1, jsonString, false);
                }
                return null;
            });

            Task<ReturnDicModel> task1 = task.ContinueWith<ReturnDicModel>((t) =>
            {
                ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        // The result goes to AddSchoolDrawBookItem together with iStartNum. A
                        // start of 1 clears the list, and any other start merges into it.
                        AddSchoolDrawBookItem(t.Result, iStartNum, iIsFirstLoad);
                    }
                }));

                return t.Result;
            });

            Task<ReturnDicModel> task2 = task1.ContinueWith<ReturnDicModel>((t) =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("searchContent", schoolSearchCondition);
                param.Add("startNum", (iStartNum - 1).ToString());
                param.Add("endNum", iEndNum.ToString());
                Object jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolSearchDrawbook, param);
                if (jsonStringObj != null)
                {
                    List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonStringObj.ToString());
                    return new ReturnDicModel(drawbookList, jsonStringObj.ToString(),
                        t.Result != null && jsonStringObj.ToString() == t.Result.JsonValue);
                }
                return null;
            });

            task2.ContinueWith((t) =>
            {
                ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddSchoolDrawBookItem(t.Result, iStartNum, iIsFirstLoad);
                    }
                    else
                    {
                        // A failed live request shows the load-failure message. Cached rows
                        // already drawn remain.
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    ixrovoProgressBar.Visibility = Visibility.Collapsed;
                }));
            });
        }

        /// <summary>
        /// Pages through the school list filtered by SelectedGrade, using the same start-minus-one
        /// range as the school search.
        /// </summary>
        private void LoadSchoolDrawBookListByType(int iStartNum, int iEndNum, bool iIsFirstLoad)
        {
            ixrovoProgressBar.Visibility = Visibility.Visible;

            Task<ReturnDicModel> task = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                // SelectedGrade is read on the worker thread, separately in this stage and again
                // in the live stage. A grade changed in between would make the two requests
                // differ.
                param.Add("gradeId", selectedGrade.Id);
                param.Add("startNum", (iStartNum - 1).ToString());
                param.Add("endNum", iEndNum.ToString());
                string jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolFilterDrawbook, param);
                if (!string.IsNullOrEmpty(jsonString))
                {
                    List<DrawbookListModel> drawbookList1 = JsonHelper.ToObject<List<DrawbookListModel>>(jsonString);
                    return new ReturnDicModel(drawbookList1, jsonString, false);
                }
                return null;
            });

            Task<ReturnDicModel> task1 = task.ContinueWith<ReturnDicModel>((t) =>
            {
                ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddSchoolDrawBookItem(t.Result, iStartNum, iIsFirstLoad);
                    }
                }));

                return t.Result;
            });

            Task<ReturnDicModel> task2 = task1.ContinueWith<ReturnDicModel>((t) =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("gradeId", selectedGrade.Id);
                param.Add("startNum", (iStartNum - 1).ToString());
                param.Add("endNum", iEndNum.ToString());
                Object jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolFilterDrawbook, param);
                if (jsonStringObj != null)
                {
                    List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonStringObj.ToString());
                    return new ReturnDicModel(drawbookList, jsonStringObj.ToString(),
                        t.Result != null && jsonStringObj.ToString() == t.Result.JsonValue);
                }
                return null;
            });

            task2.ContinueWith((t) =>
            {
                ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddSchoolDrawBookItem(t.Result, iStartNum, iIsFirstLoad);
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
        /// Rebuilds the school newest-arrivals list when the reply differs from the cache. It
        /// clears first, so the list follows the reply's order.
        /// </summary>
        private void AddSchoolLastUpdateDrawbook(ReturnDicModel result)
        {
            if (!result.IsSameWithCache)
            {
                #region 页面处理
                lastUpdateDrawbookList.Clear();

                List<DrawbookListModel> drawbookList = (List<DrawbookListModel>)result.Vaule;
                foreach (DrawbookListModel item in drawbookList)
                {
                    DrawBookModel drawbookModel = lastUpdateDrawbookList.FirstOrDefault<DrawBookModel>(t => t.DrawBookId == item.BookId);
                    if (drawbookModel == null)
                    {
                        drawbookModel = new DrawBookModel();
                        drawbookModel.DrawBookId = item.BookId;
                        lastUpdateDrawbookList.Add(drawbookModel);
                    }

                    drawbookModel.DrawBookName = item.BookName;
                    drawbookModel.AddDate = item.AddDate;
                    drawbookModel.CollectCount = item.FavoriteNum;
                    drawbookModel.Score = item.Score;
                    drawbookModel.ScorerCount = item.ScorePeopleNum;
                    drawbookModel.ReaderCount = item.ViewNum;
                    drawbookModel.Publisher = item.Publisher;
                    drawbookModel.DrawBookSummary = item.Intro;
                    drawbookModel.Author = item.Author;
                    drawbookModel.IsFavorite = item.IsFavorite == 0 ? false : true;
                    drawbookModel.IsRecommend = item.IsRecommend == 0 ? false : true;
                    drawbookModel.IsScore = item.IsScore == 0 ? false : true;
                    drawbookModel.IsSelf = false;
                    drawbookModel.DrawBookFaceUrl = item.CoverImg;

                    drawbookModel.IsMpp = item.IsMpp == 0 ? false : true;
                    drawbookModel.MppCount = item.MppCount;
                }
                #endregion
            }
        }

        private void AddSchoolDrawBookItem(ReturnDicModel result, int iStartNum, bool iIsFirstLoad)
        {
            if (!result.IsSameWithCache)
            {
                #region 页面处理
                // Only a load that starts at 1 clears the list. Later pages are merged by
                // DrawBookId, so a book returned on overlapping pages is updated in place, not
                // repeated.
                if (iStartNum == 1)
                {
                    schoolDrawbookList.Clear();
                }

                List<DrawbookListModel> drawbookList = (List<DrawbookListModel>)result.Vaule; ;
                foreach (DrawbookListModel item in drawbookList)
                {
                    DrawBookModel drawbookModel = schoolDrawbookList.FirstOrDefault<DrawBookModel>(t => t.DrawBookId == item.BookId);
                    if (drawbookModel == null)
                    {
                        drawbookModel = new DrawBookModel();
                        drawbookModel.DrawBookId = item.BookId;
                        schoolDrawbookList.Add(drawbookModel);
                    }

                    drawbookModel.DrawBookName = item.BookName;
                    drawbookModel.AddDate = item.AddDate;
                    drawbookModel.CollectCount = item.FavoriteNum;
                    drawbookModel.Score = item.Score;
                    drawbookModel.ScorerCount = item.ScorePeopleNum;
                    drawbookModel.ReaderCount = item.ViewNum;
                    drawbookModel.Publisher = item.Publisher;
                    drawbookModel.DrawBookSummary = item.Intro;
                    drawbookModel.Author = item.Author;
                    drawbookModel.IsFavorite = item.IsFavorite == 0 ? false : true;
                    drawbookModel.IsRecommend = item.IsRecommend == 0 ? false : true;
                    drawbookModel.IsScore = item.IsScore == 0 ? false : true;
                    drawbookModel.IsSelf = false;
                    drawbookModel.DrawBookFaceUrl = item.CoverImg;

                    drawbookModel.IsMpp = item.IsMpp == 0 ? false : true;
                    drawbookModel.MppCount = item.MppCount;
                }
                #endregion
            }
        }
        #endregion

        #region 绘本库处理
        /// <summary>
        /// Pages through the library text search with SearchCondition, using the cache-then-live
        /// chain. The range is sent exactly as given, starting at 1.
        /// </summary>
        private void LoadDrawBookList(int iStartNum, int iEndNum, bool iIsFirstLoad)
        {
            ixrovoProgressBar.Visibility = Visibility.Visible;

            Task<ReturnDicModel> task = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("searchContent", searchCondition);
                // Unlike the school loaders, the library endpoints get startNum itself, so page
                // one is 1 to 1 + onePageNum.
                param.Add("startNum", iStartNum.ToString());
                param.Add("endNum", iEndNum.ToString());
                string jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSearchDrawbook, param);
                if (!string.IsNullOrEmpty(jsonString))
                {
                    List<DrawbookListModel> drawbookList1 = JsonHelper.ToObject<List<DrawbookListModel>>(jsonString);
                    return new ReturnDicModel(drawbookList1, jsonString, false);
                }
                return null;
            });

            Task<ReturnDicModel> task1 = task.ContinueWith<ReturnDicModel>((t) =>
                {
                    ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (t.Result != null)
                            {
                                AddDrawBookItem(t.Result, iStartNum, iIsFirstLoad);
                            }
                        }));

                    return t.Result;
                });

            Task<ReturnDicModel> task2 = task1.ContinueWith<ReturnDicModel>((t) =>
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    param.Add("searchContent", searchCondition);
                    param.Add("startNum", iStartNum.ToString());
                    param.Add("endNum", iEndNum.ToString());
                    Object jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSearchDrawbook, param);
                    if (jsonStringObj != null)
                    {
                        List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonStringObj.ToString());
                        return new ReturnDicModel(drawbookList, jsonStringObj.ToString(),
                            t.Result != null && jsonStringObj.ToString() == t.Result.JsonValue);
                    }
                    return null;
                });

            task2.ContinueWith((t) =>
            {
                ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (t.Result != null)
                        {
                            AddDrawBookItem(t.Result, iStartNum, iIsFirstLoad);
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
        /// Pages through the library filter built from the selected grade, series and type.
        /// SelectTypeCommand checks that all three are set before the first page. Scrolling reuses
        /// the same selections.
        /// </summary>
        private void LoadDrawBookListByType(int iStartNum, int iEndNum, bool iIsFirstLoad)
        {
            ixrovoProgressBar.Visibility = Visibility.Visible;

            Task<ReturnDicModel> task = Task.Factory.StartNew<ReturnDicModel>(() =>
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    // The three selections are read on a worker thread, and again in the live
                    // stage.
                    param.Add("gradeId", selectedGrade.Id);
                    param.Add("seriesId", selectedSeries.Id);
                    param.Add("typeId", selectedType.Id);
                    param.Add("startNum", iStartNum.ToString());
                    param.Add("endNum", iEndNum.ToString());
                    string jsonString = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetFilterDrawbook, param);
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        List<DrawbookListModel> drawbookList1 = JsonHelper.ToObject<List<DrawbookListModel>>(jsonString);
                        return new ReturnDicModel(drawbookList1, jsonString, false);
                    }
                    return null;
                });

            Task<ReturnDicModel> task1 = task.ContinueWith<ReturnDicModel>((t) =>
                {
                    ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (t.Result != null)
                            {
                                AddDrawBookItem(t.Result, iStartNum, iIsFirstLoad);
                            }
                        }));

                    return t.Result;
                });

            Task<ReturnDicModel> task2 = task1.ContinueWith<ReturnDicModel>((t) =>
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("teacherId", ConfigBase.TeacherId);
                    param.Add("gradeId", selectedGrade.Id);
                    param.Add("seriesId", selectedSeries.Id);
                    param.Add("typeId", selectedType.Id);
                    param.Add("startNum", iStartNum.ToString());
                    param.Add("endNum", iEndNum.ToString());
                    Object jsonStringObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetFilterDrawbook, param);
                    if (jsonStringObj != null)
                    {
                        List<DrawbookListModel> drawbookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonStringObj.ToString());
                        return new ReturnDicModel(drawbookList, jsonStringObj.ToString(),
                            t.Result != null && jsonStringObj.ToString() == t.Result.JsonValue);
                    }
                    return null;
                });

            task2.ContinueWith((t) =>
            {
                ucDrawBookPlugin.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (t.Result != null)
                        {
                            AddDrawBookItem(t.Result, iStartNum, iIsFirstLoad);
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                        }
                        ixrovoProgressBar.Visibility = Visibility.Collapsed;
                    }));
            });
        }

        private void AddDrawBookItem(ReturnDicModel result, int iStartNum, bool iIsFirstLoad)
        {
            if (!result.IsSameWithCache)
            {
                #region 页面处理
                // A start of 1 marks a new search or filter, so the previous results are cleared.
                // Any other start adds the page to the list already shown.
                if (iStartNum == 1)
                {
                    drawBookList.Clear();
                }

                List<DrawbookListModel> drawbookList = (List<DrawbookListModel>)result.Vaule; ;
                foreach (DrawbookListModel item in drawbookList)
                {
                    // Merges by DrawBookId. A book already listed from an earlier page is
                    // refreshed in place, so the same book never shows twice.
                    DrawBookModel drawbookModel = drawBookList.FirstOrDefault<DrawBookModel>(t => t.DrawBookId == item.BookId);
                    if (drawbookModel == null)
                    {
                        drawbookModel = new DrawBookModel();
                        drawbookModel.DrawBookId = item.BookId;
                        drawBookList.Add(drawbookModel);
                    }

                    drawbookModel.DrawBookName = item.BookName;
                    drawbookModel.AddDate = item.AddDate;
                    drawbookModel.CollectCount = item.FavoriteNum;
                    drawbookModel.Score = item.Score;
                    drawbookModel.ScorerCount = item.ScorePeopleNum;
                    drawbookModel.ReaderCount = item.ViewNum;
                    drawbookModel.Publisher = item.Publisher;
                    drawbookModel.DrawBookSummary = item.Intro;
                    drawbookModel.Author = item.Author;
                    drawbookModel.IsFavorite = item.IsFavorite == 0 ? false : true;
                    drawbookModel.IsRecommend = item.IsRecommend == 0 ? false : true;
                    drawbookModel.IsScore = item.IsScore == 0 ? false : true;
                    drawbookModel.IsSelf = false;
                    drawbookModel.DrawBookFaceUrl = item.CoverImg;

                    drawbookModel.IsMpp = item.IsMpp == 0 ? false : true;
                    drawbookModel.MppCount = item.MppCount;
                }
                #endregion
            }
        }
        #endregion
    }
}
