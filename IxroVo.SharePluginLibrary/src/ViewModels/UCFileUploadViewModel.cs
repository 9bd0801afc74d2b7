/*
 * Queues groups of files for upload, runs them one group at a time, and once a group's files are
 * done posts a save request to the web API that depends on the group's type. Groups arrive two
 * ways: as Messenger messages, or as JSON records on disk under UploadDataDirectory plus
 * UserAccount, one file named GroupId + ".data" per group. Either way, groups with files go to
 * Upload and groups with none go straight to UploadCompleted. Upload and the completion handler
 * share the lock object o, UploadGroupList and the Run scheduler, which starts the next 等待上传 group
 * once none is 正在上传. A save sets 已保存 or 保存失败, and DeleteUploadRecord then removes the records of
 * saved groups and broadcasts this instance when every group is saved.
 */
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
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IxroVo.SharePluginLibrary.ViewModels
{
    public class UCFileUploadViewModel
    {
        #region 公共成员
        /// <summary>
        /// The control passed to UCFileUploadLoadCommand. SaveClassRecord, SaveCourseware and
        /// SaveWorkbook use its Dispatcher to run message boxes and Messenger sends on the UI
        /// thread, so that command has to run before those saves. Until it does, this field is
        /// null.
        /// </summary>
        private UCFileUpload ucFileUpload;
        /// <summary>
        /// Cleared by UCFileUploadLoadCommand, so only its first call stores the control, binds the
        /// pop window and broadcasts; later calls do nothing.
        /// </summary>
        private bool isFirstLoad = true;
        private Dictionary<String, String> dicUpload = new Dictionary<string, string>();
        /// <summary>
        /// Backing list of UploadGroupList. Groups stay in it after they are saved; only
        /// DeleteGroupCommand removes them.
        /// </summary>
        private ObservableCollection<UploadGroupModel> ml;
        /// <summary>
        /// Lock object shared by Upload and groupModel_GroupUploadComplated. It keeps three steps
        /// from interleaving: adding a group, saving a finished group, and choosing the next group
        /// to start.
        /// </summary>
        private Object o = new Object();
        /// <summary>
        /// Backing field of IsUploading. Run sets it true when it starts a group.
        /// DeleteGroupCommand and DeleteUploadRecord set it false once the list is empty or every
        /// group in it is 已保存.
        /// </summary>
        private bool isUploading = false;
        #endregion

        #region 构造函数
        public UCFileUploadViewModel()
        {
            // Created before the Messenger registration because the message handler adds to this
            // list through Upload.
            UploadGroupList = new ObservableCollection<UploadGroupModel>();
            // Any UploadGroupModel sent through Messenger.Default reaches this handler, with this
            // instance as recipient.
            Messenger.Default.Register<UploadGroupModel>(this, (m) =>
            {
                // A group that carries files is queued and started if the queue is idle. The pop
                // window, when one is set, is then asked to show uploads.
                if (m.UploadFileList.Count > 0)
                {
                    Upload(m);
                    if (SharePluginConfig.PopWindow != null)
                    {
                        SharePluginConfig.PopWindow.ShowUpload();
                    }
                }
                else
                {
                    // A group with an empty UploadFileList has nothing to transfer, so it is saved
                    // at once and never enters UploadGroupList.
                    UploadCompleted(m);
                }
            });
        }
        #endregion

        #region 公共属性
        /// <summary>
        /// The collection that Upload appends to and Run scans from the front, so insertion order
        /// decides which waiting group starts next.
        /// </summary>
        public ObservableCollection<UploadGroupModel> UploadGroupList
        {
            get { return ml; }
            set { ml = value; }
        }
        /// <summary>
        /// Raises no change event. It is true from the moment Run starts a group until the list is
        /// empty or every group in it is 已保存.
        /// </summary>
        public bool IsUploading
        {
            get { return isUploading; }
            set { isUploading = value; }
        }
        #endregion

        #region 公共命令

        /// <summary>
        /// 文件上传UserControl加载完成命令
        /// </summary>
        public ICommand UCFileUploadLoadCommand
        {
            get
            {
                // A new RelayCommand is built on every read of this property; the one-time
                // behaviour comes from the isFirstLoad field, not from the command object.
                return new RelayCommand<object>((x) =>
                {
                    if (isFirstLoad)
                    {
                        // The command parameter must be the UCFileUpload control, or the cast
                        // throws.
                        ucFileUpload = (UCFileUpload)x;
                        if (SharePluginConfig.PopWindow != null)
                        {
                            // The pop window is bound only when SharePluginConfig.PopWindow is
                            // already set at first load; it is not retried on later loads because
                            // isFirstLoad is then false.
                            SharePluginConfig.PopWindow.BindUpload(this);
                        }
                        isFirstLoad = false;
                        // Broadcasts this instance to recipients registered for
                        // UCFileUploadViewModel, after the control is stored and the pop window
                        // bound.
                        Messenger.Default.Send<UCFileUploadViewModel>(this);
                    }
                });
            }
        }

        /// <summary>
        /// 删除分组命令
        /// </summary>
        public ICommand DeleteGroupCommand
        {
            get { return new RelayCommand<object>((x) =>
            {
                // The parameter must be an UploadGroupModel.
                UploadGroupModel groupModel = (UploadGroupModel)x;
                // The group's transfers are stopped before it leaves the list.
                groupModel.StopGroupUpload();
                UploadGroupList.Remove(groupModel);
                // Same path rule as DeleteUploadRecord and ReadUploadRecord: with UserAccount
                // "t01" and GroupId "g7" the record is UploadDataDirectory + "t01\g7.data", so
                // UploadDataDirectory must end with a path separator. Deleting it keeps
                // ReadUploadRecord from restoring the group later.
                string filePath = ConfigBase.UploadDataDirectory + ConfigBase.UserAccount + @"\" + groupModel.GroupId + ".data";
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                // All is true on an empty list, so this holds when nothing is left or every
                // remaining group is 已保存; the queue is then idle and this instance is broadcast.
                // Otherwise Run starts the next 等待上传 group if none is 正在上传. Example: deleting the
                // running group while two groups wait starts the first of those two.
                if (UploadGroupList.Count == 0 || (UploadGroupList.Count > 0&& UploadGroupList.All<UploadGroupModel>(t=>t.UploadGroupStatus == UploadGroupStatus.已保存)))
                {
                    IsUploading = false;
                    Messenger.Default.Send<UCFileUploadViewModel>(this);
                }
                else
                {
                    Run();
                }
            }); }
        }

        /// <summary>
        /// 全部重试
        /// </summary>
        public ICommand AllRetryCommand
        {
            // Retries each group not yet 已保存, according to its status. Groups in 等待上传 match no
            // case here and are left for Run.
            get { return new RelayCommand(() =>
            {
                foreach (var item in UploadGroupList)
                {
                    if (item.UploadGroupStatus != UploadGroupStatus.已保存)
                    {
                        switch (item.UploadGroupStatus)
                        {
                            // For a group in 正在上传 or 上传失败, each file in one of the four listed
                            // states is restarted on its own through StartGroupUpload(file). Files
                            // in 上传中 or any other state are not touched.
                            case UploadGroupStatus.正在上传:
                            case UploadGroupStatus.上传失败:
                                foreach (var modelItem in item.UploadFileList)
                                {
                                    switch (modelItem.State)
                                    {
                                        case TransferCodeState.等待上传:
                                        case TransferCodeState.暂停中:
                                        case TransferCodeState.上传失败:
                                        case TransferCodeState.转码失败:
                                            item.StartGroupUpload(modelItem);
                                            break;
                                    }
                                }
                                break;
                            // A group in 上传完成 or 保存失败 goes back to UploadCompleted, which repeats
                            // its type's save request without starting any file transfer.
                            case UploadGroupStatus.上传完成:
                            case UploadGroupStatus.保存失败:
                                UploadCompleted(item);
                                break;
                        }
                    }
                }
            }); }
        }

        /// <summary>
        /// 开始命令
        /// </summary>
        public ICommand StartAndPauseCommand
        {
            get { return new RelayCommand<object>((x) =>
            {
                // The parameter must be an UploadFileModel. A file in 上传中 is stopped. A file in
                // any other state is restarted through the group whose UploadFileList contains it
                // by reference; a file in no listed group is ignored.
                UploadFileModel model = (UploadFileModel)x;
                if (model.State == TransferCodeState.上传中)
                {
                    model.StopTask();
                }
                else
                {
                    UploadGroupModel groupModel = UploadGroupList.FirstOrDefault(t => t.UploadFileList.Contains(model));
                    if (groupModel != null)
                    {
                        groupModel.StartGroupUpload(model);
                    }
                }
            }); }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 暂停全部任务列表按钮方法
        /// </summary>
        public void StopUpload()
        {
            // Stops groups in list order. An exception from one group ends the loop, so the groups
            // after it are not stopped, and the error is only logged.
            try
            {
                foreach (var item in UploadGroupList)
                {
                    item.StopGroupUpload();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
            }
        }

        /// <summary>
        /// Restores saved group records for the current UserAccount, creating the directory on
        /// first use so that GetFiles does not fail.
        /// </summary>
        public void ReadUploadRecord()
        {
            try
            {
                if (!Directory.Exists(ConfigBase.UploadDataDirectory + ConfigBase.UserAccount))
                {
                    Directory.CreateDirectory(ConfigBase.UploadDataDirectory + ConfigBase.UserAccount);
                }
                // Every file in the directory is read and parsed as an UploadGroupModel, whatever
                // its extension. Null results are skipped. Groups with files are queued through
                // Upload, and empty ones are saved right away.
                string[] fileArr = Directory.GetFiles(ConfigBase.UploadDataDirectory + ConfigBase.UserAccount);
                for (int i = 0; i < fileArr.Length; i++)
                {
                    string iJson = File.ReadAllText(fileArr[i]);
                    UploadGroupModel t = JsonHelper.ToObject<UploadGroupModel>(iJson);
                    if (t != null)
                    {
                        if (t.UploadFileList.Count > 0)
                        {
                            Upload(t);
                        }
                        else
                        {
                            UploadCompleted(t);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the whole loop, so files after the one that failed are not
                // restored on this call.
                LogHelper.Error(typeof(UCFileUploadViewModel), ex);
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Adding and scheduling run inside the lock, so a completion handler running at the same
        /// moment cannot choose a group to start in between. The broadcast of this instance happens
        /// after the lock is released.
        /// </summary>
        private void Upload(UploadGroupModel iUploadGroupModel)
        {
            lock (o)
            {
                UploadGroupList.Add(iUploadGroupModel);
                Run();
            }
            Messenger.Default.Send<UCFileUploadViewModel>(this);
        }

        /// <summary>
        /// Starts the first group whose status is waiting, while no group is uploading. Groups that
        /// are running, failed or saved are skipped. If nothing is waiting, nothing changes.
        /// </summary>
        private void Run()
        {
            // Only one group uploads at a time: if any group is 正在上传, nothing starts. Example:
            // statuses [已保存, 上传失败, 等待上传, 等待上传] start the third group; [正在上传, 等待上传] start none.
            if (UploadGroupList.Count > 0 && !UploadGroupList.Any(t => t.UploadGroupStatus == UploadGroupStatus.正在上传))
            {
                UploadGroupModel currentGroupModel = UploadGroupList.FirstOrDefault(t => t.UploadGroupStatus == UploadGroupStatus.等待上传);
                if (currentGroupModel != null)
                {
                    IsUploading = true;
                    // The completion handler is attached before StartGroupUpload. A finished group
                    // then leads to its save and to the next Run through
                    // groupModel_GroupUploadComplated.
                    currentGroupModel.GroupUploadComplated += groupModel_GroupUploadComplated;
                    currentGroupModel.StartGroupUpload();
                }
            }
        }

        private void UploadCompleted(UploadGroupModel iUploadGroupModel)
        {
            // The seven resource types share SaveResource and differ only in the
            // E_TeacherResource_Type they pass; for example, Flash资源 becomes 动画 and 其他资源 becomes
            // 其它. A type with no case here is not saved, and its status does not change.
            switch (iUploadGroupModel.UploadGroupType)
            {
                case UploadGroupTypes.班级活动:
                    SaveActivity(iUploadGroupModel);
                    break;
                case UploadGroupTypes.班级相册:
                    SaveClassAlbum(iUploadGroupModel);
                    break;
                case UploadGroupTypes.单个消息:
                    SaveCommunication(iUploadGroupModel);
                    break;
                case UploadGroupTypes.群发消息:
                    SaveMoreCommunication(iUploadGroupModel);
                    break;
                case UploadGroupTypes.文档资源:
                    SaveResource(E_TeacherResource_Type.文档, iUploadGroupModel);
                    break;
                case UploadGroupTypes.图片资源:
                    SaveResource(E_TeacherResource_Type.图片, iUploadGroupModel);
                    break;
                case UploadGroupTypes.视频资源:
                    SaveResource(E_TeacherResource_Type.视频, iUploadGroupModel);
                    break;
                case UploadGroupTypes.音频资源:
                    SaveResource(E_TeacherResource_Type.音频, iUploadGroupModel);
                    break;
                case UploadGroupTypes.Flash资源:
                    SaveResource(E_TeacherResource_Type.动画, iUploadGroupModel);
                    break;
                case UploadGroupTypes.软件资源:
                    SaveResource(E_TeacherResource_Type.软件, iUploadGroupModel);
                    break;
                case UploadGroupTypes.其他资源:
                    SaveResource(E_TeacherResource_Type.其它, iUploadGroupModel);
                    break;
                case UploadGroupTypes.课件多媒体资源:
                    SaveCourseware(iUploadGroupModel);
                    break;
                case UploadGroupTypes.课堂记录:
                    SaveClassRecord(iUploadGroupModel);
                    break;
                case UploadGroupTypes.涂鸦板:
                    SaveGraffitiboard(iUploadGroupModel);
                    break;
                case UploadGroupTypes.作品卡作品集:
                    SaveWorkbook(iUploadGroupModel);
                    break;
            }
        }

        private void DeleteUploadRecord(UploadGroupModel iUploadGroupModel)
        {
            try
            {
                // The test covers the whole list, not just this group: when the list is empty or
                // every group is 已保存, IsUploading is cleared and this instance is broadcast. A
                // group saved straight from a message or record with no files is not in the list
                // and does not affect this test.
                if (UploadGroupList.Count == 0 || (UploadGroupList.Count > 0 && UploadGroupList.All<UploadGroupModel>(t => t.UploadGroupStatus == UploadGroupStatus.已保存)))
                {
                    IsUploading = false;
                    Messenger.Default.Send<UCFileUploadViewModel>(this);
                }
                // The record is removed only for a 已保存 group, so a group whose save failed keeps
                // its file for ReadUploadRecord.
                if (iUploadGroupModel.UploadGroupStatus == UploadGroupStatus.已保存)
                {
                    string filePath = ConfigBase.UploadDataDirectory + ConfigBase.UserAccount + @"\" + iUploadGroupModel.GroupId + ".data";
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(UCFileUploadViewModel), ex);
            }
        }

        /// <summary>
        /// 保存班级活动
        /// </summary>
        /// <param name="iUploadGroupModel"></param>
        private void SaveActivity(UploadGroupModel iUploadGroupModel)
        {
            try
            {
                // GroupContent holds the request model as JSON; it is parsed back here and sent
                // again as JSON.
                AddActivityModel m = JsonHelper.ToObject<AddActivityModel>(iUploadGroupModel.GroupContent);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Maps each file's full local path to its FileId when FileType is 2, and to an
                // empty string otherwise. Two files with the same SavePath plus SaveName make Add
                // throw, which the catch turns into 保存失败.
                foreach (var item in iUploadGroupModel.UploadFileList)
                {
                    if (item.FileType == 2)
                    {
                        dic.Add(item.SavePath + item.SaveName, item.FileId);
                    }
                    else
                    {
                        dic.Add(item.SavePath + item.SaveName, string.Empty);
                    }
                }
                // Each save chooses between two calls. With at least one file and a non-blank
                // UDPServerAddress, it uses PostUploadRecord with the path map; success then needs
                // a reply that bool.Parse reads as true. On failure the group becomes 保存失败 and
                // DeleteUploadRecord is not called. Without those conditions, it uses Post with no
                // map, and DeleteUploadRecord runs after either outcome.
                if (dic.Count != 0 && !string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                {
                    var result = APIHelper.PostUploadRecord(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddActivity, JsonHelper.ToJson(m), dic, APIMethod.GetClassActivityList, APIMethod.GetClassActivity);
                    if (result != null && bool.Parse(result.ToString()))
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                        DeleteUploadRecord(iUploadGroupModel);
                    }
                    else
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                    }
                }
                else
                {
                    var result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddActivity, JsonHelper.ToJson(m), null, APIMethod.GetClassActivityList, APIMethod.GetClassActivity);
                    // Here any non-null reply counts as success; the reply is parsed as a
                    // DynamicModel and broadcast through Messenger.
                    if (result != null)
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                        DynamicModel model = JsonHelper.ToObject<DynamicModel>(result.ToString());
                        Messenger.Default.Send<DynamicModel>(model);
                    }
                    else
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                    }
                    DeleteUploadRecord(iUploadGroupModel);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
                // Whatever step threw is logged and the group is marked 保存失败. This includes a
                // reply that bool.Parse cannot read as true or false.
                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
            }
        }

        /// <summary>
        /// 保存涂鸦板
        /// </summary>
        /// <param name="iUploadGroupModel"></param>
        private void SaveGraffitiboard(UploadGroupModel iUploadGroupModel)
        {
            try
            {
                // A new Guid is made on every call, so a retry through AllRetryCommand posts a new
                // Id. DrawboardName is GroupContent taken as plain text, not JSON.
                AddDrawboardModel model = new AddDrawboardModel();
                model.ClassId = iUploadGroupModel.ClassId;
                model.DrawboardName = iUploadGroupModel.GroupContent;
                model.Id = Guid.NewGuid().ToString();
                // ImagePath comes from the first FileType 1 file; with no such file it stays
                // unset.
                UploadFileModel picItem = iUploadGroupModel.UploadFileList.FirstOrDefault(t => t.FileType == 1);
                if (picItem != null)
                {
                    model.ImagePath = picItem.SavePath + picItem.SaveName;
                }
                // IsShare is always 1 for this type.
                model.IsShare = 1;
                model.TeacherId = iUploadGroupModel.TeacherId;
                Dictionary<string, string> dic = new Dictionary<string, string>();
                foreach (var item in iUploadGroupModel.UploadFileList)
                {
                    if (item.FileType == 2)
                    {
                        dic.Add(item.SavePath + item.SaveName, item.FileId);
                    }
                    else
                    {
                        dic.Add(item.SavePath + item.SaveName, string.Empty);
                    }
                }
                if (dic.Count != 0 && !string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                {
                    var result = APIHelper.PostUploadRecord(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddDrawboard, JsonHelper.ToJson(model), dic, null);
                    if (result != null && bool.Parse(result.ToString()))
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                        DeleteUploadRecord(iUploadGroupModel);
                    }
                    else
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                    }
                }
                else
                {
                    // Unlike SaveActivity, the Post branch here also needs a reply that parses as
                    // true before the group counts as 已保存.
                    var result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddDrawboard, JsonHelper.ToJson(model), null, null);
                    if (result != null && bool.Parse(result.ToString()))
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                    }
                    else
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                    }
                    DeleteUploadRecord(iUploadGroupModel);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
            }
        }

        /// <summary>
        /// 保存课堂记录
        /// </summary>
        /// <param name="iUploadGroupModel"></param>
        private void SaveClassRecord(UploadGroupModel iUploadGroupModel)
        {
            try
            {
                // If GroupContent parses to null, nothing is posted and the group keeps its
                // current status.
                CourseRecordModel model = JsonHelper.ToObject<CourseRecordModel>(iUploadGroupModel.GroupContent);
                if (model != null)
                {
                    if (model.DrawboardList != null)
                    {
                        // Each drawboard and photo entry gets the local path of the uploaded file
                        // whose FileId equals its ImageId; entries with no match keep the
                        // ImagePath they had.
                        foreach (var item in model.DrawboardList)
                        {
                            UploadFileModel picItem = iUploadGroupModel.UploadFileList.FirstOrDefault(t => t.FileId == item.ImageId);
                            if (picItem != null)
                            {
                                item.ImagePath = picItem.SavePath + picItem.SaveName;
                            }
                        }
                    }
                    if (model.PhotoList != null)
                    {
                        foreach (var item in model.PhotoList)
                        {
                            UploadFileModel picItem = iUploadGroupModel.UploadFileList.FirstOrDefault(t => t.FileId == item.ImageId);
                            if (picItem != null)
                            {
                                item.ImagePath = picItem.SavePath + picItem.SaveName;
                            }
                        }
                    }
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    foreach (var item in iUploadGroupModel.UploadFileList)
                    {
                        if (item.FileType == 2)
                        {
                            dic.Add(item.SavePath + item.SaveName, item.FileId);
                        }
                        else
                        {
                            dic.Add(item.SavePath + item.SaveName, string.Empty);
                        }
                    }
                    // Only the Post branch below shows a message box; the PostUploadRecord branch
                    // reports nothing to the user.
                    if (dic.Count != 0 && !string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                    {
                        var result = APIHelper.PostUploadRecord(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddCourseRecord, JsonHelper.ToJson(model), dic, APIMethod.GetCourseRecord);
                        if (result != null && bool.Parse(result.ToString()))
                        {
                            iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                            DeleteUploadRecord(iUploadGroupModel);
                        }
                        else
                        {
                            iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                        }
                    }
                    else
                    {
                        var result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddCourseRecord, JsonHelper.ToJson(model), null, APIMethod.GetCourseRecord);
                        if (result != null && bool.Parse(result.ToString()))
                        {
                            // The status is set to 已保存 before the Dispatcher call. If ucFileUpload
                            // is still null because the load command never ran, that call throws
                            // and the catch changes the status to 保存失败.
                            iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                            ucFileUpload.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // When AppraiseList is set, the UI thread broadcasts a List copy
                                // of it and then a null AddCoursewareModel. After that it shows
                                // the SaveSuccess resource text followed by a full-width
                                // exclamation mark.
                                if (model.AppraiseList != null)
                                {
                                    Messenger.Default.Send<List<CourseAppraiseModel>>(model.AppraiseList.ToList());
                                    Messenger.Default.Send<AddCoursewareModel>(null);
                                }
                                IxroVoMessageBox.Show(Application.Current.Resources["SaveSuccess"].ToString() + "！");
                            }));
                        }
                        else
                        {
                            // The failure message is posted to the UI thread, and the status is
                            // set after posting.
                            ucFileUpload.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IxroVoMessageBox.Show(Application.Current.Resources["SaveError"].ToString() + "！");
                            }));
                            iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                        }
                        DeleteUploadRecord(iUploadGroupModel);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
            }
        }

        /// <summary>
        /// 保存课件多媒体
        /// </summary>
        /// <param name="iUploadGroupModel"></param>
        private void SaveCourseware(UploadGroupModel iUploadGroupModel)
        {
            try
            {
                // Groups whose GroupContent parses to null are left untouched, as in
                // SaveClassRecord.
                AddCoursewareModel model = JsonHelper.ToObject<AddCoursewareModel>(iUploadGroupModel.GroupContent);
                if (model != null)
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    foreach (var item in iUploadGroupModel.UploadFileList)
                    {
                        if (item.FileType == 2)
                        {
                            dic.Add(item.SavePath + item.SaveName, item.FileId);
                        }
                        else
                        {
                            dic.Add(item.SavePath + item.SaveName, string.Empty);
                        }
                    }
                    // Owner picks the list method that is passed along with the request; an Owner
                    // outside these four cases leaves it as an empty string.
                    string getMethod = string.Empty;
                    switch (model.Owner)
                    {
                        case E_Courseware_Owner.系列教师资源:
                            getMethod = APIMethod.GetSeriesCoursewareList;
                            break;
                        case E_Courseware_Owner.校本教师资源:
                            getMethod = APIMethod.GetSchoolCoursewareList;
                            break;
                        case E_Courseware_Owner.个人教师资源:
                            getMethod = APIMethod.GetPersonalCoursewareList;
                            break;
                        case E_Courseware_Owner.备课区:
                            getMethod = APIMethod.GetGrowingCourseware;
                            break;
                    }
                    // IsOriginal 1 sends AddCourseware; any other value sends UpdateCourseware and
                    // also passes GetCoursewareInfo. Example: Owner 备课区, IsOriginal 0, files
                    // present and UDPServerAddress set gives PostUploadRecord(UpdateCourseware,
                    // ..., GetGrowingCourseware, GetCoursewareInfo).
                    if (model.IsOriginal == 1)
                    {
                        if (dic.Count != 0 && !string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                        {
                            var result = APIHelper.PostUploadRecord(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddCourseware, JsonHelper.ToJson(model), dic, getMethod);
                            if (result != null && bool.Parse(result.ToString()))
                            {
                                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                                DeleteUploadRecord(iUploadGroupModel);
                            }
                            else
                            {
                                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                            }
                        }
                        else
                        {
                            var result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddCourseware, JsonHelper.ToJson(model), null, getMethod);
                            // In the add path any non-null reply is success, while the update path
                            // below needs a reply that parses as true.
                            if (result != null)
                            {
                                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                                // On success, the saved model is broadcast and the success message
                                // shown, both on the UI thread.
                                ucFileUpload.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    Messenger.Default.Send<AddCoursewareModel>(model);
                                    IxroVoMessageBox.Show(Application.Current.Resources["SaveSuccess"].ToString() + "！");
                                }));
                            }
                            else
                            {
                                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                                ucFileUpload.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    IxroVoMessageBox.Show(Application.Current.Resources["SaveError"].ToString() + "！");
                                }));
                            }
                            DeleteUploadRecord(iUploadGroupModel);
                        }
                    }
                    else
                    {
                        if (dic.Count != 0 && !string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                        {
                            var result = APIHelper.PostUploadRecord(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.UpdateCourseware, JsonHelper.ToJson(model), dic, getMethod, APIMethod.GetCoursewareInfo);
                            if (result != null && bool.Parse(result.ToString()))
                            {
                                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                                DeleteUploadRecord(iUploadGroupModel);
                            }
                            else
                            {
                                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                            }
                        }
                        else
                        {
                            var result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.UpdateCourseware, JsonHelper.ToJson(model), null, getMethod, APIMethod.GetCoursewareInfo);
                            if (result != null && bool.Parse(result.ToString()))
                            {
                                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                                ucFileUpload.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    Messenger.Default.Send<AddCoursewareModel>(model);
                                    IxroVoMessageBox.Show(Application.Current.Resources["SaveSuccess"].ToString() + "！");
                                }));
                            }
                            else
                            {
                                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                                ucFileUpload.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    IxroVoMessageBox.Show(Application.Current.Resources["SaveError"].ToString() + "！");
                                }));
                            }
                            DeleteUploadRecord(iUploadGroupModel);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
            }
        }

        /// <summary>
        /// 保存评课资源
        /// </summary>
        /// <param name="iResourceTypes">资源类型</param>
        /// <param name="iUploadGroupModel"></param>
        private void SaveResource(E_TeacherResource_Type iResourceTypes, UploadGroupModel iUploadGroupModel)
        {
            try
            {
                // A new Guid per call. IsShare is 1 when IsAddAutograph is set and 0 otherwise.
                // ResourceName is GroupContent taken as plain text.
                AddResourceModel resourceModel = new AddResourceModel()
                {
                    Id = Guid.NewGuid().ToString(),
                    IsShare = (iUploadGroupModel.IsAddAutograph ? 1 : 0),
                    ResourceName = iUploadGroupModel.GroupContent,
                    TeacherId = iUploadGroupModel.TeacherId,
                    ResourceType = iResourceTypes
                };
                Dictionary<string, string> fileDic = new Dictionary<string, string>();
                List<FileModel> fileList = new List<FileModel>();
                // Every file goes into FileList with its FileId, name and local path. It also goes
                // into the path map under the same FileType 2 rule as the other saves.
                foreach (var item in iUploadGroupModel.UploadFileList)
                {
                    fileList.Add(new FileModel
                    {
                        Id = item.FileId,
                        FileName = item.FileName,
                        FilePath = item.SavePath + item.SaveName
                    });
                    if (item.FileType == 2)
                    {
                        fileDic.Add(item.SavePath + item.SaveName, item.FileId);
                    }
                    else
                    {
                        fileDic.Add(item.SavePath + item.SaveName, string.Empty);
                    }
                }
                resourceModel.FileList = fileList.ToArray();
                if (fileDic.Count != 0 && !string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                {
                    var result = APIHelper.PostUploadRecord(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddResource, JsonHelper.ToJson(resourceModel), fileDic, APIMethod.GetPersonalResource);
                    if (result != null && bool.Parse(result.ToString()))
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                        DeleteUploadRecord(iUploadGroupModel);
                    }
                    else
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                    }
                }
                else
                {
                    var result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddResource, JsonHelper.ToJson(resourceModel), null, APIMethod.GetPersonalResource);
                    // Any non-null reply is success; it is parsed as a ResourceModel and
                    // broadcast.
                    if (result != null)
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                        ResourceModel model = JsonHelper.ToObject<ResourceModel>(result.ToString());
                        Messenger.Default.Send<ResourceModel>(model);
                    }
                    else
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                    }
                    DeleteUploadRecord(iUploadGroupModel);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
            }
        }

        /// <summary>
        /// 保存私信通信
        /// </summary>
        /// <param name="iUploadGroupModel"></param>
        private void SaveCommunication(UploadGroupModel iUploadGroupModel)
        {
        }

        /// <summary>
        /// 保存群发消息
        /// </summary>
        /// <param name="iUploadGroupModel"></param>
        private void SaveMoreCommunication(UploadGroupModel iUploadGroupModel)
        {
        }

        /// <summary>
        /// 保存班级相册
        /// </summary>
        /// <param name="iUploadGroupModel"></param>
        private void SaveClassAlbum(UploadGroupModel iUploadGroupModel)
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                List<AddPhotoModel> pics = new List<AddPhotoModel>();
                List<AddVideoModel> vids = new List<AddVideoModel>();
                // FileType 1 files become AddPhotoModel entries with an empty map value. FileType
                // 2 files become AddVideoModel entries mapped to their FileId. Files of any other
                // type are left out of both the request and the map.
                foreach (var item in iUploadGroupModel.UploadFileList)
                {
                    if (item.FileType == 1)
                    {
                        pics.Add(new AddPhotoModel()
                        {
                            PhotoName = item.FileName,
                            PhotoPath = item.SavePath + item.SaveName,
                            ShootDate = item.FileCreateDate.ToString(),
                            PhotoId = item.FileId
                        });
                        dic.Add(item.SavePath + item.SaveName, string.Empty);
                    }
                    else if (item.FileType == 2)
                    {
                        vids.Add(new AddVideoModel()
                        {
                            VideoId = item.FileId,
                            VideoName = item.FileName,
                            VideoPath = item.SavePath + item.SaveName,
                            ShootDate = item.FileCreateDate.ToString()
                        });
                        dic.Add(item.SavePath + item.SaveName, item.FileId);
                    }
                }
                // MoodId reuses GroupId, so unlike the Guid-based saves a retry sends the same id.
                // AlbumId comes from TargetId, and Content is GroupContent as plain text.
                AddMoodModel m = new AddMoodModel()
                {
                    MoodId = iUploadGroupModel.GroupId,
                    TeacherId = iUploadGroupModel.TeacherId,
                    ClassId = iUploadGroupModel.ClassId,
                    Content = iUploadGroupModel.GroupContent,
                    AlbumId = iUploadGroupModel.TargetId,
                    PhotoList = pics.ToArray(),
                    VideoList = vids.ToArray()
                };
                if (dic.Count != 0 && !string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                {
                    var result = APIHelper.PostUploadRecord(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddMood, JsonHelper.ToJson(m), dic, APIMethod.GetClassAlbumDynamic, APIMethod.GetClassAlbumList, APIMethod.GetPhotoListByAlbum, APIMethod.GetPhotoListByClass, APIMethod.GetVideoListByAlbum, APIMethod.GetVideoListByClass);
                    if (result != null && bool.Parse(result.ToString()))
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                        DeleteUploadRecord(iUploadGroupModel);
                    }
                    else
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                    }
                }
                else
                {
                    var result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddMood, JsonHelper.ToJson(m), null, APIMethod.GetClassAlbumDynamic, APIMethod.GetClassAlbumList, APIMethod.GetPhotoListByAlbum, APIMethod.GetPhotoListByClass, APIMethod.GetVideoListByAlbum, APIMethod.GetVideoListByClass);
                    // Any non-null reply is success; it is parsed as a DynamicModel and broadcast,
                    // as in SaveActivity.
                    if (result != null)
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                        DynamicModel model = JsonHelper.ToObject<DynamicModel>(result.ToString());
                        Messenger.Default.Send<DynamicModel>(model);
                    }
                    else
                    {
                        iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                    }
                    DeleteUploadRecord(iUploadGroupModel);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
            }
        }

        /// <summary>
        /// Runs when a group finishes uploading. The group is saved first, and then the next
        /// waiting group is started. Both steps happen under the same lock that Upload uses.
        /// </summary>
        /// <summary>
        /// 保存作品集
        /// </summary>
        /// <param name="iUploadGroupModel"></param>
        private void SaveWorkbook(UploadGroupModel iUploadGroupModel)
        {
            try
            {
                AddWorkbookModel model = JsonHelper.ToObject<AddWorkbookModel>(iUploadGroupModel.GroupContent);
                // A new opus set has no BookId yet; an edited one sends its own.
                string method = string.IsNullOrEmpty(model.BookId) ? APIMethod.AddWorkbook : APIMethod.UpdateWorkbook;
                // Every file maps to an empty string here, whatever its FileType.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                foreach (var item in iUploadGroupModel.UploadFileList)
                {
                    dic.Add(item.SavePath + item.SaveName, string.Empty);
                }
                // Both calls share one success test below: any non-null reply, with no bool parse.
                object result;
                if (dic.Count != 0 && !string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                {
                    result = APIHelper.PostUploadRecord(ConfigBase.SoftConfigInfo.ApiUrl, method, JsonHelper.ToJson(model), dic, APIMethod.GetWorkBookList);
                }
                else
                {
                    result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, method, JsonHelper.ToJson(model), null, APIMethod.GetWorkBookList);
                }
                if (result != null)
                {
                    // The message sent is the group's UploadGroupType value, posted to the UI
                    // thread through ucFileUpload, so the load command must have run first.
                    iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.已保存;
                    // The opus set editor waits for this message to close.
                    ucFileUpload.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Messenger.Default.Send<UploadGroupTypes>(iUploadGroupModel.UploadGroupType);
                    }));
                }
                else
                {
                    iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
                }
                // Runs after either outcome and for both calls; DeleteUploadRecord still removes
                // the record only when the group is 已保存.
                DeleteUploadRecord(iUploadGroupModel);
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
                iUploadGroupModel.UploadGroupStatus = UploadGroupStatus.保存失败;
            }
        }

        /// <summary>
        /// The lock is held for the whole save, including its network call. A group arriving
        /// through Upload therefore waits until the save returns before it is added. Run then sees
        /// the finished group's updated status when it chooses the next group.
        /// </summary>
        void groupModel_GroupUploadComplated(object sender, EventArgs e)
        {
            lock (o)
            {
                UploadCompleted((UploadGroupModel)sender);// sender就是UploadGroupModel实例
                Run();
            }
        }
        #endregion
    }
}
