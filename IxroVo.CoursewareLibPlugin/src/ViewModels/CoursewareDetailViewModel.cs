/*
 * Drives the courseware detail view. When the view's Loaded command hands over the control, it
 * finds the window, progress bar and popup, then fills CoursewareInfo twice: first from the local
 * cache, then from the server. The edit, schedule and delete commands all work on
 * SelectedCourseModel and ConfigBase.TeacherId, and scheduling also uses CourseDate, IsMorning and
 * the current class. SelectedCourseModel must be set before Loaded runs. The schedule and delete
 * commands use the popup and window found during loading, so they can run only after it.
 */
using IxroVo.CustomControlLibrary;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoursewareLibPlugin.Views;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using IxroVo.SharePluginLibrary.ViewModels;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;

namespace IxroVo.CoursewareLibPlugin.ViewModels
{
    /// <summary>
    /// 课件详情视图模型：显示课件信息和文件，编辑、排入课程表、删除本人的课件
    /// </summary>
    public class CoursewareDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// These four are null until UCCoursewareDetailLoadedCommand runs; the window comes from
        /// the control's Tag, and the other two are looked up by name in its XAML.
        /// </summary>
        private ModuleTemplateWindow coursewareDetailWindow;   //课件详情窗口
        private UCCoursewareDetail ucCoursewareDetail;   //UC课件详情
        private IxroVoSprocketProgressBar ixrovoProgressBar;    //进度条
        private IxroVoPopup pop;    //排课弹出框

        /// <summary>
        /// Loading, editing, scheduling and deleting all read CoursewareId or CoursewareName from
        /// this without a null check.
        /// </summary>
        private CourseModel selectedCourseModel = null;  //选中的课件

        /// <summary>
        /// 选中的课件
        /// </summary>
        public CourseModel SelectedCourseModel
        {
            get { return selectedCourseModel; }
            set
            {
                selectedCourseModel = value;
                RaisePropertyChanged("SelectedCourseModel");
            }
        }

        /// <summary>
        /// 离线课件的系列编号
        /// </summary>
        public string SeriesId { get; set; }

        private CoursewareModel coursewareInfo = null;  //课件详情

        /// <summary>
        /// 课件详情
        /// </summary>
        public CoursewareModel CoursewareInfo
        {
            get { return coursewareInfo; }
            set
            {
                coursewareInfo = value;
                RaisePropertyChanged("CoursewareInfo");
            }
        }

        /// <summary>
        /// Starts as today's date with no time part, so the schedule popup opens on today.
        /// </summary>
        private DateTime courseDate = DateTime.Today;  //排课日期

        /// <summary>
        /// 排课日期
        /// </summary>
        public DateTime CourseDate
        {
            get { return courseDate; }
            set
            {
                courseDate = value;
                RaisePropertyChanged("CourseDate");
            }
        }

        /// <summary>
        /// True is sent as E_Nood.上午 and false as E_Nood.下午 when the course is scheduled.
        /// </summary>
        private bool isMorning = true;  //是否上午

        /// <summary>
        /// 排在上午（否则下午）
        /// </summary>
        public bool IsMorning
        {
            get { return isMorning; }
            set
            {
                isMorning = value;
                RaisePropertyChanged("IsMorning");
            }
        }

        /// <summary>
        /// UCCoursewareDetail加载时发生
        /// </summary>
        public ICommand UCCoursewareDetailLoadedCommand
        {
            get
            {
                // The getter builds a new RelayCommand on each read. The command parameter must be
                // the UCCoursewareDetail itself, because the cast result is used without a check.
                return new RelayCommand<object>(x =>
                {
                    ucCoursewareDetail = x as UCCoursewareDetail;
                    coursewareDetailWindow = ucCoursewareDetail.Tag as ModuleTemplateWindow;
                    // The names must match the x:Name values in the control's XAML, or the later
                    // Visibility and IsOpen calls fail.
                    ixrovoProgressBar = ucCoursewareDetail.FindName("ixrovoProgressBar") as IxroVoSprocketProgressBar;
                    pop = ucCoursewareDetail.FindName("pop") as IxroVoPopup;
                    LoadCoursewareDetail();
                });
            }
        }

