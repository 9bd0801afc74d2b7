/*
 * Holds one date group of the activity timeline: a formatted date label and the activities shown
 * under that date.
 */
using IxroVo.SharePluginLibrary.Models;
using System.Collections.ObjectModel;

namespace IxroVo.ClassActivityPlugin.Models
{
    public class ActivityTimeLineModel
    {
        private string orderByTime;

        public string OrderByTime
        {
            get { return orderByTime; }
            set { orderByTime = value; }
        }

        /// <summary>
        /// Created empty, so callers can add items at once without a null check.
        /// </summary>
        private ObservableCollection<ActivityModel> classActivityList = new ObservableCollection<ActivityModel>();

        public ObservableCollection<ActivityModel> ClassActivityList
        {
            get { return classActivityList; }
            set { classActivityList = value; }
        }
    }
}
