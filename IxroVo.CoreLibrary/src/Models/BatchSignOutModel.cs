using System;
using System.Collections.Generic;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// Signs out several children at one time. The two lists are separate, so keep their entries
    /// matched.
    /// </summary>
    public class BatchSignOutModel
    {
        /// <summary>
        /// 签到主键ID列表
        /// </summary>
        public List<string> SignStatusIdList { get; set; }

        /// <summary>
        /// 学生ID列表
        /// </summary>
        public List<string> StudentList { get; set; }

        /// <summary>
        /// 签到时间
        /// </summary>
        public DateTime SignTime { get; set; }
    }
}
