using System;
using Newtonsoft.Json;
using GalaSoft.MvvmLight;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// One song. TotalTime is a preformatted string, not a TimeSpan. IsUpload marks files the user
    /// uploaded, IsFavourite uses 1 for yes, 0 for no; the JSON key keeps the British spelling.
    /// </summary>
    public class MusicModel
    {
        /// <summary>
        /// 音乐ID
        /// </summary>
        [JsonProperty("MusicId")]
        public string MusicId { get; set; }

        /// <summary>
        /// 音乐名称
        /// </summary>
        [JsonProperty("MusicName")]
        public string MusicName { get; set; }

        /// <summary>
        /// 总时长
        /// </summary>
        [JsonProperty("TotalTime")]
        public string TotalTime { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        [JsonProperty("AddDate")]
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 音乐文件路径
        /// </summary>
        [JsonProperty("MusicPath")]
        public string MusicPath { get; set; }

        /// <summary>
        /// 音乐封面
        /// </summary>
        [JsonProperty("MusicCover")]
        public string MusicCover { get; set; }

        /// <summary>
        /// 是否本地上传的
        /// </summary>
        [JsonProperty("IsUpload")]
        public int IsUpload { get; set; }

        /// <summary>
        /// 是否收藏（1是 0否）
        /// </summary>
        [JsonProperty("IsFavourite")]
        public int IsFavourite { get; set; }
    }
}
