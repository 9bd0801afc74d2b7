namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 课件来源
    /// </summary>
    public enum E_Courseware_Owner
    {
        /// <summary>
        /// 系列课件 可以搜到
        /// </summary>
        系列课件,
       

        /// <summary>
        /// 幼儿园课件
        /// </summary>
        幼儿园课件,

        /// <summary>
        /// 教师课件
        /// </summary>
        教师课件,

        /// <summary>
        /// 在成长课件
        /// </summary>
        在成长课件,

        /// <summary>
        /// 已删除课件
        /// </summary>
        已删除课件
    }
}
