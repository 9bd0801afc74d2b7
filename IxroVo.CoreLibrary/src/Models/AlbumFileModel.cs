using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 相册文件（图片、视频、汇稿）列表模型
    /// </summary>
    public class AlbumFileModel
    {
        /// <summary>
        /// 文件主键Id
        /// </summary>
        public string Id { get; set; }

       
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 缩略图
        /// </summary>
        public string Thumbnail { get; set; }

        /// <summary>
        /// 播放路径
        /// </summary>
        public string FilePath { get; set; }

       
        /// <summary>
        /// 文件描述
        /// </summary>
        public string Des { get; set; }

        /// <summary>
        /// 类型 10=图片 20=视频 30=画板
        /// </summary>
        public int FileType { get; set; }
     
        /// <summary>
        /// 添加日期
        /// </summary>
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 添加人Id
        /// </summary>
        public string AdderId { get; set; }
    }
}
