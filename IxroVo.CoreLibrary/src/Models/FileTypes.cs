namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 文件类型
    /// </summary>
    public enum FileTypes
    {
        /// <summary>
        /// 图片
        /// </summary>
        图片,
        /// <summary>
        /// 视频
        /// </summary>
        视频
    }
}
