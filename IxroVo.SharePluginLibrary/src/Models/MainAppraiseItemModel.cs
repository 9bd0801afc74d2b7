/*
 * Plain record for one classroom appraisal entry. It does not derive from ViewModelBase, so none
 * of its setters raises change notices.
 */
using GalaSoft.MvvmLight;

namespace IxroVo.SharePluginLibrary.Models
{
    /// <summary>
    /// 课堂点评项目模型
    /// </summary>
    public class MainAppraiseItemModel
    {
        /// <summary>
        /// Stored as given; nothing here limits the value to the documented -1, 0 and 1.
        /// </summary>
        private int appraiseLevel;
        /// <summary>
        /// 点评等级 -1差评 0中评 1好评
        /// </summary>
        public int AppraiseLevel
        {
            get { return appraiseLevel; }
            set { appraiseLevel = value; }
        }

        public string AppraiseId
        {
            get;
            set;
        }

        public string ItemId
        {
            get;
            set;
        }

        public string ItemName
        {
            get;
            set;
        }

        public string LongWord
        {
            get;
            set;
        }
    }
}
