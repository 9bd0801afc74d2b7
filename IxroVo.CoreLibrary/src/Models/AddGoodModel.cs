/*
 * Carries a like request as JSON: the liked resource, the ids of the people involved and the
 * dynamic type. Each property is bound by JsonProperty to a key spelled exactly like its name.
 */
using Newtonsoft.Json;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 点赞
    /// </summary>
    public class AddGoodModel
    {
        /// <summary>
        /// 资源ID(班级资源ID、私人资源ID)
        /// </summary>
        [JsonProperty(PropertyName = "ObjectId")]
        public string ObjectId { get; set; }
        /// <summary>
        /// 点赞的人Id
        /// </summary>
        [JsonProperty(PropertyName = "ObjectSenderId")]
        public string ObjectSenderId { get; set; }
        /// <summary>
        /// Serialized under the key UserId next to the other ids; this class gives it no further
        /// role.
        /// </summary>
        [JsonProperty(PropertyName = "UserId")]
        public string UserId { get; set; }
        /// <summary>
        /// 学生ID
        /// </summary>
        [JsonProperty(PropertyName = "StudentId")]
        public string StudentId { get; set; }

        /// <summary>
        /// 点赞的类型
        /// </summary>
        [JsonProperty(PropertyName = "DynamicType")]
        public E_Dynamic_Type DynamicType { get; set; }

    }
}
