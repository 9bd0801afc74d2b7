/*
 * Uploads a group of files one after another and reports when the whole group has finished.
 * StartGroupUpload calls Upload, which starts the first waiting or paused file. Each file's
 * FileUploadComplated comes back to item_FileUploadComplated. That handler counts a successful
 * file and either starts the next one or, once every file has an end state, marks the group done
 * and raises GroupUploadComplated. StopGroupUpload stops every file and sets the group back to
 * waiting, and the overload that takes a model restarts a single file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxroVo.CoreLibrary.PublicLib;

namespace IxroVo.SharePluginLibrary.Models
{
    /// <summary>
    /// 上传文件组Model
    /// </summary>
    public class UploadGroupModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Public Members
        /// <summary>
        /// 组ID
        /// </summary>
        public string GroupId { get; set; }
        /// <summary>
        /// 返回Key或者UploadModel的Key
        /// </summary>
        public string TargetId { get; set; }
        /// <summary>
        ///  回复内容（用于回复）
        /// </summary>
        public string GroupContent { get; set; }
        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassId { get; set; }
        /// <summary>
        /// 教师ID
        /// </summary>
        public string TeacherId { get; set; }

        /// <summary>
        /// 是否添加签名（0或者1）
        /// </summary>
        public bool IsAddAutograph { get; set; }

        /// <summary>
        /// 上传组类型
        /// </summary>
        public UploadGroupTypes UploadGroupType { get; set; }
        /// <summary>
        /// 上传组的等级（为保证上传按顺序；class为1，notice为2）
        /// </summary>
        public int UploadGroupLevel { get; set; }

        /// <summary>
        /// 上传已完成的数量
        /// </summary>
        public int UploadedCount
        {
            get { return uploadedCount; }
            set
            {
                // Within this class only item_FileUploadComplated increments this count.
                // UploadTotalCount is not updated here, so keeping the two consistent is up to the
                // caller.
                uploadedCount = value;
                RaisePropertyChanged("UploadedCount");
            }
        }

        /// <summary>
        /// 总数
        /// </summary>
        public int UploadTotalCount { get; set; }

        /// <summary>
        /// 上传状态
        /// </summary>
        public UploadGroupStatus UploadGroupStatus
        {
            get { return uploadGroupStatus; }
            set
            {
                uploadGroupStatus = value;
                RaisePropertyChanged("UploadGroupStatus");
            }
        }

        /// <summary>
        /// 上传文件列表
        /// </summary>
        public List<UploadFileModel> UploadFileList
        {
            get { return uploadFileList; }
            set { uploadFileList = value; }
        }

        /// <summary>
        /// 文件组上传完成
        /// </summary>
        public event EventHandler GroupUploadComplated;
        #endregion
        #region Private Members

        /// <summary>
        /// 数量
        /// </summary>
        private int uploadedCount;

        /// <summary>
        /// 上传状态
        /// </summary>
        private UploadGroupStatus uploadGroupStatus;
        /// <summary>
        /// 上传文件列表
        /// </summary>
        private List<UploadFileModel> uploadFileList;
        #endregion

        #region Public Methods

        /// <summary>
        /// 开始文件组上传
        /// </summary>
        public void StartGroupUpload()
        {
            // With no file list set, nothing starts and the status stays as it was.
            if (uploadFileList != null)
            {
                Upload();
            }
        }
        /// <summary>
        /// 开始子文件上传（用于暂停上传后开始）
        /// </summary>
        /// <param name="model"></param>
        public void StartGroupUpload(UploadFileModel model)
        {
            UploadGroupStatus = UploadGroupStatus.正在上传;
            // Removing the handler before adding it keeps exactly one subscription, so a file
            // restarted several times raises only one group callback per completion.
            model.FileUploadComplated -= item_FileUploadComplated;
            model.FileUploadComplated += new EventHandler(item_FileUploadComplated);
            model.StartTask();
        }

        /// <summary>
        /// 停止文件组上传
        /// </summary>
        public void StopGroupUpload()
        {
            // The status is set before any file is stopped. Files that were never started have no
            // task, so their StopTask does nothing.
            UploadGroupStatus = UploadGroupStatus.等待上传;
            foreach (var item in this.UploadFileList)
            {
                item.StopTask();
            }
        }
        #endregion
        #region Event Methods
        /// <summary>
        /// 文件上传完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void item_FileUploadComplated(object sender, EventArgs e)
        {
            var item = (UploadFileModel)sender;
            // Only a file that finishes in 完成 advances the group. Any other final state leaves the
            // count and the queue untouched in this handler.
            if (item.State == TransferCodeState.完成)
            {
                UploadedCount = UploadedCount + 1;
                // The group counts as finished when every file is in one of the four end states
                // 文件不存在, 上传失败, 转码失败 or 完成, so failed files do not hold it open. For example, with
                // three files where one failed and two completed, this is true after the second
                // success.
                if (this.UploadFileList.All(t => t.State == TransferCodeState.文件不存在 || t.State == TransferCodeState.上传失败 || t.State == TransferCodeState.转码失败 || t.State == TransferCodeState.完成))
                {
                    UploadGroupStatus = UploadGroupStatus.上传完成;
                    OnGroupUploadComplated();
                }
                else
                {
                    // Otherwise the next waiting or paused file is started, which keeps uploads
                    // strictly one at a time.
                    Upload();
                }
            }
        }

        #endregion
        #region Private Methods

        #region Event Methods

        public void OnGroupUploadComplated()
        {
            // The event is raised with null event args and this group as sender.
            if (GroupUploadComplated != null)
                GroupUploadComplated(this, null);
        }
        #endregion

        /// <summary>
        /// 上传文件
        /// </summary>
        private void Upload()
        {
            // Picks the first file in list order that is 等待上传 or 暂停中; if none is left, nothing
            // starts and the status is unchanged.
            UploadFileModel model = this.UploadFileList.FirstOrDefault(t => t.State == TransferCodeState.等待上传 || t.State == TransferCodeState.暂停中);
            if (model != null)
            {
                UploadGroupStatus = UploadGroupStatus.正在上传;
                model.FileUploadComplated -= item_FileUploadComplated;
                model.FileUploadComplated += new EventHandler(item_FileUploadComplated);
                model.StartTask();
            }
        }
        #endregion
    }
}
