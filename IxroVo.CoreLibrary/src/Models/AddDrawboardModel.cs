using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 添加画板请求模型。
    /// </summary>
    public class AddDrawboardModel
    {
        /// <summary>
        /// 画板主键
        /// </summary>
        [JsonProperty("Id")]
        public string Id { get; set; }
        /// <summary>
        /// 画板名
        /// </summary>
        [JsonProperty("DrawboardName")]
        public string DrawboardName { get; set; }

        /// <summary>
        /// 画板缩略图
        /// </summary>
        [JsonProperty("ImagePath")]
        public string ImagePath { get; set; }

        /// <summary>
        /// 所属班级
        /// </summary>
        [JsonProperty("ClassId")]
        public string ClassId { get; set; }

        /// <summary>
        /// 添加人
        /// </summary>
        [JsonProperty("TeacherId")]
        public string TeacherId { get; set; }

        /// <summary>
        /// 上课时是否同步 1是 0 否
        /// </summary>
        [JsonProperty("IsShare")]
        public int IsShare { get; set; }

        /// <summary>
        /// 本次课程主键
        /// </summary>
        [JsonProperty("CourseId")]
        public string CourseId { get; set; }
    }
}
