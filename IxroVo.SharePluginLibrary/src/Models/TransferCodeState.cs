namespace IxroVo.SharePluginLibrary.Models
{
    /// <summary>
    /// 转码状态类
    /// </summary>
   public enum TransferCodeState
    {
        /// <summary>
        /// 等待上传
        /// </summary>
        等待上传 = 0,
        /// <summary>
        /// 正在上传
        /// </summary>
        上传中 = 1,
        /// <summary>
        /// 暂停中
        /// </summary>
        暂停中 = 2,
        /// <summary>
        /// 文件不存在
        /// </summary>
        文件不存在 = 3,
        /// <summary>
        /// 上传失败
        /// </summary>
        上传失败 = 4,
        /// <summary>
        /// 转码失败
        /// </summary>
        转码失败=5,
        /// <summary>
        /// 正在转码
        /// </summary>
        正在转码 = 6,
        /// <summary>
        /// 上传完成
        /// </summary>
        完成 = 7
    }
}
