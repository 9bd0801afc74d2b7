/*
 * Holds one course resource record (name, URL, thumbnail, numeric type, order and two flags) that
 * is read from and written to JSON through Newtonsoft and bound to WPF views through MVVM Light
 * change notification. Opt-in serialization means only members tagged with JsonProperty go through
 * JSON, so the in-memory thumbnail image is not serialized. Most setters store the value and then
 * raise PropertyChanged with the property's own name.
 */
using System;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System.Windows.Media;

namespace IxroVo.SharePluginLibrary.Models
{
    /// <summary>
    /// With OptIn, an untagged member such as ThumbImageSource is skipped both when serializing and
    /// when deserializing, so a new property needs a JsonProperty attribute to be included.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CourseResModel : ViewModelBase
    {
        private string resourceName;
        private string resourceUrl;
        private string resourceThumbnail;
        private int resourceType;
        private int orderNum;
        /// <summary>
        /// Each JSON name equals its C# property name, so renaming a property keeps the JSON format
        /// only if PropertyName is left unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public String Id { get; set; }
        [JsonProperty(PropertyName = "ResourceName")]
        public string ResourceName {
            get { return resourceName; }
            set
            {
                resourceName = value;
            }
        }
        [JsonProperty(PropertyName = "ResourceUrl")]
        public string ResourceUrl
        {
            get { return resourceUrl; }
            set
            {
                resourceUrl = value;
                RaisePropertyChanged("ResourceUrl");
            }
        }
        [JsonProperty(PropertyName = "ResourceThumbnail")]
        public string ResourceThumbnail
        {
            get { return resourceThumbnail; }
            set
            {
                resourceThumbnail = value;
                RaisePropertyChanged("ResourceThumbnail");
            }
        }

        [JsonProperty(PropertyName = "ResourceType")]
        public int ResourceType
        {
            get { return resourceType; }
            set
            {
                resourceType = value;
                RaisePropertyChanged("ResourceType");
            }
        }
        [JsonProperty(PropertyName = "OrderNum")]
        public int OrderNum
        {
            get { return orderNum; }
            set
            {
                orderNum = value;
                RaisePropertyChanged("OrderNum");
            }
        }
        /// <summary>
        /// Carries no JsonProperty, so it stays null after deserialization until something assigns
        /// it, and setting it raises no change notification.
        /// </summary>
        public ImageSource ThumbImageSource { get; set; }

        /// <summary>
        /// Starts false, so deserializing JSON without an IsNew key leaves it false.
        /// </summary>
        private bool isNew = false;
        [JsonProperty(PropertyName = "IsNew")]
        public bool IsNew
        {
            get { return isNew; }
            set
            {
                isNew = value;
                RaisePropertyChanged("IsNew");
            }
        }
        private bool canModify = false;
        [JsonProperty(PropertyName = "CanModify")]
        public bool CanModify
        {
            get { return canModify; }
            set
            {
                canModify = value;
                RaisePropertyChanged("CanModify");
            }
        }
    }
}
