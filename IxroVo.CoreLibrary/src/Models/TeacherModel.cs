/*
 * Two JSON-bound shapes for teachers: one row describing a class a teacher belongs to, with its
 * school and dates, and a password change request. Every property maps to a JSON key with the same
 * spelling, including the lower-case newPassword key.
 */
using Newtonsoft.Json;
using System;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// One class entry for a teacher. It carries no logic, so the meaning of its int flags and time
    /// strings rests with the code that fills it.
    /// </summary>
    public class TeacherClassModel
    {
        [JsonProperty(PropertyName = "ClassId")]
        public string ClassId { get; set; }
        [JsonProperty(PropertyName = "ClassName")]
        public string ClassName { get; set; }
        [JsonProperty(PropertyName = "GradeLevel")]
        public int GradeLevel { get; set; }
        [JsonProperty(PropertyName = "SchoolId")]
        public string SchoolId { get; set; }
        [JsonProperty(PropertyName = "SchoolName")]
        public string SchoolName { get; set; }

        [JsonProperty(PropertyName = "SchoolShortName")]
        public string SchoolShortName { get; set; }

        /// <summary>
        /// StartDate and EndDate are parsed as DateTime, while InTime and OutTime below stay plain
        /// strings and are passed through as sent.
        /// </summary>
        [JsonProperty(PropertyName = "StartDate")]
        public DateTime StartDate { get; set; }
        [JsonProperty(PropertyName = "EndDate")]
        public DateTime EndDate { get; set; }
        /// <summary>
        /// IsFirst and IsActive are ints rather than bools, so the JSON holds numbers for them, not
        /// true or false.
        /// </summary>
        [JsonProperty(PropertyName = "IsFirst")]
        public int IsFirst { get; set; }
        [JsonProperty(PropertyName = "IsActive")]
        public int IsActive { get; set; }
        [JsonProperty(PropertyName = "InTime")]
        public string InTime { get; set; }
        [JsonProperty(PropertyName = "OutTime")]
        public string OutTime { get; set; }
        [JsonProperty(PropertyName = "SchoolLogo")]
        public string SchoolLogo { get; set; }

    }


    /// <summary>
    /// 修改密码
    /// </summary>
    public class UpdatePasswordModel
    {
        /// <summary>
        /// 老师Id
        /// </summary>
        [JsonProperty(PropertyName = "TeacherId")]
        public string TeacherId { get; set; }
        /// <summary>
        /// 原始密码
        /// </summary>
        [JsonProperty(PropertyName = "OldPassword")]
        public string OldPassword { get; set; }

        /// <summary>
        /// 新密码
        /// </summary>
        [JsonProperty(PropertyName = "newPassword")]
        public string newPassword { get; set; }
    }
}
