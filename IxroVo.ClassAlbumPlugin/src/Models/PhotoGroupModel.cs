/*
 * Describes one uploaded photo group as a ViewModelBase: its uploader, description, first item,
 * item lists, and praise and comment counters. Only AdderPhotoUrl, PhotoAndVideo, IsPraise,
 * PraiseCount and CommentCount raise PropertyChanged. The other properties are plain fields, so a
 * view bound to them keeps the value it first read. Both lists start empty and are List<T>, which
 * sends no notifications when items are added or removed.
 */
using System;
using System.Collections.Generic;
using IxroVo.SharePluginLibrary.Models;
using GalaSoft.MvvmLight;

namespace IxroVo.ClassAlbumPlugin.Models
{
    public class PhotoGroupModel : ViewModelBase
    {
        /// <summary>
        /// Id
        /// </summary>
        private string id;
        /// <summary>
        /// 组名
        /// </summary>
        private string groupName;
        /// <summary>
        /// 创建时间
        /// </summary>
        private DateTime addTime;
        /// <summary>
        /// 上传人头像
        /// </summary>
        private string adderPhotoUrl;
        /// <summary>
        /// 上传人id
        /// </summary>
        private string adderId;
        /// <summary>
        /// 上传人
        /// </summary>
        private string adder;
        /// <summary>
        /// 描述
        /// </summary>
        private string groupDes;
        /// <summary>
        /// 首张图片
        /// </summary>
        private PhotoAndVideoModel photoAndVideo;
        /// <summary>
        /// 相册集图片
        /// </summary>
        private List<PhotoAndVideoModel> photoAndVideoList=new List<PhotoAndVideoModel>();
        /// <summary>
        /// 相册集图片数量
        /// </summary>
        private int photoAndVideoCount;
        /// <summary>
        /// 相册所有的图片
        /// </summary>
        private List<PhotoAndVideoModel> allPhotoAndVideo = new List<PhotoAndVideoModel>();
        /// <summary>
        /// 我点赞
        /// </summary>
        private bool isPraise;
        /// <summary>
        /// 点赞数
        /// </summary>
        private int praiseCount;
        /// <summary>
        /// 评论数
        /// </summary>
        private int commentCount;

        /// <summary>
        /// Id, GroupName and AddTime raise no change notification, so a bound view is not told when
        /// they are assigned after binding.
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        public DateTime AddTime
        {
            get { return addTime; }
            set { addTime = value; }
        }
        public string AdderPhotoUrl
        {
            get { return adderPhotoUrl; }
            set
            {
                adderPhotoUrl = value;
                RaisePropertyChanged("AdderPhotoUrl");
            }
        }
        public string AdderId
        {
            get { return adderId; }
            set { adderId = value; }
        }
        public string Adder
        {
            get { return adder; }
            set { adder = value; }
        }

        public string GroupDes
        {
            get { return groupDes; }
            set { groupDes = value; }
        }

        /// <summary>
        /// PhotoAndVideo is a separate reference from the lists; nothing here sets it to the first
        /// element of PhotoAndVideoList or keeps the two in step.
        /// </summary>
        public PhotoAndVideoModel PhotoAndVideo
        {
            get { return photoAndVideo; }
            set
            {
                photoAndVideo = value;
                RaisePropertyChanged("PhotoAndVideo");
            }
        }

        /// <summary>
        /// The setter can store null, after which the getter returns null instead of the initial
        /// empty list.
        /// </summary>
        public List<PhotoAndVideoModel> PhotoAndVideoList
        {
            get { return photoAndVideoList; }
            set { photoAndVideoList = value; }
        }

        /// <summary>
        /// PhotoAndVideoCount is stored, not computed: with three items in PhotoAndVideoList it
        /// still reads 0 until a caller assigns 3.
        /// </summary>
        public int PhotoAndVideoCount
        {
            get { return photoAndVideoCount; }
            set { photoAndVideoCount = value; }
        }

        /// <summary>
        /// AllPhotoAndVideo is a second, independent list, so adding to one list does not change
        /// the other.
        /// </summary>
        public List<PhotoAndVideoModel> AllPhotoAndVideo
        {
            get { return allPhotoAndVideo; }
            set { allPhotoAndVideo = value; }
        }
        /// <summary>
        /// IsPraise and PraiseCount are set separately, so setting IsPraise to true leaves
        /// PraiseCount unchanged unless the caller also increments it.
        /// </summary>
        public bool IsPraise
        {
            get { return isPraise; }
            set
            {
                isPraise = value;
                RaisePropertyChanged("IsPraise");
            }
        }

        public int PraiseCount
        {
            get { return praiseCount; }
            set
            {
                praiseCount = value;
                RaisePropertyChanged("PraiseCount");
            }
        }

        public int CommentCount
        {
            get { return commentCount; }
            set
            {
                commentCount = value;
                RaisePropertyChanged("CommentCount");
            }
        }
    }
}
