using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// Activity notebook summary. ActivityId links it to an activity type and TypeName is that
    /// type's display name. AttendStudentNum counts the children taking part.
    /// </summary>
    public class WorkbookListModel
    {
        /// <summary>
        /// 活动记录列表ID
        /// </summary>
        public string BookId { get; set; }

        /// <summary>
        /// 活动记录列表名称
        /// </summary>
        public string BookName { get; set; }

        /// <summary>
        /// 简介
        /// </summary>
        public string Intro { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 活动教师名称
        /// </summary>
        public string AdderName { get; set; }

        /// <summary>
        /// 参与活动孩子数量
        /// </summary>
        public int AttendStudentNum { get; set; }

        /// <summary>
        /// 封面
        /// </summary>
        public string CoverImg { get; set; }

        /// <summary>
        /// 活动类型Id
        /// </summary>
        public string ActivityId { get; set; }

        /// <summary>
        /// 活动记录所属活动类型的名称
        /// </summary>
        public string TypeName { get; set; }
    }
}
