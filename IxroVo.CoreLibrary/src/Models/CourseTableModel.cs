using Newtonsoft.Json;
using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 课表
    /// </summary>
    public class CourseTableModel
    {
        /// <summary>
        /// 课程ID
        /// </summary>
        [JsonProperty("CourseId")]
        public string CourseId { get; set; }

        /// <summary>
        /// 课程名字
        /// </summary>
        [JsonProperty("CourseName")]
        public string CourseName { get; set; }

        /// <summary>
        /// 课件ID
        /// </summary>
        [JsonProperty("CoursewareId")]
        public string CoursewareId { get; set; }

        /// <summary>
        /// 课程日期
        /// </summary>
        [JsonProperty("CourseDate")]
        public DateTime CourseDate { get; set; }

        /// <summary>
        /// 课节
        /// </summary>
        [JsonProperty("Nood")]
        public int Nood { get; set; }

        /// <summary>
        /// 是否为教师安排
        /// </summary>
        [JsonProperty("IsTeacherArrange")]
        public int IsTeacherArrange { get; set; }

        /// <summary>
        /// 新课件Id
        /// </summary>
        [JsonProperty("NewCoursewareId")]
        public string NewCoursewareId { get; set; }
    }
}
