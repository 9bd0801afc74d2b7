/*
 * Holds one class's album statistics row as a bindable object derived from MVVM Light's
 * ViewModelBase. The row covers class and school names, a date range and year name, album, photo
 * and video counts, and a selection flag. Every setter stores the value and then raises
 * PropertyChanged with the property's name. A bound view therefore refreshes after any assignment,
 * even one that writes the same value again. No setter validates or transforms its input.
 */
using System;
using GalaSoft.MvvmLight;

namespace IxroVo.ClassAlbumPlugin.Models
{
    public class LocalClassStatisticsModel:ViewModelBase
    {
        /// <summary>
        /// 班级id
        /// </summary>
        private string classId;
        /// <summary>
        /// 班级名称
        /// </summary>
        private string className;
        /// <summary>
        /// 学校名称
        /// </summary>
        private string schoolName;
        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime? startDate;
        /// <summary>
        /// 结束时间
        /// </summary>
        private DateTime? endDate;
        /// <summary>
        /// 学年名称
        /// </summary>
        private string yearName;
        /// <summary>
        /// 班级相册数量
        /// </summary>
        private int classAlbumNum;
        /// <summary>
        /// 班级相册照片数量
        /// </summary>
        private int classPhotoNum;
        /// <summary>
        /// 班级相册视频数量
        /// </summary>
        private int classVideoNum;
        /// <summary>
        /// 是否选中
        /// </summary>
        private bool isSelected;
        /// <summary>
        /// The names passed to RaisePropertyChanged are string literals, so renaming a property
        /// without changing its literal leaves bindings on the new name silently stale.
        /// </summary>
        public string ClassId
        {
            set
            {
                classId = value;
                RaisePropertyChanged("ClassId");
            }
            get { return classId; }
        }

        public string ClassName
        {
            set
            {
                className = value;
                RaisePropertyChanged("ClassName");
            }
            get { return className; }
        }

        public string SchoolName
        {
            set
            {
                schoolName = value;
                RaisePropertyChanged("SchoolName");
            }
            get { return schoolName; }
        }
        /// <summary>
        /// StartDate and EndDate are nullable, and nothing here requires EndDate to follow
        /// StartDate or both to be set together.
        /// </summary>
        public DateTime? StartDate
        {
            set
            {
                startDate = value;
                RaisePropertyChanged("StartDate");
            }
            get { return startDate; }
        }

        public DateTime? EndDate
        {
            set
            {
                endDate = value;
                RaisePropertyChanged("EndDate");
            }
            get { return endDate; }
        }
        public string YearName
        {
            set
            {
                yearName = value;
                RaisePropertyChanged("YearName");
            }
            get { return yearName; }
        }

        /// <summary>
        /// The three counts accept any int, including negatives, and are not derived from any
        /// collection; they hold whatever the caller assigns.
        /// </summary>
        public int ClassAlbumNum
        {
            set
            {
                classAlbumNum = value;
                RaisePropertyChanged("ClassAlbumNum");
            }
            get { return classAlbumNum; }
        }
        public int ClassPhotoNum
        {
            set
            {
                classPhotoNum = value;
                RaisePropertyChanged("ClassPhotoNum");
            }
            get { return classPhotoNum; }
        }
        public int ClassVideoNum
        {
            set
            {
                classVideoNum = value;
                RaisePropertyChanged("ClassVideoNum");
            }
            get { return classVideoNum; }
        }
        /// <summary>
        /// IsSelected is independent of the data fields and changes only when assigned.
        /// </summary>
        public bool IsSelected
        {
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
            get { return isSelected; }
        }
    }
}
