/*
 * Describes one paragraph of an activity section: text content or a photo link, its sort position
 * and the owning section id. It is a plain class with no change notification, so a bound view
 * shows only the values present when it binds.
 */
namespace IxroVo.SharePluginLibrary.Models
{
    public class ActivityParagraphModel
    {
        private string content;
        /// <summary>
        /// 段落内容
        /// </summary>
        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        /// <summary>
        /// An int rather than a bool; no value is checked here, so any integer is stored as given.
        /// </summary>
        private int isPhoto;
        /// <summary>
        /// 是否图片
        /// </summary>
        public int IsPhoto
        {
            get { return isPhoto; }
            set { isPhoto = value; }
        }

        private int orderNum;
        /// <summary>
        /// 排序
        /// </summary>
        public int OrderNum
        {
            get { return orderNum; }
            set { orderNum = value; }
        }

        private string photoUrl;
        /// <summary>
        /// 图片地址
        /// </summary>
        public string PhotoUrl
        {
            get { return photoUrl; }
            set { photoUrl = value; }
        }

        private string sectionId;
        /// <summary>
        /// 所属小节Id
        /// </summary>
        public string SectionId
        {
            get { return sectionId; }
            set { sectionId = value; }
        }
    }
}
