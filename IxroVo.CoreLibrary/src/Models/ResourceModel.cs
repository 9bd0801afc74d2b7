using Newtonsoft.Json;
using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// Resource as returned by the service, with counts and per-user flags; IsSelf, IsGood and
    /// IsShare are int flags, not bool, so JSON must carry numbers.
    /// </summary>
    public class ResourceModel
    {
        /// <summary>
        /// ID
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }
        /// <summary>
        /// 资源名
        /// </summary>
        [JsonProperty(PropertyName = "ResourceName")]
        public string ResourceName { get; set; }
        /// <summary>
        /// 资源封面路径
        /// </summary>
        [JsonProperty(PropertyName = "CoverImg")]
        public string CoverImg { get; set; }

        /// <summary>
        /// 资源类型
        /// </summary>
        [JsonProperty(PropertyName = "TypeId")]
        public E_TeacherResource_Type TypeId { get; set; }

        /// <summary>
        /// 教师名字
        /// </summary>
        [JsonProperty(PropertyName = "TeacherName")]
        public string TeacherName { get; set; }
        /// <summary>
        /// 教师头像路径
        /// </summary>
        [JsonProperty(PropertyName = "HeadPhoto")]
        public string HeadPhoto { get; set; }
        /// <summary>
        /// 点赞数
        /// </summary>
        [JsonProperty(PropertyName = "GoodNum")]
        public int GoodNum { get; set; }
        /// <summary>
        /// 评论数
        /// </summary>
        [JsonProperty(PropertyName = "CommentNum")]
        public int CommentNum { get; set; }
        /// <summary>
        /// 下载数
        /// </summary>
        [JsonProperty(PropertyName = "DownloadNum")]
        public int DownloadNum { get; set; }
        /// <summary>
        /// 文件个数
        /// </summary>
        [JsonProperty(PropertyName = "FileNum")]
        public int FileNum { get; set; }
        /// <summary>
        /// 0表示非本人的,1表示本人的
        /// </summary>
        [JsonProperty(PropertyName = "IsSelf")]
        public int IsSelf { get; set; }
        /// <summary>
        /// 上传日期
        /// </summary>
        [JsonProperty(PropertyName = "AddDate")]
        public DateTime AddDate { get; set; }
        /// <summary>
        /// 添加人ID
        /// </summary>
        [JsonProperty(PropertyName = "AdderId")]
        public string AdderId { get; set; }
        /// <summary>
        /// 上传时间所在用户的时区时间
        /// </summary>
        [JsonProperty(PropertyName = "ShowTime")]
        public string ShowTime { get; set; }
        /// <summary>
        /// 是否点赞(1代表已点赞，0代表为未点赞)
        /// </summary>
        [JsonProperty(PropertyName = "IsGood")]
        public int IsGood { get; set; }
        /// <summary>
        /// 是否分享
        /// </summary>
        [JsonProperty(PropertyName = "IsShare")]
        public int IsShare { get; set; }
        /// <summary>
        /// 资源文件列表
        /// </summary>
        [JsonProperty(PropertyName = "FileList")]
        public FileModel[] FileList { get; set; }
    }
}
