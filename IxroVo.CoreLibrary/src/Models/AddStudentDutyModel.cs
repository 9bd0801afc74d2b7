using System;
using System.Collections.Generic;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 添加学生今日积分项实体
    /// </summary>
    public class AddStudentDutyModel
    {
        /// <summary>
        /// 学生IDList
        /// </summary>
        public List<string> StudentIdList { get; set; }

        /// <summary>
        /// 积分项ID
        /// </summary>
        public string DutyItemId { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassId { get; set; }

        /// <summary>
        /// 教师ID
        /// </summary>
        public string TeacherId { get; set; }

        /// <summary>
        /// 时间（yyyy-MM-dd HH:mm）
        /// </summary>
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 学生积分项ID（单个学生时）
        /// </summary>
        public string StudentDutyId { get; set; }

        /// <summary>
        /// 学生ID（单个学生时）
        /// </summary>
        public string StudentId { get; set; }
    }
}
