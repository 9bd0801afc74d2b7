using Newtonsoft.Json;
using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 添加课程（教师课表）
    /// </summary>
    public class AddCourseTableModel
    {
        /// <summary>
        /// 课表ID
        /// </summary>
        [JsonProperty("CourseTableId")]
        public string CourseTableId { get; set; }

        /// <summary>
        /// 课件ID
        /// </summary>
        [JsonProperty("CoursewareId")]
        public string CoursewareId { get; set; }

        /// <summary>
        /// 课程名
        /// </summary>
        [JsonProperty("CourseName")]
        public string CourseName { get; set; }

        /// <summary>
        /// 教师Id
        /// </summary>
        [JsonProperty("TeacherId")]
        public string TeacherId { get; set; }

        /// <summary>
        /// 班级Id
        /// </summary>
        [JsonProperty("ClassId")]
        public string ClassId { get; set; }

        /// <summary>
        /// 年级Id
        /// </summary>
        [JsonProperty("GradeId")]
        public string GradeId { get; set; }

        /// <summary>
        /// 课程日期
        /// </summary>
        [JsonProperty("CourseDate")]
        public DateTime CourseDate { get; set; }

        /// <summary>
        /// 课节
        /// </summary>
        [JsonProperty("Nood")]
        public E_Nood Nood { get; set; }
    }
}
