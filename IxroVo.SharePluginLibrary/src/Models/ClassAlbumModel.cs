/*
 * Represents a class photo album for binding: name, description, cover, media counts and three
 * observable collections of photo and video items. Name, cover and the two counts raise change
 * notifications; the default flag, ids, description and the collection properties do not. The
 * counts are stored apart from the collections, so nothing here makes PhotoCount or VideoCount
 * match the number of items in the lists.
 */
using GalaSoft.MvvmLight;
using System;

namespace IxroVo.SharePluginLibrary.Models
{
    public class ClassAlbumModel : ViewModelBase
    {

        /// <summary>
        /// 是否为默认班级相册
        /// </summary>
        private bool isDefault = false;
        /// <summary>
        /// Starts false; its setter raises no notification, so a bound view does not pick up later
        /// changes.
        /// </summary>
        public bool IsDefault
        {
            get { return isDefault; }
            set { isDefault = value; }
        }

        /// <summary>
        /// 班级相册id
        /// </summary>
        public String AlbumId { get; set; }

        private string albumName;
        /// <summary>
        /// 相册名称
        /// </summary>
        public string AlbumName
        {
            get { return albumName; }
            set { albumName = value; RaisePropertyChanged("AlbumName"); }
        }

        /// <summary>
        /// 相册描述
        /// </summary>
        public String AlbumDec { get; set; }

        /// <summary>
        /// Backing field for AlbumFaceUrl, whose setter announces the change under the property
        /// name, not this field's name.
        /// </summary>
        private string ablumFaceUrl;
        /// <summary>
        /// 相册封面
        /// </summary>
        public string AlbumFaceUrl
        {
            get { return ablumFaceUrl; }
            set { ablumFaceUrl = value; RaisePropertyChanged("AlbumFaceUrl"); }
        }

        private int photoCount;
        /// <summary>
        /// 照片数量
        /// </summary>
        public int PhotoCount
        {
            get { return photoCount; }
            set { photoCount = value; RaisePropertyChanged("PhotoCount"); }
        }

        private int videoCount;
        /// <summary>
        /// 视频数量
        /// </summary>
        public int VideoCount
        {
            get { return videoCount; }
            set { videoCount = value; RaisePropertyChanged("VideoCount"); }
        }

        /// <summary>
        /// 相册照片视频列表
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<PhotoAndVideoModel> photoAndVideoList = new System.Collections.ObjectModel.ObservableCollection<PhotoAndVideoModel>();
        /// <summary>
        /// The collection is created up front, so binding or adding to a new instance never meets
        /// null; added items raise collection events, but replacing the whole collection through
        /// this setter sends no property notification, so a bound view keeps the old one.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<PhotoAndVideoModel> PhotoAndVideoList
        {
            get { return photoAndVideoList; }
            set { photoAndVideoList = value; }
        }

        /// <summary>
        /// 照片
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<PhotoAndVideoModel> photoList = new System.Collections.ObjectModel.ObservableCollection<PhotoAndVideoModel>();
        /// <summary>
        /// Holds photos apart from PhotoAndVideoList; adding an item here does not add it to the
        /// combined list, so callers fill each collection they need.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<PhotoAndVideoModel> PhotoList
        {
            get { return photoList; }
            set { photoList = value; }
        }

        /// <summary>
        /// 视频
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<PhotoAndVideoModel> videoList = new System.Collections.ObjectModel.ObservableCollection<PhotoAndVideoModel>();
        public System.Collections.ObjectModel.ObservableCollection<PhotoAndVideoModel> VideoList
        {
            get { return videoList; }
            set { videoList = value; }
        }
    }
}
