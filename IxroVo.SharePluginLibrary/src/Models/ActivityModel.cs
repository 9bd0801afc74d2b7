/*
 * Holds one activity's display data as an MVVM Light view model: ids, creator details, time,
 * description, cover link, and praise and comment figures. Only the creator photo, cover link,
 * praise flag and the two counts raise change notifications when set. A bound view therefore
 * refreshes for those values alone, and the rest should be filled before binding.
 */
using System;
using GalaSoft.MvvmLight;

namespace IxroVo.SharePluginLibrary.Models
{
    public class ActivityModel : ViewModelBase
    {
        /// <summary>
        /// Id
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// Backing field for ActivityName; its setter raises no notification, so a bound view does
        /// not see later changes.
        /// </summary>
        private string activityName;
        /// <summary>
        /// 活动名称
        /// </summary>
        public string ActivityName
        {
            get { return activityName; }
            set { activityName = value; }
        }

        /// <summary>
        /// 活动创建人id
        /// </summary>
        public String CreaterId { get; set; }

        private string activityCreater;
        /// <summary>
        /// 活动创建人
        /// </summary>
        public string ActivityCreater
        {
            get { return activityCreater; }
            set { activityCreater = value; }
        }

        private string createrPhoto;
        /// <summary>
        /// 活动创建人头像
        /// </summary>
        public string CreaterPhoto
        {
            get { return createrPhoto; }
            // The string passed to RaisePropertyChanged must match the property name exactly, or
            // bindings on CreaterPhoto will not update; the same holds for every other notifying
            // setter here.
            set { createrPhoto = value; RaisePropertyChanged("CreaterPhoto"); }
        }

        private DateTime activityTime;
        /// <summary>
        /// 活动时间
        /// </summary>
        public DateTime ActivityTime
        {
            get { return activityTime; }
            set { activityTime = value; }
        }

        private string activityDescription;
        /// <summary>
        /// 活动描述
        /// </summary>
        public string ActivityDescription
        {
            get { return activityDescription; }
            set { activityDescription = value; }
        }

        private string activityFaceUrl;
        /// <summary>
        /// 活动封面链接
        /// </summary>
        public string ActivityFaceUrl
        {
            get { return activityFaceUrl; }
            set { activityFaceUrl = value; RaisePropertyChanged("ActivityFaceUrl"); }
        }

        private bool isPraise;
        /// <summary>
        /// 点赞了
        /// </summary>
        public bool IsPraise
        {
            get { return isPraise; }
            // The flag and PraiseCount are set by separate setters and nothing here keeps them
            // consistent, so a caller that toggles a praise sets both.
            set { isPraise = value; RaisePropertyChanged("IsPraise"); }
        }

        private int praiseCount;
        /// <summary>
        /// 活动点赞人数
        /// </summary>
        public int PraiseCount
        {
            get { return praiseCount; }
            set { praiseCount = value; RaisePropertyChanged("PraiseCount"); }
        }

        private int commentCount;
        /// <summary>
        /// 活动评论人数
        /// </summary>
        public int CommentCount
        {
            get { return commentCount; }
            set { commentCount = value; RaisePropertyChanged("CommentCount"); }
        }

        /// <summary>
        /// 活动添加人
        /// </summary>
        public String AdderId { get; set; }
    }
}
