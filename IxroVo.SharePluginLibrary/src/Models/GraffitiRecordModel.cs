/*
 * Describes one saved drawing record by its image path, file path, creation time and Id. Only the
 * image path raises a change notification when set.
 */
using GalaSoft.MvvmLight;
using System;

namespace IxroVo.SharePluginLibrary.Models
{
    public class GraffitiRecordModel : ViewModelBase
    {
        private string recordImagePath;
        private string recordFilePath;
        private DateTime createDateTime;

        public string RecordImagePath
        {
            get { return recordImagePath; }
            set 
            {
                recordImagePath = value;
                RaisePropertyChanged("RecordImagePath");
            }
        }
        public string RecordFilePath
        {
            get { return recordFilePath; }
            // Plain store with no PropertyChanged, so bound views show a new value only when they
            // read it again.
            set { recordFilePath = value; }
        }
        public DateTime CreateDateTime
        {
            get { return createDateTime; }
            set { createDateTime = value; }
        }

        public string Id { get; set; }
    }
}
