/*
 * Backs a draw book detail view. Once the view is loaded, it takes the owning window and the
 * progress ring from the control. It then fills a list of Mpp books for the selected book, first
 * from a cached response and then from a live request, and skips the rebuild when both replies are
 * identical. Commands let the view open a book in a reader window, and favorite, recommend and
 * score the selected book through posted API calls, each reporting success or failure in a message
 * box. SelectedDrawBookModel must be set before the Loaded command runs, because the loader and
 * every action command read its DrawBookId.
 */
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
using System.Windows.Input;

namespace IxroVo.DrawBookPlugin.ViewModels
{
    /// <summary>
    /// State is shared through fields: the Loaded command stores the control, window and progress
    /// ring that the loader, the reader window's Owner and the Closed handler later use, so that
    /// command has to fire first.
    /// </summary>
    public class MppBookDetailViewModel : ViewModelBase
    {
        #region 字段

        //书本详情窗口
        private ModuleTemplateWindow bookDetailWindow = null;

        //书本详情用户控件
        private UCMppDrawBookDetail ucMppDrawBookDetail = null;

        //进度环
        private IxroVoSprocketProgressBar ixrovoProgressBar = null;

        //图书详情
        private DrawBookModel selectedDrawBookModel = null;

        //Mpp列表
        private ObservableCollection<DrawBookModel> drawBookMppList = new ObservableCollection<DrawBookModel>();

        #endregion 字段

        #region 属性

        /// <summary>
        /// Mpp列表
        /// </summary>
        public ObservableCollection<DrawBookModel> DrawBookMppList
        {
            get { return drawBookMppList; }
            // Assigning a new collection here raises no PropertyChanged, unlike
            // SelectedDrawBookModel below.
            set { drawBookMppList = value; }
        }

        /// <summary>
        /// 选中的图书详情
        /// </summary>
        public DrawBookModel SelectedDrawBookModel
        {
            get { return selectedDrawBookModel; }
            set
            {
                selectedDrawBookModel = value;
                base.RaisePropertyChanged("SelectedDrawBookModel");
            }
        }

        #endregion 属性

        #region 命令

        /// <summary>
        /// 图书详情Loaded时触发
        /// </summary>
        public ICommand UCMppDrawBookDetailLoadedCommand
        {
            get
            {
                // Each get builds a new RelayCommand. The parameter must be the
                // UCMppDrawBookDetail control itself, and any other type throws
                // InvalidCastException.
                return new RelayCommand<object>(x =>
                {
                    ucMppDrawBookDetail = (UCMppDrawBookDetail)x;
                    // The control's Tag must carry its hosting ModuleTemplateWindow, which later
                    // becomes the Owner of reader windows and is reactivated when they close.
                    bookDetailWindow = (ModuleTemplateWindow)ucMppDrawBookDetail.Tag;

                    // FindName searches the control's name scope. A missing name gives null, and
                    // the loader would then fail when it sets Visibility.
                    ixrovoProgressBar = (IxroVoSprocketProgressBar)ucMppDrawBookDetail.FindName("ixrovoProgressBar");

                    // Loading starts only here, once the control is known, because the loader
                    // marshals its results through this control's Dispatcher.
                    LoadDrawBookMppList();
                });
            }
        }

        /// <summary>
        /// 显示图书详情命令
        /// </summary>
        public ICommand ShowDrawBookDetailCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    DrawBookModel drawBookModel = (DrawBookModel)x;
                    // The reader is opened non-modally by book id, so the detail window stays
                    // usable while the reader is open.
                    ReadDrawBookWindow readDrawBookWindow = new ReadDrawBookWindow(drawBookModel.DrawBookId);

                    // A handler is attached for each opened window, so closing any reader brings
                    // the detail window back to the front.
                    readDrawBookWindow.Closed += new EventHandler(readDrawBookWindow_Closed);

