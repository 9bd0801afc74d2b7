using System;
using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 授课记录数据模型
    /// </summary>
    public class CourseRecordModel
    {
        /// <summary>
        /// 授课记录ID
        /// </summary>
        [JsonProperty("RecordId")]
        public string RecordId { get; set; }

        /// <summary>
        /// 课件ID
        /// </summary>
        [JsonProperty("CoursewareId")]
        public string CoursewareId { get; set; }

        /// <summary>
        /// 来源ID
        /// </summary>
        [JsonProperty("OriginalId")]
        public string OriginalId { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        [JsonProperty("ClassId")]
        public string ClassId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        [JsonProperty("ClassName")]
        public string ClassName { get; set; }

        /// <summary>
        /// 教师ID
        /// </summary>
        [JsonProperty("TeacherId")]
        public string TeacherId { get; set; }

        /// <summary>
        /// 授课日期
        /// </summary>
        [JsonProperty("CourseDate")]
        public DateTime CourseDate { get; set; }

        /// <summary>
        /// 授课总结
        /// </summary>
        [JsonProperty("Summary")]
        public string Summary { get; set; }

        /// <summary>
        /// 是否分享 0:不分享 1:分享
        /// </summary>
        [JsonProperty("IsShare")]
        public int IsShare { get; set; }

        /// <summary>
        /// 画板列表
        /// </summary>
        [JsonProperty("DrawboardList")]
        public CommonImageModel[] DrawboardList { get; set; }

        /// <summary>
        /// 评价列表
        /// </summary>
        [JsonProperty("AppraiseList")]
        public CourseAppraiseModel[] AppraiseList { get; set; }

        /// <summary>
        /// 课程图片列表
        /// </summary>
        [JsonProperty("PhotoList")]
        public CommonImageModel[] PhotoList { get; set; }
    }
}
