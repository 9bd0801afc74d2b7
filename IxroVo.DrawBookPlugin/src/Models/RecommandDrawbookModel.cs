namespace IxroVo.DrawBookPlugin.Models
{
    /// <summary>
    /// 推荐绘本Model
    /// </summary>
    public class RecommandDrawbookModel
    {
        /// <summary>
        /// 绘本Id
        /// </summary>
        public string BookId { get; set; }
        /// <summary>
        /// 班级Id
        /// </summary>
        public string ClassId { get; set; }
        /// <summary>
        /// 老师Id
        /// </summary>
        public string TeacherId { get; set; }
    }
}
