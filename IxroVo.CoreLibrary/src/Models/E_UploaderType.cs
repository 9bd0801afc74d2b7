namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 上传类型
    /// </summary>
    public enum E_UploaderType
    {
        /// <summary>
        /// 系统 无法搜到
        /// </summary>
        系统 = 0,
        /// <summary>
        /// 幼儿园 可以在课件库搜到
        /// </summary>
        幼儿园 = 1,

        /// <summary>
        /// 教师  在课件库搜不到
        /// </summary>
        教师 = 2
    }
}
