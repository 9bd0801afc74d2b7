using System.Collections.Generic;

namespace IxroVo.CoreLibrary.Models.Record
{
    /// <summary>
    /// 评价领域
    /// </summary>
    public class AppraiseGroupModel
    {
        /// <summary>
        /// 评价领域Id
        /// </summary>
        public string FieldId { get; set; }

        /// <summary>
        /// 评价领域名称
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 评价项
        /// </summary>
        public List<AppraiseModel> AppraiseList { get; set; }
    }
}
