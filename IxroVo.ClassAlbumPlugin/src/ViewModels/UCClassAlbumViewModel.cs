/*
 * Drives the class album control with four views: albums, a day-grouped time line of posts, class
 * photos and class videos, chosen by the type field. The load command captures the control, its
 * hosting window and two named elements, then shows albums; the view switch and messenger messages
 * go through Reload, and the scroll command calls the paging loaders. Every loader goes through
 * LoadList, which shows cached data first and then server data on the UI thread. Photos, videos
 * and the time line page by sending the oldest time shown as a cursor; albums always load in full.
 */
using IxroVo.ClassAlbumPlugin.Models;
using IxroVo.ClassAlbumPlugin.Views;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxroVo.ClassAlbumPlugin.ViewModels
{
    /// <summary>
    /// 班级相册主界面：班级相册、时间轴、班级照片、班级视频和新建相册
    /// </summary>
    public class UCClassAlbumViewModel : ViewModelBase
    {
        //班级相册窗体
        ModuleTemplateWindow classAlbumWindow;
        //班级相册控件
        UCClassAlbum ucClassAlbum;
        //进度条
        IxroVoSprocketProgressBar ixrovoProgressBar;
        //新建相册按钮，选中时打开新建相册的弹出框
        IxroVoImageCheckButton btnNewAlbum;

        #region "可变值"

        /// <summary>
        /// The current view: "ClassAlbum", "TimeLine", "Photo" or "Video".
        /// </summary>
        string type = string.Empty;

        /// <summary>
        /// Filled only by LoadAlbumList, which clears and rebuilds it on every load.
        /// </summary>
        private ObservableCollection<ClassAlbumModel> classAlbumList = new ObservableCollection<ClassAlbumModel>();
        /// <summary>
        /// One entry per day, keyed by its formatted date text; each day's Items hold one group per
        /// post, keyed by the post id.
        /// </summary>
        private ObservableCollection<PhotoTimeLineModel> timeLineList = new ObservableCollection<PhotoTimeLineModel>();
        /// <summary>
        /// Photos and videos are paged separately; AddPhotoAndVideoItem keeps each Id at most once
        /// per list.
        /// </summary>
        private ObservableCollection<PhotoAndVideoModel> photoList = new ObservableCollection<PhotoAndVideoModel>();
        private ObservableCollection<PhotoAndVideoModel> videoList = new ObservableCollection<PhotoAndVideoModel>();
        /// <summary>
        /// Bound to the new album popup and cleared after a successful save, so the popup reopens
        /// empty.
        /// </summary>
        private string newAlbumName = string.Empty;
        private string newAlbumDes = string.Empty;

        /// <summary>
        /// 班级相册
        /// </summary>
        public ObservableCollection<ClassAlbumModel> ClassAlbumList
        {
            get { return classAlbumList; }
        }

        /// <summary>
        /// 时间轴（按天分组的照片、视频动态）
        /// </summary>
        public ObservableCollection<PhotoTimeLineModel> TimeLineList
        {
            get { return timeLineList; }
        }

        /// <summary>
        /// 班级照片
        /// </summary>
        public ObservableCollection<PhotoAndVideoModel> PhotoList
        {
            get { return photoList; }
        }

        /// <summary>
        /// 班级视频
        /// </summary>
        public ObservableCollection<PhotoAndVideoModel> VideoList
        {
            get { return videoList; }
        }

        /// <summary>
        /// 新建相册的名称
        /// </summary>
        public string NewAlbumName
        {
            get { return newAlbumName; }
            set
            {
                newAlbumName = value;
                RaisePropertyChanged("NewAlbumName");
            }
        }

        /// <summary>
        /// 新建相册的描述
        /// </summary>
        public string NewAlbumDes
        {
            get { return newAlbumDes; }
            set
            {
                newAlbumDes = value;
                RaisePropertyChanged("NewAlbumDes");
            }
        }

        #endregion

        #region "构造函数"

        public UCClassAlbumViewModel()
        {
            // A new post (from the upload queue) or a deleted photo or video changes what every
            // view shows, so the current view reloads its first page.
            Messenger.Default.Register<DynamicModel>(this, m => Reload());
            // Reload ignores the message content, so any message of either type reloads only the
            // first page of the current view and drops pages loaded by scrolling.
            Messenger.Default.Register<PhotoAndVideoModel>(this, m => Reload());
        }

        #endregion

        #region "命令"

        /// <summary>
        /// 班级相册加载，参数为班级相册控件；承载它的窗体在Tag中
        /// </summary>
        public ICommand UCClassAlbumLoadedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The parameter must be the UCClassAlbum and its Tag the hosting
                    // ModuleTemplateWindow, or the casts throw; that window becomes the owner of
                    // every detail window opened here.
                    ucClassAlbum = (UCClassAlbum)x;
                    classAlbumWindow = (ModuleTemplateWindow)ucClassAlbum.Tag;
                    // LoadList uses the progress bar and the save command uses the button, so this
                    // command must have run before either is used.
                    ixrovoProgressBar = (IxroVoSprocketProgressBar)ucClassAlbum.FindName("ixrovoProgressBar");
                    btnNewAlbum = (IxroVoImageCheckButton)ucClassAlbum.FindName("btnNewAlbum");
                    // Every load starts on the album view, matching the LoadAlbumList call below.
                    type = "ClassAlbum";

                    LoadAlbumList();
                });
            }
        }

        /// <summary>
        /// 班级相册关闭
        /// </summary>
        public ICommand UCClassAlbumUnloadedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // After this, upload and delete messages no longer reload the view.
                    Messenger.Default.Unregister(this);
                });
            }
        }

        /// <summary>
        /// 切换显示类型，参数为"ClassAlbum"、"TimeLine"、"Photo"或"Video"
        /// </summary>
        public ICommand RBtnClickCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The parameter text becomes the view type; a value other than the four names
                    // makes Reload and paging do nothing.
                    type = x.ToString();
                    // Switching always loads the first page of the new view, replacing what it
                    // showed before.
                    Reload();
                });
            }
        }

        /// <summary>
        /// 打开相册详情，参数为相册
        /// </summary>
        public ICommand OpenAlbumCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    ClassAlbumModel album = (ClassAlbumModel)x;

                    // Each click opens a new modeless window titled with the album name; owning it
                    // keeps it above the class album window.
                    ModuleTemplateWindow albumWindow = new ModuleTemplateWindow(album.AlbumName, new UCAlbumPhotoVideo(album));
                    albumWindow.Owner = classAlbumWindow;
                    albumWindow.Show();
                });
            }
        }

        /// <summary>
        /// 打开时间轴上一组照片、视频的详情，参数为点击的照片或视频
        /// </summary>
        public ICommand ShowGroupDetailCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    PhotoAndVideoModel item = (PhotoAndVideoModel)x;
                    // Searches every group on every day for the one whose list contains the
                    // clicked item; First throws when no group on the time line holds it.
                    PhotoGroupModel group = timeLineList.SelectMany(t => t.Items).First(g => g.PhotoAndVideoList.Contains(item));

                    GroupDetailWindow window = new GroupDetailWindow(0, group, group.PhotoAndVideoList, item);
                    // The detail window blurs its owner while it is open.
                    window.Owner = classAlbumWindow;
                    window.Show();
                });
            }
        }

        /// <summary>
        /// 显示班级照片或视频的详情，参数为点击的照片或视频
        /// </summary>
        public ICommand ShowPhotoDetailCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    PhotoAndVideoModel selectedPhoto = (PhotoAndVideoModel)x;
                    ModuleTemplateWindow detailWindow;

                    // The converters set 0 for photos and 1 for videos; any value other than 0
                    // opens the video view.
                    if (selectedPhoto.IsPhotoOrVideo == 0)
                    {
                        // ToList hands the detail view the list as it is at click time, so pages
                        // loaded later do not reach an open detail window.
                        detailWindow = new ModuleTemplateWindow(Application.Current.Resources["PhotoDetail"].ToString(), new UCPhotoDetail(selectedPhoto, photoList.ToList()));
                    }
                    else
                    {
                        detailWindow = new ModuleTemplateWindow(Application.Current.Resources["VideoDetail"].ToString(), new UCVideoDetail(selectedPhoto, videoList.ToList()));
                    }
                    detailWindow.Owner = classAlbumWindow;
                    detailWindow.Show();
                });
            }
        }

        /// <summary>
        /// 保存新建相册
        /// </summary>
        public ICommand SaveAlbumCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Nothing is sent without a name.
                    if (string.IsNullOrWhiteSpace(newAlbumName))
                    {
                        return;
                    }

                    try
                    {
                        // The album id is generated locally; the name is trimmed but the
                        // description is sent as typed.
                        AddAlbumModel album = new AddAlbumModel()
                        {
                            AlbumId = Guid.NewGuid().ToString(),
                            AlbumName = newAlbumName.Trim(),
                            Des = newAlbumDes,
                            ClassId = ConfigBase.CurrentClass.ClassId,
                            TeacherId = ConfigBase.TeacherId
                        };

                        object obj = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddAlbum, JsonHelper.ToJson(album), null, APIMethod.GetClassAlbumList);
                        // Any non-null reply counts as success; null shows the save error and
                        // keeps the typed values.
                        if (obj != null)
                        {
                            NewAlbumName = string.Empty;
                            NewAlbumDes = string.Empty;
                            //关闭弹出框
                            btnNewAlbum.IsChecked = false;
                            IxroVoMessageBox.Show(Application.Current.Resources["SaveSuccess"].ToString() + "！");
                            // Only the album view shows albums; the other views load albums again
                            // when switched back through RBtnClickCommand.
                            if (type == "ClassAlbum")
                            {
                                LoadAlbumList();
                            }
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["SaveError"].ToString() + "！");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(typeof(UCClassAlbumViewModel), ex);
                        IxroVoMessageBox.Show(Application.Current.Resources["SaveError"].ToString() + "！");
                    }
                });
            }
        }

        /// <summary>
        /// 滚动到底部时加载时间轴、照片或视频的下一页，参数为滚动的ScrollViewer
        /// </summary>
        public ICommand ScrollChangedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    ScrollViewer sv = (ScrollViewer)x;

                    // The top is never the bottom, so a list that does not fill the view does not
                    // page at once.
                    if (sv.VerticalOffset != 0 && sv.VerticalOffset + sv.ViewportHeight >= sv.ExtentHeight)
                    {
                        // Example: offset 400 plus viewport 600 reaches an extent of 1000, so the
                        // next page loads; the album view has no paging and falls to default.
                        switch (type)
                        {
                            case "TimeLine":
                                LoadTimeLine(true);
                                break;
                            case "Photo":
                                LoadPhotoList(true);
                                break;
                            case "Video":
                                LoadVideoList(true);
                                break;
                            default:
                                break;
                        }
                    }
                });
            }
        }

        #endregion

        #region "私有方法"

        /// <summary>
        /// 重新加载当前显示类型的第一页
        /// </summary>
        private void Reload()
        {
            // Messages can arrive on any thread and before the control has loaded.
            if (ucClassAlbum == null)
            {
                return;
            }
            // Queued on the control's dispatcher because the lists are bound to the UI and must
            // change on its thread.
            ucClassAlbum.Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (type)
                {
                    case "ClassAlbum":
                        LoadAlbumList();
                        break;
                    case "TimeLine":
                        LoadTimeLine(false);
                        break;
                    case "Photo":
                        LoadPhotoList(false);
                        break;
                    case "Video":
                        LoadVideoList(false);
                        break;
                    default:
                        break;
                }
            }));
        }

        /// <summary>
        /// 加载班级相册
        /// </summary>
        private void LoadAlbumList()
        {
            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add("classId", ConfigBase.CurrentClass.ClassId);

            // Albums take no paging parameters, so the whole list comes back and replaces the
            // shown one.
            LoadList<AlbumModel>(APIMethod.GetClassAlbumList, parms, list =>
            {
                classAlbumList.Clear();
                foreach (AlbumModel item in list)
                {
                    ClassAlbumModel album = new ClassAlbumModel();
                    album.AlbumId = item.AlbumId;
                    album.AlbumName = item.AlbumName;
                    album.AlbumDec = item.Des;
                    //是否是默认相册
                    album.IsDefault = item.IsManage == 0 ? true : false;
                    album.PhotoCount = item.PhotoNum;
                    album.VideoCount = item.VideoNum;
                    album.AlbumFaceUrl = item.CoverImg;

                    classAlbumList.Add(album);
                }
            });
        }

        /// <summary>
        /// 加载时间轴
        /// </summary>
        /// <param name="iIsLoadMore">是否加载下一页</param>
        private void LoadTimeLine(bool iIsLoadMore)
        {
            // The cursor is the oldest post shown; an empty string asks for the first page.
            string firstDate = string.Empty;
            // OrderBy sorts ascending, so FirstOrDefault is the oldest post on any day; with an
            // empty time line it is null and even a load-more request sends the empty cursor.
            PhotoGroupModel lastGroup = timeLineList.SelectMany(t => t.Items).OrderBy(g => g.AddTime).FirstOrDefault();
            if (iIsLoadMore && lastGroup != null)
            {
                firstDate = lastGroup.AddTime.ToString();
            }

            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add("classId", ConfigBase.CurrentClass.ClassId);
            parms.Add("visitorId", ConfigBase.TeacherId);
            parms.Add("firstDate", firstDate);
            parms.Add("onePageNum", ConfigBase.OnePageCount.ToString());

            LoadList<DynamicModel>(APIMethod.GetClassAlbumDynamic, parms, list =>
            {
                // The first page clears the time line; a later page keeps existing days and groups
                // and adds to them.
                if (!iIsLoadMore)
                {
                    timeLineList.Clear();
                }
                foreach (DynamicModel item in list)
                {
                    // Posts of the same day share one group of the time line.
                    PhotoTimeLineModel timeLine = timeLineList.FirstOrDefault(t => t.OrderByTime == item.AddDate.ToString("yyyy年MM月dd日"));
                    if (timeLine == null)
                    {
                        timeLine = new PhotoTimeLineModel();
                        timeLine.OrderByTime = item.AddDate.ToString("yyyy年MM月dd日");
                        timeLineList.Add(timeLine);
                    }
                    // A post already shown, matched by DynamicId, is updated in place. For a
                    // load-more, LoadList can call this twice (cache, then server) without
                    // clearing, so this avoids duplicate groups.
                    PhotoGroupModel group = timeLine.Items.FirstOrDefault(g => g.Id == item.DynamicId);
                    if (group == null)
                    {
                        group = new PhotoGroupModel();
                        timeLine.Items.Add(group);
                    }

                    group.Id = item.DynamicId;
                    group.GroupName = item.DynamicTitle;
                    group.AddTime = item.AddDate;
                    group.AdderPhotoUrl = item.SenderPhoto;
                    group.AdderId = item.SenderId;
                    group.Adder = item.SenderName;
                    group.GroupDes = item.Content;
                    // Rebuilt on each pass: images first, then videos. Example: two images and one
                    // video give a count of 3, and the first image as the cover; with no images
                    // the first video is the cover.
                    group.PhotoAndVideoList = new List<PhotoAndVideoModel>();
                    if (item.ImageList != null)
                    {
                        group.PhotoAndVideoList.AddRange(item.ImageList.Select(p => ToPhotoAndVideo(p)));
                    }
                    if (item.VideoList != null)
                    {
                        group.PhotoAndVideoList.AddRange(item.VideoList.Select(v => ToPhotoAndVideo(v)));
                    }
                    group.PhotoAndVideoCount = group.PhotoAndVideoList.Count;
                    group.PhotoAndVideo = group.PhotoAndVideoList.FirstOrDefault();
                    // 0 means not praised; any other value means praised.
                    group.IsPraise = item.IsPraise == 0 ? false : true;
                    group.PraiseCount = item.PraiseCount;
                    group.CommentCount = item.CommentNum;
                }
            });
        }

        /// <summary>
        /// 加载班级照片
        /// </summary>
        /// <param name="iIsLoadMore">是否加载下一页</param>
        private void LoadPhotoList(bool iIsLoadMore)
        {
            LoadList<PhotoModel>(APIMethod.GetPhotoListByClass, GetPageParms(photoList, iIsLoadMore), list =>
            {
                AddPhotoAndVideoItem(photoList, list.Select(p => ToPhotoAndVideo(p)), iIsLoadMore);
            });
        }

        /// <summary>
        /// 加载班级视频
        /// </summary>
        /// <param name="iIsLoadMore">是否加载下一页</param>
        private void LoadVideoList(bool iIsLoadMore)
        {
            LoadList<VideoModel>(APIMethod.GetVideoListByClass, GetPageParms(videoList, iIsLoadMore), list =>
            {
                AddPhotoAndVideoItem(videoList, list.Select(v => ToPhotoAndVideo(v)), iIsLoadMore);
            });
        }

        /// <summary>
        /// 班级照片、视频的分页参数：游标是已显示的最早时间
        /// </summary>
        private Dictionary<string, string> GetPageParms(ObservableCollection<PhotoAndVideoModel> iList, bool iIsLoadMore)
        {
            // The cursor is the earliest AddTime in the list; the first page, or an empty list,
            // sends it empty.
            string firstDate = string.Empty;
            if (iIsLoadMore && iList.Count > 0)
            {
                firstDate = iList.Min(t => t.AddTime).ToString();
            }

            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add("visitorId", ConfigBase.TeacherId);
            parms.Add("classId", ConfigBase.CurrentClass.ClassId);
            parms.Add("firstDate", firstDate);
            parms.Add("onePageNum", ConfigBase.OnePageCount.ToString());
            return parms;
        }

        /// <summary>
        /// The first page replaces the list; a later page adds the items whose Id is not shown yet.
        /// </summary>
        private void AddPhotoAndVideoItem(ObservableCollection<PhotoAndVideoModel> iList, IEnumerable<PhotoAndVideoModel> iItems, bool iIsLoadMore)
        {
            // Example: the list holds A and B and the page holds B and C, so only C is added. A
            // load-more where LoadList's cache and server passes both call this does not duplicate
            // items either.
            if (!iIsLoadMore)
            {
                iList.Clear();
            }
            foreach (PhotoAndVideoModel item in iItems)
            {
                if (!iList.Any(t => t.Id == item.Id))
                {
                    iList.Add(item);
                }
            }
        }

        /// <summary>
        /// Photos use one path for both the file and the original URL and are marked 0.
        /// </summary>
        private PhotoAndVideoModel ToPhotoAndVideo(PhotoModel iPhoto)
        {
            PhotoAndVideoModel item = new PhotoAndVideoModel();
            item.Id = iPhoto.Id;
            item.AdderId = iPhoto.AdderId;
            item.Name = iPhoto.PhotoName;
            item.FileUrl = iPhoto.PhotoPath;
            item.OraginalUrl = iPhoto.PhotoPath;
            item.IsPhotoOrVideo = 0;
            item.AddTime = iPhoto.AddDate;
            item.ThumbImageUrl = iPhoto.Thumbnail;
            return item;
        }

        /// <summary>
        /// Videos use the MP4 URL for both the file and the original URL and are marked 1.
        /// </summary>
        private PhotoAndVideoModel ToPhotoAndVideo(VideoModel iVideo)
        {
            PhotoAndVideoModel item = new PhotoAndVideoModel();
            item.Id = iVideo.Id;
            item.AdderId = iVideo.AdderId;
            item.Name = iVideo.VideoName;
            item.FileUrl = iVideo.Mp4Url;
            item.OraginalUrl = iVideo.Mp4Url;
            item.IsPhotoOrVideo = 1;
            item.AddTime = iVideo.AddDate;
            item.ThumbImageUrl = iVideo.Thumbnail;
            return item;
        }

        /// <summary>
        /// Shows the cached list at once, then the server's list when it differs from the cache.
        /// The progress bar is hidden after the server step, and a failed request is reported.
        /// </summary>
        private void LoadList<T>(string iApiMethod, Dictionary<string, string> iParms, Action<List<T>> iShow)
        {
            // Shown at the start of every load and hidden only in the last continuation below.
            ixrovoProgressBar.Visibility = Visibility.Visible;

            // Reads the cached reply on the thread pool; a null or empty cache yields null, so the
            // cache step shows nothing.
            Task<ReturnDicModel> t1 = Task.Factory.StartNew(() =>
            {
                string json = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, iApiMethod, iParms);
                if (!string.IsNullOrEmpty(json))
                {
                    // A cached result always has the IsSameWithCache flag false, so the cache step
                    // shows it.
                    return new ReturnDicModel(JsonHelper.ToObject<List<T>>(json), json, false);
                }
                return null;
            });

            //UI线程中加载缓存信息
            Task<ReturnDicModel> t2 = t1.ContinueWith(t =>
            {
                // iShow runs on the UI thread; returning t.Result carries the cached JSON on to
                // the server step for comparison.
                ucClassAlbum.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        iShow((List<T>)t.Result.Vaule);
                    }
                }));
                return t.Result;
            });

            //远程加载
            Task<ReturnDicModel> t3 = t2.ContinueWith(t =>
            {
                // The server request runs on the thread pool after the cache step, whether or not
                // a cache was found.
                object obj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, iApiMethod, iParms);
                if (obj != null)
                {
                    // The flag is true only when a cache existed and the server text equals it
                    // exactly; for example, both "[]" leaves the cached view as it is.
                    return new ReturnDicModel(JsonHelper.ToObject<List<T>>(obj.ToString()), obj.ToString(), t.Result != null && obj.ToString() == t.Result.JsonValue);
                }
                return null;
            });

            //加载完成，设置进度条可见性
            t3.ContinueWith(t => ucClassAlbum.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A failed request shows the failure message, and any cached data already shown
                // stays.
                if (t.Result == null)
                {
                    IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                }
                else if (!t.Result.IsSameWithCache)
                {
                    iShow((List<T>)t.Result.Vaule);
                }

                // The progress bar is hidden in every outcome of this step.
                ixrovoProgressBar.Visibility = Visibility.Hidden;
            })));
        }

        #endregion
    }
}
