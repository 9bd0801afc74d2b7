/*
 * Represents one appraisal category with its level, type, icons and selection state, plus the
 * collection of item models that belong to it.
 */
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;

namespace IxroVo.SharePluginLibrary.Models
{
    public class MainAppraiseModel:ViewModelBase
    {
        /// <summary>
        /// Backs IsSelected, which is the only property in this class that raises PropertyChanged.
        /// </summary>
        private bool isSelcted = false;
        public int AppraiseLevel { get; set; }
        public string TypeId { get; set; }
        public string TypeName { get; set; }
        public bool IsFixed { get; set; }
        public string DefaultIcon { get; set; }
        public string MouseOverIcon { get; set; }
        public bool IsSelected
        {
            get { return isSelcted; }
            set
            {
                isSelcted = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// Created empty with the object, so ItemList is not null unless a caller assigns null;
        /// adding or removing items is reported by ObservableCollection itself.
        /// </summary>
        private ObservableCollection<MainAppraiseItemModel> itemList = new ObservableCollection<MainAppraiseItemModel>();
        public ObservableCollection<MainAppraiseItemModel> ItemList
        {
            get { return itemList; }
            set { itemList = value; }
        }
    }
}
