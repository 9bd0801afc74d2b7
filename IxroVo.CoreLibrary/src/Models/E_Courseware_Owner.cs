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
        已删除课件,

        /// <summary>
        /// 以下为同一来源在上传、编辑课件时的名称
        /// </summary>
        系列教师资源 = 系列课件,
        校本教师资源 = 幼儿园课件,
        个人教师资源 = 教师课件,
        教师个人 = 教师课件,
        备课区 = 在成长课件
    }
}
