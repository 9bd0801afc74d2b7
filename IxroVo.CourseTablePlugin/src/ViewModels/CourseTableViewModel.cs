/*
 * Drives a week-by-week course timetable for the current class and semester. Once the view's load
 * command hands over the control, it splits the semester into Monday-to-Sunday weeks, fetches
 * timetable entries first from a cache and then from the API, and renders one page per week in a
 * strip that is shifted sideways. The strip moves by mouse drags that snap to a page, by a week
 * picker that scales in and out, or by a command that returns to the current week. Page controls
 * raise events for starting a class, attaching or editing courseware and deleting a slot. Those
 * handlers open windows, post adds, updates or deletes to the API and refresh the page on screen.
 * courseList, currentPage and pubWeeks are shared by all of these paths, so the load command must
 * run before any other member is used.
 */
using IxroVo.SharePluginLibrary.Models;
using IxroVo.CourseTablePlugin.Views;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CoreLibrary.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows.Media;
using System.Windows.Media.Animation;
using IxroVo.SharePluginLibrary.ViewModels;
using IxroVo.SharePluginLibrary.Views;
using System.Threading.Tasks;
using IxroVo.CustomControlLibrary;
using GalaSoft.MvvmLight.Threading;

namespace IxroVo.CourseTablePlugin.ViewModels
{
    /// <summary>
    /// 课程表界面
    /// </summary>
    public class CourseTableViewModel : ViewModelBase
    {
        /// <summary>
        /// Semester name used as the prefix of CourseTitle.
        /// </summary>
        string pubSemester = string.Empty;
        /// <summary>
        /// Index in pubWeeks of the week containing today, or of the last week when today falls
        /// outside the semester; ComeBackCurrentCommand and the week picker start from it.
        /// </summary>
        int currentWeekIndex = 0;
        /// <summary>
        /// Week picker, created on first open and afterwards only shown or hidden.
        /// </summary>
        WeekList week = null;
        /// <summary>
        /// True while the week picker is shown and the strip hidden; ChangeLayout flips it.
        /// </summary>
        bool isWeekShow = false;
        /// <summary>
        /// Every slot loaded for the semester, shared by all pages; each page receives only the
        /// subset whose CourseTime lies in its week, through GetActivityPlanList.
        /// </summary>
        List<ClassTableModel> courseList = new List<ClassTableModel>();
        /// <summary>
        /// True between a mouse press on the strip and its release or leave; only then does a mouse
        /// move drag the strip.
        /// </summary>
        bool isMove = false;
        /// <summary>
        /// Zero-based index of the page on screen, kept within 0 to pageNum-1 by the swipe
        /// handlers.
        /// </summary>
        Int32 currentPage = 0;
        /// <summary>
        /// Number of week pages, equal to pubWeeks.Count after loading.
        /// </summary>
        Int32 pageNum = 0;
        /// <summary>
        /// Duration in milliseconds of the snap animation.
        /// </summary>
        double pageTime = 200;
        ModuleTemplateWindow courseTableWindow;
        Canvas csWeek;
        IxroVoSprocketProgressBar ixrovoProgressBar;
        StackPanel spWeek;
        /// <summary>
        /// Week ranges as "yyyy-MM-dd~yyyy-MM-dd" strings, one per page; page i shows pubWeeks[i].
        /// </summary>
        List<string> pubWeeks;
        Button btnSelect;
        Grid csWeekList;
        TemplateWindow templateWindow;
        UCCourseTable ucCourseTable;
        /// <summary>
        /// Slot that the last make, select or show action was raised for; save callbacks that fire
        /// later use whatever it holds at that moment.
        /// </summary>
        ClassTableModel selectedCourseTableItem;
        string courseTitle;
        /// <summary>
        /// Pointer X at mouse press, relative to the window root.
        /// </summary>
        double startX;
        /// <summary>
        /// Strip offset at mouse press, -(currentPage * page width); the drag distance is added to
        /// it.
        /// </summary>
        double startTranslateX;
        #region 属性
        /// <summary>
        /// Bound by the view; the change notification on every set refreshes the heading whenever
        /// the page changes.
        /// </summary>
        public string CourseTitle
        {
            get { return courseTitle; }
            set
            {
                courseTitle = value;
                this.RaisePropertyChanged(() => CourseTitle);
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// Runs when the view loads, with the UCCourseTable itself as parameter; its Tag must hold
        /// the hosting window, which becomes the owner of every dialog. It looks up the named parts
        /// of the view, hooks the drag handlers onto the strip and starts loading, so every field
        /// the other members use is set here.
        /// </summary>
        public ICommand UCCourseTableLoadCommand
        {
            get { return new RelayCommand<object>(x =>
            {
                ucCourseTable = (UCCourseTable)x;
                courseTableWindow = (ModuleTemplateWindow)ucCourseTable.Tag;
                ixrovoProgressBar = (IxroVoSprocketProgressBar)ucCourseTable.FindName("ixrovoProgressBar");
                btnSelect = (Button)ucCourseTable.FindName("btnSelect");
                csWeekList = (Grid)ucCourseTable.FindName("csWeekList");
                csWeek = (Canvas)ucCourseTable.FindName("csWeek");
                spWeek = (StackPanel)ucCourseTable.FindName("spWeek");
                spWeek.MouseDown += new MouseButtonEventHandler(spContent_MouseDown);
                spWeek.MouseLeave += new MouseEventHandler(spContent_MouseLeave);
                spWeek.MouseMove += new MouseEventHandler(spContent_MouseMove);
                spWeek.MouseUp += new MouseButtonEventHandler(spContent_MouseUp);
                LoadCourseList();
            }); }
        }
        /// <summary>
        /// Toggles between the page strip and the week picker.
        /// </summary>
        public ICommand SelectWeekCommand
        {
            get { return new RelayCommand(() => {
                ChangeLayout();
            }); }
        }

        /// <summary>
        /// Jumps back to today's week, closing the picker first if it is open so that the strip is
        /// visible and has a width to translate by.
        /// </summary>
        public ICommand ComeBackCurrentCommand
        {
            get { return new RelayCommand(() =>
            {
                if (isWeekShow)
                {
                    ChangeLayout();
                }
                currentPage = currentWeekIndex;
                ScreenTranslate();
            }); }
        }
        #endregion
        #region 滚动条控制

        /// <summary>
        /// Records where the drag started and the strip offset of the current page; with a width of
        /// 800 on page 3 the start offset is -2400.
        /// </summary>
        void spContent_MouseDown(object sender, MouseButtonEventArgs e)
        {
            startX = e.GetPosition(null).X;
            startTranslateX = -(currentPage * csWeek.ActualWidth);
            isMove = true;
        }

        /// <summary>
        /// Follows the pointer by replacing the transform with a fresh TranslateTransform, which
        /// also drops the value held by any earlier snap animation.
        /// </summary>
        void spContent_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                double distance = e.GetPosition(null).X - startX;
                var val = startTranslateX + distance;
                spWeek.RenderTransform = new TranslateTransform(val, 0);
            }
        }

