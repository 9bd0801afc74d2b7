namespace IxroVo.SharePluginLibrary.Models
{
    /// <summary>
    /// 上传组枚举
    /// </summary>
  public enum UploadGroupTypes
    {
        /// <summary>
        /// 班级相册
        /// </summary>
        班级相册=0,
        /// <summary>
        /// 班级活动
        /// </summary>
        班级活动,
        /// <summary>
        /// 单个消息
        /// </summary>
        单个消息,
        /// <summary>
        /// 群发消息
        /// </summary>
        群发消息,
        /// <summary>
        /// 文档资源
        /// </summary>
        文档资源,
        /// <summary>
        /// 图片资源
        /// </summary>
        图片资源,
        /// <summary>
        /// 视频资源
        /// </summary>
        视频资源,
        /// <summary>
        /// 音频资源
        /// </summary>
        音频资源,
        /// <summary>
        /// Flash资源
        /// </summary>
        Flash资源,
        /// <summary>
        /// 软件资源
        /// </summary>
        软件资源,
        /// <summary>
        /// 其他资源
        /// </summary>
        其他资源,
        /// <summary>
        /// 课件多媒体
        /// </summary>
        课件多媒体资源,
        /// <summary>
        /// 课堂记录
        /// </summary>
        课堂记录,
        /// <summary>
        /// 涂鸦板
        /// </summary>
        涂鸦板,
        /// <summary>
        /// 作品卡作品集
        /// </summary>
        作品卡作品集 = 14
    }
}
