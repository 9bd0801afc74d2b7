using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// Class album summary. IsManage is an int flag; AdderId decides whether a delete button is
    /// shown.
    /// </summary>
    public class AlbumModel
    {
        /// <summary>
        /// 相册ID
        /// </summary>
        [JsonProperty("AlbumId")]
        public string AlbumId { get; set; }

        /// <summary>
        /// 相册名称
        /// </summary>
        [JsonProperty("AlbumName")]
        public string AlbumName { get; set; }

        /// <summary>
        /// 封面
        /// </summary>
        [JsonProperty("CoverImg")]
        public string CoverImg { get; set; }

        /// <summary>
        /// 相册描述
        /// </summary>
        [JsonProperty("Des")]
        public string Des { get; set; }

        /// <summary>
        /// 图片数量
        /// </summary>
        [JsonProperty("PhotoNum")]
        public int PhotoNum { get; set; }

        /// <summary>
        /// 视频数量
        /// </summary>
        [JsonProperty("VideoNum")]
        public int VideoNum { get; set; }

        /// <summary>
        /// 是否管理
        /// </summary>
        [JsonProperty("IsManage")]
        public int IsManage { get; set; }

        /// <summary>
        /// 相册创建者ID 用于判断显示删掉相册按钮
        /// </summary>
        [JsonProperty("AdderId")]
        public string AdderId { get; set; }
    }
}
