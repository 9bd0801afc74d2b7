namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 服务信息位置
    /// </summary>
    public enum Locations
    {
        /// <summary>
        /// 顶部
        /// </summary>
        Top,
        /// <summary>
        /// 底部
        /// </summary>
        Bottom,
        /// <summary>
        /// 左页
        /// </summary>
        Left,
        /// <summary>
        /// 右页
        /// </summary>
        Right
    }
}
