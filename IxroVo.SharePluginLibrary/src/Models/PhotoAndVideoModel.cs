/*
 * Holds one photo or video entry as a bindable MvvmLight view model, with IDs, name, thumbnail,
 * original and file URLs, a type flag and the add time. Only ThumbImageUrl and FileUrl raise
 * PropertyChanged when set. Every other property stores its value silently, so a bound view sees
 * later changes to them only when it binds again.
 */
using System;

namespace IxroVo.SharePluginLibrary.Models
{
    /// <summary>
    /// 图片视频Model
    /// </summary>
    public class PhotoAndVideoModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Public Members
        /// <summary>
        /// 文件ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 添加者ID（教师ID）
        /// </summary>
        public string AdderId { get; set; }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// 文件略缩图URL
        /// </summary>
        public string ThumbImageUrl
        {
            get { return thumbImageUrl; }
            set
            {
                thumbImageUrl = value; 
                // The string passed must match the property name exactly, because bindings look up
                // the changed property by this name.
                RaisePropertyChanged("ThumbImageUrl");
            }
        }
        /// <summary>
        /// 文件原图URL
        /// </summary>
        public string OraginalUrl
        {
            get { return oraginalUrl; }
            set
            {
                oraginalUrl = value;
            }
        }
        /// <summary>
        /// 文件Url
        /// </summary>
        public string FileUrl
        {
            get { return fileUrl; }
            set
            {
                fileUrl = value;
                RaisePropertyChanged("FileUrl");
            }
        }
        /// <summary>
        /// 图片和视频类型 （0：图片 1： 视频）
        /// </summary>
        public int IsPhotoOrVideo
        {
            // The type code is stored as given, and nothing here checks that it is 0 or 1.
            get { return isPhotoOrVideo; }
            set { isPhotoOrVideo = value; }
        }
        /// <summary>
        /// 添加文件时间
        /// </summary>
        public DateTime AddTime { get; set; }
        #endregion

        #region Private Members
        private string name;
        private string thumbImageUrl;
        private string oraginalUrl;
        private string fileUrl;
        private int isPhotoOrVideo;
        #endregion
    }
}
