using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 课程评价实体
    /// </summary>
    public class CourseAppraiseModel
    {
        /// <summary>
        /// 学生ID
        /// </summary>
        [JsonProperty("StudentId")]
        public string StudentId { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        [JsonProperty("StudentName")]
        public string StudentName { get; set; }

        /// <summary>
        /// 学生头像
        /// </summary>
        [JsonProperty("HeaderPhoto")]
        public string HeaderPhoto { get; set; }

        /// <summary>
        /// 评价内容
        /// </summary>
        [JsonProperty("AppraiseContent")]
        public string AppraiseContent { get; set; }
    }
}
