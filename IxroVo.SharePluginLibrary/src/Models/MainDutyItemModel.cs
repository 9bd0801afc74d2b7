/*
 * Holds one duty entry's id, name, logo and add date, deriving from the MVVM Light view-model base
 * so setters can notify bound views.
 */
using GalaSoft.MvvmLight;
using System;

namespace IxroVo.SharePluginLibrary.Models
{
    public class MainDutyItemModel : ViewModelBase
    {
        private string _DutyLogo;
        private DateTime _AddDate;
        private string _DutyItemId;
        private string _DutyName;
        public DateTime AddDate
        {
            get { return _AddDate; }
            set { _AddDate = value; }
        }
        public string DutyItemId
        {
            get { return _DutyItemId; }
            set { _DutyItemId = value; }
        }
        public string DutyLogo
        {
            get { return _DutyLogo; }
            // Only this setter raises change notification, so later changes to the other
            // properties won't refresh a bound view.
            set { _DutyLogo = value; RaisePropertyChanged("DutyLogo"); }
        }
        public string DutyName
        {
            get { return _DutyName; }
            set { _DutyName = value; }
        }
    }
}
