/*
 * Lists per-class statistics for the current teacher and downloads the albums of the selected
 * classes to disk. Loading reads a cached response and shows it, then queries the server and
 * redraws only when the server's JSON text differs from the cached text. Download asks for a
 * target folder. For each selected class it then fetches the album list and each album's photos
 * and videos on a background task. It builds a folder tree of class, album and Photo or Video,
 * records each file's download info in a local cache, and broadcasts the file list through the
 * messenger so a receiver can perform the transfers. UI updates from background tasks go through
 * the view's dispatcher.
 */
using IxroVo.ClassAlbumPlugin.Models;
using IxroVo.ClassAlbumPlugin.Views;
using IxroVo.CoreLibrary.CacheLib;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

namespace IxroVo.ClassAlbumPlugin.ViewModels
{
    /// <summary>
    /// 班级统计界面的ViewModel类
    /// </summary>
    public class UCClassStatisticsViewModel
    {
        #region 属性和变量
        /// <summary>
        /// Set from the view by the load command. The helpers below use the view, its dispatcher
        /// and the children found in it, so the load command must run first.
        /// </summary>
        private UCClassStatistics ucClassStatistics;
        private IxroVoSprocketProgressBar ixrovoSprocketProgressBar;
        private IxroVoProgressBar ixrovoProgressBar;

        //遮罩层
        private Border shadeBorder;

        /// <summary>
        /// ShowClassStatistics clears and refills this same instance rather than replacing it, so
        /// bindings keep tracking one collection.
        /// </summary>
        public ObservableCollection<LocalClassStatisticsModel> ClassStatisticsList
        {
            get { return classStatisticsList; }
            set { classStatisticsList = value; }
        }
        private ObservableCollection<LocalClassStatisticsModel> classStatisticsList = new ObservableCollection<LocalClassStatisticsModel>();
        #endregion

        #region Command
        /// <summary>
        /// 班级统计界面的Load事件
        /// </summary>
        public ICommand UCClassStatisticsCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // Expects the view as the parameter. The spinner, progress bar and mask are
                    // looked up by name, and a missing name leaves its field null.
                    ucClassStatistics = (UCClassStatistics)x;

                    //加载菊花条
                    ixrovoSprocketProgressBar = (IxroVoSprocketProgressBar)ucClassStatistics.FindName("ixrovoSprocketProgressBar");

                    //进度条
                    ixrovoProgressBar = (IxroVoProgressBar)ucClassStatistics.FindName("ixrovoProgressBar");

                    //遮罩层
                    shadeBorder = (Border)ucClassStatistics.FindName("shadeBorder");

