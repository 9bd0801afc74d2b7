/*
 * One student row read from JSON, with birthday and sex held as strings and IsRegular as an int
 * flag. It derives from ObservableObject so a list can track which students are selected.
 */
using Newtonsoft.Json;
using GalaSoft.MvvmLight;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// Opt-in serialization maps only the JsonProperty members, so IsSelected is never read from or
    /// written to JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class StudentListModel : ObservableObject
    {
        /// <summary>
        /// 学生ID
        /// </summary>
        [JsonProperty("StudentId")]
        public string StudentId { get; set; }

        /// <summary>
        /// 学生编号
        /// </summary>
        [JsonProperty("StudentNo")]
        public string StudentNo { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        [JsonProperty("StudentName")]
        public string StudentName { get; set; }

        /// <summary>
        /// 孩子头像
        /// </summary>
        [JsonProperty("StudentHeader")]
        public string StudentHeader { get; set; }

        /// <summary>
        /// 生日
        /// </summary>
        [JsonProperty("Birthday")]
        public string Birthday { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        [JsonProperty("Sex")]
        public string Sex { get; set; }

        /// <summary>
        /// 是否正式
        /// </summary>
        [JsonProperty("IsRegular")]
        public int IsRegular { get; set; }

        private bool isSelected = false;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // Raised after the field is stored, so handlers that read IsSelected see the new
                // value; it fires even when the value did not change.
                RaisePropertyChanged("IsSelected");
            }
        }
    }
}
