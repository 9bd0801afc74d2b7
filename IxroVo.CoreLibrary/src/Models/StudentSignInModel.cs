using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// Sign-in record. SignStatusId is the key that a later sign-out refers to.
    /// </summary>
    public class StudentSignInModel
    {
        /// <summary>
        /// 签到主键ID
        /// </summary>
        public string SignStatusId { get; set; }

        /// <summary>
        /// 签到时间
        /// </summary>
        public DateTime SignTime { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentId { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassId { get; set; }
    }
}
