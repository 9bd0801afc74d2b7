/*
 * Drives a resource panel with a school tab and a personal tab, and keeps one bindable list for
 * each tab. Every load runs in two stages on background tasks. The locally cached API response is
 * shown first, and then the server response is fetched and shown only when its JSON text differs
 * from the cached text. Results are marshalled back through the panel's Dispatcher. The current
 * tab header text in the type field and the paging counter startNum decide which list a reload, a
 * scroll or a deletion touches. UCResourceCenterPluginLoadedCommand must run first, because it
 * assigns the panel, the progress bar and the tab control that every other path uses.
 */
using IxroVo.CoreLibrary.CacheLib;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.ResourceCenterPlugin.Models;
using IxroVo.ResourceCenterPlugin.Views;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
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
using System.Windows.Input;
using System.Windows.Threading;

namespace IxroVo.ResourceCenterPlugin.ViewModels
{
    /// <summary>
    /// 资源列表界面ViewModel
    /// </summary>
    public class ResourceCenterViewModel:ViewModelBase
    {
        /// <summary>
        /// 记录初始化起始值
        /// </summary>
        private int startNum = 1;
        /// <summary>
        /// 记录每次加载的数量
        /// </summary>
        private int onePageNum = ConfigBase.OnePageCount;
        /// <summary>
        /// 资源类型
        /// </summary>
        private string type = string.Empty;
        /// <summary>
        /// 资源界面窗口
        /// </summary>
        private ModuleTemplateWindow resourceCenterWindow;
        /// <summary>
        /// The hosted panel. It is assigned only by UCResourceCenterPluginLoadedCommand, and its
        /// Dispatcher is used to apply every background result and message to the bound lists.
        /// </summary>
        private UCResourceCenterPlugin ucResourceCenterPlugin;
        /// <summary>
        /// 进度条
        /// </summary>
        private IxroVoSprocketProgressBar ixrovoProgressBar;
        /// <summary>
        /// 学校资源
        /// </summary>
        public ObservableCollection<ResModel> SchoolResourceList
        {
            get
            {
                return schoolResourceList;
            }
            set { schoolResourceList = value; }
        }

