using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// A file attached to an activity notebook. FileType 2 is a watermarked photo, 3 a video, 4
    /// audio; Thumbnail is only used when the file is a video. IsExcellent has no JsonProperty and
    /// uses its member name.
    /// </summary>
    public class WorkbookFileModel
    {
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