                    // Setting Owner keeps the reader above the detail window and closes it with
                    // its owner. bookDetailWindow is null unless the Loaded command has run.
                    readDrawBookWindow.Owner = bookDetailWindow;
                    readDrawBookWindow.Show();

                });
            }
        }

        /// <summary>
        /// 阅读图书窗口的关闭事件
        /// </summary>
        private void readDrawBookWindow_Closed(object sender, EventArgs e)
        {
            bookDetailWindow.Activate();
        }

        /// <summary>
        /// 收藏命令
        /// </summary>
        public ICommand FavoriteCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The teacher id and book id go as key/value parameters rather than as a JSON
                    // body.
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("teacherId", ConfigBase.TeacherId);
                    dic.Add("bookId", selectedDrawBookModel.DrawBookId);

                    // The trailing array names the list queries (search, filter, suggest, hot,
                    // last viewed, personal) that are passed along with the favorite request.
                    object returnValue = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.FavoriteDrawbook, null, dic,
                        new string[] { APIMethod.GetSearchDrawbook, APIMethod.GetFilterDrawbook, APIMethod.GetSuggestDrawbook, APIMethod.GetHotDrawbook, APIMethod.GetLastViewDrawbook,APIMethod.GetPersonalDrawbook});

                    // The reply must print as True or False, because bool.Parse throws
                    // FormatException on any other text. A null reply counts as failure.
                    if (returnValue != null && bool.Parse(returnValue.ToString()))
                    {
                        // IsFavorite is only read here, so whatever value the model holds when the
                        // command runs picks the message: true reports a favorite, false a
                        // removal.
                        if (selectedDrawBookModel.IsFavorite)
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["FavoriteSuccess"].ToString() + "！");
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["CancelFavoriteSuccess"].ToString() + "！");
                        }
                    }
                    else
                    {
                        if (selectedDrawBookModel.IsFavorite)
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["CollectFail"].ToString() + "！");
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["CancelCollectFail"].ToString() + "！");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 推荐命令
        /// </summary>
        public ICommand ShareCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Unlike favorite and score, the recommendation is sent as a JSON body and
                    // carries the current class id, so ConfigBase.CurrentClass must be set.
                    RecommandDrawbookModel model = new RecommandDrawbookModel()
                    {
                        TeacherId = ConfigBase.TeacherId,
                        BookId = selectedDrawBookModel.DrawBookId,
                        ClassId = ConfigBase.CurrentClass.ClassId
                    };

                    object returnValue = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.RecommandDrawbook, JsonHelper.ToJson(model), null,
                        new string[] { APIMethod.GetSearchDrawbook, APIMethod.GetFilterDrawbook, APIMethod.GetSuggestDrawbook, APIMethod.GetHotDrawbook, APIMethod.GetLastViewDrawbook });

                    if (returnValue != null && bool.Parse(returnValue.ToString()))
                    {
                        // As with favorites, IsRecommend is only read, and its current value
                        // decides between the share and cancel-share messages.
                        if (selectedDrawBookModel.IsRecommend)
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["ShareSuccess"].ToString() + "！");
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["CancelShareSuccess"].ToString() + "！");
                        }
                    }
                    else
                    {
                        if (selectedDrawBookModel.IsRecommend)
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["ShareFail"].ToString() + "！");
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["CancelShareFail"].ToString() + "！");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 打分命令
        /// </summary>
        public ICommand ScoreCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The parameter must be a boxed double; a boxed int or a string throws
                    // InvalidCastException on this unboxing.
                    double score = (double)x;

                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("teacherId", ConfigBase.TeacherId);
                    dic.Add("bookId", selectedDrawBookModel.DrawBookId);
                    dic.Add("score", score.ToString());

                    object returnValue = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.ScoreDrawbook, null, dic,
                        new string[] {APIMethod.GetSearchDrawbook,APIMethod.GetFilterDrawbook,APIMethod.GetSuggestDrawbook,APIMethod.GetHotDrawbook,APIMethod.GetLastViewDrawbook});

                    if (returnValue != null && bool.Parse(returnValue.ToString()))
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["ScoreSuccess"].ToString() + "！");

                        // The model's Score is treated as an average, so multiplying it by
                        // ScorerCount recovers the sum of the earlier scores.
                        double totalScore = selectedDrawBookModel.ScorerCount * selectedDrawBookModel.Score;
                        selectedDrawBookModel.ScorerCount++;

                        // Adds the new score and divides by the incremented count, rounded to one
                        // decimal. For example, 4 scorers averaging 3.5 give a sum of 14, and a
                        // new 5 makes (14 + 5) / 5 = 3.8. Math.Round with no mode rounds midpoints
                        // to even, so 2.25 becomes 2.2.
                        selectedDrawBookModel.Score = Math.Round((totalScore + score) / selectedDrawBookModel.ScorerCount, 1);
                        // The local count, average and IsScore flag change only after the server
                        // reports success.
                        selectedDrawBookModel.IsScore = true;

                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["ScoreFail"].ToString() + "！");
                    }
                });
            }
        }

        #endregion 命令

        #region 方法

        /// <summary>
        /// 加载Mpp列表
        /// </summary>
        private void LoadDrawBookMppList()
        {
            // The ring stays visible until the final continuation hides it on the UI thread,
            // whether the load succeeds or fails.
            ixrovoProgressBar.Visibility = System.Windows.Visibility.Visible;

            // The first step runs on the thread pool and reads the cached response. An empty or
            // missing cache yields null, and a hit is wrapped with IsSameWithCache false so that
            // it is always drawn.
            Task<ReturnDicModel> task = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> valueDic = new Dictionary<string, string>();
                valueDic.Add("drawbookId", selectedDrawBookModel.DrawBookId);

                string jsonValue = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetMppBookListById, valueDic);

                if (!string.IsNullOrEmpty(jsonValue))
                {
                    List<DrawbookListModel> drawBookList = JsonHelper.ToObject<List<DrawbookListModel>>(jsonValue);
                    return new ReturnDicModel(drawBookList, jsonValue, false);
                }
                else
                {
                    return null;
                }
            });

            // BeginInvoke queues the cached list for drawing on the UI thread and returns at once,
            // so the live request below does not wait for the cached list to appear.
            Task<ReturnDicModel> task2 = task.ContinueWith<ReturnDicModel>(t =>
            {
                ucMppDrawBookDetail.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddDrawBookMppItem(t.Result);
                    }
                }));

                return t.Result;
            });

            Task<ReturnDicModel> task3 = task2.ContinueWith<ReturnDicModel>(t =>
            {
                Dictionary<string, string> valueDic = new Dictionary<string, string>();
                valueDic.Add("drawbookId", selectedDrawBookModel.DrawBookId);

                // The third step asks for the live list with the same drawbookId parameter.
                object returnValue = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetMppBookListById, valueDic);

                if (returnValue != null)
                {
                    List<DrawbookListModel> drawBookList = JsonHelper.ToObject<List<DrawbookListModel>>(returnValue.ToString());

                    // Compares the raw JSON text. Only a reply exactly equal to the cached one
                    // sets the flag, so any difference in order or spacing still triggers a
                    // rebuild, and with no cache the flag is false.
                    bool isSameWithCache = (t.Result != null && returnValue.ToString() == t.Result.JsonValue);

                    return new ReturnDicModel(drawBookList, returnValue.ToString(), isSameWithCache);
                }
                else
                {
                    return null;
                }
            });

            // The last step moves to the UI thread to draw the live list. A null live reply shows
            // the load failure message even if a cached list was already drawn.
            task3.ContinueWith(t =>
            {
                ucMppDrawBookDetail.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        //加载图书
                        AddDrawBookMppItem(t.Result);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    ixrovoProgressBar.Visibility = System.Windows.Visibility.Collapsed;
                }));
            });
        }

        /// <summary>
        /// 添加Mpp图书Item
        /// </summary>
        /// <param name="result"></param>
        private void AddDrawBookMppItem(ReturnDicModel result)
        {
            // A live reply equal to the cache leaves the list as drawn from the cache; every other
            // result replaces the whole list.
            if (!result.IsSameWithCache)
            {
                //先移除图书
                drawBookMppList.Clear();

                foreach (var item in (List<DrawbookListModel>)result.Vaule)
                {
                    //查找列表中已有的图书
                    var temp = drawBookMppList.FirstOrDefault(t => t.DrawBookId == item.BookId);

                    //如果等于null，说明原来的列表里不存在此图书
                    if (temp == null)
                    {
                        // New entries get only the id and the fields copied below; every other
                        // DrawBookModel property keeps its default.
                        DrawBookModel drawBookModel = new DrawBookModel();
                        drawBookModel.DrawBookId = item.BookId;
                        drawBookMppList.Add(drawBookModel);
                        temp = drawBookModel;
                    }

                    temp.DrawBookName = item.BookName;
                    temp.AddDate = item.AddDate;
                    temp.DrawBookSummary = item.Intro;
                    temp.Author = item.Author;
                    temp.DrawBookFaceUrl = item.CoverImg;
                }
            }
        }


        #endregion 方法

    }
}