        /// <summary>
        /// 个人资源
        /// </summary>
        public ObservableCollection<ResModel> PersonalResourceList
        {
            get
            {
                return personalResourceList;
            }
            set { personalResourceList = value; }
        }
        /// <summary>
        /// 所选资源对象
        /// </summary>
        private ResModel selectedResourceModel;
        /// <summary>
        /// 所选资源对象
        /// </summary>
        public ResModel SelectedResourceModel
        {
            get
            {
                return selectedResourceModel;
            }
            set
            {
                selectedResourceModel = value;
            }
        }
        /// <summary>
        /// TabControl
        /// </summary>
        private TabControl tabControl;
        /// <summary>
        /// 资源类型
        /// </summary>
        private List<DicModel> typeList;
        /// <summary>
        /// 资源类型
        /// </summary>
        public List<DicModel> TypeList
        {
            get
            {
                return typeList;
            }
            set
            {
                typeList = value;
                RaisePropertyChanged("TypeList");
            }
        }
        /// <summary>
        /// 所选类型
        /// </summary>
        private DicModel selectedType;
        /// <summary>
        /// 所选类型
        /// </summary>
        public DicModel SelectedType
        {
            get
            {
                return selectedType;
            }
            set
            {
                selectedType = value;
                // The setter only stores the value and raises the notification. No load starts
                // from here, so any reload after a type change has to come through
                // SelectTypeCommand or a tab change.
                RaisePropertyChanged("SelectedType");
            }
        }
        /// <summary>
        /// 学校资源列表
        /// </summary>
        private ObservableCollection<ResModel> schoolResourceList = new ObservableCollection<ResModel>();
        /// <summary>
        /// 个人资源列表
        /// </summary>
        private ObservableCollection<ResModel> personalResourceList = new ObservableCollection<ResModel>();
        /// <summary>
        /// 构造函数
        /// </summary>
        public ResourceCenterViewModel()
        {
            //添加资源时发送消息
            Messenger.Default.Register<ResourceModel>(this, (m) =>
            {
                // A ResourceModel message always reloads the first personal page, whichever tab is
                // showing. The handler runs through ucResourceCenterPlugin, so it needs the Loaded
                // command to have run already.
                ucResourceCenterPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    startNum = 1;
                    // With onePageNum at 10 this asks for startNum 1 to endNum 11, and passing
                    // true lets the result clear and replace the personal list.
                    LoadPersoalResource(startNum, startNum + onePageNum, true);
                }));
            });
            //修改资源时发送消息
            Messenger.Default.Register<ResModel>(this, (m) =>
            {
                ucResourceCenterPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A ResModel message only resets paging and reselects the first type on either
                    // tab. It calls no loader itself, so the lists stay as they are until a load
                    // is triggered.
                    if (type == Application.Current.Resources["SchoolResourceLib"].ToString())
                    {
                        startNum = 1;
                        if (typeList != null)
                        {
                            SelectedType = typeList[0];
                        }
                    }
                    else if (type == Application.Current.Resources["PersonalResource"].ToString())
                    {
                        startNum = 1;
                        if (typeList != null)
                        {
                            SelectedType = typeList[0];
                        }
                    }
                }));
            });
        }
        #region 命令
        /// <summary>
        /// 课件中心资源面板加载完成
        /// </summary>
        public ICommand UCResourceCenterPluginLoadedCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // The command parameter must be the panel itself, otherwise this cast throws.
                    // The panel's Tag must hold the hosting ModuleTemplateWindow, which later owns
                    // the detail and upload windows.
                    ucResourceCenterPlugin = (UCResourceCenterPlugin)x;
                    resourceCenterWindow = (ModuleTemplateWindow)ucResourceCenterPlugin.Tag;
                    tabControl = (TabControl)ucResourceCenterPlugin.FindName("tabControl");
                    // Tab switches are handled in code instead of through a command, because the
                    // handler needs the TabItem header text to set type.
                    tabControl.SelectionChanged += tabControl_SelectionChanged;
                    // The cast with as yields null if no element has that name. LoadTypes and both
                    // loaders set this element's Visibility without checking it.
                    ixrovoProgressBar = ucResourceCenterPlugin.FindName("ixrovoProgressBar") as IxroVoSprocketProgressBar;
                    // The panel starts on the school tab. LoadTypes needs ucResourceCenterPlugin
                    // and ixrovoProgressBar assigned first.
                    type = Application.Current.Resources["SchoolResourceLib"].ToString();
                    LoadTypes();
                });
            }
        }
        /// <summary>
        /// 课件中心窗口关闭命令
        /// </summary>
        public ICommand UCResourceCenterPluginUnloadedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Unloading the panel removes both Messenger registrations made in the
                    // constructor, so later messages no longer reach this instance.
                    CloseWindow();
                });
            }
        }
        /// <summary>
        /// 显示资源详情命令
        /// </summary>
        public ICommand ShowResourceDetailCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // The clicked item becomes the selection and is handed to a new detail view
                    // model. The window opens without blocking, owned by the panel's host window.
                    SelectedResourceModel = (ResModel)x;
                    ResourceDetailViewModel viewModel = new ResourceDetailViewModel();
                    viewModel.SelectedResourceModel = selectedResourceModel;
                    ResourceDetailWindow resourceDetailWindow = new ResourceDetailWindow();
                    resourceDetailWindow.DataContext = viewModel;
                    resourceDetailWindow.Owner = resourceCenterWindow;
                    resourceDetailWindow.Show();
                });
            }
        }
        /// <summary>
        /// 下载资源命令
        /// </summary>
        public ICommand DownloadFilesCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    ResModel m = (ResModel)x;
                    // A resource with a null or empty file list shows a message and never opens
                    // the folder dialog.
                    if (m.ResourceFileList != null && m.ResourceFileList.Count > 0)
                    {
                        System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                        folderBrowserDialog.ShowNewFolderButton = true;
                        // If the dialog is cancelled, nothing is queued and no download record is
                        // posted.
                        if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            foreach (ResFileModel item in m.ResourceFileList)
                            {
                                // The save name is the display name plus the extension taken from
                                // the last dot in FilePath, with invalid characters replaced. The
                                // server path puts "/original" before the last path segment.
                                // Example: FileName "Lesson1" and FilePath "res/a/b.pptx" give
                                // SaveFilePath "<folder>\Lesson1.pptx" and ServerFilePath
                                // "res/a/original/b.pptx".
                                FileDownload fileDownload = new FileDownload() { FileId = item.Id, FileName = item.FileName, SaveFilePath = folderBrowserDialog.SelectedPath + "\\" + ToLocalFileName(item.FileName + item.FilePath.Substring(item.FilePath.LastIndexOf("."))), ServerFilePath = item.FilePath.Substring(0, item.FilePath.LastIndexOf("/")) + "/original" + item.FilePath.Substring(item.FilePath.LastIndexOf("/"), item.FilePath.Length - item.FilePath.LastIndexOf("/")) };
                                string json = JsonHelper.ToJson(fileDownload);
                                // The request is written to the download cache directory as JSON,
                                // keyed by the file Id, before it is broadcast. A second download
                                // of the same file therefore overwrites the entry with the same
                                // key.
                                DataCache.SaveCacheData(ConfigBase.DownloadDataDirectory, item.Id, json);
                                // The request is broadcast to whatever has registered for
                                // FileDownload messages; no download runs inside this view model.
                                Messenger.Default.Send<FileDownload>(fileDownload);
                            }
                            //增加下载统计
                            Dictionary<string, string> dicPara = new Dictionary<string, string>();
                            dicPara.Add("teacherId", ConfigBase.TeacherId);
                            dicPara.Add("resourceId", m.Id);
                            object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddDownloadRecord, null, dicPara, APIMethod.GetSchoolResource, APIMethod.GetPersonalResource);
                            if (result != null && bool.Parse(result.ToString()))
                            {
                                // The count shown changes only locally, and only when the server
                                // answers with a value that parses to true.
                                m.DownloadCount += 1;
                            }
                        }
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["NoResourceFile"].ToString() + "！");
                    }
                });
            }
        }
        /// <summary>
        /// 上传资源命令
        /// </summary>
        public ICommand UploadResourceCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    UploadResourceWindow uploadResourceWindow = new UploadResourceWindow();
                    uploadResourceWindow.Owner = resourceCenterWindow;
                    uploadResourceWindow.Show();
                });
            }
        }
        /// <summary>
        /// 点赞资源命令
        /// </summary>
        public ICommand PraiseCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    ResModel m = (ResModel)x;
                    try
                    {
                        // StudentId is sent as empty. The sharer Id is taken from the item's
                        // SharerId, which the Add methods fill from AdderId.
                        AddGoodModel model = new AddGoodModel()
                        {
                            ObjectId = m.Id,
                            ObjectSenderId = m.SharerId,
                            UserId = ConfigBase.TeacherId,
                            StudentId = string.Empty,
                        };
                        object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddOrDelGood, JsonHelper.ToJson(model), null, APIMethod.GetSchoolResource, APIMethod.GetPersonalResource);
                        // Any exception from the post or from bool.Parse is caught below, so a bad
                        // reply shows OperateError instead of escaping the command.
                        if(result!=null&&bool.Parse(result.ToString()))
                        {
                            // When the item is already marked as praised, a successful call leaves
                            // both the local count and the flag unchanged.
                            if (!m.IsPraise)
                            {
                                m.PraiseCount += 1;
                                m.IsPraise = true;
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        // The exception is logged against this type before the user sees the
                        // generic message.
                        LogHelper.Error(typeof(ResourceCenterViewModel), ex);
                        IxroVoMessageBox.Show(Application.Current.Resources["OperateError"].ToString() + "！");
                    }
                });
            }
        }
        /// <summary>
        /// 分享资源命令
        /// </summary>
        public ICommand ShareResourceCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    ResModel model = (ResModel)x;
                    Dictionary<string, string> dicPara = new Dictionary<string, string>();
                    dicPara.Add("teacherId", ConfigBase.TeacherId);
                    dicPara.Add("resourceId", model.Id);
                    // The reply must parse as a boolean. A null reply leaves the list and the
                    // messages untouched.
                    object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.ShareResource, null, dicPara, APIMethod.GetSchoolResource, APIMethod.GetPersonalResource);
                    if(result!=null&&bool.Parse(result.ToString()))
                    {
                        // The model is not changed here, so IsShare is whatever value it held when
                        // the command ran. False removes the entry from the school list and
                        // reports that sharing was cancelled.
                        if(!model.IsShare)
                        {
                            // The entry is matched by Id rather than by reference. When no school
                            // entry has that Id, only the message is shown.
                            ResModel removeModel = schoolResourceList.FirstOrDefault(t => t.Id == model.Id);
                            if (removeModel != null)
                            {
                                schoolResourceList.Remove(removeModel);
                            }
                            IxroVoMessageBox.Show(Application.Current.Resources["CancelShareSuccess"].ToString() + "！");
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["ShareSuccess"].ToString() + "！");
                        }
                    }
                });
            }
        }
        /// <summary>
        /// 删除资源命令
        /// </summary>
        public ICommand DeleteResourceCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    ResModel model = (ResModel)x;
                    try
                    {
                        // Nothing is sent unless the user confirms with Yes.
                        if (IxroVoMessageBox.Show(Application.Current.Resources["IsDelete"].ToString() + "？", "提示：", IxroVoMessageBoxButton.YesNo, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.Yes)
                        {
                            Dictionary<string, string> dicPara = new Dictionary<string, string>();
                            dicPara.Add("teacherId", ConfigBase.TeacherId);
                            dicPara.Add("resourceId", model.Id);
                            object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelResource, null, dicPara, APIMethod.GetSchoolResource, APIMethod.GetPersonalResource);
                            if (result != null && bool.Parse(result.ToString()))
                            {
                                IxroVoMessageBox.Show(Application.Current.Resources["DeleteSuccess"].ToString() + "！");
                                // The entry is removed by reference from the list of the tab
                                // currently showing. The other tab's list is not touched even if
                                // it holds an item with the same Id.
                                if (type == Application.Current.Resources["SchoolResourceLib"].ToString())
                                {
                                    schoolResourceList.Remove(model);
                                }
                                else if (type == Application.Current.Resources["PersonalResource"].ToString())
                                {
                                    personalResourceList.Remove(model);
                                }
                            }
                            else
                            {
                                // Both a false reply and an exception end in the same DeleteError
                                // message.
                                IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        LogHelper.Error(typeof(ResourceCenterViewModel), ex);
                        IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                    }
                });
            }
        }
        /// <summary>
        /// 选择资源类型命令
        /// </summary>
        public ICommand SelectTypeCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // The command parameter is ignored. The current tab is reloaded from its first
                    // page using the current selectedType Id, and passing true lets page one
                    // replace the list.
                    if (type == Application.Current.Resources["SchoolResourceLib"].ToString())
                    {
                        startNum = 1;
                        LoadSchoolResource(startNum, startNum + onePageNum, true);
                    }
                    else if (type == Application.Current.Resources["PersonalResource"].ToString())
                    {
                        startNum = 1;
                        LoadPersoalResource(startNum, startNum + onePageNum, true);
                    }
                });
            }
        }
        /// <summary>
        /// 滚动条滚动发生变化
        /// </summary>
        public ICommand ScrollChangedCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    if(x!=null)
                    {
                        ScrollViewer scrollViewer = (ScrollViewer)x;
                        bool isScrollEnd = false;
                        double verticalOffset = scrollViewer.VerticalOffset;
                        double viewPortHeight = scrollViewer.ViewportHeight;
                        double extentHeight = scrollViewer.ExtentHeight;
                        // An offset of 0 never counts as the bottom. This keeps the top of a
                        // scrollable list from loading more items.
                        if (verticalOffset != 0)
                        {
                            // The bottom is found by exact floating-point equality of offset plus
                            // viewport height with extent height. Example: offset 600 and viewport
                            // 400 match an extent of 1000.
                            if (verticalOffset + viewPortHeight == extentHeight)
                            {
                                isScrollEnd = true;
                            }
                            else
                            {
                                isScrollEnd = false;
                            }
                        }
                        else
                        {
                            isScrollEnd = false;
                        }
                        // If the vertical scroll bar is disabled or hidden, every scroll change
                        // counts as reaching the end.
                        if (scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled || scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)
                        {
                            isScrollEnd = true;
                        }
                        if (isScrollEnd)
                        {
                            // Each time the end is reached, the window moves forward by one page
                            // whether or not earlier pages returned anything. With onePageNum 10,
                            // startNum goes from 1 to 11 and the request is 11 to 21. An Id
                            // already in the list is updated in place rather than added again.
                            startNum += onePageNum;
                            if (type == Application.Current.Resources["SchoolResourceLib"].ToString())
                            {
                                LoadSchoolResource(startNum, startNum + onePageNum,false);
                            }
                            else if (type == Application.Current.Resources["PersonalResource"].ToString())
                            {
                                LoadPersoalResource(startNum, startNum + onePageNum,false);
                            }
                        }
                    }
                });
            }
        }
        #endregion
        /// <summary>
        /// tab下标变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so list or combo selections inside the
            // tabs also arrive here. Only events raised by the TabControl itself pass this check.
            if (sender.Equals(e.Source))
            {
                TabControl tc = (TabControl)sender;
                TabItem item = (TabItem)tc.SelectedItem;
                if (item != null)
                {
                    // The header text becomes type. Headers must match the SchoolResourceLib or
                    // PersonalResource resource strings exactly, otherwise no branch here, in the
                    // commands or in the scroll handler reacts.
                    type = item.Header.ToString();
                    if (type == Application.Current.Resources["SchoolResourceLib"].ToString())
                    {
                        startNum = 1;
                        if (typeList != null && typeList.Count > 0)
                        {
                            // SelectedType is set before loading so the load reads the first
                            // type's Id. While typeList is still null or empty, nothing loads for this tab.
                            SelectedType = typeList[0];
                            LoadSchoolResource(startNum, startNum + onePageNum, true);
                        }
                    }
                    else if (type == Application.Current.Resources["PersonalResource"].ToString())
                    {
                        startNum = 1;
                        if (typeList != null && typeList.Count > 0)
                        {
                            SelectedType = typeList[0];
                            LoadPersoalResource(startNum, startNum + onePageNum, true);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void CloseWindow()
        {
            // This removes every Messenger registration that this instance holds.
            Messenger.Default.Unregister(this);
        }
        /// <summary>
        /// 将文件名转换为本地文件名（替换不允许的字符）
        /// </summary>
        private static string ToLocalFileName(string name)
        {
            // A null name is treated as empty. Each character from Path.GetInvalidFileNameChars
            // becomes an underscore, so "a/b:c" becomes "a_b_c".
            char[] chars = (name ?? string.Empty).ToCharArray();
            char[] invalidChars = Path.GetInvalidFileNameChars();
            for (int i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalidChars, chars[i]) >= 0)
                {
                    chars[i] = '_';
                }
            }
            string fileName = new string(chars);
            // A name made only of dots and spaces, such as "..", has its dots turned into
            // underscores, giving "__". An empty name stays empty.
            if (fileName.Trim('.', ' ').Length == 0)
            {
                fileName = fileName.Replace('.', '_');
            }
            return fileName;
        }
        /// <summary>
        /// 加载学校和课件类型
        /// </summary>
        private void LoadTypes()
        {
            // The progress bar stays visible until the final server continuation hides it on the
            // UI thread.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            //先从内存缓存中加载
            var cacheResult = Task.Factory.StartNew(() =>
            {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("Types", null);
                dicResult.Add("ResourceList", null);
                string resultTypes = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetResourceType, null);
                if (!string.IsNullOrEmpty(resultTypes))
                {
                    List<DicModel> types = JsonHelper.ToObject<List<DicModel>>(resultTypes);
                    dicResult["Types"] = new ReturnDicModel(types, resultTypes, false);
                    if (types.Count > 0)
                    {
                        Dictionary<string, string> dicPara = new Dictionary<string, string>();
                        dicPara.Add("teacherId", ConfigBase.TeacherId);
                        dicPara.Add("typeId", types[0].Id);
                        dicPara.Add("startNum", "1");
                        // With startNum 1, endNum onePageNum + 1 gives the same parameters that
                        // LoadSchoolResource builds for the first page.
                        dicPara.Add("endNum", (onePageNum + 1).ToString());
                        string resultResources = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolResource, dicPara);
                        if (!string.IsNullOrEmpty(resultResources))
                        {
                            List<ResourceModel> resources = JsonHelper.ToObject<List<ResourceModel>>(resultResources);
                            dicResult["ResourceList"] = new ReturnDicModel(resources, resultResources, false);
                        }
                    }
                }
                return dicResult;
            });
            //内存缓存加载完成后先显示缓存数据
            var localCacheResult = cacheResult.ContinueWith( (t)=>
                {
                    Dictionary<string, ReturnDicModel> dicResult = t.Result;
                    ucResourceCenterPlugin.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (dicResult["Types"] != null)
                        {
                            // Dispatching the cached types selects the first one.
                            // AddSchoolResource with start 1 then replaces the school list.
                            TypeList = (List<DicModel>)dicResult["Types"].Vaule;
                            if (typeList.Count > 0)
                            {
                                SelectedType = typeList[0];
                            }
                        }
                        if (dicResult["ResourceList"] != null)
                        {
                            AddSchoolResource(dicResult["ResourceList"], 1, true);
                        }
                    }));
                    // The cached result is passed on unchanged so that the server stage can
                    // compare JSON text against it.
                    return t.Result;
                });
            //最后加载网络数据
            Task<Dictionary<string, ReturnDicModel>> serverResult = localCacheResult.ContinueWith((t) =>
                {
                    Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                    dicResult.Add("Types", null);
                    dicResult.Add("ResourceList", null);
                    // The server stage starts only after the cached result has been queued for
                    // display. A null reply leaves both entries null, so only the progress bar
                    // changes afterward.
                    object resultTypes = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetResourceType, null);
                    if (resultTypes != null)
                    {
                        List<DicModel> types = JsonHelper.ToObject<List<DicModel>>(resultTypes.ToString());
                        // IsSameWithCache is true only when a cached copy existed and its JSON
                        // text matches the server text exactly. An identical reply is then skipped
                        // instead of redrawn.
                        dicResult["Types"] = new ReturnDicModel(types, resultTypes.ToString(), t.Result["Types"] != null && resultTypes.ToString() == t.Result["Types"].JsonValue);
                        if (types.Count > 0)
                        {
                            Dictionary<string, string> dicPara = new Dictionary<string, string>();
                            dicPara.Add("teacherId", ConfigBase.TeacherId);
                            dicPara.Add("typeId", types[0].Id);
                            dicPara.Add("startNum", "1");
                            dicPara.Add("endNum", (onePageNum + 1).ToString());
                            object resultResources = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolResource, dicPara);
                            if (resultResources != null)
                            {
                                List<ResourceModel> resources = JsonHelper.ToObject<List<ResourceModel>>(resultResources.ToString());
                                dicResult["ResourceList"] = new ReturnDicModel(resources, resultResources.ToString(), t.Result["ResourceList"] != null && resultResources.ToString() == t.Result["ResourceList"].JsonValue);
                            }
                        }
                    }
                    return dicResult;
                });
            serverResult.ContinueWith((t) =>
                {
                    Dictionary<string, ReturnDicModel> dicResult = t.Result;
                    ucResourceCenterPlugin.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The types and the selection are replaced only when the server list
                            // differs from the cached one. A matching reply keeps the user's
                            // current selection.
                            if (dicResult["Types"] != null && !dicResult["Types"].IsSameWithCache)
                            {
                                TypeList = (List<DicModel>)dicResult["Types"].Vaule;
                                if (typeList.Count > 0)
                                {
                                    SelectedType = typeList[0];
                                }
                            }
                            if (dicResult["ResourceList"] != null)
                            {
                                // The resource list is always passed on here, because
                                // AddSchoolResource itself skips results marked as same as the
                                // cache.
                                AddSchoolResource(dicResult["ResourceList"], 1, true);
                            }
                            ixrovoProgressBar.Visibility = Visibility.Hidden;
                        }));
                });
        }
        /// <summary>
        /// 加载学校课件
        /// </summary>
        /// <param name="isFirstLoad">是否首次加载</param>
        private void LoadSchoolResource(int iStartNum, int iEndNum,bool isFirstLoad)
        {
            ixrovoProgressBar.Visibility = Visibility.Visible;
            // The type Id is read once on the UI thread before the tasks start, so a later change
            // of SelectedType does not affect a load already in flight. With no selection, an
            // empty Id is sent.
            string typeId = string.Empty;
            if (selectedType != null)
            {
                typeId = selectedType.Id;
            }
            //先加载内存缓存数据
            var cacheResult = Task.Factory.StartNew(() =>
                {
                    Dictionary<string, string> dicPara = new Dictionary<string, string>();
                    dicPara.Add("teacherId", ConfigBase.TeacherId);
                    dicPara.Add("typeId", typeId);
                    dicPara.Add("startNum", iStartNum.ToString());
                    dicPara.Add("endNum", iEndNum.ToString());
                    // The cache lookup uses the same method and parameters as the server call
                    // below. A missing or empty cache entry yields null, and the server stage then
                    // treats the reply as new.
                    string result = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolResource, dicPara);
                    if (!string.IsNullOrEmpty(result))
                    {
                        List<ResourceModel> resources = JsonHelper.ToObject<List<ResourceModel>>(result);
                        return new ReturnDicModel(resources, result, false);
                    }
                    else
                    {
                        return null;
                    }
                });
            var localCacheResult = cacheResult.ContinueWith((t) =>
                    {
                        // Cached data is applied on the UI thread only when the cache had an
                        // entry. A missing entry shows nothing yet.
                        ucResourceCenterPlugin.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (t.Result != null)
                            {
                                AddSchoolResource(t.Result, iStartNum, isFirstLoad);
                            }
                        }));
                        return t.Result;
                    });
            //后加载服务器数据
            var serverResult = localCacheResult.ContinueWith((t) =>
                    {
                        Dictionary<string, string> dicPara = new Dictionary<string, string>();
                        dicPara.Add("teacherId", ConfigBase.TeacherId);
                        dicPara.Add("typeId", typeId);
                        dicPara.Add("startNum", iStartNum.ToString());
                        dicPara.Add("endNum", iEndNum.ToString());
                        // The server request repeats the exact parameter set used for the cache
                        // lookup.
                        object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSchoolResource, dicPara);
                        if (result != null)
                        {
                            List<ResourceModel> resources = JsonHelper.ToObject<List<ResourceModel>>(result.ToString());
                            // The reply is marked the same as the cache only when a cached copy
                            // exists and both JSON strings match exactly.
                            return new ReturnDicModel(resources, result.ToString(), t.Result != null && result.ToString() == t.Result.JsonValue);
                        }
                        else
                        {
                            return null;
                        }
                    });
            serverResult.ContinueWith((t) =>
                {
                    ucResourceCenterPlugin.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (t.Result != null)
                        {
                            AddSchoolResource(t.Result, iStartNum, isFirstLoad);
                        }
                        else
                        {
                            // A null server reply shows LoadDataFail. Any cached page already
                            // shown stays in the list.
                            IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                        }
                        ixrovoProgressBar.Visibility = Visibility.Hidden;
                    }));
                });
        }
        /// <summary>
        /// 加载学校课件
        /// </summary>
        /// <param name="isFirstLoad">是否首次加载</param>
        private void AddSchoolResource(ReturnDicModel result, int iStartNum,bool isFirstLoad)
        {
            // A result identical to the cached copy already shown is ignored entirely, so no
            // clearing or updating happens.
            if (!result.IsSameWithCache)
            {
                // A result for the first page replaces the whole list. Later pages merge into the
                // existing list.
                if (iStartNum == 1)
                {
                    schoolResourceList.Clear();
                }
                foreach (ResourceModel item in (List<ResourceModel>)result.Vaule)
                {
                    // Items are matched by Id. An existing entry is updated in place, which keeps
                    // its position and any bindings to it, while an unknown Id is appended at the
                    // end.
                    ResModel m = schoolResourceList.FirstOrDefault(t => t.Id == item.Id);
                    bool isNew = m == null;
                    if (m == null)
                    {
                        m = new ResModel();
                        m.Id = item.Id;
                        // Each new item is added after its fields are filled in below, so the
                        // item is complete when it reaches the list.
                    }
                    m.ResourceName = item.ResourceName;
                    m.AddDate = item.AddDate;
                    m.ShowTime = item.ShowTime;
                    m.DownloadCount = item.DownloadNum;
                    m.CommentCount = item.CommentNum;
                    // The server sends these flags as integers, and any non-zero value means true.
                    m.IsPraise = item.IsGood != 0 ? true : false;
                    m.IsSelf = item.IsSelf != 0 ? true : false;
                    m.IsShare = item.IsShare != 0 ? true : false;
                    m.PraiseCount = item.GoodNum;
                    m.SharerId = item.AdderId;
                    m.ResourceSharer = item.TeacherName;
                    m.ResourceType = item.TypeId.ToString();
                    // The file list is rebuilt from the server data each time, replacing any list
                    // that was there before.
                    List<ResFileModel> resFiles = new List<ResFileModel>();
                    foreach (FileModel fileModel in item.FileList)
                    {
                        resFiles.Add(new ResFileModel() { Id = fileModel.Id, FileName = fileModel.FileName, FilePath = fileModel.FilePath, ImagePath = fileModel.ImagePath, Mp4Path = fileModel.Mp4Path, Thumbnail = fileModel.Thumbnail });
                    }
                    m.ResourceFileList = resFiles;
                    m.FileCount = item.FileNum;
                    m.ResourceFaceUrl = item.CoverImg;
                    m.SharerPhoto = item.HeadPhoto;
                    // Only new entries are appended. Entries that were matched by Id were already
                    // updated in place.
                    if (isNew)
                    {
                        schoolResourceList.Add(m);
                    }
                }
            }
        }
        /// <summary>
        /// 加载个人课件
        /// </summary>
        /// <param name="isFirstLoad">是否首次加载</param>
        private void LoadPersoalResource(int iStartNum, int iEndNum, bool isFirstLoad)
        {
            // This mirrors LoadSchoolResource but calls GetPersonalResource and fills the personal
            // list. It uses the same two stages, cache then server, and the same rules for
            // comparing JSON text.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            string typeId = string.Empty;
            // The Id is captured before the tasks start, so the whole load uses one type even if
            // SelectedType changes.
            if (selectedType != null)
            {
                typeId = selectedType.Id;
            }
            //先加载内存缓存数据
            var cacheResult = Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> dicPara = new Dictionary<string, string>();
                dicPara.Add("teacherId", ConfigBase.TeacherId);
                dicPara.Add("typeId", typeId);
                dicPara.Add("startNum", iStartNum.ToString());
                dicPara.Add("endNum", iEndNum.ToString());
                // An empty cache reply counts as no cache, and the server stage then treats its
                // reply as new.
                string result = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetPersonalResource, dicPara);
                if (!string.IsNullOrEmpty(result))
                {
                    List<ResourceModel> resources = JsonHelper.ToObject<List<ResourceModel>>(result);
                    return new ReturnDicModel(resources, result, false);
                }
                else
                {
                    return null;
                }
            });
            var localCacheResult = cacheResult.ContinueWith((t) =>
            {
                ucResourceCenterPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The cached page is applied only if the cache held an entry for these
                    // parameters.
                    if (t.Result != null)
                    {
                        AddPersoalResource(t.Result, iStartNum, isFirstLoad);
                    }
                }));
                return t.Result;
            });
            //后加载服务器数据
            var serverResult = localCacheResult.ContinueWith((t) =>
            {
                Dictionary<string, string> dicPara = new Dictionary<string, string>();
                dicPara.Add("teacherId", ConfigBase.TeacherId);
                dicPara.Add("typeId", typeId);
                dicPara.Add("startNum", iStartNum.ToString());
                dicPara.Add("endNum", iEndNum.ToString());
                // The parameters match the cache lookup above, so the text comparison refers to
                // the same page.
                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetPersonalResource, dicPara);
                if (result != null)
                {
                    List<ResourceModel> resources = JsonHelper.ToObject<List<ResourceModel>>(result.ToString());
                    // The result is marked the same as the cache only when a cached copy exists
                    // and its JSON text is identical.
                    return new ReturnDicModel(resources, result.ToString(), t.Result != null && result.ToString() == t.Result.JsonValue);
                }
                else
                {
                    return null;
                }
            });
            serverResult.ContinueWith((t) =>
            {
                ucResourceCenterPlugin.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddPersoalResource(t.Result, iStartNum, isFirstLoad);
                    }
                    else
                    {
                        // On a null server reply the user is told the load failed, and the cached
                        // entries stay shown.
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });
        }
        /// <summary>
        /// 加载个人课件
        /// </summary>
        /// <param name="isFirstLoad">是否首次加载</param>
        private void AddPersoalResource(ReturnDicModel result, int iStartNum, bool isFirstLoad)
        {
            // Results identical to the displayed cache are skipped. The first page clears the
            // personal list, and later pages merge by Id.
            if (!result.IsSameWithCache)
            {
                if (iStartNum == 1)
                {
                    personalResourceList.Clear();
                }
                foreach (ResourceModel item in (List<ResourceModel>)result.Vaule)
                {
                    // An Id already present, for example from an overlapping page or the cached
                    // stage, updates that entry instead of adding a second one.
                    ResModel m = personalResourceList.FirstOrDefault(t => t.Id == item.Id);
                    bool isNew = m == null;
                    if (m == null)
                    {
                        m = new ResModel();
                        m.Id = item.Id;
                        // Added after its fields are filled below, as in
                        // AddSchoolResource.
                    }
                    m.ResourceName = item.ResourceName;
                    m.AddDate = item.AddDate;
                    m.ShowTime = item.ShowTime;
                    m.DownloadCount = item.DownloadNum;
                    m.CommentCount = item.CommentNum;
                    // Non-zero integer flags from the server become true.
                    m.IsPraise = item.IsGood != 0 ? true : false;
                    m.IsSelf = item.IsSelf != 0 ? true : false;
                    m.IsShare = item.IsShare != 0 ? true : false;
                    m.PraiseCount = item.GoodNum;
                    m.SharerId = item.AdderId;
                    m.ResourceSharer = item.TeacherName;
                    m.ResourceType = item.TypeId.ToString();
                    List<ResFileModel> resFiles = new List<ResFileModel>();
                    // The files are rebuilt on each pass, so the entry always reflects the latest
                    // reply.
                    foreach (FileModel fileModel in item.FileList)
                    {
                        resFiles.Add(new ResFileModel() { Id = fileModel.Id, FileName = fileModel.FileName, FilePath = fileModel.FilePath, ImagePath = fileModel.ImagePath, Mp4Path = fileModel.Mp4Path, Thumbnail = fileModel.Thumbnail });
                    }
                    m.ResourceFileList = resFiles;
                    m.FileCount = item.FileNum;
                    m.ResourceFaceUrl = item.CoverImg;
                    m.SharerPhoto = item.HeadPhoto;
                    if (isNew)
                    {
                        // Only entries created in this pass are appended to the personal list.
                        personalResourceList.Add(m);
                    }
                }
            }
        }
    }
}
