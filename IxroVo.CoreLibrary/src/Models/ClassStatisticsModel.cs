using Newtonsoft.Json;
using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 班级统计模型
    /// </summary>
    public class ClassStatisticsModel
    {
        /// <summary>
        /// 班级主键
        /// </summary>
        [JsonProperty("ClassId")]
        public string ClassId { get; set; }

        /// <summary>
        /// 班级名
        /// </summary>
        [JsonProperty("ClassName")]
        public string ClassName { get; set; }

        /// <summary>
        /// 学校名
        /// </summary>
        [JsonProperty("SchoolName")]
        public string SchoolName { get; set; }

        /// <summary>
        /// 班级开始日期
        /// </summary>
        [JsonProperty("StartDate")]
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 班级结束日期
        /// </summary>
        [JsonProperty("EndDate")]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 班级开始-结束年份描述
        /// 如2016-2017
        /// </summary>
        [JsonProperty("YearName")]
        public string YearName { get; set; }


        /// <summary>
        /// 画册数量
        /// </summary>
        [JsonProperty("ClassAlbumNum")]
        public int ClassAlbumNum { get; set; }

        /// <summary>
        /// 图片数量
        /// </summary>
        [JsonProperty("ClassPhotoNum")]
        public int ClassPhotoNum { get; set; }

        /// <summary>
        /// 视频数量
        /// </summary>
        [JsonProperty("ClassVideoNum")]
        public int ClassVideoNum { get; set; }
    }
}