        /// <summary>
        /// 装载课件详情：先显示缓存，再显示与缓存不同的服务器数据
        /// </summary>
        private void LoadCoursewareDetail()
        {
            // The bar stays visible through both reads and is hidden only in the final server
            // continuation, whether that read succeeds or fails.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            // The same parameters go to both the cache lookup and the server request, so both
            // refer to the same courseware and teacher.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("coursewareId", selectedCourseModel.CoursewareId);
            param.Add("teacherId", ConfigBase.TeacherId);

            //从缓存中拿出课件详情
            Task<ReturnDicModel> taskReadFromCache = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                string resultCache = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareInfo, param);
                if (!string.IsNullOrEmpty(resultCache))
                {
                    return new ReturnDicModel(JsonHelper.ToObject<CoursewareModel>(resultCache), resultCache, false);
                }
                return null;
            }).ContinueWith(t =>
            {
                ucCoursewareDetail.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Null means nothing was cached, and CoursewareInfo keeps its current value
                    // until the server answers.
                    if (t.Result != null)
                    {
                        this.CoursewareInfo = t.Result.Vaule as CoursewareModel;
                    }
                }));
                return t.Result;
            });

            //从服务器拿出课件详情
            taskReadFromCache.ContinueWith(t =>
            {
                // The server request starts only after the cache step has finished, so the cached
                // JSON is available for comparison.
                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareInfo, param);
                if (result != null)
                {
                    // The last argument is true only when there was a cache hit and the server's
                    // JSON string matches it exactly. For example, if both are the same text, the
                    // flag is true and the UI step below leaves the already shown data alone.
                    return new ReturnDicModel(JsonHelper.ToObject<CoursewareModel>(result.ToString()), result.ToString(), t.Result != null &&
                        result.ToString() == t.Result.JsonValue);
                }
                return null;
            }).ContinueWith(t =>
            {
                ucCoursewareDetail.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A failed server read shows LoadDataFail even if the cached data is already
                    // on screen. A matching result changes nothing, and any other result replaces
                    // the cached view.
                    if (t.Result == null)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    else if (!t.Result.IsSameWithCache)
                    {
                        this.CoursewareInfo = t.Result.Vaule as CoursewareModel;
                    }
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });
        }

        /// <summary>
        /// 编辑课件命令（btnEdit）
        /// </summary>
        public ICommand EditCoursewareCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The edit view model gets the same SelectedCourseModel instance, not a copy.
                    CoursewareEditViewModel coursewareEditViewModel = new CoursewareEditViewModel();
                    coursewareEditViewModel.SelectedCourseModel = selectedCourseModel;
                    // The edit window is modeless (Show, not ShowDialog) and owned by the detail
                    // window, so it stays in front of the detail window and closes with it.
                    CoursewareEditWindow coursewareEditWindow = new CoursewareEditWindow()
                    {
                        Owner = coursewareDetailWindow,
                        DataContext = coursewareEditViewModel
                    };
                    coursewareEditWindow.Show();
                });
            }
        }

        /// <summary>
        /// 把课件排入当前班级的课程表（btnCourseTable弹出的pop中确定）
        /// </summary>
        public ICommand AddCourseTableCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    AddCourseTableModel addCourseTableModel = new AddCourseTableModel();
                    // Each confirmation makes a new Guid, so confirming twice sends two separate
                    // course-table entries.
                    addCourseTableModel.CourseTableId = Guid.NewGuid().ToString();
                    addCourseTableModel.CoursewareId = selectedCourseModel.CoursewareId;
                    addCourseTableModel.CourseName = selectedCourseModel.CoursewareName;
                    addCourseTableModel.TeacherId = ConfigBase.TeacherId;
                    addCourseTableModel.ClassId = ConfigBase.CurrentClass.ClassId;
                    addCourseTableModel.CourseDate = courseDate;
                    addCourseTableModel.Nood = isMorning ? E_Nood.上午 : E_Nood.下午;
                    // The entry goes as a JSON body with no query parameters. GetCourseTable is
                    // passed as the last argument.
                    var result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddCourseTable,
                        JsonHelper.ToJson(addCourseTableModel), null, new string[] { APIMethod.GetCourseTable });
                    // The popup closes before the result message appears, on success and on
                    // failure alike.
                    pop.IsOpen = false;
                    if (result != null)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["SaveCourseTableSuccess"].ToString());
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["SaveCourseTableFail"].ToString());
                    }
                });
            }
        }

        /// <summary>
        /// 删除课件命令：删除后通知课件库刷新并关闭详情
        /// </summary>
        public ICommand DeleteCoursewareCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Any answer other than Yes, including closing the box, leaves the courseware
                    // untouched.
                    if (IxroVoMessageBox.Show(Application.Current.Resources["IsDelete"].ToString() + "？", "", IxroVoMessageBoxButton.YesNo, IxroVoMessageBoxImage.Question) != IxroVoMessageBoxResult.Yes)
                    {
                        return;
                    }
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("coursewareId", selectedCourseModel.CoursewareId);
                    param.Add("teacherId", ConfigBase.TeacherId);
                    // Unlike scheduling, the ids go as parameters with a null body.
                    // GetPersonalCoursewareList and GetLastUseCourseware are passed as the last
                    // argument.
                    object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelCourse, null, param,
                        new string[] { APIMethod.GetPersonalCoursewareList, APIMethod.GetLastUseCourseware });
                    if (result != null)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["DeleteSuccess"].ToString());
                        // The control is notified before the window closes, while it is still part
                        // of the open window.
                        ucCoursewareDetail.OnDeleteCompleted();
                        coursewareDetailWindow.Close();
                    }
                    else
                    {
                        // On failure the detail window stays open, so the user can try again.
                        IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString());
                    }
                });
            }
        }
    }
}
