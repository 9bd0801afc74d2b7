using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IxroVo.OpusSetPlugin.Models
{
    /// <summary>
    /// 教学周（学期中的一周，从周一开始）
    /// </summary>
    public class TeachWeekListModel
    {
        /// <summary>
        /// 周Id
        /// </summary>
        public string WeekId { get; set; }
        /// <summary>
        /// 周名称，如"3月第2周"
        /// </summary>
        public string WeekName { get; set; }
        /// <summary>
        /// 周一
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 周日
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 是否本周
        /// </summary>
        public bool IsCurrent { get; set; }
    }

    /// <summary>
    /// 一周的活动安排（GetTeachWeekInfo的返回）
    /// </summary>
    public class TeachWeekInfoModel
    {
        /// <summary>
        /// 本周第一天
        /// </summary>
        [JsonProperty("startDate")]
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 活动类型列表
        /// </summary>
        [JsonProperty("activityTypeList")]
        public List<ActivityTypeModel> ActivityTypeList { get; set; }
        /// <summary>
        /// 本周的活动列表
        /// </summary>
        [JsonProperty("activityList")]
        public List<ActivityListModel> ActivityList { get; set; }
    }

    /// <summary>
    /// 活动类型
    /// </summary>
    public class ActivityTypeModel
    {
        /// <summary>
        /// 活动类型ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
        /// <summary>
        /// 活动类型名称
        /// </summary>
        [JsonProperty("name")]
        public string TypeName { get; set; }
        /// <summary>
        /// 合并开始时间
        /// </summary>
        [JsonProperty("startTime")]
        public string StartTime { get; set; }
        /// <summary>
        /// 是否合并
        /// </summary>
        [JsonProperty("isMerge")]
        public int IsMerge { get; set; }
        /// <summary>
        /// 时段：0为上午，1为下午
        /// </summary>
        [JsonProperty("timePeriod")]
        public int TimePeriod { get; set; }
        /// <summary>
        /// 是否作业
        /// </summary>
        [JsonProperty("isHomeTask")]
        public bool IsHomeTask { get; set; }
    }

    /// <summary>
    /// 一周中的一个活动
    /// </summary>
    public class ActivityListModel
    {
        /// <summary>
        /// 活动Id
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
        /// <summary>
        /// 活动类型ID
        /// </summary>
        [JsonProperty("typeId")]
        public string TypeId { get; set; }
        /// <summary>
        /// 活动名称
        /// </summary>
        [JsonProperty("name")]
        public string ActivityName { get; set; }
        /// <summary>
        /// 活动日期
        /// </summary>
        [JsonProperty("time")]
        public DateTime ActivityDate { get; set; }
        /// <summary>
        /// 是否上课活动，0为非上课，1为上课
        /// </summary>
        [JsonProperty("isClass")]
        public int IsClass { get; set; }
        /// <summary>
        /// 是否整周的活动（每天都有）
        /// </summary>
        [JsonProperty("isWholeWeek")]
        public bool IsWholeWeek { get; set; }
        /// <summary>
        /// 是否作业
        /// </summary>
        [JsonProperty("isHomeTask")]
        public bool IsHomeTask { get; set; }
    }
}
