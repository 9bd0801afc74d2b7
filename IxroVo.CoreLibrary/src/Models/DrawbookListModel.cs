using Newtonsoft.Json;
using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// Picture book summary. All yes/no fields here are ints using 1 for yes and 0 for no; Score is
    /// a double because it holds an average rating.
    /// </summary>
    public class DrawbookListModel
    {
        /// <summary>
        /// 绘本列表ID
        /// </summary>
        [JsonProperty("BookId")]
        public string BookId { get; set; }

        /// <summary>
        /// 绘本列表名称
        /// </summary>
        [JsonProperty("BookName")]
        public string BookName { get; set; }

        /// <summary>
        /// 简介
        /// </summary>
        [JsonProperty("Intro")]
        public string Intro { get; set; }

        /// <summary>
        /// 封面
        /// </summary>
        [JsonProperty("CoverImg")]
        public string CoverImg { get; set; }

        /// <summary>
        /// 出版社
        /// </summary>
        [JsonProperty("Publisher")]
        public string Publisher { get; set; }

        /// <summary>
        /// 作者
        /// </summary>
        [JsonProperty("Author")]
        public string Author { get; set; }

        /// <summary>
        /// 收藏次数
        /// </summary>
        [JsonProperty("FavoriteNum")]
        public int FavoriteNum { get; set; }

        /// <summary>
        /// 阅读次数
        /// </summary>
        [JsonProperty("ViewNum")]
        public int ViewNum { get; set; }

        /// <summary>
        /// 评分
        /// </summary>
        [JsonProperty("Score")]
        public double Score { get; set; }

        /// <summary>
        /// 是否评分
        /// </summary>
        [JsonProperty("IsScore")]
        public int IsScore { get; set; }

        /// <summary>
        /// 评分次数（用于判断是否可以作为调查计划）
        /// </summary>
        [JsonProperty("ScorePeopleNum")]
        public int ScorePeopleNum { get; set; }

        /// <summary>
        /// 添加日期
        /// </summary>
        [JsonProperty("AddDate")]
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 是否推荐（1是 0否）
        /// </summary>
        [JsonProperty("IsRecommend")]
        public int IsRecommend { get; set; }

        /// <summary>
        /// 是否收藏（1是 0否）
        /// </summary>
        [JsonProperty("IsFavorite")]
        public int IsFavorite { get; set; }

        /// <summary>
        /// 是否亲子共读（1是 0否）
        /// </summary>
        [JsonProperty("IsMpp")]
        public int IsMpp { get; set; }

        /// <summary>
        /// 亲子共读次数
        /// </summary>
        [JsonProperty("MppCount")]
        public int MppCount { get; set; }
    }
}
