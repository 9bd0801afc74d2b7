using System;
using System.Windows;

namespace IxroVo.CoreLibrary.PublicLib
{
    /// <summary>
    /// Thumbnail types
    /// </summary>
    [Flags]
    public enum ThumbnailOptions
    {
        /// <summary>
        /// 没有任何说明
        /// </summary>
        None = 0x00,
        /// <summary>
        /// 不小于参数size要求的方形即可
        /// </summary>
        BiggerSizeOk = 0x01,
        /// <summary>
        /// 只在内存中而.准许在文件存储结构中不出现
        /// </summary>
        InMemoryOnly = 0x02,
        /// <summary>
        /// 是否显示Icon.或者发生错误时返回Icon
        /// </summary>
        IconOnly = 0x04,
        /// <summary>
        /// 缩微图.当文件没有缩微图的时侯则返回Icon
        /// </summary>
        ThumbnailOnly = 0x08,
        /// <summary>
        /// 快速检索缩微图.
        /// </summary>
        InCacheOnly = 0x10,
        /// <summary>
        /// 裁剪为正方形，填满要求的大小
        /// </summary>
        ResizeToFill = 0x20,
        /// <summary>
        /// 在后台提取图标
        /// </summary>
        BackgroundParse = 0x80,
        /// <summary>
        /// 小于要求大小时放大
        /// </summary>
        ScaleUp = 0x100,
        /// <summary>
        /// 图片文件直接使用图片本身（不经过系统缩略图）
        /// </summary>
        UsePhoto = 0x200,
        /// <summary>
        /// 与UsePhoto一起使用：图片按要求的宽度解码
        /// </summary>
        ResizeThumbnail = 0x400,

    }
}
