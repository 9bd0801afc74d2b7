using System;

namespace IxroVo.SharePluginLibrary.Models
{
    /// <summary>
    /// 新建作业簿
    /// </summary>
    public class AddWorkbookModel
    {
        /// <summary>
        /// 作业簿ID
        /// </summary>
        public string BookId { get; set; }
        /// <summary>
        /// 作业簿标题
        /// </summary>
        public string BookName { get; set; }
        /// <summary>
        /// 作业簿简介
        /// </summary>
        public string Intro { get; set; }
        /// <summary>
        /// 班群ID
        /// </summary>
        public string ClassId { get; set; }
        /// <summary>
        /// 教师ID
        /// </summary>
        public string TeacherId { get; set; }
        /// <summary>
        /// 封面图
        /// </summary>
        public string CoverImg { get; set; }
        /// <summary>
        /// 作业簿类型名称
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 活动日期
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 活动ID
        /// </summary>
        public string ActivityId { get; set; }
    }
}