        /// <summary>
        /// Picks the page from the horizontal drag distance. A drag of 5 px or less counts as a
        /// click and leaves the strip where it is. More than 25 px right goes back one page, more
        /// than 25 px left goes forward one, and anything in between snaps back to the current
        /// page. Page 0 and the last page clamp. For example, on page 3 with width 800, a 40 px
        /// drag right goes to page 2 and animates to -1600.
        /// </summary>
        void spContent_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (isMove)
            {
                isMove = false;

                double distance = e.GetPosition(null).X - startX;
                if (Math.Abs(distance) > 5)
                {
                    if (distance > 25)
                    {
                        if (currentPage != 0)
                        {
                            currentPage--;
                        }
                    }
                    else if (distance < -25)
                    {
                        if (currentPage != pageNum - 1)
                        {
                            currentPage++;
                        }
                    }

                    ScreenTranslate();
                }
            }
        }

        /// <summary>
        /// Ends a drag the same way as a release when the pointer leaves the strip, so a drag that
        /// exits the panel still snaps to a page instead of staying in move mode.
        /// </summary>
        void spContent_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                isMove = false;
                double distance = e.GetPosition(null).X - startX;
                if (Math.Abs(distance) > 5)
                {
                    if (distance > 25)
                    {
                        if (currentPage != 0)
                        {
                            currentPage--;
                        }
                    }
                    else if (distance < -25)
                    {
                        if (currentPage != pageNum - 1)
                        {
                            currentPage++;
                        }
                    }

                    ScreenTranslate();
                }
            }
        }

        /// <summary>
        /// 控制画面移动
        /// </summary>
        void ScreenTranslate()
        {
            // Title is the semester name, two resource strings around the one-based week number,
            // and the week range; page index 2 shows number 3.
            CourseTitle = pubSemester + " " + Application.Current.Resources["Di"].ToString() + (currentPage + 1).ToString() + Application.Current.Resources["Zhou"].ToString() + "(" + pubWeeks[currentPage] + ")";
            double toValue;
            double runTime = pageTime;

            // Target offset puts page currentPage at the left edge of csWeek; the animation starts
            // from whatever X the transform holds, so a partial drag carries on smoothly.
            toValue = -currentPage * csWeek.ActualWidth;

            DoubleAnimation x1 = new DoubleAnimation(toValue, TimeSpan.FromMilliseconds(runTime));
            // HoldEnd keeps the final offset after the animation ends; without it the transform
            // would fall back to its base value, the offset set at load or during the last drag.
            x1.FillBehavior = FillBehavior.HoldEnd;
            spWeek.RenderTransform.BeginAnimation(TranslateTransform.XProperty, x1);
        }
        #endregion
        /// <summary>
        /// 选择某一周时各子单元需要做的操作
        /// </summary>
        private void week_EjClick(int selectIndex)
        {
            // The picker is open whenever this fires, so ChangeLayout here closes it; it must run
            // before ScreenTranslate, which reads the strip width.
            ChangeLayout();
            currentPage = selectIndex;
            ScreenTranslate();
        }

        void courseTableItem_EjStart(object sender, object iId)
        {
            // The event argument is the slot; only its CoursewareId is carried into the class
            // window's model.
            ClassTableModel selectedItem = (ClassTableModel)iId;

            CourseModel item = new CourseModel() {
                CoursewareId=selectedItem.CoursewareId
            };
            AttendClassViewModel viewModel = new AttendClassViewModel();
            viewModel.SelectedCourseModel = item;
            AttendClassWindow attendClassWindow = new AttendClassWindow();
            // The class window is modeless and owned by the timetable window, which gets focus
            // back when it closes.
            attendClassWindow.Closed += attendClassWindow_Closed;
            attendClassWindow.Owner = courseTableWindow;
            attendClassWindow.DataContext = viewModel;
            attendClassWindow.Show();
        }

        void attendClassWindow_Closed(object sender, EventArgs e)
        {
            courseTableWindow.Activate();
        }

        void courseTableItem_MakeCourseware(object sender, object iId)
        {
            selectedCourseTableItem = (ClassTableModel)iId;
            // A slot without an Id has never been stored on the server, so it is marked new and a
            // later save adds it; a slot with an Id is updated instead.
            if (string.IsNullOrWhiteSpace(selectedCourseTableItem.Id))
            {
                selectedCourseTableItem.IsNew = true;
            }
            else
            {
                selectedCourseTableItem.IsNew = false;
            }
            CoursewareEditWindow coursewareEditWindow = new CoursewareEditWindow(selectedCourseTableItem);
            // When the editor reports a save, the selected slot is stored through
            // SaveCoursewareToTable.
            coursewareEditWindow.SaveCompleted += coursewareEditWindow_SaveCompleted;
            coursewareEditWindow.Owner = courseTableWindow;
            coursewareEditWindow.Show();
        }

        void courseTableItem_SelectCourseware(object sender, object iId)
        {
            selectedCourseTableItem = (ClassTableModel)iId;
            // Same new-or-stored rule as for editing.
            if (string.IsNullOrWhiteSpace(selectedCourseTableItem.Id))
            {
                selectedCourseTableItem.IsNew = true;
            }
            else
            {
                selectedCourseTableItem.IsNew = false;
            }
            // The courseware list is shown modally in a template window kept in templateWindow, so
            // that the close handler can shut it.
            UCCoursewareList ucCoursewareList = new UCCoursewareList();
            ucCoursewareList.Closed += ucCoursewareList_Closed;
            templateWindow = new TemplateWindow();
            templateWindow.Owner = courseTableWindow;
            templateWindow.Title = Application.Current.Resources["SelectCourseware"].ToString();
            templateWindow.AddChild(ucCoursewareList);
            templateWindow.ShowDialog();
        }

        void courseTableItem_ShowCoursewareDetail(object sender, object iId)
        {
            selectedCourseTableItem = (ClassTableModel)iId;
            // Opens the editor by courseware id only and hooks no save callback, so nothing here
            // writes back to the timetable.
            CoursewareEditWindow coursewareEditWindow = new CoursewareEditWindow(selectedCourseTableItem.CoursewareId);
            coursewareEditWindow.Owner = courseTableWindow;
            coursewareEditWindow.Show();
        }

        void ucCoursewareList_Closed(object sender, object args)
        {
            // A null argument means nothing was picked, so a message is shown and the dialog stays
            // open. Otherwise the dialog is closed, and the picked courseware's name and id are
            // copied onto the selected slot, which gets IsTeacherArrange set and is saved.
            if (args != null)
            {
                templateWindow.Close();
                CourseModel item = (CourseModel)args;
                if (selectedCourseTableItem != null)
                {
                    // IsNew is derived again from the Id, the same way as when the dialog opened.
                    if (string.IsNullOrWhiteSpace(selectedCourseTableItem.Id))
                    {
                        selectedCourseTableItem.IsNew = true;
                    }
                    else
                    {
                        selectedCourseTableItem.IsNew = false;
                    }
                    selectedCourseTableItem.CourseName = item.CoursewareName;
                    selectedCourseTableItem.CoursewareId = item.CoursewareId;
                    selectedCourseTableItem.IsTeacherArrange = true;
                }
                SaveCoursewareToTable(selectedCourseTableItem);
            }
            else
            {
                IxroVoMessageBox.Show(Application.Current.Resources["PleaseSelectOneCourseware"].ToString());
            }
        }

        void courseTableItem_DeleteCourseTable(object sender, object iId)
        {
            DeleteCourseTable((ClassTableModel)iId);
        }

        /// <summary>
        /// Saves whichever slot selectedCourseTableItem holds when the editor finishes.
        /// </summary>
        void coursewareEditWindow_SaveCompleted(object sender)
        {
            SaveCoursewareToTable(selectedCourseTableItem);
        }

        #region 加载课程数据
        void LoadCourseList()
        {
            // Spinner stays visible until the API step finishes, whether it succeeds or not.
            ixrovoProgressBar.Visibility = Visibility.Visible;

            // Week ranges are built from the semester start moved back to its Monday, so every
            // page covers Monday to Sunday.
            pubWeeks = GetWeekList(GetBeginDate(ConfigBase.CurrentSemester.StartDate), ConfigBase.CurrentSemester.EndDate);

            pageNum = pubWeeks.Count;

            pubSemester = ConfigBase.CurrentSemester.SemesterName;

            // Three chained tasks read the cache, show cached data on the UI thread, then fetch
            // from the API and compare the result with the cached JSON. Each continuation runs
            // whether or not the previous task faulted, so a failing cache read still lets the API
            // fetch happen.
            Task<ReturnDicModel> load = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("classId", ConfigBase.CurrentClass.ClassId);
                param.Add("startDate", ConfigBase.CurrentSemester.StartDate.ToString());
                param.Add("endDate", ConfigBase.CurrentSemester.EndDate.ToString());


                //先从缓存加载
                string strJsonResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCourseTable, param);
                if (!string.IsNullOrEmpty(strJsonResult))
                {
                    List<CourseTableModel> courseTableList = JsonHelper.ToObject<List<CourseTableModel>>(strJsonResult);
                    // The cache result is never flagged as equal to a cache, so ShowCourseTable
                    // always rebuilds from it.
                    return new ReturnDicModel(courseTableList, strJsonResult, false);
                }
                else
                {
                    //缓存没有，返回空
                    return null;
                }
            });
            Task<ReturnDicModel> cache = load.ContinueWith<ReturnDicModel>((t) =>
            {
                // A faulted cache read counts as no cache; checking Exception first keeps Result
                // from rethrowing.
                ReturnDicModel cached = t.Exception == null ? t.Result : null;
                // Page controls are built on the UI thread, hence the dispatcher.
                ucCourseTable.Dispatcher.BeginInvoke(new Action(() => {
                    if (cached != null)
                    {
                        ShowCourseTable(cached);
                    }
                }));
                // The cached model is passed on so the API step can compare JSON text.
                return cached;
            });
            Task<ReturnDicModel> remote = cache.ContinueWith<ReturnDicModel>((t) => {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("classId", ConfigBase.CurrentClass.ClassId);
                param.Add("startDate", ConfigBase.CurrentSemester.StartDate.ToString());
                param.Add("endDate", ConfigBase.CurrentSemester.EndDate.ToString());


                //从API加载
                object apiResult = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCourseTable, param);
                if (apiResult != null)
                {
                    List<CourseTableModel> courseTableList = JsonHelper.ToObject<List<CourseTableModel>>(apiResult.ToString());
                    // IsSameWithCache is true only when a cache result existed and the API JSON is
                    // identical text; ShowCourseTable then skips the rebuild, and the pages drawn
                    // from the cache stay.
                    return new ReturnDicModel(courseTableList, apiResult.ToString(), t.Result!=null && apiResult.ToString()==t.Result.JsonValue);
                }
                else {
                    return null;
                }
            });
            remote.ContinueWith((t) => {
                // A fault in the API step is logged and then treated like an empty answer, which
                // shows the load-failure message.
                if (t.Exception != null)
                {
                    LogHelper.Error(typeof(CourseTableViewModel), t.Exception);
                }
                ReturnDicModel remoteResult = t.Exception == null ? t.Result : null;
                ucCourseTable.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (remoteResult!=null)
                    {
                        ShowCourseTable(remoteResult);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    ixrovoProgressBar.Visibility = Visibility.Collapsed;
                }));
            });
        }

        void ShowCourseTable(ReturnDicModel result)
        {
            // Skipped when the API answer equals the cache already on screen; otherwise courseList
            // is rebuilt from scratch.
            if (!result.IsSameWithCache)
            {
                courseList.Clear();
                foreach (var item in (List<CourseTableModel>)result.Vaule)
                {
                    // Entries sharing a CourseId merge into one slot whose fields come from the
                    // last such entry.
                    ClassTableModel ctm = courseList.FirstOrDefault(t => t.Id == item.CourseId);
                    if (ctm == null)
                    {
                        ctm = new ClassTableModel();
                        ctm.Id = item.CourseId;
                        courseList.Add(ctm);
                    }
                    ctm.CourseName = item.CourseName;
                    ctm.CourseTime = item.CourseDate;
                    ctm.CoursewareId = item.CoursewareId;
                    ctm.IsTeacherArrange = item.IsTeacherArrange == 1 ? true : false;
                    // Nood 0 maps to period "1" and anything else to "2"; SaveCoursewareToTable
                    // maps "1" back to E_Nood.Morning and the rest to Afternoon.
                    ctm.Period = item.Nood==0 ? "1" : "2";
                    // Week holds the weekday as 1 to 7 starting on Monday; DayOfWeek numbers
                    // Sunday as 0, so Sunday is moved to 7.
                    if (ctm.CourseTime.DayOfWeek == DayOfWeek.Sunday)
                    {
                        ctm.Week = 7;
                    }
                    else
                    {
                        ctm.Week = (int)ctm.CourseTime.DayOfWeek;
                    }
                }
                // Rebuilding the pages also resets the view to today's week.
                UpdateTimeLine();
            }
        }

        void SaveCoursewareToTable(ClassTableModel iClassTableModel)
        {
            try
            {
                // Runs synchronously on the UI thread and reports its outcome in a message box;
                // exceptions are logged and reported as a save failure.
                AddCourseTableModel addCourseTableModel = new AddCourseTableModel();
                addCourseTableModel.CourseDate = iClassTableModel.CourseTime;
                addCourseTableModel.CourseName = iClassTableModel.CourseName;
                addCourseTableModel.CoursewareId = iClassTableModel.CoursewareId;
                addCourseTableModel.Nood = iClassTableModel.Period == "1" ? E_Nood.Morning : E_Nood.Afternoon;
                addCourseTableModel.TeacherId = ConfigBase.TeacherId;
                addCourseTableModel.ClassId = ConfigBase.CurrentClass.ClassId;
                // For a new slot, the id is generated on the client and written back into the
                // model once the add succeeds. A later save of the same item then takes the update
                // path instead of adding again.
                if (iClassTableModel.IsNew)
                {
                    addCourseTableModel.CourseTableId = Guid.NewGuid().ToString();
                    var result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl,
                        APIMethod.AddCourseTable,
                        JsonHelper.ToJson(addCourseTableModel), null, new string[] { APIMethod.GetCourseTable });
                    // A non-null reply counts as success; a failed add returns here, leaving
                    // courseList and the page untouched.
                    if (result != null)
                    {
                        iClassTableModel.Id = addCourseTableModel.CourseTableId;
                        IxroVoMessageBox.Show(Application.Current.Resources["SaveCourseTableSuccess"].ToString());
                    }
                    else
                    {
                       IxroVoMessageBox.Show(Application.Current.Resources["SaveCourseTableFail"].ToString());
                       return;
                    }
                }
                else
                {
                    addCourseTableModel.CourseTableId = iClassTableModel.Id;
                    var result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl,
                       APIMethod.UpdateCourseTable,
                       JsonHelper.ToJson(addCourseTableModel), null, new string[] { APIMethod.GetCourseTable });
                    // A failed update still falls through and refreshes the page with the local
                    // values.
                    if (result != null)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["SaveCourseTableSuccess"].ToString());
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["SaveCourseTableFail"].ToString());
                    }

                }
                // A slot created on the client joins courseList on its first save and is not added
                // again on later saves.
                if (!courseList.Contains(iClassTableModel))
                {
                    courseList.Add(iClassTableModel);
                }
                // Only the page on screen is refreshed, for the slot's weekday, with that week's
                // slots taken from courseList.
                CourseTableItem courseTableItem = (CourseTableItem)spWeek.Children[currentPage];
                courseTableItem.ReLoadData(iClassTableModel.Week, GetActivityPlanList(pubWeeks[currentPage]));
            }
            catch (Exception ex)
            {
                IxroVoMessageBox.Show(Application.Current.Resources["SaveCourseTableFail"].ToString());
                LogHelper.Error(typeof(CourseTableViewModel), ex);
            }
        }

        void DeleteCourseTable(ClassTableModel iClassTableModel)
        {
            try
            {
                // Nothing happens unless the user confirms.
                if (IxroVoMessageBox.Show(Application.Current.Resources["IsDeleteCourseTable"].ToString() + "？", string.Empty, IxroVoMessageBoxButton.YesNo, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.Yes)
                {
                    // The slot is removed locally and the page refreshed before the delete request
                    // is sent, so the slot leaves the view whatever the server answers.
                    courseList.Remove(iClassTableModel);
                    CourseTableItem courseTableItem = (CourseTableItem)spWeek.Children[currentPage];
                    courseTableItem.ReLoadData(iClassTableModel.Week, GetActivityPlanList(pubWeeks[currentPage]));
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("courseTableId", iClassTableModel.Id);
                    var result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl,
                        APIMethod.DelCourseTable,
                        string.Empty, param, new string[] { APIMethod.GetCourseTable });
                    if (result != null)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["DeleteCourseTableSuccess"].ToString());
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["DeleteCourseTableFail"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                IxroVoMessageBox.Show(Application.Current.Resources["DeleteCourseTableFail"].ToString());
                LogHelper.Error(typeof(CourseTableViewModel),ex);
            }
        }

        void UpdateTimeLine()
        {
            // Builds one page control per week, wires its events to the handlers above and binds
            // its size to csWeek, so each page is one csWeek wide and an offset of -i times that
            // width shows page i.
            int weekCount = pubWeeks.Count;

            spWeek.Children.Clear();
            for (int i = 0; i < weekCount; i++)
            {
                CourseTableItem item = new CourseTableItem(pubWeeks[i],
                    GetActivityPlanList(pubWeeks[i]));
                item.EjStart += courseTableItem_EjStart;
                item.MakeCourseware += courseTableItem_MakeCourseware;
                item.SelectCourseware += courseTableItem_SelectCourseware;
                item.DeleteCourseTable += courseTableItem_DeleteCourseTable;
                item.ShowCoursewareDetail += courseTableItem_ShowCoursewareDetail;
                Binding widthBinding = new Binding { Source = csWeek, Path = new PropertyPath("ActualWidth") };
                BindingOperations.SetBinding(item, CourseTableItem.WidthProperty, widthBinding);
                Binding heightBinding = new Binding { Source = csWeek, Path = new PropertyPath("ActualHeight") };
                BindingOperations.SetBinding(item, CourseTableItem.HeightProperty, heightBinding);
                spWeek.Children.Add(item);
            }
            DateTime currentTime = DateTime.Now.Date;
            // Finds the week containing today by parsing both ends of each range; both ends are
            // inclusive.
            Int32 index = pubWeeks.FindIndex(delegate (String s)
            {
                string[] strs = s.Split('~');
                if (currentTime <= Convert.ToDateTime(strs[1]) && currentTime >= Convert.ToDateTime(strs[0]))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            });
            // When today is outside the semester, the view opens on the last week.
            if (index == -1)
            {
                index = pubWeeks.Count - 1;
            }
            currentWeekIndex = index;
            currentPage = index;
            if (currentPage == -1)
            {
                currentPage = pubWeeks.Count - 1;
            }

            CourseTitle = pubSemester + " " + Application.Current.Resources["Di"].ToString() + (currentPage + 1).ToString() + Application.Current.Resources["Zhou"].ToString() + "(" + pubWeeks[currentPage] + ")";
            // Sets the offset directly, without animation, using the csWeek width at this moment.
            spWeek.RenderTransform = new TranslateTransform(-index * csWeek.ActualWidth, 0);
        }

        /// <summary>
        /// Emits one "start~start+6" string for each week whose Monday is on or before endDate, so
        /// the last range can run past the end date. The first Monday is the start minus its
        /// DayOfWeek plus 1; with a Monday from GetBeginDate that shift is zero. For example, an
        /// end date 16 days after the start Monday gives Mondays at day 0, 7 and 14, so three
        /// ranges.
        /// </summary>
        List<string> GetWeekList(DateTime startDate, DateTime endDate)
        {
            List<string> lst = new List<string>();
            for (DateTime s = startDate.AddDays(-(int)startDate.DayOfWeek + 1); s <= endDate; s = s.AddDays(7))
            {
                lst.Add(s.ToString("yyyy-MM-dd") + "~" + s.AddDays(6).ToString("yyyy-MM-dd"));
            }
            return lst;
        }

        /// <summary>
        /// Returns the slots of courseList whose CourseTime falls between the two parsed ends of
        /// the range, both inclusive. The list is new, but the slots in it are the same objects, so
        /// edits through a page reach courseList.
        /// </summary>
        List<ClassTableModel> GetActivityPlanList(string iPubWeek)
        {
            string[] strs = iPubWeek.Split('~');
            return courseList.FindAll(delegate (ClassTableModel s)
            {
                if (s.CourseTime <= Convert.ToDateTime(strs[1]) && s.CourseTime >= Convert.ToDateTime(strs[0]))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// Moves a date back to the Monday of its week, treating Sunday as the last day: a
        /// Wednesday goes back 2 days, a Sunday back 6, and a Monday stays.
        /// </summary>
        DateTime GetBeginDate(DateTime iBegin)
        {
            DateTime _begin = DateTime.Now;
            switch (iBegin.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    _begin = iBegin;
                    break;
                case DayOfWeek.Tuesday:
                    _begin = iBegin.AddDays(-1);
                    break;
                case DayOfWeek.Wednesday:
                    _begin = iBegin.AddDays(-2);
                    break;
                case DayOfWeek.Thursday:
                    _begin = iBegin.AddDays(-3);
                    break;
                case DayOfWeek.Friday:
                    _begin = iBegin.AddDays(-4);
                    break;
                case DayOfWeek.Saturday:
                    _begin = iBegin.AddDays(-5);
                    break;
                case DayOfWeek.Sunday:
                    _begin = iBegin.AddDays(-6);
                    break;
                default:
                    _begin = iBegin;
                    break;
            }
            return _begin;
        }
        #endregion

        /// <summary>
        /// 改变界面布局
        /// </summary>
        void ChangeLayout()
        {
            // This toggles between the week strip and the week picker. Closing shows the strip at
            // once, laid out so that a following ScreenTranslate reads its width, then scales the
            // picker from 1 to 2 and hides it once the animation completes. Opening hides the strip
            // at once and scales the picker from 2 down to 1.
            if (isWeekShow)
            {
                csWeek.Visibility = System.Windows.Visibility.Visible;
                csWeek.UpdateLayout();
                DoubleAnimation scale = new DoubleAnimation(1, 2, TimeSpan.FromMilliseconds(200));
                // The picker is collapsed only after the scale-out finishes, so it stays visible
                // while it grows.
                scale.Completed += (s, ee) =>
                {
                    week.Visibility = System.Windows.Visibility.Collapsed;
                };
                week.RenderTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scale);
                week.RenderTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scale);
                isWeekShow = false;
                btnSelect.Content = Application.Current.Resources["SelectWeek"].ToString();
            }
            else
            {
                csWeek.Visibility = System.Windows.Visibility.Collapsed;
                if (week == null)
                {
                    // Built once with the week list and today's index; later opens only make it
                    // visible again.
                    week = new WeekList(pubWeeks, currentWeekIndex);
                    week.EjClick += week_EjClick;
                    // A ScaleTransform centred on the picker gives the animations below a property
                    // to run on.
                    week.RenderTransform = new ScaleTransform();
                    week.RenderTransformOrigin = new Point(0.5, 0.5);

                    csWeekList.Children.Add(week);
                }
                else
                {
                    week.Visibility = System.Windows.Visibility.Visible;
                }
                DoubleAnimation scale = new DoubleAnimation(2, 1, TimeSpan.FromMilliseconds(200));
                week.RenderTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scale);
                week.RenderTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scale);
                isWeekShow = true;
                btnSelect.Content = Application.Current.Resources["ComeBackTable"].ToString();
            }
        }
    }
}
