using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// Activity notebook page with its file and teacher comment merged in one object. FileType 2 is
    /// a watermarked photo, 3 a video, 4 audio; Thumbnail only applies to video. VoiceSecond is the
    /// length of the voice comment in seconds. Location holds the text box layout. Same fields as
    /// PageModel, plus PageIndex for page order.
    /// </summary>
    public class OSPageModel
    {
        /// <summary>
        /// 页面ID
        /// </summary>
        public string PageId { get; set; }

        /// <summary>
        /// 页面名称
        /// </summary>
        public string PageName { get; set; }

        /// <summary>
        /// 封面
        /// </summary>
        public string CoverImg { get; set; }

        /// <summary>
        /// 是否已完成
        /// </summary>
        public int IsComplete { get; set; }

        /// <summary>
        /// 评论ID
        /// </summary>
        public string CommentId { get; set; }

        /// <summary>
        /// 评论内容
        /// </summary>
        public string CommentContent { get; set; }

        /// <summary>
        /// 评语音频路径
        /// </summary>
        public string CommentVoicePath { get; set; }

        /// <summary>
        /// 评论声音时长
        /// </summary>
        public int VoiceSecond { get; set; }

        /// <summary>
        /// 评论发送时间
        /// </summary>
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 评论教师姓名
        /// </summary>
        public string CommentTeacherName { get; set; }

        /// <summary>
        /// 页面顺序
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 文本框列表
        /// </summary>
        public Locations Location { get; set; }

        /// <summary>
        /// 文件ID
        /// </summary>
        public string FileId { get; set; }

        /// <summary>
        /// 文件介绍
        /// </summary>
        public string FileIntro { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 文件类型--2为水印照片，3为视频，4为音频
        /// </summary>
        public int FileType { get; set; }

        /// <summary>
        /// 文件类型为视频时的相应的缩略图
        /// </summary>
        public string Thumbnail { get; set; }

        /// <summary>
        /// 是否优秀活动笔记
        /// </summary>
        public int IsExcellent { get; set; }
    }
}
