/*
 * Backs a picture-book detail view by keeping a list of similar books and acting on the selected
 * book. When the detail control's loaded command runs, it captures the host window and progress
 * bar, then fills the list twice: first from a cached response, then from a live request that is
 * only redrawn if it differs. The favorite, share, score and view-record actions each post to the
 * API with the selected book's id and report the outcome in a localized message box. Both the
 * similar-list load and these actions read selectedDrawBookModel, so it needs a value before any
 * of them run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.DrawBookPlugin.Models;
using IxroVo.DrawBookPlugin.Views;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace IxroVo.DrawBookPlugin.ViewModels
{
    public class BookDetailViewModel : ViewModelBase
    {
        #region 属性定义
        /// <summary>
        /// Host window, taken from the detail control's Tag; it owns the child windows and is
        /// reactivated after a reading window closes.
        /// </summary>
        ModuleTemplateWindow bookDetailWindow;

        /// <summary>
        /// Kept for its Dispatcher, which moves list updates from worker tasks back onto the UI
        /// thread.
        /// </summary>
        UCDrawBookDetail ucDrawBookDetail;
        /// <summary>
        /// Shown when a similar-list load starts and hidden only after the live request's result
        /// has been handled.
        /// </summary>
        IxroVoSprocketProgressBar ixrovoProgressBar;
        /// <summary>
        /// AddDrawBookSimilarItem clears and refills this same instance, so bound views see its
        /// changes.
        /// </summary>
        private ObservableCollection<DrawBookModel> drawBookSimlierList = new ObservableCollection<DrawBookModel>();
        private DrawBookModel selectedDrawBookModel;
        #endregion

        #region 构造方法
        public BookDetailViewModel()
        {
        }
        #endregion

        #region 公共属性
        public ObservableCollection<DrawBookModel> DrawBookSimlierList
        {
            get
            {
                return drawBookSimlierList;
            }
            set
            {
                drawBookSimlierList = value;
            }
        }

        public DrawBookModel SelectedDrawBookModel
        {
            get
            {
                return selectedDrawBookModel;
            }
            set
            {
                selectedDrawBookModel = value;
                RaisePropertyChanged("SelectedDrawBookModel");
            }
        }

        /// <summary>
        /// Expects the detail control itself as the parameter, and that control's Tag must hold the
        /// ModuleTemplateWindow; either cast throws otherwise. All three fields are set before the
        /// load because it uses the progress bar and the control's Dispatcher.
        /// </summary>
        public ICommand UCDrawBookDetailLoadedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    ucDrawBookDetail = (UCDrawBookDetail)x;
                    bookDetailWindow = (ModuleTemplateWindow)ucDrawBookDetail.Tag;
                    ixrovoProgressBar = (IxroVoSprocketProgressBar)ucDrawBookDetail.FindName("ixrovoProgressBar");
                    LoadDrawBookSimilarList();
                });
            }
        }

        public ICommand ShowDrawBookDetailCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    DrawBookModel tmpDrawBookModel = (DrawBookModel)x;
                    // Selection is updated first, because Window_Closed, the reload and the other
                    // commands all read the selected book.
                    SelectedDrawBookModel = tmpDrawBookModel;
                    if (tmpDrawBookModel.IsMpp)
                    {
                        UCMppDrawBookDetail ucMppDrawBookDetail = new UCMppDrawBookDetail(tmpDrawBookModel);
                        ModuleTemplateWindow win = new ModuleTemplateWindow(Application.Current.Resources["DrawbookDetail"].ToString(), ucMppDrawBookDetail);
                        // On close, a view record is posted for the selected book.
                        win.Closed += Window_Closed;
                        win.Owner = bookDetailWindow;
                        win.Show();
                    }
                    else
                    {
                        // Other books are not opened in a window; the similar list is reloaded for
                        // the newly selected book instead.
                        LoadDrawBookSimilarList();
                    }
                });
            }
        }

        /// <summary>
        /// Posts a view record for selectedDrawBookModel as it is when the window closes. On a
        /// successful reply it adds one to the local ReaderCount, so the display updates without a
        /// reload.
        /// </summary>
        void Window_Closed(object sender, EventArgs e)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("teacherId", ConfigBase.TeacherId);
            dic.Add("bookId", selectedDrawBookModel.DrawBookId);
            object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddDrawbookViewRecord, null, dic, new string[] { APIMethod.GetLastViewDrawbook });
            // bool.Parse accepts only "True" or "False", in any letter case, and throws on any
            // other text.
            if (result != null && bool.Parse(result.ToString()))
            {
                selectedDrawBookModel.ReaderCount++;
            }
        }

        public ICommand FavoriteCommand
        {
            get
            {
                // The post sends no favorite flag, only teacher and book ids. The wording is
                // picked from IsFavorite as it stands, and this command never changes it: for
                // example, a successful call with IsFavorite true shows FavoriteSuccess, and a
                // failed one shows CollectFail.
                return new RelayCommand(() =>
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("teacherId", ConfigBase.TeacherId);
                    dic.Add("bookId", selectedDrawBookModel.DrawBookId);
                    object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.FavoriteDrawbook, null, dic, APIMethod.GetSearchDrawbook, APIMethod.GetFilterDrawbook, APIMethod.GetSuggestDrawbook, APIMethod.GetHotDrawbook, APIMethod.GetLastViewDrawbook, APIMethod.GetPersonalDrawbook);
                    if (result != null && bool.Parse(result.ToString()))
                    {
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

        public ICommand ShareCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Unlike the other actions, this one sends a JSON body instead of a form
                    // dictionary, and it also needs ConfigBase.CurrentClass.
                    RecommandDrawbookModel drawbookModel = new RecommandDrawbookModel()
                    {
                        TeacherId = ConfigBase.TeacherId,
                        BookId = selectedDrawBookModel.DrawBookId,
                        ClassId = ConfigBase.CurrentClass.ClassId
                    };
                    // As with favorites, the message comes from the existing IsRecommend value,
                    // which this command does not change.
                    object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.RecommandDrawbook, JsonHelper.ToJson(drawbookModel), null, APIMethod.GetSearchDrawbook, APIMethod.GetFilterDrawbook, APIMethod.GetSuggestDrawbook, APIMethod.GetHotDrawbook, APIMethod.GetLastViewDrawbook);
                    if (result != null && bool.Parse(result.ToString()))
                    {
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

        public ICommand ScoreCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The parameter must be a boxed double; a boxed int or float makes this
                    // unboxing cast throw.
                    double tmpScore = (double)x;
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("teacherId", ConfigBase.TeacherId);
                    dic.Add("bookId", selectedDrawBookModel.DrawBookId);
                    // double.ToString uses the current culture, so the decimal separator follows
                    // the machine's settings.
                    dic.Add("score", tmpScore.ToString());
                    object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.ScoreDrawbook, null, dic, APIMethod.GetSearchDrawbook, APIMethod.GetFilterDrawbook, APIMethod.GetSuggestDrawbook, APIMethod.GetHotDrawbook, APIMethod.GetLastViewDrawbook);
                    if (result != null && bool.Parse(result.ToString()))
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["ScoreSuccess"].ToString() + "！");
                        // Recomputes the mean locally from the old total. For example, ScorerCount
                        // 4 and Score 3.5 give a total of 14; a new score of 5 makes the count 5
                        // and the mean (14 + 5) / 5 = 3.8, rounded to one decimal.
                        double allScore = selectedDrawBookModel.ScorerCount * selectedDrawBookModel.Score;
                        selectedDrawBookModel.ScorerCount++;
                        selectedDrawBookModel.Score = Math.Round((allScore + tmpScore) / selectedDrawBookModel.ScorerCount, 1);
                        selectedDrawBookModel.IsScore = true;
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["ScoreFail"].ToString() + "！");
                    }
                });
            }
        }

        public ICommand ReadDrawBookCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    DrawBookModel tmpDrawBookModel = (DrawBookModel)x;
                    // Only the book id is passed to the reading window; it is owned by the detail
                    // window.
                    ReadDrawBookWindow readDrawBookWindow = new ReadDrawBookWindow(tmpDrawBookModel.DrawBookId);
                    readDrawBookWindow.Closed += readDrawBookWindow_Closed;
                    readDrawBookWindow.Owner = bookDetailWindow;
                    readDrawBookWindow.Show();
                });
            }
        }

        void readDrawBookWindow_Closed(object sender, EventArgs e)
        {
            // Brings the detail window back to the front once reading ends.
            bookDetailWindow.Activate();
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Runs a four-step task chain. Step one reads the cached response on a worker thread,
        /// asking for ten items per page. Step two hands any cached list to the UI thread. Step
        /// three makes the live request. Step four draws the live list, or reports a failure, and
        /// hides the progress bar.
        /// </summary>
        private void LoadDrawBookSimilarList()
        {
            ixrovoProgressBar.Visibility = Visibility.Visible;
            Task<ReturnDicModel> tmpTask1 = Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> drawbookParaDic = new Dictionary<string, string>();
                drawbookParaDic.Add("bookId", selectedDrawBookModel.DrawBookId);
                drawbookParaDic.Add("teacherId", ConfigBase.TeacherId);
                drawbookParaDic.Add("onePageNum", "10");
                // An empty or null cache string yields null, so step two draws nothing.
                string result = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDrawbookSimilarList, drawbookParaDic);
                if (!string.IsNullOrEmpty(result))
                {
                    List<DrawbookListModel> resultModelList = JsonHelper.ToObject<List<DrawbookListModel>>(result);
                    return new ReturnDicModel(resultModelList, result, false);
                }
                return null;
            });

            Task<ReturnDicModel> tmpTask2 = tmpTask1.ContinueWith(t =>
            {
                // BeginInvoke does not wait for the drawing, so the live request in step three can
                // start before the cached items are on screen.
                ucDrawBookDetail.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddDrawBookSimilarItem(t.Result);
                    }
                }));
                return t.Result;
            });

            Task<ReturnDicModel> tmpTask3 = tmpTask2.ContinueWith(t =>
            {
                Dictionary<string, string> drawbookParaDic = new Dictionary<string, string>();
                drawbookParaDic.Add("bookId", selectedDrawBookModel.DrawBookId);
                drawbookParaDic.Add("teacherId", ConfigBase.TeacherId);
                drawbookParaDic.Add("onePageNum", "10");
                object obj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDrawbookSimilarList, drawbookParaDic);
                if (obj != null)
                {
                    List<DrawbookListModel> resultModelList = JsonHelper.ToObject<List<DrawbookListModel>>(obj.ToString());
                    // IsSameWithCache is true only when the live JSON text matches the cached text
                    // exactly. For example, identical strings leave the cached items on screen
                    // untouched, while any difference in the text causes a full rebuild.
                    return new ReturnDicModel(resultModelList, obj.ToString(), t.Result != null && obj.ToString() == t.Result.JsonValue);
                }
                return null;
            });

            tmpTask3.ContinueWith(t =>
            {
                ucDrawBookDetail.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddDrawBookSimilarItem(t.Result);
                    }
                    else
                    {
                        // Shown whenever the live request returns null, even if cached items are
                        // already displayed.
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });
        }

        /// <summary>
        /// Does nothing when the result matches the cache; otherwise it rebuilds the list from
        /// result.Vaule. Because the list is cleared first, the lookup below only finds books added
        /// earlier in this same loop. A BookId that appears twice in the response therefore yields
        /// one entry, carrying the later item's fields.
        /// </summary>
        private void AddDrawBookSimilarItem(ReturnDicModel result)
        {
            if (!result.IsSameWithCache)
            {
                drawBookSimlierList.Clear();
                foreach (DrawbookListModel item in (List<DrawbookListModel>)result.Vaule)
                {
                    DrawBookModel drawBookModel = drawBookSimlierList.FirstOrDefault(t => t.DrawBookId == item.BookId);
                    if (drawBookModel == null)
                    {
                        drawBookModel = new DrawBookModel();
                        drawBookModel.DrawBookId = item.BookId;
                        drawBookSimlierList.Add(drawBookModel);
                    }
                    drawBookModel.DrawBookName = item.BookName;
                    drawBookModel.AddDate = item.AddDate;
                    drawBookModel.CollectCount = item.FavoriteNum;
                    drawBookModel.Score = item.Score;
                    drawBookModel.ScorerCount = item.ScorePeopleNum;
                    drawBookModel.ReaderCount = item.ViewNum;
                    drawBookModel.Publisher = item.Publisher;
                    drawBookModel.DrawBookSummary = item.Intro;
                    drawBookModel.Author = item.Author;
                    // Any nonzero value in the response counts as true for these flags.
                    drawBookModel.IsFavorite = item.IsFavorite == 0 ? false : true;
                    drawBookModel.IsRecommend = item.IsRecommend == 0 ? false : true;
                    drawBookModel.IsScore = item.IsScore == 0 ? false : true;
                    // Every similar book is marked as not the teacher's own.
                    drawBookModel.IsSelf = false;
                    drawBookModel.DrawBookFaceUrl = item.CoverImg;

                    // ShowDrawBookDetailCommand opens an MPP book picked here in its own window.
                    drawBookModel.IsMpp = item.IsMpp == 0 ? false : true;
                    drawBookModel.MppCount = item.MppCount;
                }
            }
        }
        #endregion
    }
}
