/*
 * Bindable data for a student list: each student has a name, an entry time kept as text, and a
 * collection of flowers whose checked state and tip text notify the view when they change. Both
 * classes raise PropertyChanged through MvvmLight's ViewModelBase.
 */
using GalaSoft.MvvmLight;
using System.Windows;
using System.Collections.ObjectModel;

namespace ClassPlat.Models
{
    public class StudentModel : ViewModelBase
    {
        private string studentName;
        public string StudentName
        {
            get
            {
                return studentName;
            }
            set
            {
                studentName = value;
                RaisePropertyChanged("StudentName");
            }
        }

        private string studentInTime;
        public string StudentInTime
        {
            get { return studentInTime; }
            set {
                studentInTime = value;
                RaisePropertyChanged("StudentInTime");
            }
        }

        /// <summary>
        /// The list starts empty. Its setter raises no PropertyChanged, so views follow additions
        /// and removals through the collection's own events but are not told when the whole
        /// instance is replaced.
        /// </summary>
        ObservableCollection<FlowerModel> flowerList = new ObservableCollection<FlowerModel>();
        public ObservableCollection<FlowerModel> FlowerList
        {
            get { return flowerList; }
            set { flowerList = value; }
        }
    }

    public class FlowerModel : ViewModelBase
    {
        private bool isChecked;
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        string flowerTip;
        public string FlowerTip
        {
            get
            {
                return flowerTip;
            }
            set
            {
                flowerTip = value;
                RaisePropertyChanged("FlowerTip");
            }
        }
    }
}
