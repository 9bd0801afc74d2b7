using GalaSoft.MvvmLight;
using IxroVo.CoreLibrary.Models;

namespace IxroVo.CoreLibrary.Models.Record
{
    /// <summary>
    /// 评价等级
    /// </summary>
    public class LevelModel : ObservableObject
    {
        /// <summary>
        /// 等级Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 评价项Id
        /// </summary>
        public string AppraiseItemId { get; set; }

        /// <summary>
        /// 评价领域Id
        /// </summary>
        public string FieldId { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        public E_Level Level { get; set; }

        /// <summary>
        /// 等级名称
        /// </summary>
        public string LevelName { get; set; }

        private bool isSelected;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { Set(ref isSelected, value); }
        }
    }
}
