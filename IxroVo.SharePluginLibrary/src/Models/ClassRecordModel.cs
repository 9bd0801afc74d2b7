/*
 * Holds one class teaching record for binding: class and teacher ids, course date, courseware,
 * sharing flag, appraisal list, summary, and two image lists for photos and board drawings. The
 * date, sharing flag, summary and both image lists raise change notifications when assigned; the
 * other ids and AppraiseList do not.
 */
using IxroVo.CoreLibrary.Models;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;

namespace IxroVo.SharePluginLibrary.Models
{
    public class ClassRecordModel : ViewModelBase
    {
        /// <summary>
        /// 批注评语列表
        /// </summary>
        public List<CourseAppraiseModel> AppraiseList { get; set; }

        /// <summary>
        /// 班级GUID
        /// </summary>
        public String ClassId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        public String ClassName { get; set; }

        private DateTime courseDate;
        /// <summary>
        /// 上课时间
        /// </summary>
        public DateTime CourseDate
        {
            get { return courseDate; }
            set { courseDate = value;RaisePropertyChanged("CourseDate"); }
        }

        /// <summary>
        /// 课件GUID
        /// </summary>
        public String CoursewareId { get; set; }

        
        /// <summary>
        /// Starts true, so a new record is marked shareable unless a caller clears it.
        /// </summary>
        private bool isShare = true;
        /// <summary>
        /// 是否允许班级共享
        /// </summary>
        public bool IsShare
        {
            get { return isShare; }
            set { isShare = value; RaisePropertyChanged("IsShare"); }
        }

        /// <summary>
        /// 原上课记录ID,用于共享上课记录返回原创
        /// </summary>
        public String OriginalId { get; set; }

        /// <summary>
        /// Starts as an empty list so callers can add without a null check; List&lt;T&gt; raises no
        /// events, so items added in place are not seen by a bound view until PhotoList itself is
        /// assigned again.
        /// </summary>
        private List<ClassRecordImageModel> photoList = new List<ClassRecordImageModel>();
        /// <summary>
        /// 图片列表
        /// </summary>
        public List<ClassRecordImageModel> PhotoList
        {
            get { return photoList; }
            set { photoList = value; RaisePropertyChanged("PhotoList"); }
        }

        private List<ClassRecordImageModel> drawboardList = new List<ClassRecordImageModel>();
        /// <summary>
        /// 板书图片列表
        /// </summary>
        public List<ClassRecordImageModel> DrawboardList
        {
            get { return drawboardList; }
            set { drawboardList = value; RaisePropertyChanged("DrawboardList"); }
        }

        /// <summary>
        /// 上课记录GUID
        /// </summary>
        public String RecordId { get; set; }

        /// <summary>
        /// Starts as String.Empty rather than null, so a fresh record holds an empty summary.
        /// </summary>
        private string summary = String.Empty;
        /// <summary>
        /// 教学总结
        /// </summary>
        public string Summary
        {
            get { return summary; }
            set { summary = value; RaisePropertyChanged("Summary"); }
        }

        /// <summary>
        /// 教师GUID
        /// </summary>
        public String TeacherId { get; set; }
    }
}
