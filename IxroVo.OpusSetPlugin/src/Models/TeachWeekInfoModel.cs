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
    /// 活动类型：与每天的活动类型同样的字段，Id即TypeId
    /// </summary>
    public class ActivityTypeModel : DayActivityModel
    {
        /// <summary>
        /// 活动类型ID
        /// </summary>
        public string Id
        {
            get { return TypeId; }
        }
    }

    /// <summary>
    /// 一周中的一个活动：活动的字段加上它的类型
    /// </summary>
    public class ActivityListModel : ActivityModel
    {
        /// <summary>
        /// 活动类型ID
        /// </summary>
        [JsonProperty("typeId")]
        public string TypeId { get; set; }
    }
}
