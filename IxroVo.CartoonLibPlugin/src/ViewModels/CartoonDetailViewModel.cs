/*
 * Backs a cartoon detail view and fills RelatedMovieList with either similar titles for a single
 * cartoon or the episode list of a series. The loaded command stores the host window and progress
 * bar first, and both load paths use them. Each load is a four-step task chain: read a cached JSON
 * response, show it on the UI thread, request the same data from the server, then show the server
 * result unless it matches the cached text. Choosing an item or pressing play opens a playback
 * window owned by the detail window. SelectedCartoonSeriesModel must be set before the view loads,
 * because the command and every load step read it.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using IxroVo.CoreLibrary.Models;
using System.Threading.Tasks;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CartoonLibPlugin.Views;
using System.Windows;
using System.Windows.Controls;
using IxroVo.SharePluginLibrary.Views;
using IxroVo.CartoonLibPlugin.Models;
using IxroVo.CustomControlLibrary;
using System.Windows.Markup;

namespace IxroVo.CartoonLibPlugin.ViewModels
{
    public class CartoonDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// These three fields stay null until UCCartoonDetailLoadedCommand runs.
        /// </summary>
        ModuleTemplateWindow cartoonDetailWindow;
        UCCartoonDetail ucCartoonDetail;

        IxroVoSprocketProgressBar ixrovoProgressBar;
        CartoonSeriesModel selectedCartoonSeriesModel;
        public CartoonSeriesModel SelectedCartoonSeriesModel
        {
            get { return selectedCartoonSeriesModel; }
            set
            {
                selectedCartoonSeriesModel = value;
                RaisePropertyChanged("SelectedCartoonSeriesModel");
            }
        }
        /// <summary>
        /// The setter raises no change notification, so the view only sees updates because the code
        /// clears and refills this same collection in place; assigning a new collection would not
        /// reach existing bindings.
        /// </summary>
        ObservableCollection<CartoonMovieModel> relatedMovieList = new ObservableCollection<CartoonMovieModel>();
        public ObservableCollection<CartoonMovieModel> RelatedMovieList
        {
            get { return relatedMovieList; }
            set
            {
                relatedMovieList = value;
            }
        }
        string title;
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }
        /// <summary>
        /// Each read of this property builds a new RelayCommand.
        /// </summary>
        public ICommand UCCartoonDetailLoadedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The view's Tag must hold the host ModuleTemplateWindow, and the template
                    // must contain an element named "ixrovoProgressBar". Both are stored here
                    // before loading starts because the load methods and OpenPlayWindow use them.
                    ucCartoonDetail = (UCCartoonDetail)x;
                    cartoonDetailWindow = (ModuleTemplateWindow)ucCartoonDetail.Tag;
                    ixrovoProgressBar = (IxroVoSprocketProgressBar)ucCartoonDetail.FindName("ixrovoProgressBar");
                    // IsSingle picks both the resource key for the heading and which server method
                    // fills the list.
                    if (selectedCartoonSeriesModel.IsSingle)
                    {
                        Title = Application.Current.Resources["Related"].ToString();
                        LoadRelatedList();
                    }
                    else
                    {
                        Title = Application.Current.Resources["ShowDetails"].ToString();
                        LoadMovieList();
                    }
                });
            }
        }
        public ICommand UCCartoonDetailUnloadedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                });
            }
        }

        public ICommand ShowMovieDetailCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The command parameter must be a CartoonMovieModel; any other object makes
                    // this cast throw.
                    CartoonMovieModel iModel = (CartoonMovieModel)x;
                    OpenPlayWindow(iModel);
                });
            }
        }

        public ICommand PlayCartoonCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Passing null hands UCPlayCartoon no chosen movie, only the series and the
                    // list.
                    OpenPlayWindow(null);
                });
            }
        }

        void LoadRelatedList()
        {
            ixrovoProgressBar.Visibility = Visibility.Visible;
            // Runs on a thread-pool thread. An empty cache string counts as no cache and yields
            // null.
            Task<ReturnDicModel> getLocalTeacherTask = Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("cartoonId", selectedCartoonSeriesModel.CartoonId);
                // Page size, sent as a string like every other parameter.
                param.Add("onePageNum", "10");
                string json = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCartoonSimilarList, param);
                if (!string.IsNullOrEmpty(json))
                {
                    List<CartoonSingleModel> singleList = JsonHelper.ToObject<List<CartoonSingleModel>>(json);
                    ReturnDicModel model = new ReturnDicModel(singleList, json, false);
                    return model;
                }
                return null;
            });
            // The list is bound to the UI, so the cached items are added through the dispatcher.
            // This step returns t.Result without waiting for that queued work, so the server
            // request can start before the cached items appear.
            Task<ReturnDicModel> showLocalTeacherTask = getLocalTeacherTask.ContinueWith((t) =>
            {
                ucCartoonDetail.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddRelatedItem(t.Result);
                    }
                }));
                return t.Result;
            });

            Task<ReturnDicModel> getCloudTeacherTask = showLocalTeacherTask.ContinueWith((t) =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("cartoonId", selectedCartoonSeriesModel.CartoonId);
                param.Add("onePageNum", "10");
                // A null result is treated as a failed request.
                var result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCartoonSimilarList, param);
                if (result != null)
                {
                    List<CartoonSingleModel> singleList = JsonHelper.ToObject<List<CartoonSingleModel>>(result.ToString());
                    // IsSameWithCache is true only when a cached response existed and its text is
                    // identical to the server text. In that case AddRelatedItem leaves the already
                    // shown cached items untouched. With no cache, t.Result is null and the flag
                    // is false.
                    return new ReturnDicModel(singleList, result.ToString(), t.Result != null && result.ToString() == t.Result.JsonValue);
                }
                return null;
            });

            // This final step hides the progress bar whether or not the request worked. A null
            // server result shows LoadDataFail even when cached items are already on screen.
            getCloudTeacherTask.ContinueWith((t) =>
            {
                ucCartoonDetail.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddRelatedItem(t.Result);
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
        /// Both load paths use this method. The result's Vaule must be a
        /// List&lt;CartoonSingleModel&gt;. Unless the data matches the cache, the list is cleared
        /// and rebuilt in response order.
        /// </summary>
        void AddRelatedItem(ReturnDicModel result)
        {
            if (!result.IsSameWithCache)
            {
                relatedMovieList.Clear();
                foreach (CartoonSingleModel singleModel in (List<CartoonSingleModel>)result.Vaule)
                {
                    // The list was just cleared, so this lookup only finds items added earlier in
                    // this same pass. Repeated SingleIds collapse into one entry whose fields come
                    // from the last match. For example, ids 5, 7, 5 give two items, and item 5
                    // holds the third record's values at the first position.
                    CartoonMovieModel mmodel = relatedMovieList.FirstOrDefault(t => t.MovieId == singleModel.SingleId);
                    if (mmodel == null)
                    {
                        mmodel = new CartoonMovieModel();
                        relatedMovieList.Add(mmodel);
                    }
                    mmodel.MovieId = singleModel.SingleId;
                    mmodel.MovieName = singleModel.SingleName;
                    mmodel.MovieIndex = singleModel.OrderNum;
                    mmodel.MovieUrl = singleModel.Mp4Path;
                    mmodel.MovieTotalTime = singleModel.TotalTime;
                    // Every item takes IsSingle from the selected series, not from the server
                    // record.
                    mmodel.IsSingle = selectedCartoonSeriesModel.IsSingle;
                    mmodel.MovieFaceUrl = singleModel.CoverImg;
                }
            }
        }

        /// <summary>
        /// Works like LoadRelatedList but asks the episode method, keyed by ConfigBase.TeacherId
        /// and the cartoon id, with no page size.
        /// </summary>
        void LoadMovieList()
        {
            ixrovoProgressBar.Visibility = Visibility.Visible;
            Task<ReturnDicModel> getLocalTeacherTask = Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("cartoonId", selectedCartoonSeriesModel.CartoonId);
                string json = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCartoonSingleList, param);
                if (!string.IsNullOrEmpty(json))
                {
                    List<CartoonSingleModel> singleList = JsonHelper.ToObject<List<CartoonSingleModel>>(json);
                    ReturnDicModel model = new ReturnDicModel(singleList, json, false);
                    return model;
                }
                return null;
            });

            Task<ReturnDicModel> showLocalTeacherTask = getLocalTeacherTask.ContinueWith((t) =>
            {
                // As in LoadRelatedList, cached items are queued to the UI thread while the chain
                // moves on to the server request.
                ucCartoonDetail.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddRelatedItem(t.Result);
                    }
                }));
                return t.Result;
            });

            Task<ReturnDicModel> getCloudTeacherTask = showLocalTeacherTask.ContinueWith((t) =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("teacherId", ConfigBase.TeacherId);
                param.Add("cartoonId", selectedCartoonSeriesModel.CartoonId);
                var result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCartoonSingleList, param);
                if (result != null)
                {
                    List<CartoonSingleModel> singleList = JsonHelper.ToObject<List<CartoonSingleModel>>(result.ToString());
                    // Episodes use the same cache comparison, so an unchanged server response does
                    // not rebuild the list.
                    return new ReturnDicModel(singleList, result.ToString(), t.Result != null && result.ToString() == t.Result.JsonValue);
                }
                return null;
            });

            getCloudTeacherTask.ContinueWith((t) =>
            {
                ucCartoonDetail.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddRelatedItem(t.Result);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    // The progress bar that LoadMovieList showed at its start is hidden here.
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });
        }

        void OpenPlayWindow(CartoonMovieModel iModel)
        {
            try
            {
                // PlayCount is raised before the playback control is built, so the count goes up
                // even if the next lines throw.
                selectedCartoonSeriesModel.PlayCount++;
                // ToList hands the playback control a snapshot of the list. Later reloads change
                // this collection but not that list, though both hold the same item objects.
                UCPlayCartoon playCartoonUserControl = new UCPlayCartoon(selectedCartoonSeriesModel, iModel, relatedMovieList.ToList<CartoonMovieModel>());
                // Owner ties the playback window to the detail window stored by the loaded
                // command.
                ModuleTemplateWindow window = new ModuleTemplateWindow(Application.Current.Resources["PlayCartoon"].ToString(), playCartoonUserControl)
                {
                    Owner = cartoonDetailWindow,
                };
                window.Show();
            }
            catch (XamlParseException ex)
            {
                // Only a XamlParseException wrapping a TypeInitializationException that wraps a
                // DllNotFoundException is logged and reported as LostCodec. Any other
                // XamlParseException is caught with no message.
                if (ex.InnerException != null && ex.InnerException.GetType() == typeof(TypeInitializationException))
                {
                    if (ex.InnerException.InnerException != null && ex.InnerException.InnerException.GetType() == typeof(DllNotFoundException))
                    {
                        LogHelper.Error(typeof(CartoonLibViewModel), ex.InnerException.InnerException);
                        IxroVoMessageBox.Show(Application.Current.Resources["LostCodec"].ToString() + "!");
                    }
                }
            }
        }
    }
}
