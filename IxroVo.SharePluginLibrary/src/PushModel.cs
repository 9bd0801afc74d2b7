/*
 * Carries one push notification as plain data: a key, the logo, name and content to display, an
 * add date, a dynamic type from the core library, a spoken prompt and a spare untyped payload.
 * None of the setters raise change events.
 */
using IxroVo.CoreLibrary.Models;
using System;

namespace IxroVo.SharePluginLibrary
{
    public class PushModel
    {
        private string _KeyId;
        private string _ShowLogo;
        private string _ShowName;
        private string _ShowContent;
        /// <summary>
        /// Stays at DateTime.MinValue when it is never set.
        /// </summary>
        private DateTime _AddDate;
        /// <summary>
        /// Holds the enum's zero value until it is assigned.
        /// </summary>
        private E_Dynamic_Type _DynamicType;
        private string _VoiceContent;
        /// <summary>
        /// Typed as object, so readers must cast it back to whatever type the sender stored.
        /// </summary>
        private object _Tag;
        public string KeyId
        {
            get { return _KeyId; }
            set { _KeyId = value; }
        }
        public string ShowLogo
        {
            get { return _ShowLogo; }
            set { _ShowLogo = value; }
        }
        public string ShowName
        {
            get { return _ShowName; }
            set { _ShowName = value; }
        }
        public string ShowContent
        {
            get { return _ShowContent; }
            set { _ShowContent = value; }
        }
        public DateTime AddDate
        {
            get { return _AddDate; }
            set { _AddDate = value; }
        }

        /// <summary>
        /// 要展示的类型
        /// </summary>
        public E_Dynamic_Type DynamicType
        {
            get { return _DynamicType; }
            set { _DynamicType = value; }
        }
        /// <summary>
        /// 弹出的语音提示
        /// </summary>
        public string VoiceContent
        {
            get { return _VoiceContent; }
            set { _VoiceContent = value; }
        }
        /// <summary>
        /// 备用属性
        /// </summary>
        public object Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }
    }
}
