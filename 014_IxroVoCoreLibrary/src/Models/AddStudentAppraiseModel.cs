using IxroVo.CoreLibrary.Models.Record;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 学生评价实体
    /// </summary>
    public class AddStudentAppraiseModel
    {
        /// <summary>
        /// 评价ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentId { get; set; }

        /// <summary>
        /// 评价等级
        /// </summary>
        public LevelModel AppraiseLevel { get; set; }
    }
}
