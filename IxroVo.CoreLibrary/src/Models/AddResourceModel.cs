/*
 * Describes a new teacher resource sent as JSON: its name, type, description, owner, share flag,
 * comma-separated tags and attached files. Each value sits under a JSON key equal to the property
 * name.
 */
using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// There is no constructor or validation here, so Newtonsoft.Json leaves any missing key at its
    /// default: IsShare becomes 0 and FileList stays null.
    /// </summary>
    public class AddResourceModel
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
        /// 资源类型
        /// </summary>
        [JsonProperty(PropertyName = "ResourceType")]
        public E_TeacherResource_Type ResourceType { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        [JsonProperty(PropertyName = "Des")]
        public string Des { get; set; }
        /// <summary>
        /// 教师ID
        /// </summary>
        [JsonProperty(PropertyName = "TeacherId")]
        public string TeacherId { get; set; }
        /// <summary>
        /// 是否分享
        /// </summary>
        [JsonProperty(PropertyName = "IsShare")]
        public int IsShare { get; set; }
        /// <summary>
        /// 标签,多个标签英文逗号隔开
        /// </summary>
        [JsonProperty(PropertyName = "Tags")]
        public string Tags { get; set; }
        /// <summary>
        /// Each entry is a FileModel written as a nested JSON object, so an empty array gives []
        /// while a null array gives null.
        /// </summary>
        [JsonProperty(PropertyName = "FileList")]
        public FileModel[] FileList { get; set; }
    }
}
