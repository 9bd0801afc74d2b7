using Newtonsoft.Json;
using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// Activity notebook page combining page, comment and file data. FileType 2 is a watermarked
    /// photo, 3 a video, 4 audio; Thumbnail is filled for videos. Only the file fields carry
    /// explicit JsonProperty names; the rest use their member names. Unlike OSPageModel it has no
    /// PageIndex or Location.
    /// </summary>
    public class PageModel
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
        /// 评论教师姓名
        /// </summary>
        public string CommentTeacherName { get; set; }

        /// <summary>
        /// 评论声音时长
        /// </summary>
        public int VoiceSecond { get; set; }

        /// <summary>
        /// 评论发送时间
        /// </summary>
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 文件ID
        /// </summary>
        [JsonProperty("FileId")]
        public string FileId { get; set; }

        /// <summary>
        /// 文件介绍
        /// </summary>
        [JsonProperty("FileIntro")]
        public string FileIntro { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        [JsonProperty("FilePath")]
        public string FilePath { get; set; }

        /// <summary>
        /// 文件类型--2为水印照片，3为视频，4为音频
        /// </summary>
        [JsonProperty("FileType")]
        public int FileType { get; set; }

        /// <summary>
        /// 文件类型为视频时的相应的缩略图
        /// </summary>
        [JsonProperty("Thumbnail")]
        public string Thumbnail { get; set; }

        /// <summary>
        /// 是否优秀活动笔记
        /// </summary>
        public int IsExcellent { get; set; }
    }
}
