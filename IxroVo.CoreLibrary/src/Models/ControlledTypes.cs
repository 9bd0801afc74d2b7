namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 被控制类型
    /// </summary>
    public enum ControlledTypes
    {
        /// <summary>
        /// 禁用
        /// </summary>
        DisableControl,
        /// <summary>
        /// 图书
        /// </summary>
        BookControl,
        /// <summary>
        /// 音乐
        /// </summary>
        MusicControl
    }
}
