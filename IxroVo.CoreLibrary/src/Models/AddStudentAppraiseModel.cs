using IxroVo.CoreLibrary.Models.Record;
using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 学生评价实体
    /// </summary>
    public class AddStudentAppraiseModel
    {
        /// <summary>
        /// 评价ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentId { get; set; }

        /// <summary>
        /// 评价等级
        /// </summary>
        public LevelModel AppraiseLevel { get; set; }

        /// <summary>
        /// 教师ID
        /// </summary>
        public string TeacherId { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassId { get; set; }

        /// <summary>
        /// 课程ID
        /// </summary>
        public string CourseId { get; set; }

        /// <summary>
        /// 评价时间
        /// </summary>
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 评价内容
        /// </summary>
        public string Content { get; set; }
    }
}
