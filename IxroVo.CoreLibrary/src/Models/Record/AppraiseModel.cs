using System.Collections.Generic;

namespace IxroVo.CoreLibrary.Models.Record
{
    /// <summary>
    /// 评价项
    /// </summary>
    public class AppraiseModel
    {
        /// <summary>
        /// 评价项Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 评价等级
        /// </summary>
        public List<LevelModel> LevelList { get; set; }
    }
}
