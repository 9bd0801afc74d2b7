/*
 * Drives the album detail view by paging the selected class album's photos and videos into three
 * lists on SelectedClassAlbum, one for each view ("All", "AlbumPhoto", "AlbumVideo"), with the
 * type field choosing which one. Each load first merges a cached page on the UI thread, then
 * fetches the same page from the server on a pool thread and merges it unless its JSON matches the
 * cache. The load command must run first, because it captures the control, progress bar and
 * slideshow button that every later command and message handler uses. Messenger handlers
 * registered in the constructor merge pushed items or reload after a delete, until the unload
 * command unregisters them.
 */
using IxroVo.ClassAlbumPlugin.Views;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.ViewModels;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace IxroVo.ClassAlbumPlugin.ViewModels
{
    /// <summary>
    /// 相册详情逻辑处理
    /// </summary>
    public class AlbumDetailViewModel : ViewModelBase
    {
        //相册详情窗体
        ModuleTemplateWindow albumDetailWindow;
        //相册详情控件
        UCAlbumPhotoVideo ucAlbumPhotoVideo;
        //进度条
        IxroVoSprocketProgressBar ixrovoProgressBar;
        //幻灯片放映按钮
        IxroVoImageButton btnSlideShow;

        #region "可变值"

        /// <summary>
        /// Holds the view in use: "All", "AlbumPhoto" or "AlbumVideo". It stays empty until the
        /// load command sets "All", so until then every switch on it falls through to default and
        /// does nothing. Any other string passed to RBtnClickCommand has the same effect.
        /// </summary>
        string type = string.Empty;

        /// <summary>
        /// 选择的班级相册
        /// </summary>
        ClassAlbumModel selectedClassAlbum;
        /// <summary>
        /// 选择的班级相册
        /// </summary>
        public ClassAlbumModel SelectedClassAlbum
        {
            get { return selectedClassAlbum; }
            // Every load, merge, detail and slideshow command reads this album's three lists, so
            // it must be set before the view loads. The setter stores the instance as given, and
            // the upload windows receive that same instance.
            set
            {
                selectedClassAlbum = value;
                RaisePropertyChanged("SelectedClassAlbum");
            }
        }        

        #endregion

        #region "构造函数"

        /// <summary>
        /// 构造函数
        /// </summary>
        public AlbumDetailViewModel()
        {
            #region "注册事件"
            //增加动态
            Messenger.Default.Register<DynamicModel>(this, new Action<DynamicModel>(m =>
            {
                // The merge is queued on the control's dispatcher because it changes the album
                // lists, which the load pipelines also change on the UI thread. ucAlbumPhotoVideo
                // must already have been set by the load command.
                ucAlbumPhotoVideo.Dispatcher.BeginInvoke(new Action(() =>
                {
                    switch (type)
                    {
                        case "All":
                            // The "All" view shows the combined list, so pushed items are merged
                            // into it.
                            if (m.DynamicType == E_Dynamic_Type.DynamicPic && m.ImageList != null && m.ImageList.Count > 0)
                            {
                                // The false third argument keeps the IsSameWithCache check in
                                // AddPhotoAndVideoItem from skipping the result. Each pushed item
                                // is therefore added, or updated by Id, as if it came from a fresh
                                // page. Photos and videos are merged in separate calls.
                                AddPhotoAndVideoItem(new ReturnDicModel(m.ImageList.ToList<PhotoModel>(), string.Empty, false), null, selectedClassAlbum.AlbumId, false);
                            }

                            if (m.VideoList != null && m.VideoList.Count > 0)
                            {
                                AddPhotoAndVideoItem(null, new ReturnDicModel(m.VideoList.ToList<VideoModel>(), string.Empty, false), selectedClassAlbum.AlbumId, false);
                            }
                            break;
                        case "AlbumPhoto":
                            if (m.DynamicType == E_Dynamic_Type.DynamicPic && m.ImageList != null && m.ImageList.Count > 0)
                            {
                                // This overload takes the raw list and has no cache flag to test.
                                // Photos whose Id is already in PhotoList stay as they are, and
                                // only new ones are appended.
                                AddPhotoItem(m.ImageList.ToList<PhotoModel>(), selectedClassAlbum.AlbumId);
                            }
                            break;
                        case "AlbumVideo":
                            // As in the "All" view, videos are taken from any dynamic that has them.
                            if (m.VideoList != null && m.VideoList.Count > 0)
                            {
                                AddVideoItem(m.VideoList.ToList<VideoModel>(), selectedClassAlbum.AlbumId);
                            }
                            break;
                        default:
                            break;
                    }
                }));
            }));

            //编辑或删除相册
            Messenger.Default.Register<PhotoAndVideoModel>(this, new Action<PhotoAndVideoModel>( m => {
                {
                    // DeleteCommand sends this message after a successful delete. The list for the
                    // current view is emptied and reloaded from its first page, because the Load
                    // methods only add or update items and would never drop the deleted one.
                    ucAlbumPhotoVideo.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        switch (type)
                        {
                            case "All":
                                selectedClassAlbum.PhotoAndVideoList.Clear();
                                LoadPhotoAndVideo(selectedClassAlbum.AlbumId, false);
                                break;
                            case "AlbumPhoto":
                                selectedClassAlbum.PhotoList.Clear();
                                LoadPhotoListInAlbum(selectedClassAlbum.AlbumId, false);
                                break;
                            case "AlbumVideo":
                                selectedClassAlbum.VideoList.Clear();
                                LoadVideoListInAlbum(selectedClassAlbum.AlbumId, false);
                                break;
                            default:
                                break;
                        }
                    }));
                }
            }));
            #endregion
        }

        #endregion

        #region "命令"

        #region "加载相册详情界面命令"
        /// <summary>
        /// 加载相册详情界面
        /// </summary>
        public ICommand UCAlbumPhotoVideoLoadCommand
        {
            // Each read of the property builds a new RelayCommand. The command keeps no state of
            // its own; all state lives in the view model's fields.
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The parameter must be the loaded UCAlbumPhotoVideo. Its Tag must hold the
                    // owning ModuleTemplateWindow, which becomes the Owner of every child window.
                    // FindName must find ixrovoProgressBar and btnSlideShow, which the loads and
                    // RBtnClickCommand use.
                    ucAlbumPhotoVideo = (UCAlbumPhotoVideo)x;
                    albumDetailWindow = (ModuleTemplateWindow)ucAlbumPhotoVideo.Tag;
                    ixrovoProgressBar = (IxroVoSprocketProgressBar)ucAlbumPhotoVideo.FindName("ixrovoProgressBar");
                    btnSlideShow = (IxroVoImageButton)ucAlbumPhotoVideo.FindName("btnSlideShow");
                    type = "All";

                    // The first load uses the combined view with loading more off, so both
                    // firstDate cursors are empty and the first pages are requested.
                    LoadPhotoAndVideo(selectedClassAlbum.AlbumId, false);
                });
            }
        }
        /// <summary>
        /// 窗体关闭
        /// </summary>
        public ICommand UCAlbumPhotoVideoUnloadedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Unregistering removes both constructor handlers for this instance, so later
                    // messages no longer reach a view model whose control has been unloaded.
                    CloseWindow();
                });
            }
        }
        #endregion

        #region "单击“全部、相册图片、相册视频”按钮命令"
        /// <summary>
        /// 切换显示类型
        /// </summary>
        public ICommand RBtnClickCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The command parameter names the view. Its string form is stored so that
                    // later loads, scrolls, detail and slideshow commands all work on the same
                    // list.
                    type = x.ToString();

                    switch (type)
                    {
                        case "All":
                            // The slideshow button is given a width of 100 in the views that
                            // contain photos and a width of 0 in the video view.
                            btnSlideShow.Width = 100;
                            // Unlike the other two cases, the combined list is not cleared here.
                            // The first page is merged into what is already there: known Ids are
                            // updated in place and new ones are appended.
                            LoadPhotoAndVideo(selectedClassAlbum.AlbumId, false);
                            break;
                        case "AlbumPhoto":
                            btnSlideShow.Width = 100;
                            // Clearing first makes the load start from the beginning, because an
                            // empty PhotoList leaves the firstDate cursor empty.
                            selectedClassAlbum.PhotoList.Clear();
                            LoadPhotoListInAlbum(selectedClassAlbum.AlbumId, false);
                            break;
                        case "AlbumVideo":
                            btnSlideShow.Width = 0;
                            selectedClassAlbum.VideoList.Clear();
                            LoadVideoListInAlbum(selectedClassAlbum.AlbumId, false);
                            break;
                        default:
                            break;
                    }

                });
            }
        }
        #endregion

        #region "点击图片显示图片详情页面命令"
        /// <summary>
        /// 显示图片或视频详情
        /// </summary>
        public ICommand ShowPhotoDetailCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    PhotoAndVideoModel selectedPhoto = (PhotoAndVideoModel)x;

                    // IsPhotoOrVideo is 0 for photos and 1 for videos, as the Add methods set it.
                    // The value picks the detail control and the resource key for the window
                    // title.
                    if (selectedPhoto.IsPhotoOrVideo == 0)
                    {
                        UCPhotoDetail ucPhotoDetail = null;
                        switch (type)
                        {
                            case "All":
                                // In the combined view, the list passed to the detail control is
                                // filtered to items of the clicked item's kind. ToList builds a
                                // new list object, but the items in it are the same instances as
                                // in the album's collection.
                                ucPhotoDetail = new UCPhotoDetail(selectedPhoto, selectedClassAlbum.PhotoAndVideoList.ToList<PhotoAndVideoModel>().FindAll(t => t.IsPhotoOrVideo == 0));
                                break;
                            case "AlbumPhoto":
                                ucPhotoDetail = new UCPhotoDetail(selectedPhoto, selectedClassAlbum.PhotoList.ToList<PhotoAndVideoModel>());
                                break;
                            case "AlbumVideo":
                                ucPhotoDetail = new UCPhotoDetail(selectedPhoto, selectedClassAlbum.VideoList.ToList<PhotoAndVideoModel>());
                                break;
                            default:
                                break;
                        }

                        ModuleTemplateWindow modulePhotoDetail = new ModuleTemplateWindow(Application.Current.Resources["PhotoDetail"].ToString(), ucPhotoDetail);
                        // Owner ties the detail window to the album window, so it stays in front
                        // of that window and closes with it.
                        modulePhotoDetail.Owner = albumDetailWindow;
                        modulePhotoDetail.Show();
                    }
                    else
                    {
                        UCVideoDetail ucVideoDetail = null;
                        switch (type)
                        {
                            case "All":
                                ucVideoDetail = new UCVideoDetail(selectedPhoto, selectedClassAlbum.PhotoAndVideoList.ToList<PhotoAndVideoModel>().FindAll(t => t.IsPhotoOrVideo == 1));
                                break;
                            case "AlbumPhoto":
                                ucVideoDetail = new UCVideoDetail(selectedPhoto, selectedClassAlbum.PhotoList.ToList<PhotoAndVideoModel>());
                                break;
                            case "AlbumVideo":
                                ucVideoDetail = new UCVideoDetail(selectedPhoto, selectedClassAlbum.VideoList.ToList<PhotoAndVideoModel>());
                                break;
                            default:
                                break;
                        }

                        ModuleTemplateWindow modulePhotoDetail = new ModuleTemplateWindow(Application.Current.Resources["VideoDetail"].ToString(), ucVideoDetail);
                        modulePhotoDetail.Owner = albumDetailWindow;
                        modulePhotoDetail.Show();
                    }
                });
            }
        }
        #endregion

        #region "上传图片命令"
        /// <summary>
        /// 上传图片
        /// </summary>
        public ICommand UploadPhotoCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                   UploadAlbumViewModel viewModel = new UploadAlbumViewModel();
                   // Type is 1 here and 2 in UploadVideoCommand. The upload view model gets the
                   // same album instance, not a copy.
                   viewModel.Type = 1;
                   viewModel.SelectedClassAlbum = selectedClassAlbum;

                   UploadAlbumWindow window = new UploadAlbumWindow();
                   window.DataContext = viewModel;
                   window.Owner = albumDetailWindow;
                   window.Show();
                });
            }
        }
        #endregion

        #region "上传视频命令"
        /// <summary>
        /// 上传视频
        /// </summary>
        public ICommand UploadVideoCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    UploadAlbumViewModel viewModel = new UploadAlbumViewModel();
                    viewModel.Type = 2;
                    viewModel.SelectedClassAlbum = selectedClassAlbum;

                    UploadAlbumWindow window = new UploadAlbumWindow();
                    window.DataContext = viewModel;
                    window.Owner = albumDetailWindow;
                    window.Show();
                });
            }
        }
        #endregion

        #region "删除选中图片或视频命令"
        /// <summary>
        /// 删除选中图片或视频
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // Nothing is deleted unless the user answers Yes in the confirmation box.
                    if (IxroVoMessageBox.Show(Application.Current.Resources["IsDelete"].ToString() + "？", string.Empty, IxroVoMessageBoxButton.YesNo, IxroVoMessageBoxImage.Warning) == IxroVoMessageBoxResult.Yes)
                    {
                        try
                        {
                            PhotoAndVideoModel singlePhoto = (PhotoAndVideoModel)x;
                            // The delete call takes a list of Ids serialized to JSON; here the
                            // list holds only the clicked item.
                            List<string> ids = new List<string> { singlePhoto.Id };
                            object obj = null;

                            // IsPhotoOrVideo 0 selects the photo delete call, and any other value
                            // selects the video one.
                            if (singlePhoto.IsPhotoOrVideo == 0)
                            {
                                obj = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelPhoto, JsonHelper.ToJson(ids), null, APIMethod.GetPhotoListByAlbum, APIMethod.GetPhotoListByClass);
                            }
                            else
                            {
                                obj = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelVideo, JsonHelper.ToJson(ids), null, APIMethod.GetVideoListByAlbum, APIMethod.GetVideoListByClass);
                            }

                            // The reply is read as a boolean from its string form. A reply that is
                            // not a boolean string makes bool.Parse throw; the catch then logs it
                            // and shows the same DeleteError message as a false reply.
                            if (obj != null && bool.Parse(obj.ToString()))
                            {
                                // This instance is registered for this message type, so its own
                                // handler clears and reloads the current view, and the deleted
                                // item disappears.
                                Messenger.Default.Send<PhotoAndVideoModel>(singlePhoto);
                                IxroVoMessageBox.Show(Application.Current.Resources["DeleteSuccess"].ToString() + "！");
                            }
                            else
                            {
                                IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(typeof(AlbumDetailViewModel), ex);
                            IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                        }
                        
                    }
                });
            }
        }
        #endregion

        #region "幻灯片放映命令"
        /// <summary>
        /// 幻灯片放映
        /// </summary>
        public ICommand SlideShowCommand
        {
            get
            {
                return new RelayCommand(() =>
               {
                   SlideShowViewModel viewModel = new SlideShowViewModel();

                   // The slideshow takes only photos, so in the combined view videos are filtered
                   // out. For the video view no list is assigned here; RBtnClickCommand sets the
                   // button's width to 0 in that view.
                   switch (type)
                   {
                       case "All":
                           viewModel.PhotoList = selectedClassAlbum.PhotoAndVideoList.ToList<PhotoAndVideoModel>().FindAll(t => t.IsPhotoOrVideo == 0);
                           break;
                       case "AlbumPhoto":
                           viewModel.PhotoList = selectedClassAlbum.PhotoList.ToList<PhotoAndVideoModel>();
                           break;
                       default:
                           break;
                   }

                   // An empty photo list opens no window and shows the AlbumNoPhoto message
                   // instead.
                   if (viewModel.PhotoList.Count > 0)
                   {
                       SlideShowWindow window = new SlideShowWindow();
                       window.DataContext = viewModel;
                       window.Owner = albumDetailWindow;
                       window.Show();
                   }
                   else
                   {
                       IxroVoMessageBox.Show(Application.Current.Resources["AlbumNoPhoto"].ToString() + "！");
                   }
               });
            }
        }
        #endregion

        #region "图片滚动命令"
        /// <summary>
        /// 滚动到底部时加载更多
        /// </summary>
        public ICommand ScrollChangedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The parameter must be the ScrollViewer whose scroll event fired.
                    ScrollViewer sv = (ScrollViewer)x;
                    Boolean isBottom = false;

                    double topHeight = sv.VerticalOffset;
                    double activeHeight = sv.ViewportHeight;
                    double totalHeight = sv.ExtentHeight;
                    // Bottom means the offset plus the visible height equals the full content
                    // height, for example offset 600 + viewport 400 = extent 1000. An offset of 0
                    // never counts, so a list at its top does not load more this way, even one
                    // shorter than the viewport.
                    if (topHeight != 0)
                    {
                        if (topHeight + activeHeight == totalHeight)
                        {
                            isBottom = true;
                        }
                        else
                        {
                            isBottom = false;
                        }
                    }
                    else
                    {
                        isBottom = false;
                    }
                    // When the vertical bar is disabled or hidden, every scroll change counts as
                    // reaching the bottom and loads the next page.
                    if (sv.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled || sv.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)
                    {
                        isBottom = true;
                    }

                    // Loading more passes true, so each Load method asks for the page that follows
                    // the oldest item already held in the current view's list.
                    if (isBottom)
                    {
                        switch (type)
                        {
                            case "All":
                                LoadPhotoAndVideo(selectedClassAlbum.AlbumId, true);
                                break;
                            case "AlbumPhoto":
                                LoadPhotoListInAlbum(selectedClassAlbum.AlbumId, true);
                                break;
                            case "AlbumVideo":
                                LoadVideoListInAlbum(selectedClassAlbum.AlbumId, true);
                                break;
                            default:
                                break;
                        }
                    }
                });
            }
        }
        #endregion


        #endregion

        #region "私有方法"

        #region "关闭窗口"
        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void CloseWindow()
        {
            Messenger.Default.Unregister(this);
        }
        #endregion

        #region "加载全部图片和视频"
        /// <summary>
        /// 加载图片视频
        /// </summary>
        /// <param name="iAlbumId">相册ID</param>
        /// <param name="iIsLoadMore">是否加载</param>
        private void LoadPhotoAndVideo(string iAlbumId, Boolean iIsLoadMore)
        {
            // The bar is shown here on the calling thread and hidden in the last continuation on
            // the UI thread. Four tasks run in order: cache read, cache merge, server read and
            // server merge.
            ixrovoProgressBar.Visibility = Visibility.Visible;

            // This step runs on a pool thread and reads only the local cache through
            // APIHelper.GetCache. Each dictionary entry stays null when its cache value is empty.
            Task<Dictionary<string, ReturnDicModel>> t1 = Task.Factory.StartNew(() =>
            {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("PhotoList", null);
                dicResult.Add("VideoList", null);

                string firstDatePhoto = string.Empty;
                string firstDateVideo = string.Empty;

                if (iIsLoadMore && selectedClassAlbum.PhotoAndVideoList.Count > 0)
                {
                    // Ordering by AddTime descending and taking the last match gives the oldest
                    // photo. With photo AddTimes T3 > T2 > T1, the cursor is T1 as a string, and
                    // that string is sent as firstDate. If the list holds no photo, the cursor
                    // stays empty, as on a first load.
                    PhotoAndVideoModel lastItemPhoto = selectedClassAlbum.PhotoAndVideoList.OrderByDescending(t => t.AddTime).LastOrDefault(t => t.IsPhotoOrVideo == 0);
                    if (lastItemPhoto != null)
                    {
                        firstDatePhoto = lastItemPhoto.AddTime.ToString();
                    }

                    // The video cursor is found the same way but on its own, because photo and
                    // video pages are requested with separate firstDate values.
                    PhotoAndVideoModel lastItemVideo = selectedClassAlbum.PhotoAndVideoList.OrderByDescending(t => t.AddTime).LastOrDefault(t => t.IsPhotoOrVideo == 1);
                    if (lastItemVideo != null)
                    {
                        firstDateVideo = lastItemVideo.AddTime.ToString();
                    }
                }

                // One parameter set serves both requests, and only firstDate is replaced before
                // the video request. The page size comes from ConfigBase.OnePageCount.
                Dictionary<string, string> parms = new Dictionary<string, string>();
                parms.Add("visitorId", ConfigBase.TeacherId);
                parms.Add("albumId", iAlbumId);
                parms.Add("firstDate", firstDatePhoto);
                parms.Add("onePageNum", ConfigBase.OnePageCount.ToString());

                string cachePhotoListJsonValue = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetPhotoListByAlbum, parms);
                if (!string.IsNullOrEmpty(cachePhotoListJsonValue))
                {
                    dicResult["PhotoList"] = new ReturnDicModel(JsonHelper.ToObject<List<PhotoModel>>(cachePhotoListJsonValue), cachePhotoListJsonValue, false);
                }

                parms["firstDate"] = firstDateVideo;
                string cacheVideoListJsonValue = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetVideoListByAlbum, parms);
                if (!string.IsNullOrEmpty(cacheVideoListJsonValue))
                {
                    dicResult["VideoList"] = new ReturnDicModel(JsonHelper.ToObject<List<VideoModel>>(cacheVideoListJsonValue), cacheVideoListJsonValue, false);
                }

                return dicResult;
            });

            //UI线程中加载缓存信息
            Task<Dictionary<string, ReturnDicModel>> t2 = t1.ContinueWith(t =>
            {
                // The cache result is passed on unchanged so the server step can compare its JSON
                // against what has already been merged.
                Dictionary<string, ReturnDicModel> cacheResult = t.Result;
                // Invoke waits until the cached items are merged, so the server step below never
                // reads the list while the UI thread is changing it.
                ucAlbumPhotoVideo.Dispatcher.Invoke(new Action(() =>
                {
                    // The merge is skipped only when neither cache entry was found.
                    if (cacheResult["PhotoList"] != null || cacheResult["VideoList"] != null)
                    {
                        AddPhotoAndVideoItem(cacheResult["PhotoList"], cacheResult["VideoList"], iAlbumId, iIsLoadMore);
                    }
                }));

                return t.Result;
            });

            //远程加载图片和视频列表
            Task<Dictionary<string, ReturnDicModel>> t3 = t2.ContinueWith(t =>
            {
                // This step builds a fresh result dictionary. An entry stays null when its request
                // returns null, and the final step reads that as a failure.
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("PhotoList", null);
                dicResult.Add("VideoList", null);

                string firstDatePhoto = string.Empty;
                string firstDateVideo = string.Empty;

                // The cursor is worked out again here rather than reused from the cache step. By
                // now the list holds any cached page that was added on the UI thread, so the
                // cursor can differ. This runs on a pool thread, after that merge has finished.
                if (iIsLoadMore && selectedClassAlbum.PhotoAndVideoList.Count > 0)
                {
                    PhotoAndVideoModel lastItemPhoto = selectedClassAlbum.PhotoAndVideoList.OrderByDescending(f => f.AddTime).LastOrDefault(f => f.IsPhotoOrVideo == 0);
                    if (lastItemPhoto != null)
                    {
                        firstDatePhoto = lastItemPhoto.AddTime.ToString();
                    }

                    PhotoAndVideoModel lastItemVideo = selectedClassAlbum.PhotoAndVideoList.OrderByDescending(f => f.AddTime).LastOrDefault(f => f.IsPhotoOrVideo == 1);
                    if (lastItemVideo != null)
                    {
                        firstDateVideo = lastItemVideo.AddTime.ToString();
                    }
                }

                Dictionary<string, string> parms = new Dictionary<string, string>();
                parms.Add("visitorId", ConfigBase.TeacherId);
                parms.Add("albumId", iAlbumId);
                parms.Add("firstDate", firstDatePhoto);
                parms.Add("onePageNum", ConfigBase.OnePageCount.ToString());

                object photoListObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetPhotoListByAlbum, parms);
                if (photoListObj != null)
                {
                    // Each server reply is compared as a string with the cached JSON of the same
                    // kind. An equal reply is flagged so that AddPhotoAndVideoItem skips it, since
                    // the cache step already merged those items. For example, if the photo JSON
                    // matches the cache but the video reply differs, only the videos are merged
                    // again.
                    dicResult["PhotoList"] = new ReturnDicModel(JsonHelper.ToObject<List<PhotoModel>>(photoListObj.ToString()), photoListObj.ToString(), t.Result["PhotoList"] != null && photoListObj.ToString() == t.Result["PhotoList"].JsonValue);
                }

                parms["firstDate"] = firstDateVideo;
                object videoListObj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetVideoListByAlbum, parms);
                if (videoListObj != null)
                {
                    dicResult["VideoList"] = new ReturnDicModel(JsonHelper.ToObject<List<VideoModel>>(videoListObj.ToString()), videoListObj.ToString(), t.Result["VideoList"] != null && videoListObj.ToString() == t.Result["VideoList"].JsonValue);
                }

                return dicResult;
            });

            //加载完成，设置进度条可见性
            t3.ContinueWith(t =>
            {
                // This runs on the UI thread after the server step. LoadDataFail is shown only
                // when neither request returned anything, even if the cache step had already
                // merged items.
                ucAlbumPhotoVideo.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result["PhotoList"] == null && t.Result["VideoList"] == null)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    if (t.Result["PhotoList"] != null || t.Result["VideoList"] != null)
                    {
                        AddPhotoAndVideoItem(t.Result["PhotoList"], t.Result["VideoList"], iAlbumId, iIsLoadMore);
                    }

                    // The bar is hidden here, after the server merge, whether or not data came
                    // back.
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });
        }

        /// <summary>
        /// Merges a photo page and a video page into PhotoAndVideoList; a null result, or one
        /// flagged as the same as the cache, adds nothing. Both kinds are mapped to
        /// PhotoAndVideoModel with IsPhotoOrVideo 0 or 1, sorted together newest first, then
        /// matched by Id. Example: the list holds A, and the page brings A renamed plus B; A's Name
        /// changes in place and B is appended at the end.
        /// </summary>
        private void AddPhotoAndVideoItem(ReturnDicModel photoResult, ReturnDicModel videoResult, string iAlbumId, Boolean iIsLoadMore)
        {
            List<PhotoAndVideoModel> tempPhotoAndVideoList = new List<PhotoAndVideoModel>();

            PhotoAndVideoModel tempItem;
            //图片
            if (photoResult != null && !photoResult.IsSameWithCache)
            {
                // Vaule is cast to List<PhotoModel>; every caller in this class puts that type
                // there for photo results.
                foreach (PhotoModel photoItem in (List<PhotoModel>)photoResult.Vaule)
                {
                    tempItem = new PhotoAndVideoModel();
                    tempItem.Id = photoItem.Id;
                    tempItem.IsPhotoOrVideo = 0;
                    tempItem.Name = photoItem.PhotoName;
                    tempItem.FileUrl = photoItem.PhotoPath;
                    tempItem.OraginalUrl = photoItem.PhotoPath;
                    tempItem.AddTime = photoItem.AddDate;
                    tempItem.ThumbImageUrl = photoItem.Thumbnail;

                    tempPhotoAndVideoList.Add(tempItem);
                }
            }

            //视频
            if (videoResult != null && !videoResult.IsSameWithCache)
            {
                foreach (VideoModel videoItem in (List<VideoModel>)videoResult.Vaule)
                {
                    tempItem = new PhotoAndVideoModel();
                    tempItem.Id = videoItem.Id;
                    tempItem.IsPhotoOrVideo = 1;
                    tempItem.Name = videoItem.VideoName;
                    tempItem.FileUrl = videoItem.Mp4Url;
                    tempItem.OraginalUrl = videoItem.Mp4Url;
                    tempItem.AddTime = videoItem.AddDate;
                    tempItem.ThumbImageUrl = videoItem.Thumbnail;

                    tempPhotoAndVideoList.Add(tempItem);
                }
            }

            //先对所有数据进行排序
            tempPhotoAndVideoList = tempPhotoAndVideoList.OrderByDescending(t => t.AddTime).ToList();

            //判断数据是否有重复
            foreach (PhotoAndVideoModel item in tempPhotoAndVideoList)
            {
                // Items are matched by Id alone, with a linear scan of the whole list for each
                // item. The cached and the server copy of an item therefore resolve to the same
                // entry, and a repeated page refreshes entries instead of duplicating them.
                // Because the page was sorted first, new items are appended newest first.
                tempItem = selectedClassAlbum.PhotoAndVideoList.FirstOrDefault(x => x.Id == item.Id);
                if (tempItem == null)
                {
                    // Only Id and kind are set when an entry is created. The shared assignments
                    // below fill in the other fields for new and existing entries alike.
                    tempItem = new PhotoAndVideoModel();
                    tempItem.Id = item.Id;
                    tempItem.IsPhotoOrVideo = item.IsPhotoOrVideo;

                    selectedClassAlbum.PhotoAndVideoList.Add(tempItem);
                }

                tempItem.Name = item.Name;
                tempItem.FileUrl = item.FileUrl;
                tempItem.OraginalUrl = item.OraginalUrl;
                tempItem.AddTime = item.AddTime;
                tempItem.ThumbImageUrl = item.ThumbImageUrl;
            }
        }
        #endregion

        #region "加载相同相册下的图片列表"
        /// <summary>
        /// 加载相同相册下的图片列表
        /// </summary>
        /// <param name="iAlbumId">相册ID</param>
        /// <param name="iIsLoadMore">是否加载</param>
        private void LoadPhotoListInAlbum(string iAlbumId, Boolean iIsLoadMore)
        {
            // Runs the same four-step pipeline as LoadPhotoAndVideo, for PhotoList alone: a cache
            // read on a pool thread, a synchronous merge on the UI thread, a server read, and a
            // queued final merge that hides the bar.
            ixrovoProgressBar.Visibility = Visibility.Visible;

            Task<ReturnDicModel> t1 = Task.Factory.StartNew(() =>
            {
                string firstDatePhoto = string.Empty;

                if (iIsLoadMore && selectedClassAlbum.PhotoList.Count > 0)
                {
                    // LastOrDefault after a descending sort gives the oldest photo, and the Count
                    // check above ensures there is one. Example: AddTimes T3, T2 and T1 give T1 as
                    // firstDate.
                    firstDatePhoto = selectedClassAlbum.PhotoList.OrderByDescending(t => t.AddTime).LastOrDefault().AddTime.ToString();
                }

                Dictionary<string, string> parms = new Dictionary<string, string>();
                parms.Add("visitorId", ConfigBase.TeacherId);
                parms.Add("albumId", iAlbumId);
                parms.Add("firstDate", firstDatePhoto);
                parms.Add("onePageNum", ConfigBase.OnePageCount.ToString());

                // When the cache value is empty, this step returns null. The next step passes that
                // null on, and the server comparison then comes out false.
                string objResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetPhotoListByAlbum, parms);
                if (!string.IsNullOrEmpty(objResult))
                {
                    List<PhotoModel> resultList = JsonHelper.ToObject<List<PhotoModel>>(objResult);
                    return new ReturnDicModel(resultList, objResult, false);
                }
                else
                {
                    return null;
                }
            });

            //UI线程中加载缓存信息
            Task<ReturnDicModel> t2 = t1.ContinueWith(t =>
            {
                // Invoke is used, not BeginInvoke, so the cached photos are in PhotoList before
                // the server step computes its cursor from it.
                ucAlbumPhotoVideo.Dispatcher.Invoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddPhotoItem(t.Result, iAlbumId);
                    }
                }));
                return t.Result;
            });

            //远程加载图片列表
            Task<ReturnDicModel> t3 = t2.ContinueWith(t =>
            {
                string firstDatePhoto = string.Empty;

                // This is recomputed after the cached page has been merged, for the same reason
                // as in LoadPhotoAndVideo.
                if (iIsLoadMore && selectedClassAlbum.PhotoList.Count > 0)
                {
                    firstDatePhoto = selectedClassAlbum.PhotoList.OrderByDescending(f => f.AddTime).LastOrDefault().AddTime.ToString();
                }
                Dictionary<string, string> parms = new Dictionary<string, string>();
                parms.Add("visitorId", ConfigBase.TeacherId);
                parms.Add("albumId", iAlbumId);
                parms.Add("firstDate", firstDatePhoto);
                parms.Add("onePageNum", ConfigBase.OnePageCount.ToString());

                object objResult = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetPhotoListByAlbum, parms);
                if (objResult != null)
                {
                    List<PhotoModel> resultList = JsonHelper.ToObject<List<PhotoModel>>(objResult.ToString());
                    // The reply is flagged as the same when it equals the cached JSON, and
                    // AddPhotoItem then skips it.
                    return new ReturnDicModel(resultList, objResult.ToString(), t.Result != null && objResult.ToString() == t.Result.JsonValue);
                }
                else
                {
                    return null;
                }
            });

            //加载完成，设置进度条可见性
            t3.ContinueWith(t => ucAlbumPhotoVideo.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A null result here means only that the server request returned nothing; the
                // message shows even if cached photos were merged.
                if (t.Result == null)
                {
                    IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                }
                if (t.Result != null)
                {
                    AddPhotoItem(t.Result, iAlbumId);
                }

                ixrovoProgressBar.Visibility = Visibility.Hidden;
            })));
        }

        /// <summary>
        /// Appends the photos from a result whose Id is not yet in PhotoList, in the order the page
        /// lists them. Unlike the combined merge, existing entries are not updated. A result
        /// flagged as the same as the cache adds nothing, and callers check for null before
        /// calling.
        /// </summary>
        private void AddPhotoItem(ReturnDicModel result, string iAlbumId)
        {
            if (!result.IsSameWithCache)
            {
                PhotoAndVideoModel tempItem;
                foreach (PhotoModel item in (List<PhotoModel>)result.Vaule)
                {
                    tempItem = selectedClassAlbum.PhotoList.FirstOrDefault(x => x.Id == item.Id);
                    if (tempItem == null)
                    {
                        tempItem = new PhotoAndVideoModel();
                        tempItem.Id = item.Id;
                        tempItem.Name = item.PhotoName;
                        tempItem.FileUrl = item.PhotoPath;
                        tempItem.OraginalUrl = item.PhotoPath;
                        tempItem.IsPhotoOrVideo = 0;
                        tempItem.AddTime = item.AddDate;
                        tempItem.ThumbImageUrl = item.Thumbnail;

                        selectedClassAlbum.PhotoList.Add(tempItem);
                    }
                }
            }
        }

        /// <summary>
        /// Overload used for pushed dynamics. It applies the same Id check and field mapping, with
        /// no cache flag to test.
        /// </summary>
        private void AddPhotoItem(List<PhotoModel> list, string iAlbumId)
        {
            PhotoAndVideoModel tempItem;
            foreach (PhotoModel item in list)
            {
                tempItem = selectedClassAlbum.PhotoList.FirstOrDefault(x => x.Id == item.Id);
                if (tempItem == null)
                {
                    tempItem = new PhotoAndVideoModel();
                    tempItem.Id = item.Id;
                    tempItem.Name = item.PhotoName;
                    tempItem.FileUrl = item.PhotoPath;
                    tempItem.OraginalUrl = item.PhotoPath;
                    tempItem.IsPhotoOrVideo = 0;
                    tempItem.AddTime = item.AddDate;
                    tempItem.ThumbImageUrl = item.Thumbnail;

                    selectedClassAlbum.PhotoList.Add(tempItem);
                }
            }
        }
        #endregion

        #region "加载相同相册下的视频列表"
        /// <summary>
        /// 加载相同相册下的视频列表
        /// </summary>
        /// <param name="iAlbumId">相册ID</param>
        /// <param name="iIsLoadMore">是否加载</param>
        private void LoadVideoListInAlbum(string iAlbumId, Boolean iIsLoadMore)
        {
            // Mirrors LoadPhotoListInAlbum for VideoList, using the video cache and API methods,
            // with AddVideoItem for both merges.
            ixrovoProgressBar.Visibility = Visibility.Visible;

            Task<ReturnDicModel> t1 = Task.Factory.StartNew(() =>
            {
                string firstDateVideo = string.Empty;

                if (iIsLoadMore && selectedClassAlbum.VideoList.Count > 0)
                {
                    // When loading more, LastOrDefault on the newest-first order gives the oldest
                    // video, and the Count check above ensures one exists.
                    firstDateVideo = selectedClassAlbum.VideoList.OrderByDescending(t => t.AddTime).LastOrDefault().AddTime.ToString();
                }

                Dictionary<string, string> parms = new Dictionary<string, string>();
                parms.Add("visitorId", ConfigBase.TeacherId);
                parms.Add("albumId", iAlbumId);
                parms.Add("firstDate", firstDateVideo);
                parms.Add("onePageNum", ConfigBase.OnePageCount.ToString());

                string objResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetVideoListByAlbum, parms);
                if (!string.IsNullOrEmpty(objResult))
                {
                    List<VideoModel> resultList = JsonHelper.ToObject<List<VideoModel>>(objResult);
                    return new ReturnDicModel(resultList, objResult, false);
                }
                else
                {
                    return null;
                }
            });

            //UI线程中加载缓存信息
            Task<ReturnDicModel> t2 = t1.ContinueWith(t =>
            {
                // This is synchronous, as in the photo pipeline, so the server step sees the
                // merged list.
                ucAlbumPhotoVideo.Dispatcher.Invoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddVideoItem(t.Result, iAlbumId);
                    }
                }));
                return t.Result;
            });

            //远程加载视频列表
            Task<ReturnDicModel> t3 = t2.ContinueWith(t =>
            {
                string firstDateVideo = string.Empty;

                // The cursor is the oldest AddTime in VideoList, recomputed after the cached page
                // has been added.
                if (iIsLoadMore && selectedClassAlbum.VideoList.Count > 0)
                {
                    firstDateVideo = selectedClassAlbum.VideoList.OrderByDescending(f => f.AddTime).LastOrDefault().AddTime.ToString();
                }
                Dictionary<string, string> parms = new Dictionary<string, string>();
                parms.Add("visitorId", ConfigBase.TeacherId);
                parms.Add("albumId", iAlbumId);
                parms.Add("firstDate", firstDateVideo);
                parms.Add("onePageNum", ConfigBase.OnePageCount.ToString());

                object objResult = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetVideoListByAlbum, parms);
                if (objResult != null)
                {
                    List<VideoModel> resultList = JsonHelper.ToObject<List<VideoModel>>(objResult.ToString());
                    // The reply is flagged as the same when its string equals the cached JSON, and
                    // the final merge then adds nothing.
                    return new ReturnDicModel(resultList, objResult.ToString(), t.Result != null && objResult.ToString() == t.Result.JsonValue);
                }
                else
                {
                    return null;
                }
            });

            //加载完成，设置进度条可见性
            t3.ContinueWith(t => ucAlbumPhotoVideo.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The failure message depends only on the server reply, not on the cache step.
                if (t.Result == null)
                {
                    IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                }
                if (t.Result != null)
                {
                    AddVideoItem(t.Result, iAlbumId);
                }

                ixrovoProgressBar.Visibility = Visibility.Hidden;
            })));

        }

        /// <summary>
        /// Appends unseen videos from a result and skips the whole result when it is flagged as the
        /// same as the cache. Existing entries keep their fields.
        /// </summary>
        private void AddVideoItem(ReturnDicModel result, string iAlbumId)
        {
            if (!result.IsSameWithCache)
            {
                PhotoAndVideoModel tempItem;
                foreach (VideoModel item in (List<VideoModel>)result.Vaule)
                {
                    tempItem = selectedClassAlbum.VideoList.FirstOrDefault(x => x.Id == item.Id);
                    if (tempItem == null)
                    {
                        tempItem = new PhotoAndVideoModel();
                        tempItem.Id = item.Id;
                        tempItem.Name = item.VideoName;
                        tempItem.FileUrl = item.Mp4Url;
                        tempItem.OraginalUrl = item.Mp4Url;
                        tempItem.IsPhotoOrVideo = 1;
                        tempItem.AddTime = item.AddDate;
                        tempItem.ThumbImageUrl = item.Thumbnail;

                        selectedClassAlbum.VideoList.Add(tempItem);
                    }
                }
            }
        }

        /// <summary>
        /// Takes a raw list from a pushed dynamic. Mp4Url fills both FileUrl and OraginalUrl, as in
        /// the other video mappings.
        /// </summary>
        private void AddVideoItem(List<VideoModel> list, string iAlbumId)
        {
            PhotoAndVideoModel tempItem;
            foreach (VideoModel item in list)
            {
                tempItem = selectedClassAlbum.VideoList.FirstOrDefault(x => x.Id == item.Id);
                if (tempItem == null)
                {
                    tempItem = new PhotoAndVideoModel();
                    tempItem.Id = item.Id;
                    tempItem.Name = item.VideoName;
                    tempItem.FileUrl = item.Mp4Url;
                    tempItem.OraginalUrl = item.Mp4Url;
                    tempItem.IsPhotoOrVideo = 1;
                    tempItem.AddTime = item.AddDate;
                    tempItem.ThumbImageUrl = item.Thumbnail;

                    selectedClassAlbum.VideoList.Add(tempItem);
                }
            }
        }
        #endregion
        
        #endregion
    }
}
