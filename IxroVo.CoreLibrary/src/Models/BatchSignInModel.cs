using System;
using System.Collections.Generic;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// Signs in several children of one class at the same SignTime.
    /// </summary>
    public class BatchSignInModel
    {
        /// <summary>
        /// 签到时间
        /// </summary>
        public DateTime SignTime { get; set; }
        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassId { get; set; }
        /// <summary>
        /// 孩子ID列表
        /// </summary>
        public List<string> StudentList { get; set; }
    }
}
