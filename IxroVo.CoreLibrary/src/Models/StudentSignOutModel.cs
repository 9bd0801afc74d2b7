using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// Sign-out record. Set SignStatusId to the matching sign-in's key.
    /// </summary>
    public class StudentSignOutModel
    {
        /// <summary>
        /// 签到主键ID
        /// </summary>
        public string SignStatusId { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentId { get; set; }

        /// <summary>
        /// 签退时间
        /// </summary>
        public DateTime SignTime { get; set; }
    }
}
