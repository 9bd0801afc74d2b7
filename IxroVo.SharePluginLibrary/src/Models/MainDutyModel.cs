/*
 * Holds the on-duty student's id, name, picture and date. Only DutyLogo raises PropertyChanged, so
 * a bound view refreshes for the picture alone.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System;

namespace IxroVo.SharePluginLibrary.Models
{
    public class MainDutyModel : ViewModelBase
    {
        private DateTime addDate;
        public DateTime AddDate
        {
            get { return this.addDate; }
            set { this.addDate = value; }
        }
        private string dutyId;
        public string DutyId
        {
            get { return this.dutyId; }
            set { this.dutyId = value; }
        }
        private string dutyLogo;
        /// <summary>
        /// 值日生头像
        /// </summary>
        public string DutyLogo
        {
            get { return dutyLogo; }
            set { this.dutyLogo = value; base.RaisePropertyChanged("DutyLogo"); }
        }
        private string dutyName;
        /// <summary>
        /// 值日生姓名
        /// </summary>
        public string DutyName
        {
            // Set without notification, so a bound name changes on screen only when the whole
            // object is replaced through a notifying property such as MainStudentInfoModel.Duty.
            get { return this.dutyName; }
            set { this.dutyName = value; }
        }
    }
}