                    //加载班级统计信息
                    LoadClassStatisticsList();
                });
            }
        }
        /// <summary>
        /// 全选命令
        /// </summary>
        public ICommand SelectAllCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The parameter must be a boxed bool, such as a header checkbox state. Every
                    // row gets the same value.
                    Boolean b = (Boolean)x;

                    foreach (var classStatistics in classStatisticsList)
                    {
                        classStatistics.IsSelected = b;
                    }
                });
            }
        }
        /// <summary>
        /// 下载命令
        /// </summary>
        public ICommand DownloadCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    //获取选中的班级统计信息
                    List<LocalClassStatisticsModel> list = classStatisticsList.Where(t => t.IsSelected == true).ToList();

                    #region 调用下载文件
                    // ToList never returns null, so only the count decides whether the folder
                    // dialog or the please-select message appears.
                    if (list != null && list.Count > 0)
                    {
                        //提示选择保存路径
                        FolderBrowserDialog dialog = new FolderBrowserDialog();
                        //显示“新建文件夹”按钮。
                        dialog.ShowNewFolderButton = true;

                        // Nothing happens if the user cancels the folder dialog.
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            String saveDir = dialog.SelectedPath;
                            String dir;

                            foreach (var item in list)
                            {
                                //通过左侧班级统计获取相册和照片\视频
                                dir = saveDir + "\\" + ToFileName(item.YearName + item.ClassName);
                                // The calls are not awaited, so loads for several selected classes
                                // can run at the same time.
                                LoadAlbumList(item, dir);
                            }
                        }
                    }
                    else
                    {
                        IxroVoMessageBox.Show(System.Windows.Application.Current.Resources["PleaseSelectClass"].ToString() + "！");
                    }
                    #endregion
                });
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 加载班级统计信息
        /// </summary>
        private void LoadClassStatisticsList()
        {
            // The spinner stays visible until the server step finishes, whether or not cached data
            // was shown.
            ixrovoSprocketProgressBar.Visibility = Visibility.Visible;

            // Step one runs on a worker thread and reads only the cached response. It returns null
            // when there is no cache entry, and it keeps the raw JSON so the server result can be
            // compared against it.
            var task = Task<ReturnDicModel>.Factory.StartNew(() =>
            {
                #region 先获取本地的
                Dictionary<String, String> dic = new Dictionary<String, String>();
                dic.Add("teacherId", ConfigBase.TeacherId);

                String json = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetClassStatisticsByTeacher, dic);

                if (!String.IsNullOrEmpty(json))
                {
                    List<ClassStatisticsModel> list = JsonHelper.ToObject<List<ClassStatisticsModel>>(json);

                    // The false flag means "not the same as the cache", so ShowClassStatistics
                    // always draws the cached rows.
                    return new ReturnDicModel(list, json, false);
                }
                else
                    return null;
                #endregion
            });

            var refreshTask = task.ContinueWith<ReturnDicModel>(t =>
            {
                // A faulted cache step is treated as having no cache. This continuation still runs
                // because no continuation options are given.
                ReturnDicModel cached = t.Exception == null ? t.Result : null;
                //呈现到界面来
                ucClassStatistics.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (cached != null)
                    {
                        ShowClassStatistics(cached);
                    }
                }));

                // The cached model is passed on so the server step can compare against its JSON.
                return cached;
            });

            // Step two starts after the cached rows are queued for display and makes a fresh
            // request to the server.
            refreshTask.ContinueWith<ReturnDicModel>(t =>
            {
                #region 请求服务器
                //先获取本地的，再后台请求服务器
                Dictionary<String, String> dic = new Dictionary<String, String>();
                dic.Add("teacherId", ConfigBase.TeacherId);

                Object obj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetClassStatisticsByTeacher, dic);

                if (obj != null)
                {
                    List<ClassStatisticsModel> list = JsonHelper.ToObject<List<ClassStatisticsModel>>(obj.ToString());

                    // The flag is true only when a cache existed and the server text matches it
                    // exactly. In that case ShowClassStatistics leaves the rows already shown
                    // untouched. For example, cache "[]" and server "[]" give true, and no cache
                    // gives false, so the rows are drawn.
                    return new ReturnDicModel(list, obj.ToString(), (t.Result != null && obj.ToString() == (t.Result.JsonValue)) ? true : false);
                }
                else
                    return null;
                #endregion
            }).ContinueWith(t =>
            {
                // Any exception from the server step, including a deserialization error, ends as
                // null and shows the load-failure message. This also happens when cached rows were
                // already displayed.
                ReturnDicModel result = t.Exception == null ? t.Result : null;
                //呈现到界面来
                ucClassStatistics.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (result != null)
                    {
                        ShowClassStatistics(result);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(System.Windows.Application.Current.Resources["LoadDataFail"].ToString());
                    }

                    // Hidden, not Collapsed, so the spinner keeps its layout space.
                    ixrovoSprocketProgressBar.Visibility = Visibility.Hidden;
                }));
            });
        }

        /// <summary>
        /// 加载班级统计信息
        /// </summary>
        private void ShowClassStatistics(ReturnDicModel result)
        {
            // When the server text equals the cache, the rows from the cached pass are kept.
            // Otherwise every row is replaced and all selection flags reset to false.
            if (!result.IsSameWithCache)
            {
                classStatisticsList.Clear();

                // Vaule holds the deserialized List<ClassStatisticsModel>. Any other type stored
                // there fails this cast.
                foreach (ClassStatisticsModel item in (List<ClassStatisticsModel>)result.Vaule)
                {
                    LocalClassStatisticsModel localClassStatisticsModel = new LocalClassStatisticsModel()
                    {
                        ClassId = item.ClassId,
                        ClassName = item.ClassName,
                        ClassAlbumNum = item.ClassAlbumNum,
                        ClassPhotoNum = item.ClassPhotoNum,
                        ClassVideoNum = item.ClassVideoNum,
                        EndDate = item.EndDate,
                        IsSelected = false,
                        SchoolName = item.SchoolName,
                        StartDate = item.StartDate,
                        YearName = item.YearName
                    };

                    classStatisticsList.Add(localClassStatisticsModel);
                }
            }
        }

        /// <summary>
        /// 加载班级相册信息
        /// </summary>
        /// <param name="model">班级统计信息</param>
        /// <param name="saveDir">保存目录</param>
        private void LoadAlbumList(LocalClassStatisticsModel model, String saveDir)
        {
            #region 调用时遮罩层
            //遮罩层
            shadeBorder.Visibility = Visibility.Visible;
            #endregion

            #region 使用任务获取相册列表、照片和视频列表
            // The task is created unstarted and started below, after the mask is shown. Its body
            // runs on a worker thread and makes all network calls one after another: one
            // album-list request, then up to one photo request and one video request per album.
            Task<List<ClassAlbumModel>> taskLoadPhoto = new Task<List<ClassAlbumModel>>(() =>
            {
                List<ClassAlbumModel> list = new List<ClassAlbumModel>();

                try
                {
                    #region 获取相册列表
                    Dictionary<String, String> dic = new Dictionary<String, String>();
                    dic.Add("classId", model.ClassId);

                    // A null response leaves the list empty, so no download starts and no message
                    // is shown.
                    Object json = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetClassAlbumList, dic);
                    #endregion

                    #region 获取照片和视频列表
                    if (json != null)
                    {
                        //获取班级相册列表
                        List<IxroVo.CoreLibrary.Models.AlbumModel> albumList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.AlbumModel>>(json.ToString());

                        foreach (var item in albumList)
                        {
                            // IsManage 0 maps to IsDefault true and any other value maps to false.
                            // The description, counts and cover URL are copied straight from the
                            // server model.
                            ClassAlbumModel album = new ClassAlbumModel();

                            //相册ID
                            album.AlbumId = item.AlbumId;
                            //相册名称
                            album.AlbumName = item.AlbumName;
                            //相册描述
                            album.AlbumDec = item.Des;
                            //是否是默认相册
                            album.IsDefault = item.IsManage == 0 ? true : false;
                            //相册照片总数
                            album.PhotoCount = item.PhotoNum;
                            //相册视频总数
                            album.VideoCount = item.VideoNum;
                            //相册封面
                            album.AlbumFaceUrl = item.CoverImg;

                            // The album is added before its media are fetched, so a failure later
                            // in the loop still leaves it, partly filled, in the returned list.
                            list.Add(album);

                            #region 获取照片
                            // One parameter set serves both the photo and the video request for
                            // this album. An empty firstDate and an Int32.MaxValue page size ask
                            // for the whole album in a single page.
                            Dictionary<String, String> dicParam = new Dictionary<String, String>();
                            //教室用户ID
                            dicParam.Add("visitorId", ConfigBase.TeacherId);
                            //相册ID
                            dicParam.Add("albumId", item.AlbumId);
                            //时间戳 传入为空 则从服务器端传入
                            dicParam.Add("firstDate", String.Empty);
                            //一页最大记录数 传入最大值
                            dicParam.Add("onePageNum", Int32.MaxValue.ToString());

                            // The counts reported by the album list decide which requests are
                            // made. An album with 0 photos makes no photo call.
                            if (album.PhotoCount > 0)
                            {
                                Object jsonPhoto = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetPhotoListByAlbum, dicParam);

                                if (jsonPhoto != null)
                                {
                                    //获取照片列表
                                    List<IxroVo.CoreLibrary.Models.PhotoModel> photoList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.PhotoModel>>(jsonPhoto.ToString());

                                    foreach (var pitem in photoList)
                                    {
                                        // FileUrl and OraginalUrl both take PhotoPath, and
                                        // IsPhotoOrVideo 0 marks the item as a photo.
                                        PhotoAndVideoModel itemModel = new PhotoAndVideoModel();

                                        //主键ID Id
                                        itemModel.Id = pitem.Id;
                                        //名称 PhotoName
                                        itemModel.Name = pitem.PhotoName;

                                        //FileUrl 根据状态相应的取照片或视频
                                        itemModel.FileUrl = pitem.PhotoPath;
                                        //OraginalUrl 存储照片或视频的各种状态文件，0转换中、1转换出错、2未加工的原始文件、3自动生成缩略图、4自动生成转向文件
                                        itemModel.OraginalUrl = pitem.PhotoPath;

                                        //照片或视频 IsPhotoOrVideo 0照片、1视频
                                        itemModel.IsPhotoOrVideo = 0;

                                        itemModel.AddTime = pitem.AddDate;

                                        itemModel.ThumbImageUrl = pitem.Thumbnail;

                                        album.PhotoList.Add(itemModel);
                                    }
                                }
                            }
                            #endregion

                            #region 获取视频
                            if (album.VideoCount > 0)
                            {
                                Object jsonVideo = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetVideoListByAlbum, dicParam);

                                if (jsonVideo != null)
                                {
                                    //获取视频列表
                                    List<IxroVo.CoreLibrary.Models.VideoModel> videoList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.VideoModel>>(jsonVideo.ToString());

                                    foreach (var vitem in videoList)
                                    {
                                        // Same mapping as for photos, but from Mp4Url and with
                                        // IsPhotoOrVideo 1.
                                        PhotoAndVideoModel itemModel = new PhotoAndVideoModel();

                                        //主键ID Id
                                        itemModel.Id = vitem.Id;
                                        //名称 PhotoName
                                        itemModel.Name = vitem.VideoName;

                                        //FileUrl 根据状态相应的取照片或视频
                                        itemModel.FileUrl = vitem.Mp4Url;
                                        //OraginalUrl 存储照片或视频的各种状态文件，0转换中、1转换出错、2未加工的原始文件、3自动生成缩略图、4自动生成转向文件
                                        itemModel.OraginalUrl = vitem.Mp4Url;

                                        //照片或视频 IsPhotoOrVideo 0照片、1视频
                                        itemModel.IsPhotoOrVideo = 1;

                                        itemModel.AddTime = vitem.AddDate;

                                        itemModel.ThumbImageUrl = vitem.Thumbnail;

                                        album.VideoList.Add(itemModel);
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Errors are logged and not rethrown, and the list built so far is still
                    // returned.
                    LogHelper.Error(this.GetType(), ex);
                }


                return list;
            });

            taskLoadPhoto.Start();

            // This continuation runs on a thread-pool thread, so all UI work is posted to the
            // dispatcher.
            taskLoadPhoto.ContinueWith(t =>
            {
                // IsCompleted is also true for faulted and cancelled tasks. Because the body
                // catches its own exceptions, this check normally passes.
                if (t.IsCompleted)
                {
                    //呈现到界面来
                    #region UI变化
                    ucClassStatistics.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The body returns a list even after an error, so an empty result skips
                        // the download and still hides the mask.
                        if (t.Result != null)
                        {
                            if (t.Result.Count > 0)
                            {
                                //下载文件
                                Download(t.Result, saveDir);
                            }
                        }
                        else
                        {
                            IxroVoMessageBox.Show(System.Windows.Application.Current.Resources["LoadDataFail"].ToString());
                        }

                        //隐藏遮罩层
                        shadeBorder.Visibility = Visibility.Hidden;
                    }));
                    #endregion
                }
            });
            #endregion
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="list">下载文件的集合</param>
        private void Download(List<ClassAlbumModel> list, String iSaveDir)
        {
            #region 构造下载集合
            // Builds one FileDownload per photo and video. Directories are created now, before any
            // transfer, and only for non-empty Photo or Video sets. The finished list is broadcast
            // by message type, so whatever is registered for List<FileDownload> performs the
            // transfers; with no receiver, nothing is downloaded.
            List<FileDownload> downloadList = new List<FileDownload>();

            foreach (var item in list)
            {
                // The layout is chosen folder, class, album, then Photo or Video, then the file.
                // Album names are sanitised as single folder names.
                String dirAlbum = iSaveDir + "\\" + ToFileName(item.AlbumName);

                //照片
                if (item.PhotoList.Count > 0)
                {
                    String dir = dirAlbum + "\\Photo";
                    //创建文件夹
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }

                    foreach (PhotoAndVideoModel itemPhoto in item.PhotoList)
                    {
                        // The saved name is the item name plus the extension taken from its URL.
                        // For example, name "Trip" and URL ".../a/p.jpg" give "Trip.jpg", and the
                        // combined string is sanitised.
                        FileDownload fileDownload = new FileDownload()
                        {
                            FileId = itemPhoto.Id,
                            FileName = itemPhoto.Name,
                            SaveFilePath = dir + "\\" + ToFileName(itemPhoto.Name + GetUrlExtension(itemPhoto.FileUrl)),
                            ServerFilePath = itemPhoto.FileUrl
                        };

                        downloadList.Add(fileDownload);

                        #region 将下载文件信息写入本地文件 供下载管理界面取用
                        String fileDownloadInfo = JsonHelper.ToJson(fileDownload);
                        // Entries are keyed by file Id, so saving the same Id again replaces the
                        // earlier entry.
                        DataCache.SaveCacheData(ConfigBase.DownloadDataDirectory, itemPhoto.Id, fileDownloadInfo);
                        #endregion
                    }
                }

                //视频
                if (item.VideoList.Count > 0)
                {
                    String dir = dirAlbum + "\\Video";
                    //创建文件夹
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }

                    foreach (PhotoAndVideoModel itemVideo in item.VideoList)
                    {
                        FileDownload fileDownload = new FileDownload()
                        {
                            FileId = itemVideo.Id,
                            FileName = itemVideo.Name,
                            SaveFilePath = dir + "\\" + ToFileName(itemVideo.Name + GetUrlExtension(itemVideo.FileUrl)),
                            ServerFilePath = itemVideo.FileUrl
                        };

                        downloadList.Add(fileDownload);

                        #region 将下载文件信息写入本地文件 供下载管理界面取用
                        String fileDownloadInfo = JsonHelper.ToJson(fileDownload);
                        DataCache.SaveCacheData(ConfigBase.DownloadDataDirectory, itemVideo.Id, fileDownloadInfo);
                        #endregion
                    }
                }
            }
            #endregion

            //调用下载服务器端文件
            Messenger.Default.Send<List<FileDownload>>(downloadList);
        }

        /// <summary>
        /// 将名称转换为单级文件（夹）名
        /// </summary>
        private static String ToFileName(String name)
        {
            // Null or empty names pass through unchanged.
            if (String.IsNullOrEmpty(name))
                return name;

            char[] invalidChars = Path.GetInvalidFileNameChars();
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // Each character in the platform's invalid file-name set becomes '_'. For example,
                // "A:B?" becomes "A_B_".
                if (Array.IndexOf(invalidChars, chars[i]) >= 0)
                    chars[i] = '_';
            }

            String result = new String(chars);
            // A name made only of dots would be unusable as a folder name. For example, ".." trims
            // to empty, so its dots become underscores and the result is "__". A name of only
            // spaces has no dots and is returned as is.
            if (result.Trim().Trim('.').Length == 0)
                result = result.Replace('.', '_');

            return result;
        }

        /// <summary>
        /// 取地址中最后一个点及其后的部分，没有则返回空串
        /// </summary>
        private static String GetUrlExtension(String url)
        {
            if (String.IsNullOrEmpty(url))
                return String.Empty;

            int index = url.LastIndexOf(".");
            return index < 0 ? String.Empty : url.Substring(index);
        }
        #endregion
    }
}
