using IxroVo.CoreLibrary.Models.Record;
using System.Collections.Generic;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 添加评价实体
    /// </summary>
    public class AddAppraiseModel
    {
        /// <summary>
        /// 日期
        /// </summary>
        public string AddDate { get; set; }

        /// <summary>
        /// 教师ID
        /// </summary>
        public string TeacherId { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassId { get; set; }

        /// <summary>
        /// 学生评价
        /// </summary>
        public List<AddStudentAppraiseModel> StudentAppraiseList { get; set; }
    }
}
