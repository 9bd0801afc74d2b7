using System;
using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 班级活动数据模型
    /// </summary>
    public class ClassActivityModel
    {
        /// <summary>
        /// 班级活动标题
        /// </summary>
        [JsonProperty("Title")]
        public string Title { get; set; }

        /// <summary>
        /// 发布者名称
        /// </summary>
        [JsonProperty("SenderName")]
        public string SenderName { get; set; }

        /// <summary>
        /// 发布时间
        /// </summary>
        [JsonProperty("AddDate")]
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 发布者教师ID
        /// </summary>
        [JsonProperty("SenderId")]
        public string SenderId { get; set; }

        /// <summary>
        /// 展示时间
        /// </summary>
        [JsonProperty("ShowTime")]
        public string ShowTime { get; set; }

        /// <summary>
        /// 班级活动段落列表
        /// </summary>
        [JsonProperty("SectionList")]
        public ClassActivitySectionModel[] SectionList { get; set; }

        /// <summary>
        /// 是否可以编辑/删除
        /// </summary>
        [JsonProperty("IsManage")]
        public int IsManage { get; set; }
    }

    /// <summary>
    /// 班级活动段落数据模型
    /// </summary>
    public class ClassActivitySectionModel
    {
        /// <summary>
        /// 段落ID
        /// </summary>
        [JsonProperty("SectionId")]
        public string SectionId { get; set; }

        /// <summary>
        /// 段落文字内容
        /// </summary>
        [JsonProperty("Content")]
        public string Content { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        [JsonProperty("PhotoUrl")]
        public string PhotoUrl { get; set; }

        /// <summary>
        /// 段落显示顺序
        /// </summary>
        [JsonProperty("OrderNum")]
        public int OrderNum { get; set; }

        /// <summary>
        /// 段落类型 0：文字 1：图文
        /// </summary>
        [JsonProperty("IsPhoto")]
        public int IsPhoto { get; set; }
    }
}
