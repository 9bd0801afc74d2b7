/*
 * Plays the episodes of a cartoon series in a separate video window and records a play with the
 * API. When the hosting control loads, the view model pauses background music, opens a video
 * window owned by the popup over the control's border container, and either plays the current
 * episode or fetches which episode should play. After load, every assignment to CurrentMovieModel
 * starts playback, so the previous/next handlers and the fetched result all play through that
 * setter. The fetch shows a cached answer first, then a live API answer, and skips the live answer
 * when its JSON equals the cached text. Move and resize events on the popup keep the video window
 * aligned with the container.
 */
using IxroVo.CartoonLibPlugin.Models;
using IxroVo.CartoonLibPlugin.Views;
using IxroVo.CoreLibrary;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxroVo.CartoonLibPlugin.ViewModels
{
    /// <summary>
    /// 播放动画filmViewModel
    /// </summary>
    public class PlayCartoonViewModel : ViewModelBase
    {
        #region Variables

        /// <summary>
        /// 是否已增加播放次数
        /// </summary>
        private bool isAddCount = false;

        /// <summary>
        /// 是否已加载
        /// </summary>
        private bool isLoad = false;

        /// <summary>
        /// UCPlayCartoon界面
        /// </summary>
        private UCPlayCartoon ucPlayCartoon;

        /// <summary>
        /// 播放影片窗口
        /// </summary>
        private ModuleTemplateWindow playCartoonWindow;

        /// <summary>
        /// 进度图标
        /// </summary>
        private IxroVoSprocketProgressBar ixrovoProgressBar;

        /// <summary>
        /// 播放影片Border容器
        /// </summary>
        private Border bdContainer;

        /// <summary>
        /// 全屏视频播放器窗口
        /// </summary>
        private FullScreenVideoPlayerWindow fullScreenVideoPlayerWindow;

        /// <summary>
        /// 当前动画系列信息
        /// </summary>
        private CartoonSeriesModel currentCartoonSeries;

        /// <summary>
        /// 当前播放影片
        /// </summary>
        private CartoonMovieModel currentMovieModel = new CartoonMovieModel();

        /// <summary>
        /// 当前动画系列影片
        /// </summary>
        private List<CartoonMovieModel> currentMovieList;

        #endregion

        #region Property

        /// <summary>
        /// 当前动画系列信息
        /// </summary>
        public CartoonSeriesModel CurrentCartoonSeries
        {
            get { return currentCartoonSeries; }
            set
            {
                currentCartoonSeries = value;
                RaisePropertyChanged("CurrentCartoonSeries");
            }
        }

        /// <summary>
        /// 当前播放影片模型
        /// </summary>
        public CartoonMovieModel CurrentMovieModel
        {
            get { return currentMovieModel; }
            set
            {
                currentMovieModel = value;
                RaisePropertyChanged("CurrentMovieModel");
                // isLoad stays false until the loaded command has created
                // fullScreenVideoPlayerWindow; the UCPlayCartoon constructor assigns this property
                // before load, and the check keeps that assignment from calling into a null
                // window.
                if (isLoad && currentMovieModel != null)
                {
                    //播放影片
                    fullScreenVideoPlayerWindow.PlayVideo(currentMovieModel.MovieUrl);
                }
            }
        }

        /// <summary>
        /// 当前动画系列影片列表
        /// </summary>
        public List<CartoonMovieModel> CurrentMovieList
        {
            get { return currentMovieList; }
            set
            {
                currentMovieList = value;
                RaisePropertyChanged("CurrentMovieList");
            }
        }

        /// <summary>
        /// 动画详情界面加载完成命令
        /// </summary>
        public ICommand UCPlayCartoonLoadedCommand
        {
            get
            {
                // A new RelayCommand is built on each read. Its argument must be the UCPlayCartoon
                // whose Tag holds the ModuleTemplateWindow; otherwise the casts give null and the
                // member accesses below throw.
                return new RelayCommand<Object>(x =>
                {
                    //界面
                    ucPlayCartoon = x as UCPlayCartoon;

                    #region 控件

                    //进度
                    ixrovoProgressBar = ucPlayCartoon.FindName(XamlUtil.GetVariableName(() => ixrovoProgressBar)) as IxroVoSprocketProgressBar;

                    //获取弹出窗体
                    playCartoonWindow = ucPlayCartoon.Tag as ModuleTemplateWindow;

                    //事件
                    playCartoonWindow.SizeChanged += playCartoonWindow_SizeChanged;
                    // These handlers are attached before the video window exists, which is why
                    // both of them check it for null.
                    playCartoonWindow.DragMoving += playCartoonWindow_DragMoving;

                    //控件
                    bdContainer = ucPlayCartoon.FindName(XamlUtil.GetVariableName(() => bdContainer)) as Border;

                    #endregion

                    //停止背景音乐
                    if (SharePluginConfig.MusicPlayer != null)
                    {
                        SharePluginConfig.MusicPlayer.PauseMedia();
                    }

                    // Setting the flag here means later CurrentMovieModel assignments, from
                    // ShowCartoonInfo or Next/Previous, start playback at once.
                    isLoad = true;

                    //全屏视频播放器窗口
                    fullScreenVideoPlayerWindow = new FullScreenVideoPlayerWindow();

                    //事件
                    fullScreenVideoPlayerWindow.Playing += fullScreenVideoPlayerWindow_Playing;
                    fullScreenVideoPlayerWindow.Previous += fullScreenVideoPlayerWindow_Previous;
                    fullScreenVideoPlayerWindow.Next += fullScreenVideoPlayerWindow_Next;

                    //父窗口
                    fullScreenVideoPlayerWindow.Owner = playCartoonWindow;

                    //尺寸
                    fullScreenVideoPlayerWindow.Width = bdContainer.ActualWidth;
                    // The window takes the container's size only once here;
                    // playCartoonWindow_SizeChanged copies it again on each later resize.
                    fullScreenVideoPlayerWindow.Height = bdContainer.ActualHeight;

                    //位置
                    fullScreenVideoPlayerWindow.Left = 80;
                    // The 80 and 110 offsets are repeated in playCartoonWindow_DragMoving, so a
                    // change to one must be made in both places.
                    fullScreenVideoPlayerWindow.Top = 110;

                    //显示
                    fullScreenVideoPlayerWindow.Show();

                    // currentMovieModel starts as an empty CartoonMovieModel, so the fetch branch
                    // runs only when it was set to null, as UCPlayCartoon does for a single
                    // cartoon with no picked episode.
                    if (currentMovieModel != null)
                    {
                        //播放影片
                        fullScreenVideoPlayerWindow.PlayVideo(currentMovieModel.MovieUrl);
                    }
                    else
                    {
                        // LoadCartoonInfo later assigns CurrentMovieModel on the UI thread, and
                        // the setter then starts playback.
                        LoadCartoonInfo();
                    }
                });
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// 播放动画下一个
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void fullScreenVideoPlayerWindow_Next(object sender, RoutedEventArgs e)
        {
            //当前影片位置
            int movieIndex = currentMovieList.IndexOf(CurrentMovieModel);

            // If the current model is not in the list, IndexOf gives -1, so this step lands on
            // index 0.
            movieIndex++;

            // Wraps around: with 5 episodes, index 4 becomes 5, which is past the last index 4, so
            // playback returns to index 0.
            if (movieIndex > currentMovieList.Count - 1)
            {
                movieIndex = 0; ;
            }

            //动画影片对象
            CartoonMovieModel cartoonMovieModelEntry = currentMovieList[movieIndex];

            if (cartoonMovieModelEntry != null)
            {
                //当前影片
                CurrentMovieModel = cartoonMovieModelEntry;

                //播放影片
                fullScreenVideoPlayerWindow.PlayVideo(currentMovieModel.MovieUrl);
            }
        }

        /// <summary>
        /// 播放动画上一个
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void fullScreenVideoPlayerWindow_Previous(object sender, RoutedEventArgs e)
        {
            //当前影片位置
            int movieIndex = currentMovieList.IndexOf(CurrentMovieModel);

            // If the current model is not in the list, IndexOf gives -1 and this step gives -2,
            // which the check below turns into the last index.
            movieIndex--;

            // Wraps around: with 5 episodes, index 0 becomes -1, so playback moves to index 4.
            if (movieIndex < 0)
            {
                movieIndex = currentMovieList.Count - 1; ;
            }

            //动画影片对象
            CartoonMovieModel cartoonMovieModelEntry = currentMovieList[movieIndex];

            if (cartoonMovieModelEntry != null)
            {
                //当前影片
                CurrentMovieModel = cartoonMovieModelEntry;

                //播放影片
                fullScreenVideoPlayerWindow.PlayVideo(currentMovieModel.MovieUrl);
            }
        }

        /// <summary>
        /// 影片播放方法
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void fullScreenVideoPlayerWindow_Playing(object sender, RoutedEventArgs e)
        {
            // isAddCount is never reset, so only the first Playing event of this view model
            // instance is reported; episodes reached later through Next or Previous are not
            // counted.
            if (!isAddCount)
            {
                isAddCount = true;

                try
                {
                    //参数字典
                    Dictionary<String, String> parmDic = new Dictionary<string, string>();

                    //参数
                    parmDic.Add("teacherId", ConfigBase.TeacherId);
                    parmDic.Add("cartoonId", currentCartoonSeries.CartoonId);
                    // The episode reported is whichever one is current when the first Playing
                    // event fires.
                    parmDic.Add("singleId", currentMovieModel.MovieId);

                    //post
                    Object addResult = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddCartoonRecord, null, parmDic, new string[] { APIMethod.GetLastPlayCartoonList });

                    // The reply text must parse as a bool; any other text makes bool.Parse throw,
                    // and the catch below logs it. PlayCount is raised only on the local model.
                    if (addResult != null && bool.Parse(addResult.ToString()))
                    {
                        currentMovieModel.PlayCount += 1;
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and swallowed; isAddCount stays true, so the record is
                    // not retried.
                    LogHelper.Error(GetType(), ex);
                }
            }
        }

        /// <summary>
        /// 标题栏拖动
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="offsetY">offsetY</param>
        private void playCartoonWindow_DragMoving(object sender, double offsetY)
        {
            if (fullScreenVideoPlayerWindow != null)
            {
                fullScreenVideoPlayerWindow.Left = 80;
                // Only the vertical drag offset is applied; Left is always reset to 80.
                fullScreenVideoPlayerWindow.Top = 110 + offsetY;
            }
        }

        /// <summary>
        /// 弹出窗口尺寸变化
        /// </summary>
        /// <param name="sender">控件</param>
        /// <param name="e">参数</param>
        private void playCartoonWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (fullScreenVideoPlayerWindow != null)
            {
                // Uses the container's ActualWidth and ActualHeight, so the video window follows
                // the border rather than the popup's own size.
                fullScreenVideoPlayerWindow.Width = bdContainer.ActualWidth;
                fullScreenVideoPlayerWindow.Height = bdContainer.ActualHeight;
            }
        }

        /// <summary>
        /// 加载动画详情
        /// </summary>
        private void LoadCartoonInfo()
        {
            //显示进度
            ixrovoProgressBar.Visibility = Visibility.Visible;
            // The first stage runs on a pool thread and reads only the cache; it returns null when
            // the cached string is null or empty, and a throwing deserialization faults the task.
            Task<ReturnDicModel> taskCache = Task.Factory.StartNew(() =>
            {
                //参数字典
                Dictionary<String, String> parmDicCache = new Dictionary<string, string>();

                //参数
                parmDicCache.Add("teacherId", ConfigBase.TeacherId);
                parmDicCache.Add("cartoonId", currentCartoonSeries.CartoonId);

                //获取数据
                String resultStrCache = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetShouldPlaySingle, parmDicCache);

                if (!String.IsNullOrEmpty(resultStrCache))
                {
                    CartoonSingleModel cartoonDetailModel = JsonHelper.ToObject<CartoonSingleModel>(resultStrCache);
                    return new ReturnDicModel(cartoonDetailModel, resultStrCache, false);
                }
                else
                {
                    return null;
                }
            });
            // Shows the cached answer on the UI thread right away, then passes the cached
            // ReturnDicModel on so the live stage can compare JSON text.
            Task<ReturnDicModel> taskCacheContinue = taskCache.ContinueWith(t =>
            {
                ucPlayCartoon.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!t.IsFaulted && t.Result != null)
                    {
                        ShowCartoonInfo(t.Result);
                    }
                }));

                // Reading Result on a faulted task would rethrow, so a faulted cache stage hands
                // null onward.
                return t.IsFaulted ? null : t.Result;
            });
            // The live request runs after the cache stage whether or not that stage failed or
            // returned nothing.
            Task<ReturnDicModel> task = taskCacheContinue.ContinueWith(t =>
            {
                //参数字典
                Dictionary<String, String> parmDic = new Dictionary<string, string>();

                //参数
                parmDic.Add("teacherId", ConfigBase.TeacherId);
                parmDic.Add("cartoonId", currentCartoonSeries.CartoonId);

                //获取数据
                Object resultObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetShouldPlaySingle, parmDic);

                if (resultObj != null)
                {
                    CartoonSingleModel cartoonDetailModel = JsonHelper.ToObject<CartoonSingleModel>(resultObj.ToString());
                    // IsSameWithCache is true only when a cached answer existed and the live JSON
                    // text is identical; ShowCartoonInfo then leaves CurrentMovieModel alone, so
                    // the episode started from cache is not restarted.
                    return new ReturnDicModel(cartoonDetailModel, resultObj.ToString(), t.Result != null && resultObj.ToString() == t.Result.JsonValue);
                }
                else
                {
                    return null;
                }
            });
            // The final stage shows the load failure message whenever the live request faults or
            // returns null, even if the cached answer was already shown; the progress bar is
            // hidden in both cases.
            task.ContinueWith(t =>
            {
                ucPlayCartoon.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!t.IsFaulted && t.Result != null)
                    {
                        ShowCartoonInfo(t.Result);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }

                    //隐藏进度
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });
        }

        /// <summary>
        /// 显示动画基础信息
        /// </summary>
        private void ShowCartoonInfo(ReturnDicModel result)
        {
            // Cached results are built with IsSameWithCache false, so they are always applied.
            if (!result.IsSameWithCache)
            {
                CartoonSingleModel singleModel = result.Vaule as CartoonSingleModel;

                // A single cartoon gets a new model built from the single's fields; a series looks
                // up its list entry by id, and when nothing matches, FirstOrDefault yields null,
                // which the setter stores without playing.
                if (currentCartoonSeries.IsSingle)
                {
                    CurrentMovieModel = new CartoonMovieModel()
                    {
                        MovieId = singleModel.SingleId,
                        MovieName = singleModel.SingleName,
                        MovieIndex = singleModel.OrderNum,
                        MovieUrl = singleModel.Mp4Path,
                        MovieTotalTime = singleModel.TotalTime
                    };
                }
                else
                {
                    //动画影片对象
                    CurrentMovieModel = CurrentMovieList.FirstOrDefault(r => r.MovieId == singleModel.SingleId);
                }
            }
        }

        #endregion
    }
}
