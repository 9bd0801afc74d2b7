using IxroVo.CoreLibrary.CoreBase;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IxroVo.OpusSetPlugin.Models
{
    /// <summary>
    /// 每天的活动列表
    /// </summary>
    public class DayActivityModel :ObservableObject
    {
        /// <summary>
        /// 活动类型ID
        /// </summary>
        [JsonProperty("id")]
        public string TypeId { get; set; }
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
        /// 时间周期，主要用于合班活动，单位为分钟（上课时的课程节数）
        /// </summary>
        [JsonProperty("timePeriod")]
        public int TimePeriod { get; set; }

        /// <summary>
        /// 是否作业
        /// </summary>
        [JsonProperty("isHomeTask")]
        public bool IsHomeTask { get; set; }
        /// <summary>
        /// Only this property raises change notification; the other properties do not update the UI
        /// when they are set after binding.
        /// </summary>
        private List<ActivityModel> activityList;
        /// <summary>
        /// 习作合并列表
        /// </summary>
        [JsonProperty("resList")]
        public List<ActivityModel> ActivityList
        {
            get { return activityList; }
            set
            {
                activityList = value;
                // Raised on assignment only; editing items inside the list does not notify.
                RaisePropertyChanged(() => ActivityList);
            }
        }
    }

    /// <summary>
    /// 活动　列表实体
    /// </summary>
    public class ActivityModel : ObservableObject
    {
        /// <summary>
        /// 习作Id
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
        /// <summary>
        /// 习作名称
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
        /// Not mapped to JSON, so it starts false after deserialization, whatever the summary says
        /// about defaulting to selected; code elsewhere has to set it.
        /// </summary>
        private bool isSelected;
        /// <summary>
        /// 是否选中，如果为上课活动，默认选中
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }
        /// <summary>
        /// 是否整周复制使用
        /// </summary>
        public bool IsWholeWeek { get; set; }
        /// <summary>
        /// 是否时间计划使用
        /// </summary>
        public bool IsHomeTask { get; set; }
    }

    /// <summary>
    /// 习作活动中显示实体（每天的列表）
    /// </summary>
    public class DayModel
    {
        /// <summary>
        /// 周一至周日
        /// </summary>
        [JsonProperty("day")]
        public string Week { get; set; }
        /// <summary>
        /// 具体日期
        /// </summary>
        [JsonProperty("time")]
        public DateTime Date { get; set; }
    }
}
