/*
 * Collects PhotoGroupModel entries under an OrderByTime key and raises no notifications for its
 * own properties.
 */
using System.Collections.ObjectModel;

namespace IxroVo.ClassAlbumPlugin.Models
{
    public class PhotoTimeLineModel
    {
        private ObservableCollection<PhotoGroupModel> items = new ObservableCollection<PhotoGroupModel>();
        /// <summary>
        /// 排班方式按时间(year:年排班 month:月排班 day:每日排班)
        /// </summary>
        private string orderByTime;

        public string OrderByTime
        {
            get { return orderByTime; }
            set { orderByTime = value; }
        }
        /// <summary>
        /// Additions and removals in Items are reported, but assigning a new collection is not, so
        /// views bound to the old one keep showing it.
        /// </summary>
        public ObservableCollection<PhotoGroupModel> Items
        {
            get { return items; }
            set { items = value; }
        }
    }
}
