/*
 * Per-student summary for an activity, read from JSON: name and photo, activities joined out of
 * the total expected, files across them and likes received. The class only holds counts; for
 * example, JoinWorkbookNum 3 and TotalWorkbookNum 5 mean 3 of 5 joined, and any ratio a caller
 * derives must handle a total of 0.
 */
using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    public class WorkbookStudentListModel
    {
        /// <summary>
        /// 孩子ID
        /// </summary>
        [JsonProperty("StudentId")]
        public string StudentId { get; set; }

        /// <summary>
        /// 孩子名称
        /// </summary>
        [JsonProperty("StudentName")]
        public string StudentName { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        [JsonProperty("HeadPhoto")]
        public string HeadPhoto { get; set; }

        /// <summary>
        /// 当前活动已参加活动的数目
        /// </summary>
        [JsonProperty("JoinWorkbookNum")]
        public int JoinWorkbookNum { get; set; }

        /// <summary>
        /// 当前活动应参加活动的总数
        /// </summary>
        [JsonProperty("TotalWorkbookNum")]
        public int TotalWorkbookNum { get; set; }

        /// <summary>
        /// 所参加活动中的总文件数
        /// </summary>
        [JsonProperty("TotalFileNum")]
        public int TotalFileNum { get; set; }

        /// <summary>
        /// 当前孩子获赞的次数(所参加的活动)
        /// </summary>
        [JsonProperty("GoodNum")]
        public int GoodNum { get; set; }
    }
}
