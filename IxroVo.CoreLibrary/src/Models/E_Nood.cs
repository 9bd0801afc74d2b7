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
        下午,

        /// <summary>
        /// 上午（课程表用的名字）
        /// </summary>
        Morning = 上午,

        /// <summary>
        /// 下午（课程表用的名字）
        /// </summary>
        Afternoon = 下午
    }
}
