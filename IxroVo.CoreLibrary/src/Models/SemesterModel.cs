/*
 * Holds one semester's id, name and date range for JSON exchange.
 */
using Newtonsoft.Json;
using System;

namespace IxroVo.CoreLibrary.Models
{
    public class SemesterModel
    {
        [JsonProperty(PropertyName = "SemesterId")]
        public string SemesterId { set; get; }
        [JsonProperty(PropertyName = "SemesterName")]
        public string SemesterName { set; get; }
        /// <summary>
        /// Newtonsoft.Json reads and writes these DateTime values as date strings.
        /// </summary>
        [JsonProperty(PropertyName = "StartDate")]
        public DateTime StartDate { set; get; }
        [JsonProperty(PropertyName = "EndDate")]
        public DateTime EndDate { set; get; }
    }
}
