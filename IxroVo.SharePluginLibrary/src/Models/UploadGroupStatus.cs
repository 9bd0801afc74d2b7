namespace IxroVo.SharePluginLibrary.Models
{
    /// <summary>
    /// 上传组状态枚举
    /// </summary>
    public enum UploadGroupStatus
    {
        /// <summary>
        /// 等待上传
        /// </summary>
        等待上传=0,
        /// <summary>
        /// 正在上传
        /// </summary>
        正在上传,
        /// <summary>
        /// 上传失败
        /// </summary>
        上传失败,
        /// <summary>
        /// 保存失败
        /// </summary>
        保存失败,
        /// <summary>
        /// 上传完成
        /// </summary>
        上传完成,
        /// <summary>
        /// 数据已保存
        /// </summary>
        已保存
    }
}
