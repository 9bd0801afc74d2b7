/*
 * Generic pair of ID and display name with an arbitrary Tag, used for example as the entries of
 * DynamicModel.FoodList.
 */
using Newtonsoft.Json;
using GalaSoft.MvvmLight;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// Opt-in serialization writes only the three JsonProperty members, so IsSelected stays local
    /// UI state and never reaches JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class DicModel : ViewModelBase
    {
        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }

        [JsonProperty("Tag")]
        public object Tag { get; set; }

        private bool isSelected = false;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                this.RaisePropertyChanged("IsSelected");
            }
        }
    }
}
