/*
 * Describes one image attached to a class record: its id, name, local path, server paths for the
 * full image and thumbnail, and a class-record flag. The opt-in setting makes Json.NET write and
 * read only members that carry JsonProperty. ThumbImageSource therefore stays out of the JSON and
 * is null after deserialization.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Media;

namespace IxroVo.SharePluginLibrary.Models
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class ClassRecordImageModel : ViewModelBase
    {
        [JsonProperty(PropertyName = "Id")]
        /// <summary>
        /// 图片id
        /// </summary>
        public String Id { get; set; }

        [JsonProperty(PropertyName = "ImageName")]
        /// <summary>
        /// 图片名称
        /// </summary>
        public String ImageName { get; set; }

        /// <summary>
        /// Only this path raises a change notification, so a view bound to it updates when a local
        /// copy is set.
        /// </summary>
        private string localImagePath;
        [JsonProperty(PropertyName = "LocalImagePath")]
        /// <summary>
        /// 本地地址
        /// </summary>
        public string LocalImagePath
        {
            get { return localImagePath; }
            set { localImagePath = value; RaisePropertyChanged("LocalImagePath"); }
        }


        [JsonProperty(PropertyName = "ImagePath")]
        /// <summary>
        /// 原图服务器地址
        /// </summary>
        public String ImagePath { get; set; }

        [JsonProperty(PropertyName = "ThumbImagePath")]
        /// <summary>
        /// 缩略图服务器地址
        /// </summary>
        public String ThumbImagePath { get; set; }

        [JsonProperty(PropertyName = "IsClassRecord")]
        /// <summary>
        /// 是否上课记录附带图片
        /// </summary>
        public bool IsClassRecord { get; set; }

        /// <summary> 
        /// 非Json属性 
        /// </summary> 
        public ImageSource ThumbImageSource { get; set; }
    }
}
