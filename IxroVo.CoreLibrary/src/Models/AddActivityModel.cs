namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 发布班级活动实体
    /// </summary>
    public class AddActivityModel
    {
        /// <summary>
        /// 活动ID
        /// </summary>
        public string ActivityId { get; set; }

        /// <summary>
        /// 活动标题
        /// </summary>
        public string ActivityName { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClassId { get; set; }

        /// <summary>
        /// 教师ID
        /// </summary>
        public string TeacherId { get; set; }

        /// <summary>
        /// 活动内容段落
        /// </summary>
        public ClassActivitySectionModel[] SectionList { get; set; }
    }
}
