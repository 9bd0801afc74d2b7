/*
 * Holds one shared resource for display: its name, type and cover image, sharer details, add date
 * and display time, counts of files, likes, downloads and comments, flags for like state, own
 * share and share, and its files as ResFileModel items. Most setters raise PropertyChanged through
 * ViewModelBase, but Id and SharerId do not, so bound views miss later changes to those two. No
 * property is derived from another here, and callers fill each one.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;

namespace IxroVo.ResourceCenterPlugin.Models
{
    public class ResModel : ViewModelBase
    {
        private string id;
       /// <summary>
        /// 取得或者设置资源ID
       /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
       /// <summary>
        /// 取得或者设置资源名
       /// </summary>
        private string resourceName;
        public string ResourceName
        {
            get { return resourceName; }
            set { resourceName = value; RaisePropertyChanged("ResourceName"); }
        }
       /// <summary>
        /// 取得或者设置资源分享人姓名
       /// </summary>
        private string resourceSharer;
        public string ResourceSharer
        {
            get { return resourceSharer; }
            set { resourceSharer = value; RaisePropertyChanged("ResourceSharer"); }
        }
        private string sharerId;

        public string SharerId
        {
            get { return sharerId; }
            set { sharerId = value; }
        }
       /// <summary>
        /// 取得或者设置资源分享人头像
       /// </summary>
        private string sharerPhoto;
        public string SharerPhoto
        {
            get { return sharerPhoto; }
            set { sharerPhoto = value; RaisePropertyChanged("SharerPhoto"); }
        }
       /// <summary>
        /// 取得或者设置资源添加日期
       /// </summary>
        private DateTime addDate;
        public DateTime AddDate
        {
            get { return addDate; }
            // AddDate and ShowTime are stored apart, and nothing in this class formats AddDate
            // into ShowTime, so changing one leaves the other as it was.
            set { addDate = value; RaisePropertyChanged("AddDate"); }
        }
       /// <summary>
        /// 取得或设置显示时间
       /// </summary>
        private string showTime;
        public string ShowTime
        {
            get { return showTime; }
            set { showTime = value; RaisePropertyChanged("ShowTime"); }
        }
       /// <summary>
        /// 取得或者设置资源的文件列表
       /// </summary>
        private List<ResFileModel> resourceFileList;
        public List<ResFileModel> ResourceFileList
        {
            get { return resourceFileList; }
            // Only replacing the whole list raises the event. Adding or removing items in the
            // List<T> sends no notification, so a bound view needs a new list instance to refresh.
            set { resourceFileList = value; RaisePropertyChanged("ResourceFileList"); }
        }
       /// <summary>
        /// 取得或者设置资源文件数
       /// </summary>
        private int fileCount;
        public int FileCount
        {
            get { return fileCount; }
            // FileCount is a separate number, not read from ResourceFileList.Count, so it keeps
            // whatever value the caller last set even after the list changes.
            set { fileCount = value; RaisePropertyChanged("FileCount"); }
        }
       /// <summary>
        /// 取得或设置true:已赞，false:未赞
       /// </summary>
        private bool isPraise;
        public bool IsPraise
        {
            get { return isPraise; }
            // IsPraise and PraiseCount are independent fields, and toggling IsPraise does not move
            // PraiseCount. A like action must set both, for example setting IsPraise to true and
            // PraiseCount from 5 to 6.
            set { isPraise = value; RaisePropertyChanged("IsPraise"); }
        }
    
      
       /// <summary>
        /// 取得或设置赞数
       /// </summary>
        private int praiseCount;
        public int PraiseCount
        {
            get { return praiseCount; }
            set { praiseCount = value; RaisePropertyChanged("PraiseCount"); }
        }
       /// <summary>
        /// 取得或设置资源封面图
       /// </summary>
        private string resourceFaceUrl;
        public string ResourceFaceUrl
        {
            get { return resourceFaceUrl; }
            set { resourceFaceUrl = value; RaisePropertyChanged("ResourceFaceUrl"); }
        }
       /// <summary>
        /// 取得或设置资源类型
       /// </summary>
        private string resourceType;
        public string ResourceType
        {
            get { return resourceType; }
            set { resourceType = value; RaisePropertyChanged("ResourceType"); }
        }
       /// <summary>
        /// 取得或设置下载次数
       /// </summary>
        private int downloadCount;
        public int DownloadCount
        {
            get { return downloadCount; }
            set { downloadCount = value; RaisePropertyChanged("DownloadCount"); }
        }
        /// <summary>
        /// 取得或设置评论次数
        /// </summary>
        private int commentCount;
        public int CommentCount
        {
            get { return commentCount; }
            // The count setters accept any int, including negatives, because no range is enforced
            // here.
            set { commentCount = value; RaisePropertyChanged("CommentCount"); }
        }
       /// <summary>
        /// 取得或设置是否为自己分享的资源
       /// </summary>
        private bool isSelf;
        public bool IsSelf
        {
            get { return isSelf; }
            // IsSelf and IsShare are plain flags set by the caller, and nothing here relates them
            // to SharerId or to each other.
            set { isSelf = value; RaisePropertyChanged("IsSelf"); }
        }
        /// <summary>
        /// 取得或设置是否为分享
        /// </summary>
        private bool isShare;
        public bool IsShare
        {
            get { return isShare; }
            set { isShare = value; RaisePropertyChanged("IsShare"); }
        }
    }
}
