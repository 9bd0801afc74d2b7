/*
 * Holds one courseware's descriptive data, its resource list and its teaching flags as a bindable
 * object for MVVM Light views. Most setters store the value and then call
 * ViewModelBase.RaisePropertyChanged with the property's name. They do this on every assignment,
 * even when the new value equals the old one, because none of them compares old and new. The id
 * properties (CoursewareId, CoursewareTypeId, GradeId, OriginalId), ThemeOriginalPath, Owner and
 * both collections store their values silently, so a bound view is not told when they change. No
 * setter checks or converts its input, so null strings and default DateTime values are stored as
 * given.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;

namespace IxroVo.SharePluginLibrary.Models
{
    public class CourseModel : ViewModelBase
    {
        //私有属性
        private ObservableCollection<CourseResModel> resourceList = new ObservableCollection<CourseResModel>();


        //公有属性
        private string _CoursewareId;
        /// <summary>
        /// 课件Ｉｄ
        /// </summary>
        public string CoursewareId
        {
            get { return _CoursewareId; }
            // Stores the value without raising PropertyChanged, so a view already bound to
            // CoursewareId is not told of a new Id.
            set { _CoursewareId = value; }
        }

        private DateTime _AddDate;
        /// <summary>
        /// 添加日期
        /// </summary>
        public DateTime AddDate
        {
            get { return _AddDate; }
            set { _AddDate = value; RaisePropertyChanged("AddDate"); }
        }

        private string _CoursewareName;
        /// <summary>
        /// 课件名称
        /// </summary>
        public string CoursewareName
        {
            get { return _CoursewareName; }
            set { _CoursewareName = value; RaisePropertyChanged("CoursewareName"); }
        }

        private string _CoursewareTypeId;
        /// <summary>
        /// 课件类型
        /// </summary>
        public string CoursewareTypeId
        {
            get { return _CoursewareTypeId; }
            // The id half of this pair stays silent while its display partner CoursewareType
            // notifies. Setting only the id therefore changes no bound text; GradeId and GradeName
            // follow the same split.
            set { _CoursewareTypeId = value; }
        }

        private string _CoursewareType;
        /// <summary>
        /// 课件类型
        /// </summary>
        public string CoursewareType
        {
            get { return _CoursewareType; }
            set { _CoursewareType = value; RaisePropertyChanged("CoursewareType"); }
        }

        private string _GradeId;
        /// <summary>
        /// 年级Id
        /// </summary>
        public string GradeId
        {
            get { return _GradeId; }
            set { _GradeId = value; }
        }

        private string _GradeName;
        /// <summary>
        /// 年级名称
        /// </summary>
        public string GradeName
        {
            get { return _GradeName; }
            set { _GradeName = value; RaisePropertyChanged("GradeName"); }
        }

        private string _CoursewareFaceUri;
        /// <summary>
        /// 课件封面路径
        /// </summary>
        public string CoursewareFaceUri
        {
            get { return _CoursewareFaceUri; }
            set { _CoursewareFaceUri = value; RaisePropertyChanged("CoursewareFaceUri"); }
        }

        private string _CoursewareSeries;
        /// <summary>
        /// 课件系列
        /// </summary>
        public string CoursewareSeries
        {
            get { return _CoursewareSeries; }
            set { _CoursewareSeries = value; RaisePropertyChanged("CoursewareSeries"); }
        }

        private string _CoursewarePublisher;
        /// <summary>
        /// 课件出版社
        /// </summary>
        public string CoursewarePublisher
        {
            get { return _CoursewarePublisher; }
            set { _CoursewarePublisher = value; RaisePropertyChanged("CoursewarePublisher"); }
        }

        private string _LastModifier;
        /// <summary>
        /// 最后修改人
        /// </summary>
        public string LastModifier
        {
            get { return _LastModifier; }
            set { _LastModifier = value; RaisePropertyChanged("LastModifier"); }
        }

        private DateTime _LastModifyTime;
        /// <summary>
        /// 最后修改日期
        /// </summary>
        public DateTime LastModifyTime
        {
            get { return _LastModifyTime; }
            set { _LastModifyTime = value; RaisePropertyChanged("LastModifyTime"); }
        }

        private ObservableCollection<object> _ClassRecordList;
        /// <summary>
        /// 上课记录列表
        /// </summary>
        public ObservableCollection<object> ClassRecordList
        {
            // Starts null and holds items of any type. Replacing the collection raises no
            // notification.
            get { return _ClassRecordList; }
            set { _ClassRecordList = value; }
        }

        /// <summary>
        /// 课件包含的课件资源列表
        /// </summary>
        public ObservableCollection<CourseResModel> ResourceList
        {
            get { return resourceList; }
            // Assigning a new collection raises no notification, and views bound to ResourceList
            // keep watching the old instance's CollectionChanged events. Adding items to or
            // removing items from the current instance is what updates them.
            set { resourceList = value; }
        }

        private string _CoursewareTeachPlan;
        /// <summary>
        /// 课件教学计划
        /// </summary>
        public string CoursewareTeachPlan
        {
            get { return _CoursewareTeachPlan; }
            set { _CoursewareTeachPlan = value; RaisePropertyChanged("CoursewareTeachPlan"); }
        }

        private string _CoursewareTag;
        /// <summary>
        /// 课件标签
        /// </summary>
        public string CoursewareTag
        {
            get { return _CoursewareTag; }
            set { _CoursewareTag = value; RaisePropertyChanged("CoursewareTag"); }
        }

        private string _Summary;
        /// <summary>
        /// 简介
        /// </summary>
        public string Summary
        {
            get { return _Summary; }
            set { _Summary = value; RaisePropertyChanged("Summary"); }
        }

        /// <summary>
        /// IsTeach, IsModify, IsShowTheme and IsOffline all start false and notify on each set.
        /// </summary>
        private bool isTeach = false;
        /// <summary>
        /// 是否是教师上课
        /// </summary>
        public bool IsTeach
        {
            get { return isTeach; }
            set { isTeach = value; RaisePropertyChanged("IsTeach"); }
        }

        private bool isModify = false;
        /// <summary>
        /// 是否可以修改
        /// </summary>
        public bool IsModify
        {
            get { return isModify; }
            set { isModify = value; RaisePropertyChanged("IsModify"); }
        }

        private string originalId;
        /// <summary>
        /// 课件原始Id
        /// </summary>
        public string OriginalId
        {
            get { return originalId; }
            // Stored silently and kept separate from CoursewareId; nothing here links the two
            // values.
            set { originalId = value; }
        }

        private bool isShowTheme = false;
        /// <summary>
        /// 是否播放课件主题动画
        /// </summary>
        public bool IsShowTheme
        {
            get { return isShowTheme; }
            set { isShowTheme = value; RaisePropertyChanged("IsShowTheme"); }
        }

        private string themePath;
        /// <summary>
        /// 课件主题动画资源路径
        /// </summary>
        public string ThemePath
        {
            get { return themePath; }
            set { themePath = value; RaisePropertyChanged("ThemePath"); }
        }

        private string themeOriginalPath;
        /// <summary>
        /// 课件主题动画原始资源路径
        /// </summary>
        public string ThemeOriginalPath
        {
            get { return themeOriginalPath; }
            // Stored silently, unlike ThemePath, which notifies.
            set { themeOriginalPath = value; }
        }

        private bool isOffline = false;
        /// <summary>
        /// 离线课件
        /// </summary>
        public bool IsOffline
        {
            get { return isOffline; }
            set { isOffline = value; RaisePropertyChanged("IsOffline"); }
        }

        private int owner;
        /// <summary>
        /// Only stores and returns its int value, with no notification and no check on range.
        /// </summary>
        public int Owner
        {
            get { return owner; }
            set { owner = value; }
        }
    }
}
