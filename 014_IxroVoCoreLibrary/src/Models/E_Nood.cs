namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 时段
    /// </summary>
    public enum E_Nood
    {
        /// <summary>
        /// 上午
        /// </summary>
        上午 = 0,

        /// <summary>
        /// 下午
        /// </summary>
        下午
    }
}
