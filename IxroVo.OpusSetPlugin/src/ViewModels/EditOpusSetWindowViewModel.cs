/*
 * Drives a slide-in dialog that creates or edits a workbook record: its name, description, type,
 * start day and cover picture, plus a link to one teaching activity picked from a week-and-day
 * schedule. Loading the window through EditOpusSetWindowLoadCommand captures the window and its
 * grid, hooks the drag handlers and starts Init. Init builds the semester's Monday-based week list
 * on a background task, then fetches the chosen week's schedule from the API. That schedule is
 * kept in teachWeekInfo and split per day into morning and afternoon lists, while the linked
 * activity's id lives on the window's ActivityId. Saving serializes the form into an
 * UploadGroupModel, caches it and broadcasts it. Closing by button, rightward drag or
 * UploadGroupTypes message slides the grid out and closes the window when the animation ends.
 */
using IxroVo.CoreLibrary.CacheLib;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.OpusSetPlugin.Models;
using IxroVo.OpusSetPlugin.Views;
using IxroVo.SharePluginLibrary.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace IxroVo.OpusSetPlugin.ViewModels
{
    /// <summary>
    /// Bound as the window's view model. Its handlers run on the UI thread, except for the
    /// week-list building in LoadWeekList and the API request in LoadWeekInfo, which run on
    /// thread-pool tasks.
    /// </summary>
    public class EditOpusSetWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Stays null until a cover picture is chosen. When it is set, both save paths send it as
        /// the group's only upload file and build CoverImg from its SavePath and SaveName.
        /// </summary>
        private UploadFileModel fileModel = null;

        /// <summary>
        /// Set at the start of each save attempt and cleared only when that attempt throws, so
        /// after a queued save SaveCommand stays disabled for the rest of this view model's life.
        /// </summary>
        private bool isSaved = false;

        /// <summary>
        /// Assigned by EditOpusSetWindowLoadCommand. Its Dispatcher marshals the background work,
        /// and its ActivityId property carries the linked activity between the list builders,
        /// SelectedActivityCommand and the save methods.
        /// </summary>
        private EditOpusSetWindow editOpusSetWindow;
        /// <summary>
        /// The sliding panel named grid in the window. Its Width is the slide-out distance, and its
        /// RenderTransform is what the drag and the animation move.
        /// </summary>
        private Grid grid;

        private string workbookId;

        /// <summary>
        /// Unlike the other properties it raises no change notification. A blank value makes
        /// SaveCommand create a record; any other value makes it update that record as BookId.
        /// </summary>
        public string WorkbookId
        {
            get { return workbookId; }
            set { workbookId = value; }
        }

        private string workbookName;

        public string WorkbookName
        {
            get { return workbookName; }
            set
            {
                workbookName = value;
                RaisePropertyChanged("WorkbookName");
            }
        }

        private string desription;

        public string Desription
        {
            get { return desription; }
            set
            {
                desription = value;
                RaisePropertyChanged("Desription");
            }
        }

        private string typeName;

        public string TypeName
        {
            get { return typeName; }
            set
            {
                typeName = value;
                RaisePropertyChanged("TypeName");
            }
        }

        /// <summary>
        /// Today is the default start choice. The setters of the three start flags do not clear one
        /// another.
        /// </summary>
        private bool isToday = true;

        public bool IsToday
        {
            get { return isToday; }
            set
            {
                isToday = value;
                RaisePropertyChanged("IsToday");
            }
        }

        private bool isTomorrow = false;

        public bool IsTomorrow
        {
            get { return isTomorrow; }
            set
            {
                isTomorrow = value;
                RaisePropertyChanged("IsTomorrow");
            }
        }

        private bool isThedayaftertomorrow = false;

        public bool IsThedayaftertomorrow
        {
            get { return isThedayaftertomorrow; }
            set
            {
                isThedayaftertomorrow = value;
                RaisePropertyChanged("IsThedayaftertomorrow");
            }
        }

        /// <summary>
        /// Holds the local path of the chosen picture for display; the save record gets the upload
        /// location instead.
        /// </summary>
        private string coverImg;

        public string CoverImg
        {
            get { return coverImg; }
            set
            {
                coverImg = value;
                RaisePropertyChanged("CoverImg");
            }
        }

        private ObservableCollection<TeachWeekListModel> weekList;

        /// <summary>
        /// LoadWeekList fills it once with one entry per Monday-based week of the current semester.
        /// The getter creates the collection lazily, so bindings never see null.
        /// </summary>
        public ObservableCollection<TeachWeekListModel> WeekList
        {
            get
            {
                if (weekList == null)
                {
                    weekList = new ObservableCollection<TeachWeekListModel>();
                }
                return weekList;
            }
        }

        private TeachWeekListModel selectedWeek;

        /// <summary>
        /// Setting this only refreshes the navigation flags. The caller starts the matching
        /// LoadWeekInfo itself, as PreviousWeekCommand and NextWeekCommand do.
        /// </summary>
        public TeachWeekListModel SelectedWeek
        {
            get { return selectedWeek; }
            set
            {
                selectedWeek = value;
                RaisePropertyChanged("SelectedWeek");
                // The previous and next buttons are enabled from the position of the new week in
                // the list. At either end one flag is cleared and the other flag is set. With one
                // week or none, both buttons are disabled.
                if (WeekList.Count > 1)
                {
                    // Example: with five weeks, index 0 gives previous false and next true, index
                    // 4 gives the reverse, and index 2 enables both.
                    int index = WeekList.IndexOf(selectedWeek);
                    if (index == 0)
                    {
                        CanPreviousWeek = false;
                        CanNextWeek = true;
                    }
                    else if (index == WeekList.Count - 1)
                    {
                        CanNextWeek = false;
                        CanPreviousWeek = true;
                    }
                    else
                    {
                        CanPreviousWeek = true;
                        CanNextWeek = true;
                    }
                }
                else
                {
                    CanPreviousWeek = false;
                    CanNextWeek = false;
                }
            }
        }

        private ObservableCollection<DayModel> dayList;

        /// <summary>
        /// LoadWeekInfo rebuilds it with seven consecutive days, starting at the week start the
        /// server returns.
        /// </summary>
        public ObservableCollection<DayModel> DayList
        {
            get
            {
                if (dayList == null)
                {
                    dayList = new ObservableCollection<DayModel>();
                }
                return dayList;
            }
        }

        private DayModel selectedDay;

        /// <summary>
        /// Decides which dated activities the morning and afternoon lists show. LoadWeekInfo picks
        /// today or the first day, and SelectedDayCommand sets it on click.
        /// </summary>
        public DayModel SelectedDay
        {
            get { return selectedDay; }
            set
            {
                selectedDay = value;
                RaisePropertyChanged("SelectedDay");
            }
        }

        /// <summary>
        /// Both navigation flags start enabled and are corrected by the first SelectedWeek
        /// assignment in LoadWeekList.
        /// </summary>
        private bool canPreviousWeek = true;

        public bool CanPreviousWeek
        {
            get { return canPreviousWeek; }
            set
            {
                canPreviousWeek = value;
                RaisePropertyChanged("CanPreviousWeek");
            }
        }

        private bool canNextWeek = true;

        public bool CanNextWeek
        {
            get { return canNextWeek; }
            set
            {
                canNextWeek = value;
                RaisePropertyChanged("CanNextWeek");
            }
        }

        /// <summary>
        /// Seven day labels. LoadWeekInfo pairs each index with the week start plus that many days.
        /// </summary>
        private string[] chineseWeeks = new string[] { "一", "二", "三", "四", "五", "六", "日" };

        /// <summary>
        /// The last week schedule received from the API, stored on the UI thread.
        /// SelectedDayCommand reuses it to rebuild a day's lists without a new request.
        /// </summary>
        private TeachWeekInfoModel teachWeekInfo = null;

        private ObservableCollection<DayActivityModel> morningActivityList;

        /// <summary>
        /// Activity types with TimePeriod 0, each carrying the activities that apply to
        /// SelectedDay.
        /// </summary>
        public ObservableCollection<DayActivityModel> MorningActivityList
        {
            get
            {
                if (morningActivityList == null)
                {
                    morningActivityList = new ObservableCollection<DayActivityModel>();
                }
                return morningActivityList;
            }
        }

        private ObservableCollection<DayActivityModel> afternoonActivityList;

        /// <summary>
        /// Activity types with TimePeriod 1, built the same way as the morning list.
        /// </summary>
        public ObservableCollection<DayActivityModel> AfternoonActivityList
        {
            get
            {
                if (afternoonActivityList == null)
                {
                    afternoonActivityList = new ObservableCollection<DayActivityModel>();
                }
                return afternoonActivityList;
            }
        }

        #region 滑动切换

        /// <summary>
        /// Base offset added to each drag distance in gridBg_MouseMove.
        /// </summary>
        private double startTranslateX = 0;
        /// <summary>
        /// True from a mouse press on the background until the button is released or the pointer
        /// leaves the background.
        /// </summary>
        private bool isMove = false;
        /// <summary>
        /// Window-relative X of the press; drag distances are measured from it.
        /// </summary>
        private double startX;
        /// <summary>
        /// Minimum rightward travel, in pixels, before a drag moves or dismisses the panel.
        /// </summary>
        private int offsetPixel = 5;

        #endregion

        private string activityName;

        /// <summary>
        /// Shows the linked activity's name. SelectedActivityCommand sets or clears it, and
        /// LoadWeekInfo restores it.
        /// </summary>
        public string ActivityName
        {
            get { return activityName; }
            set
            {
                activityName = value;
                RaisePropertyChanged("ActivityName");
            }
        }

        public EditOpusSetWindowViewModel()
        {
            // An UploadGroupTypes message slides the panel away. Closing then unregisters in
            // da_Completed.
            Messenger.Default.Register<UploadGroupTypes>(this, m =>
            {
                // The handler uses grid, which is assigned only when the load command runs.
                ScreenTranslate(grid.Width);
            });
        }

        public ICommand EditOpusSetWindowLoadCommand
        {
            get
            {
                return new RelayCommand<object>(o =>
                {
                    // The command parameter must be the EditOpusSetWindow itself, because the cast
                    // throws for anything else, and everything below depends on it.
                    editOpusSetWindow = (EditOpusSetWindow)o;
                    // The owner window is blurred while this dialog is open, and the blur is
                    // removed when the dialog closes.
                    if (editOpusSetWindow.Owner != null)
                    {
                        BlurEffect blur = new BlurEffect();
                        blur.Radius = 6;
                        blur.KernelType = KernelType.Gaussian;
                        editOpusSetWindow.Owner.Effect = blur;
                    }
                    editOpusSetWindow.Closed += (sender, e) =>
                    {
                        if (editOpusSetWindow.Owner != null)
                        {
                            editOpusSetWindow.Owner.Effect = null;
                        }
                    };
                    // grid has to be found before any slide-out path runs, because ScreenTranslate
                    // reads its Width and RenderTransform. gridBg only receives the drag handlers.
                    grid = (Grid)editOpusSetWindow.FindName("grid");
                    Grid gridBg = (Grid)editOpusSetWindow.FindName("gridBg");
                    gridBg.MouseDown += new MouseButtonEventHandler(gridBg_MouseDown);
                    gridBg.MouseMove += new MouseEventHandler(gridBg_MouseMove);
                    gridBg.MouseUp += new MouseButtonEventHandler(gridBg_MouseUp);
                    gridBg.MouseLeave += new MouseEventHandler(gridBg_MouseLeave);

                    // Init starts the week list and schedule loads only after the window is known,
                    // because both loads marshal back through the window's Dispatcher.
                    Init();
                });
            }
        }

        private void gridBg_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (isMove)
            {
                isMove = false;
                double pos = e.GetPosition(this.editOpusSetWindow).X - startX;
                // Only a rightward drag of more than offsetPixel (5) pixels dismisses the panel,
                // and smaller or leftward drags do nothing. The MouseMove handler likewise moves
                // the panel only for such drags. When dismissal does not happen, the panel keeps
                // its last drag offset.
                if (pos > offsetPixel)//往右滑
                {
                    ScreenTranslate(grid.Width);
                }
            }
        }

        private void gridBg_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                // Example: a press at X=100 and a move to X=130 give pos 30, so the panel is drawn
                // 30 pixels right of its base. A move to X=103 gives 3 and leaves the panel where
                // it was.
                double pos = e.GetPosition(this.editOpusSetWindow).X - startX;
                if (pos > offsetPixel)//往右滑
                {
                    double layout = startTranslateX + pos;
                    // Each move replaces the previous TranslateTransform with a fresh one, so a
                    // later ScreenTranslate animates from the last dragged offset.
                    grid.RenderTransform = new TranslateTransform(layout, 0);
                }
            }
        }

        private void gridBg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse button starts a drag, because the button is not checked. The position is
            // taken relative to the window, matching the later move and release readings.
            startX = e.GetPosition(this.editOpusSetWindow).X;
            isMove = true;
        }

        /// <summary>
        /// Leaving the background during a drag is handled like releasing the mouse, so a drag that
        /// exits the area still completes or cancels.
        /// </summary>
        private void gridBg_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                isMove = false;
                double pos = e.GetPosition(this.editOpusSetWindow).X - startX;
                if (pos > offsetPixel)//往右滑
                {
                    ScreenTranslate(grid.Width);
                }
            }
        }

        private void ScreenTranslate(double iTranslateX)
        {
            // The panel slides horizontally by the given width over 200 ms and holds its final
            // position until the window closes.
            DoubleAnimation da = new DoubleAnimation(iTranslateX, TimeSpan.FromMilliseconds(200));
            // Closing is tied to completion rather than called directly, so the slide is seen
            // before the window goes away.
            da.Completed += new EventHandler(da_Completed);
            da.FillBehavior = System.Windows.Media.Animation.FillBehavior.HoldEnd;
            grid.RenderTransform.BeginAnimation(TranslateTransform.XProperty, da);
        }

        /// <summary>
        /// The handler unregisters before closing, so a late UploadGroupTypes message cannot start
        /// another animation on a closed window.
        /// </summary>
        private void da_Completed(object sender, EventArgs e)
        {
            Messenger.Default.Unregister<UploadGroupTypes>(this);
            this.editOpusSetWindow.Close();
        }

        public ICommand BtnClosedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The close button uses the same slide-out, so it also ends in da_Completed
                    // unregistering and closing.
                    ScreenTranslate(grid.Width);
                });
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // A blank WorkbookId means a new collection; otherwise the existing one is
                    // updated.
                    if (string.IsNullOrWhiteSpace(workbookId))
                    {
                        CreateWorkbook();
                    }
                    else
                    {
                        UpdateWorkbook();
                    }
                }, () =>
                {
                    // Saving is allowed once per successful queueing and needs a non-blank name.
                    // The create and update methods set isSaved before building the record and
                    // clear it again on failure, so a failed attempt can be retried.
                    return (!isSaved && !string.IsNullOrWhiteSpace(WorkbookName));
                });
            }
        }

        public ICommand ChangeCoverImgCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // ConfigBase.ImageFilter limits the dialog's file types. A cancelled dialog
                    // leaves CoverImg and any earlier fileModel unchanged.
                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.Filter = ConfigBase.ImageFilter;
                    bool? result = dlg.ShowDialog();
                    if (result == true)
                    {
                        string fileName = dlg.FileName;
                        CoverImg = fileName;
                        // The uploaded copy gets a new GUID name with the original extension, so
                        // two pictures with the same name cannot collide. A path without a dot
                        // makes LastIndexOf return -1, and Substring then throws.
                        string saveName = Guid.NewGuid().ToString() + fileName.Substring(fileName.LastIndexOf("."));
                        // Picking again replaces the previous fileModel, so only the last picture
                        // is uploaded. Example: for a path ending in \pics\cat.png, FileName
                        // becomes cat, FilePath and FileUrl keep the full local path, and SaveName
                        // is a new GUID followed by .png.
                        fileModel = new UploadFileModel()
                        {
                            FileId = Guid.NewGuid().ToString(),
                            FileName = fileName.Substring(fileName.LastIndexOf("\\") + 1, fileName.LastIndexOf(".") - fileName.LastIndexOf("\\") - 1),
                            FileUrl = fileName,
                            FilePath = fileName,
                            FileCreateDate = new FileInfo(fileName).CreationTime,
                            IsAddButton=false,
                            FileType = 1,
                            IsUploadCompleted = false,
                            SaveName = saveName,
                            SavePath = ConfigBase.SoftConfigInfo.PathWorkbook
                        };
                    }
                });
            }
        }

        public ICommand SelectedTypeCommand
        {
            get
            {
                return new RelayCommand<object>(o =>
                {
                    // The parameter is taken as text through ToString, so whatever object the view
                    // passes becomes the type name.
                    TypeName = o.ToString();
                });
            }
        }

        public ICommand PreviousWeekCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    int currentIndex = WeekList.IndexOf(selectedWeek);
                    // This relies on CanPreviousWeek having disabled the command at index 0,
                    // because otherwise the index becomes -1 and throws.
                    SelectedWeek = WeekList[currentIndex - 1];
                    // The new week's schedule is fetched on a background task, and the day and
                    // activity lists update when that task completes.
                    LoadWeekInfoAsync();
                });
            }
        }

        public ICommand NextWeekCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    int currentIndex = WeekList.IndexOf(selectedWeek);
                    // This relies on CanNextWeek having disabled the command at the last index,
                    // because otherwise the index runs past the end and throws.
                    SelectedWeek = WeekList[currentIndex + 1];
                    LoadWeekInfoAsync();
                });
            }
        }

        public ICommand SelectedDayCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The parameter must be a DayModel from DayList.
                    DayModel dayModel = (DayModel)x;
                    SelectedDay = dayModel;
                    MorningActivityList.Clear();
                    AfternoonActivityList.Clear();
                    // This rebuild uses the teachWeekInfo cached by the last LoadWeekInfo, so a
                    // schedule must already have loaded. With no activity types, both lists stay
                    // empty.
                    if (teachWeekInfo.ActivityTypeList != null && teachWeekInfo.ActivityTypeList.Count > 0)
                    {
                        foreach (ActivityTypeModel item in teachWeekInfo.ActivityTypeList)
                        {
                            // Example: an activity of this type marked IsWholeWeek is listed on
                            // every day and given the clicked day's date, while an activity dated
                            // Wednesday without that flag appears only when Wednesday is clicked.
                            // IsSelected marks the activity already linked through the window's
                            // ActivityId.
                            DayActivityModel dayActivityModel = new DayActivityModel()
                            {
                                TypeId = item.Id,
                                IsHomeTask = item.IsHomeTask,
                                IsMerge = item.IsMerge,
                                StartTime = item.StartTime,
                                TimePeriod = item.TimePeriod,
                                TypeName = item.TypeName,
                                ActivityList = (teachWeekInfo.ActivityList != null && teachWeekInfo.ActivityList.Count > 0) ? teachWeekInfo.ActivityList.Where(p => p.TypeId == item.Id && (p.IsWholeWeek || (!p.IsWholeWeek && p.ActivityDate.Date == dayModel.Date))).Select(p => new IxroVo.OpusSetPlugin.Models.ActivityModel
                                {
                                    ActivityDate = (p.IsWholeWeek ? SelectedDay.Date : p.ActivityDate),
                                    ActivityName = p.ActivityName,
                                    IsWholeWeek = p.IsWholeWeek,
                                    Id = p.Id,
                                    IsClass = p.IsClass,
                                    IsHomeTask = p.IsHomeTask,
                                    IsSelected=(p.Id==this.editOpusSetWindow.ActivityId)
                                }).ToList() : null
                            };
                            if (item.TimePeriod == 0)
                            {
                                MorningActivityList.Add(dayActivityModel);
                            }
                            else if (item.TimePeriod == 1)
                            {
                                AfternoonActivityList.Add(dayActivityModel);
                            }
                        }
                    }
                });
            }
        }

        public ICommand SelectedActivityCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    IxroVo.OpusSetPlugin.Models.ActivityModel activityModel = (IxroVo.OpusSetPlugin.Models.ActivityModel)x;
                    // Selecting an activity clears every other entry in both time periods, so at
                    // most one activity stays selected. Deselecting it unlinks the activity by
                    // writing an empty ActivityId.
                    if (activityModel.IsSelected)
                    {
                        // Entries sharing the clicked Id are not cleared, so if the same activity
                        // appears under more than one type it stays marked in each.
                        foreach (DayActivityModel item in MorningActivityList)
                        {
                            if (item.ActivityList != null && item.ActivityList.Count > 0)
                            {
                                item.ActivityList.ForEach(p =>
                                {
                                    if (p.Id != activityModel.Id)
                                    {
                                        p.IsSelected = false;
                                    }
                                });
                            }
                        }
                        foreach (DayActivityModel item in AfternoonActivityList)
                        {
                            if (item.ActivityList != null && item.ActivityList.Count > 0)
                            {
                                item.ActivityList.ForEach(p =>
                                {
                                    if (p.Id != activityModel.Id)
                                    {
                                        p.IsSelected = false;
                                    }
                                });
                            }
                        }
                        // The id is stored on the window, where the list builders read it to
                        // restore IsSelected and the save methods copy it into ActivityId.
                        this.editOpusSetWindow.ActivityId = activityModel.Id;
                        this.ActivityName = activityModel.ActivityName;
                    }
                    else
                    {
                        this.editOpusSetWindow.ActivityId = string.Empty;
                        this.ActivityName = string.Empty;
                    }
                });
            }
        }

        /// <summary>
        /// Builds the creation record with the class and teacher from ConfigBase, wraps it as the
        /// JSON content of an UploadGroupModel in its waiting state, caches that group and
        /// broadcasts it. The record is only queued here, not sent. Any exception resets isSaved
        /// and is logged.
        /// </summary>
        private void CreateWorkbook()
        {
            try
            {
                isSaved = true;
                AddWorkbookModel addWorkbookModel = new AddWorkbookModel()
                {
                    BookName = this.WorkbookName,
                    ClassId = ConfigBase.CurrentClass.ClassId,
                    Intro = this.Desription,
                    TeacherId = ConfigBase.TeacherId,
                    TypeName = this.TypeName,
                    ActivityId=this.editOpusSetWindow.ActivityId
                };
                // Only the first true flag is used. If all three flags are false, StartDate keeps
                // its default value.
                if (IsToday)
                {
                    // DateTime.Now keeps the current time of day, and the other two choices add
                    // whole days to it. Example: a save at 15:20 that chooses tomorrow stores
                    // tomorrow at 15:20.
                    addWorkbookModel.StartDate = DateTime.Now;
                }
                else if (IsTomorrow)
                {
                    addWorkbookModel.StartDate = DateTime.Now.AddDays(1);
                }
                else if (IsThedayaftertomorrow)
                {
                    addWorkbookModel.StartDate = DateTime.Now.AddDays(2);
                }
                if (fileModel != null)
                {
                    // The cover path is where the uploaded copy will live, not the local file. The
                    // local file is sent as the single entry of UploadFileList.
                    addWorkbookModel.CoverImg = fileModel.SavePath + fileModel.SaveName;
                }

                // Each attempt gets a new GroupId, which names both the cache entry and the
                // broadcast group. The workbook data travels only as JSON inside GroupContent.
                UploadGroupModel uploadGroupModel = new UploadGroupModel()
                {
                    GroupId = Guid.NewGuid().ToString(),
                    TargetId = string.Empty,
                    GroupContent = JsonHelper.ToJson(addWorkbookModel),
                    ClassId = ConfigBase.CurrentClass.ClassId,
                    TeacherId = ConfigBase.TeacherId,
                    UploadFileList = fileModel != null ? new List<UploadFileModel>() { fileModel } : new List<UploadFileModel>(),
                    IsAddAutograph = false,
                    UploadGroupType = UploadGroupTypes.作品卡作品集,
                    UploadedCount = 0,
                    UploadTotalCount = 1,
                    UploadGroupStatus = UploadGroupStatus.等待上传,
                    UploadGroupLevel = 0
                };
                string groupData = JsonHelper.ToJson(uploadGroupModel);
                // The record is written to the upload cache before it is announced, so the queue
                // can still pick it up if the send is not handled right away.
                DataCache.SaveCacheData(ConfigBase.UploadDataDirectory, uploadGroupModel.GroupId, groupData);
                // The message goes through Messenger.Default to any recipient registered for
                // UploadGroupModel; nothing here waits for a reply.
                Messenger.Default.Send<UploadGroupModel>(uploadGroupModel);
            }
            catch (Exception ex)
            {
                // Clearing the flag lets SaveCommand become enabled again the next time WPF
                // requeries it.
                isSaved = false;
                LogHelper.Error(ex);
            }
        }

        /// <summary>
        /// Mirrors CreateWorkbook but fills BookId from WorkbookId instead of ClassId and
        /// TeacherId, so the record names the workbook to change. The wrapping UploadGroupModel
        /// still carries class and teacher from ConfigBase. The start-date and cover rules are the
        /// same, and without a newly picked picture CoverImg is left unset.
        /// </summary>
        private void UpdateWorkbook()
        {
            try
            {
                isSaved = true;
                AddWorkbookModel addWorkbookModel = new AddWorkbookModel()
                {
                    BookId = WorkbookId,
                    BookName = this.WorkbookName,
                    Intro = this.Desription,
                    TypeName = this.TypeName,
                    ActivityId = this.editOpusSetWindow.ActivityId
                };
                if (IsToday)
                {
                    addWorkbookModel.StartDate = DateTime.Now;
                }
                else if (IsTomorrow)
                {
                    addWorkbookModel.StartDate = DateTime.Now.AddDays(1);
                }
                else if (IsThedayaftertomorrow)
                {
                    addWorkbookModel.StartDate = DateTime.Now.AddDays(2);
                }
                if (fileModel != null)
                {
                    addWorkbookModel.CoverImg = fileModel.SavePath + fileModel.SaveName;
                }

                UploadGroupModel uploadGroupModel = new UploadGroupModel()
                {
                    GroupId = Guid.NewGuid().ToString(),
                    TargetId = string.Empty,
                    GroupContent = JsonHelper.ToJson(addWorkbookModel),
                    ClassId = ConfigBase.CurrentClass.ClassId,
                    TeacherId = ConfigBase.TeacherId,
                    UploadFileList = fileModel != null ? new List<UploadFileModel>() { fileModel } : new List<UploadFileModel>(),
                    IsAddAutograph = false,
                    UploadGroupType = UploadGroupTypes.作品卡作品集,
                    UploadedCount = 0,
                    UploadTotalCount = 1,
                    UploadGroupStatus = UploadGroupStatus.等待上传,
                    UploadGroupLevel = 0
                };
                string groupData = JsonHelper.ToJson(uploadGroupModel);
                DataCache.SaveCacheData(ConfigBase.UploadDataDirectory, uploadGroupModel.GroupId, groupData);
                Messenger.Default.Send<UploadGroupModel>(uploadGroupModel);
            }
            catch (Exception ex)
            {
                isSaved = false;
                LogHelper.Error(ex);
            }
        }

        private void Init()
        {
            // LoadWeekList runs on a thread-pool task; only its final filling of WeekList is
            // marshalled to the UI thread.
            var task1 = System.Threading.Tasks.Task.Factory.StartNew(LoadWeekList);
            // The week info can only load after LoadWeekList has set selectedWeek, because
            // LoadWeekInfo reads selectedWeek's dates. The continuation runs even when
            // LoadWeekList fails.
            task1.ContinueWith(t => LoadWeekInfo());
        }

        private void LoadWeekList()
        {
            // The semester bounds come from ConfigBase.CurrentSemester.
            List<TeachWeekListModel> list = GetWeekList(ConfigBase.CurrentSemester.StartDate, ConfigBase.CurrentSemester.EndDate);
            // The list is built off the UI thread but filled on the dispatcher, because an
            // ObservableCollection bound to the view must be changed on the UI thread.
            editOpusSetWindow.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
            {
                // Dispatcher.Invoke waits for this delegate, so the task, and with it the
                // continuation in Init, finishes only after selectedWeek is set.
                try
                {
                    WeekList.Clear();
                    foreach (var item in list)
                    {
                        WeekList.Add(item);
                    }
                    if (WeekList.Count > 0)
                    {
                        // The week containing today is preferred. When no week is current, for
                        // example outside the semester, the first week is shown.
                        TeachWeekListModel currentWeek = WeekList.FirstOrDefault(p => p.IsCurrent == true);
                        if (currentWeek != null)
                        {
                            SelectedWeek = currentWeek;
                        }
                        else
                        {
                            SelectedWeek = WeekList[0];
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }));
        }

        private void LoadWeekInfoAsync()
        {
            // Moves the API request off the UI thread. The navigation commands call this after
            // changing SelectedWeek.
            System.Threading.Tasks.Task.Factory.StartNew(LoadWeekInfo);
        }

        /// <summary>
        /// Requests the schedule for selectedWeek using the current semester, class and teacher. It
        /// then rebuilds DayList on the UI thread, picks a day and splits the activity types into
        /// the morning and afternoon lists. Only the request and the JSON parsing run on the
        /// calling background thread.
        /// </summary>
        private void LoadWeekInfo()
        {
            Dictionary<string, string> dicParas = new Dictionary<string, string>();
            dicParas.Add("semesterId", ConfigBase.CurrentSemester.SemesterId);
            dicParas.Add("classId", ConfigBase.CurrentClass.ClassId);
            dicParas.Add("teacherId", ConfigBase.TeacherId);
            // DateTime.ToString() without a format uses the current culture's general date and
            // time pattern, so the server receives the dates in that form.
            dicParas.Add("startDate", selectedWeek.StartDate.ToString());
            dicParas.Add("endDate", selectedWeek.EndDate.ToString());
            // A null response leaves the previous day and activity lists in place.
            object data = APIHelper.GetWithJWT(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetTeachWeekInfo, dicParas);
            if (data != null)
            {
                // ToString turns the response object into JSON text before parsing.
                TeachWeekInfoModel teachWeekInfoModel = JsonHelper.ToObject<TeachWeekInfoModel>(data.ToString());
                // teachWeekInfo and the bound collections are replaced only on the UI thread, so
                // SelectedDayCommand never sees a half-built week.
                editOpusSetWindow.Dispatcher.Invoke(new Action(() =>
                {
                    teachWeekInfo = teachWeekInfoModel;
                    DayList.Clear();
                    SelectedDay = null;
                    // The seven day entries are laid out from the week start that the server
                    // returns, so chineseWeeks[0] is assumed to fall on that start date. Today is
                    // preselected when it is in this week; otherwise the first day is used.
                    for (int i = 0; i < chineseWeeks.Length; i++)
                    {
                        DayModel dayModel = new DayModel()
                        {
                            Date = teachWeekInfoModel.StartDate.AddDays(i),
                            Week = chineseWeeks[i]
                        };
                        DayList.Add(dayModel);
                        // Example: for a week running Monday to Sunday with today a Thursday, the
                        // entry at index 3 becomes SelectedDay. For a past or future week nothing
                        // matches, and the fallback below takes index 0.
                        if (dayModel.Date.Date == DateTime.Now.Date)
                        {
                            SelectedDay = dayModel;
                        }
                    }
                    if (SelectedDay == null)
                    {
                        SelectedDay = DayList.FirstOrDefault();
                    }
                    MorningActivityList.Clear();
                    AfternoonActivityList.Clear();
                    if (teachWeekInfoModel.ActivityTypeList != null && teachWeekInfoModel.ActivityTypeList.Count > 0)
                    {
                        foreach (ActivityTypeModel item in teachWeekInfoModel.ActivityTypeList)
                        {
                            // The activity filter below uses the SelectedDay chosen above, so a
                            // newly loaded week first shows today's activities or the first day's.
                            DayActivityModel dayActivityModel = new DayActivityModel()
                            {
                                TypeId = item.Id,
                                IsHomeTask = item.IsHomeTask,
                                IsMerge = item.IsMerge,
                                StartTime = item.StartTime,
                                TimePeriod = item.TimePeriod,
                                TypeName = item.TypeName,
                                ActivityList = (teachWeekInfoModel.ActivityList != null && teachWeekInfoModel.ActivityList.Count > 0) ? teachWeekInfoModel.ActivityList.Where(p => p.TypeId == item.Id && (p.IsWholeWeek || (!p.IsWholeWeek && p.ActivityDate.Date == SelectedDay.Date))).Select(p => new IxroVo.OpusSetPlugin.Models.ActivityModel
                                {
                                    ActivityDate = (p.IsWholeWeek ? SelectedDay.Date : p.ActivityDate),
                                    ActivityName = p.ActivityName,
                                    IsWholeWeek = p.IsWholeWeek,
                                    Id = p.Id,
                                    IsClass = p.IsClass,
                                    IsHomeTask = p.IsHomeTask,
                                    IsSelected=(p.Id==this.editOpusSetWindow.ActivityId)
                                }).ToList() : null
                            };
                            // This lookup runs once per activity type and always finds the same
                            // activity. It restores ActivityName for an activity that was linked
                            // earlier, but only when that activity appears in the loaded week.
                            if (!string.IsNullOrWhiteSpace(this.editOpusSetWindow.ActivityId))
                            {
                                if (teachWeekInfoModel.ActivityList != null && teachWeekInfoModel.ActivityList.Count > 0)
                                {
                                    ActivityListModel activityModel=teachWeekInfoModel.ActivityList.FirstOrDefault(p => p.Id == this.editOpusSetWindow.ActivityId);
                                    if (activityModel != null)
                                    { 
                                        this.ActivityName = activityModel.ActivityName; 
                                    }
                                }
                            }
                            // Only TimePeriod 0 (morning) and 1 (afternoon) are shown. Types with
                            // any other value are dropped.
                            if (item.TimePeriod == 0)
                            {
                                MorningActivityList.Add(dayActivityModel);
                            }
                            else if (item.TimePeriod == 1)
                            {
                                AfternoonActivityList.Add(dayActivityModel);
                            }
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Builds the week list from the semester's bounds, stepping seven days at a time from the
        /// Monday that GetBeginDate finds.
        /// </summary>
        private List<TeachWeekListModel> GetWeekList(DateTime startDate, DateTime endDate)
        {
            List<TeachWeekListModel> result = new List<TeachWeekListModel>();
            // The first week starts on the Monday at or before the semester start, and a week is
            // added for every Monday up to endDate. The last week can therefore run past the
            // semester end.
            for (var dt = GetBeginDate(startDate); dt <= endDate; dt = dt.AddDays(7))
            {
                // Example: a semester starting on a Wednesday begins with the Monday two days
                // earlier. That week spans Monday to Sunday, is named from that Monday's month and
                // its week number in the month, and is current when today falls within those seven
                // days.
                TeachWeekListModel teachWeekInfo = new TeachWeekListModel()
                {
                    EndDate = dt.AddDays(6),
                    StartDate = dt,
                    WeekId = "",
                    WeekName = string.Format("{0}月第{1}周", dt.Month, GetWeekNumInMonth(dt)),
                    IsCurrent = (dt.Date <= DateTime.Now.Date && DateTime.Now.Date <= dt.AddDays(6).Date)
                };
                result.Add(teachWeekInfo);
            }
            return result;
        }

        /// <summary>
        /// Counts Monday-to-Sunday weeks within the month, with the partial week that holds the 1st
        /// counted as week 1. Example: in a month whose 1st is a Wednesday, weekday is 3 and
        /// diffday is 5, so days 1 to 5 form week 1. For the 10th, lastday is 5 and cnt is 0 + 1 +
        /// 1 = 2; for the 13th, lastday is 8, giving 1 + 1 + 1 = 3.
        /// </summary>
        private int GetWeekNumInMonth(DateTime daytime)
        {
            //获取出是几号
            int dayInt = daytime.Day;

            //获取本月第一天
            DateTime oneOfDaycms = daytime.AddDays(1 - daytime.Day);
            //计算第一天是周几
            int weekday = (oneOfDaycms.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)oneOfDaycms.DayOfWeek);

            //本周离第一天差几天
            int diffday = 7 - (weekday - 1);

            // 减去在第一个完整周的天数后 剩余的天数
            int lastday = dayInt - diffday;
            // 如果没有大于0 表示 那天在第一周里面
            lastday = lastday > 0 ? lastday : 1;
            //如果正好是7的倍数 表示在完整周里 大于7 表示非完整周
            int cnt = (lastday % 7 == 0 ? lastday / 7 - 1 : lastday / 7) + 1 + (dayInt > diffday ? 1 : 0);
            // The multiple-of-seven branch keeps the last day of a full week in that week. With a
            // Wednesday 1st, the 12th gives lastday 7 and cnt 0 + 1 + 1 = 2, the same as the 10th.
            // With a Monday 1st, day 1 gives diffday 7, lastday clamped to 1, and cnt 1.
            return cnt;
        }

        /// <summary>
        /// 获取每周的开始时间
        /// </summary>
        /// <param name="iBegin">开始时间</param>
        /// <returns></returns>
        private DateTime GetBeginDate(DateTime iBegin)
        {
            // Every case below overwrites this initial value.
            DateTime iTime = DateTime.Now;
            // Each case steps back to the Monday of the same week, with Sunday treated as the last
            // day, so a Sunday goes back six days. The time of day of iBegin is kept. The default
            // branch is reached only for a value outside the seven named days.
            switch (iBegin.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    iTime = iBegin;
                    break;

                case DayOfWeek.Tuesday:
                    iTime = iBegin.AddDays(-1);
                    break;

                case DayOfWeek.Wednesday:
                    iTime = iBegin.AddDays(-2);
                    break;

                case DayOfWeek.Thursday:
                    iTime = iBegin.AddDays(-3);
                    break;

                case DayOfWeek.Friday:
                    iTime = iBegin.AddDays(-4);
                    break;

                case DayOfWeek.Saturday:
                    iTime = iBegin.AddDays(-5);
                    break;

                case DayOfWeek.Sunday:
                    iTime = iBegin.AddDays(-6);
                    break;

                default:
                    iTime = iBegin;
                    break;
            }
            return iTime;
        }
    }
}
