/*
 * Holds one workbook's details for display and JSON exchange: identity, text, counts, teacher and
 * date fields, plus a list of content pages. Most properties keep a backing field and raise
 * PropertyChanged under their C# name on every assignment. CoverImg, TeacherName and AddDate are
 * plain auto-properties that notify nothing. Backing strings start empty and the page list starts
 * as a new empty list.
 */
using IxroVo.CoreLibrary.Models;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IxroVo.OpusSetPlugin.Models
{
    public class WorkbookInfoModel : ViewModelBase
    {
        /// <summary>
        /// 主键
        /// </summary>
        private string bookId = string.Empty;
        [JsonProperty("BookId")]
        public string BookId
        {
            get
            {
                return this.bookId;
            }
            set
            {
                bookId = value;
                RaisePropertyChanged("BookId");
            }
        }
        /// <summary>
        /// 习作名称
        /// </summary>
        private string bookName = string.Empty;
        [JsonProperty("BookName")]
        public string BookName
        {
            get
            {
                return this.bookName;
            }
            set
            {
                bookName = value;
                RaisePropertyChanged("BookName");
            }
        }
        /// <summary>
        /// 描述
        /// </summary>
        private string intro = string.Empty;
        [JsonProperty("Intro")]
        public string Intro
        {
            get
            {
                return this.intro;
            }
            set
            {
                intro = value;
                RaisePropertyChanged("Intro");
            }
        }
        /// <summary>
        /// As an auto-property with no JsonProperty attribute, Json.NET matches it by its own name,
        /// and unlike the properties around it, setting it raises no change notification.
        /// </summary>
        public string CoverImg { get; set; }
        /// <summary>
        /// 参与学生数
        /// </summary>
        private int joinStudentNum = 0;
        /// <summary>
        /// The JSON key AttendStudentNum is read into JoinStudentNum, while the setter notifies
        /// under JoinStudentNum.
        /// </summary>
        [JsonProperty("AttendStudentNum")]
        public int JoinStudentNum
        {
            get
            {
                return this.joinStudentNum;
            }
            set
            {
                joinStudentNum = value;
                RaisePropertyChanged("JoinStudentNum");
            }
        }
        /// <summary>
        /// 文件数
        /// </summary>
        private int totalFileNum = 0;
        [JsonProperty("TotalFileNum")]
        public int TotalFileNum
        {
            get
            {
                return this.totalFileNum;
            }
            set
            {
                totalFileNum = value;
                RaisePropertyChanged("TotalFileNum");
            }
        }
        public string TeacherName { get; set; }
        /// <summary>
        /// If never set, this holds DateTime.MinValue, since a DateTime cannot be null.
        /// </summary>
        public DateTime AddDate { get; set; }
        /// <summary>
        /// 内容分页列表
        /// </summary>
        private List<PageModel> pageList = new List<PageModel>();
        [JsonProperty("PageList")]
        public List<PageModel> PageList
        {
            get
            {
                return this.pageList;
            }
            set
            {
                // Replacing the list notifies, but changing items inside it does not.
                pageList = value;
                RaisePropertyChanged("PageList");
            }
        }
    }
}
