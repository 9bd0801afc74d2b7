using System;
using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 课件新建数据模型
    /// </summary>
    public class AddCoursewareModel
    {
        /// <summary>
        /// 课件ID
        /// </summary>
        [JsonProperty("Id")]
        public string Id { get; set; }

        /// <summary>
        /// 课件名称
        /// </summary>
        [JsonProperty("CoursewareName")]
        public string CoursewareName { get; set; }

        /// <summary>
        /// 年级ID
        /// </summary>
        [JsonProperty("GradeId")]
        public string GradeId { get; set; }

        /// <summary>
        /// 学科ID
        /// </summary>
        [JsonProperty("SubjectId")]
        public string SubjectId { get; set; }

        /// <summary>
        /// 教材系列ID
        /// </summary>
        [JsonProperty("SeriesId")]
        public string SeriesId { get; set; }

        /// <summary>
        /// 标签
        /// </summary>
        [JsonProperty("Tag")]
        public string Tag { get; set; }

        /// <summary>
        /// 课件主题
        /// </summary>
        [JsonProperty("ThemePath")]
        public string ThemePath { get; set; }

        /// <summary>
        /// 是否显示主题
        /// </summary>
        [JsonProperty("IsShowTheme")]
        public int IsShowTheme { get; set; }

        /// <summary>
        /// 教案
        /// </summary>
        [JsonProperty("TeachPlan")]
        public string TeachPlan { get; set; }

        /// <summary>
        /// 是否原创
        /// </summary>
        [JsonProperty("IsOriginal")]
        public int IsOriginal { get; set; }

        /// <summary>
        /// 原创课件ID
        /// </summary>
        [JsonProperty("OriginalId")]
        public string OriginalId { get; set; }

        /// <summary>
        /// 作者ID
        /// </summary>
        [JsonProperty("TeacherId")]
        public string TeacherId { get; set; }

        /// <summary>
        /// 课程简介
        /// </summary>
        [JsonProperty("Summary")]
        public string Summary { get; set; }

        /// <summary>
        /// 学校ID
        /// </summary>
        [JsonProperty("SchoolId")]
        public string SchoolId { get; set; }

        /// <summary>
        /// 文件列表
        /// </summary>
        [JsonProperty("FileList")]
        public CoursewareFileModel[] FileList { get; set; }

        /// <summary>
        /// 归属
        /// </summary>
        [JsonProperty("Owner")]
        public E_Courseware_Owner Owner { get; set; }
    }

    /// <summary>
    /// 课件文件数据模型
    /// </summary>
    public class CoursewareFileModel
    {
        /// <summary>
        /// 文件ID
        /// </summary>
        [JsonProperty("Id")]
        public string Id { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        [JsonProperty("FileName")]
        public string FileName { get; set; }

        /// <summary>
        /// 缩略图路径
        /// </summary>
        [JsonProperty("Thumbnail")]
        public string Thumbnail { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        [JsonProperty("FilePath")]
        public string FilePath { get; set; }

        /// <summary>
        /// 文件类型
        /// </summary>
        [JsonProperty("FileType")]
        public E_Courseware_FileType FileType { get; set; }

        /// <summary>
        /// 文件显示顺序
        /// </summary>
        [JsonProperty("OrderNum")]
        public int OrderNum { get; set; }
    }

    /// <summary>
    /// 课件列表数据模型
    /// </summary>
    public class CoursewareListModel
    {
        /// <summary>
        /// 课件ID
        /// </summary>
        [JsonProperty("Id")]
        public string Id { get; set; }

        /// <summary>
        /// 课件名称
        /// </summary>
        [JsonProperty("CoursewareName")]
        public string CoursewareName { get; set; }

        /// <summary>
        /// 年级名称
        /// </summary>
        [JsonProperty("GradeName")]
        public string GradeName { get; set; }

        /// <summary>
        /// 课程名称
        /// </summary>
        [JsonProperty("SubjectName")]
        public string SubjectName { get; set; }

        /// <summary>
        /// 教材名称
        /// </summary>
        [JsonProperty("SeriesName")]
        public string SeriesName { get; set; }

        /// <summary>
        /// 课件封面图
        /// </summary>
        [JsonProperty("CoverImg")]
        public string CoverImg { get; set; }

        /// <summary>
        /// 来源
        /// </summary>
        [JsonProperty("OriginalId")]
        public string OriginalId { get; set; }         

        /// <summary>
        /// 是否支持授课 0否 1是
        /// </summary>
        [JsonProperty("IsTeach")]
        public int IsTeach { get; set; }

        /// <summary>
        /// 是否原创 0 否 1是
        /// </summary>
        [JsonProperty("IsOriginal")]
        public int IsOriginal { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("AddDate")]
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 课件显示序号
        /// </summary>
        [JsonProperty("OrderNum")]
        public int OrderNum { get; set; }
    }

    /// <summary>
    /// 课件详情数据模型
    /// </summary>
    public class CoursewareModel
    {
        /// <summary>
        /// 课件ID
        /// </summary>
        [JsonProperty("Id")]
        public string Id { get; set; }

        /// <summary>
        /// 课件名称
        /// </summary>
        [JsonProperty("CoursewareName")]
        public string CoursewareName { get; set; }

        /// <summary>
        /// 标签
        /// </summary>
        [JsonProperty("Tag")]
        public string Tag { get; set; }

        /// <summary>
        /// 课程名称
        /// </summary>
        [JsonProperty("SubjectName")]
        public string SubjectName { get; set; }

        /// <summary>
        /// 年级名称
        /// </summary>
        [JsonProperty("GradeName")]
        public string GradeName { get; set; }

        /// <summary>
        /// 课程简介
        /// </summary>
        [JsonProperty("Summary")]
        public string Summary { get; set; }

        /// <summary>
        /// 教材名称
        /// </summary>
        [JsonProperty("SeriesName")]
        public string SeriesName { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        [JsonProperty("LastModifyTime")]
        public DateTime LastModifyTime { get; set; }
        
        /// <summary>
        /// 原创课件ID
        /// </summary>
        [JsonProperty("OriginalId")]
        public string OriginalId { get; set; }

        /// <summary>
        /// 发布者
        /// </summary>
        [JsonProperty("Publisher")]
        public string Publisher { get; set; }

        /// <summary>
        /// 最后修改人
        /// </summary>
        [JsonProperty("LastModifyPeople")]
        public string LastModifyPeople { get; set; }

        /// <summary>
        /// 是否本人课件
        /// </summary>
        [JsonProperty("IsSelf")]
        public int IsSelf { get; set; }

        /// <summary>
        /// 所属
        /// </summary>
        [JsonProperty("Owner")]
        public E_Courseware_Owner Owner { get; set; }

        /// <summary>
        /// 是否可以编辑 0否 1是
        /// </summary>
        [JsonProperty("IsModify")]
        public int IsModify { get; set; }

        /// <summary>
        /// 是否支持课件主题 0否 1是
        /// </summary>
        [JsonProperty("IsTheme")]
        public int IsTheme { get; set; }

        /// <summary>
        /// 课件封面图
        /// </summary>
        [JsonProperty("CoverImg")]
        public string CoverImg { get; set; }

        /// <summary>
        /// 缩略图
        /// </summary>
        [JsonProperty("Thumbnail")]
        public string Thumbnail { get; set; }

        /// <summary>
        /// 教案
        /// </summary>
        [JsonProperty("TeachPlan")]
        public string TeachPlan { get; set; }

        /// <summary>
        /// 文件列表
        /// </summary>
        [JsonProperty("FileList")]
        public CoursewareFileModel[] FileList { get; set; }
    }
}
