using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 动态（秀场）
    /// </summary>
    public class DynamicModel
    {
        /// <summary>
        /// 动态ID
        /// </summary>
        [JsonProperty("DynamicId")]
        public string DynamicId { get; set; }

        /// <summary>
        /// 动态类型
        /// </summary>
        [JsonProperty("DynamicType")]
        public E_Dynamic_Type DynamicType { get; set; }

        /// <summary>
        /// 动态描述（标题）
        /// </summary>
        [JsonProperty("DynamicTitle")]
        public string DynamicTitle { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        [JsonProperty("Content")]
        public string Content { get; set; }

        /// <summary>
        /// 发送人ID
        /// </summary>
        [JsonProperty("SenderId")]
        public string SenderId { get; set; }

        /// <summary>
        /// 发送人名称
        /// </summary>
        [JsonProperty("SenderName")]
        public string SenderName { get; set; }

        /// <summary>
        /// 发送人头像
        /// </summary>
        [JsonProperty("SenderPhoto")]
        public string SenderPhoto { get; set; }

        /// <summary>
        /// 发送日期
        /// </summary>
        [JsonProperty("AddDate")]
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 图片列表
        /// </summary>
        [JsonProperty("ImageList")]
        public List<PhotoModel> ImageList { get; set; }

        /// <summary>
        /// 视频列表
        /// </summary>
        [JsonProperty("VideoList")]
        public List<VideoModel> VideoList { get; set; }

        /// <summary>
        /// 食物列表（根食物类型显示不同数据：饼状图、积木图、天平；儿歌 ）
        /// </summary>
        [JsonProperty("FoodList")]
        public List<DicModel> FoodList { get; set; }

        /// <summary>
        /// 评论列表（最新的返回5条，如果没有主评论，则除在评论全返回）
        /// </summary>
        [JsonProperty("CommentList")]
        public List<CommentModel> CommentList = new List<CommentModel>();

        /// <summary>
        /// 是否允许评论
        /// </summary>
        [JsonProperty("IsAllowComment")]
        public int IsAllowComment = 1;

        /// <summary>
        /// 总评论数
        /// </summary>
        [JsonProperty("CommentNum")]
        public int CommentNum = 0;

        /// <summary>
        /// 是否可管理
        /// </summary>
        [JsonProperty("IsManage")]
        public int IsManage = 0;

        /// <summary>
        /// 是否点赞
        /// </summary>
        [JsonProperty("IsPraise")]
        public int IsPraise = 0;

        /// <summary>
        /// 点赞总数
        /// </summary>
        [JsonProperty("PraiseCount")]
        public int PraiseCount = 0;

        /// <summary>
        /// 活动小组作业状态 （0未完成 1资料不全 2已完成 3阅读图文结果）
        /// </summary>
        [JsonProperty("ShowStatus")]
        public int ShowStatus = 0;
        /// <summary>
        /// 是否为私密
        /// </summary>
        [JsonProperty("IsPrivate")]
        public int IsPrivate = 0;
    }
}
