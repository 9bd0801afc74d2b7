/*
 * Drives a WPF class-attendance screen: it loads each student's sign-in, sign-out, duty and praise
 * state for the viewed day, lets the teacher edit that state through server calls, and applies
 * live sign-in pushes. The Loaded command must run first, because it finds the named controls that
 * every later method uses, and it then sets CurrentDate, which starts the first load. Each loader
 * first shows the cached JSON on the UI thread, then fetches fresh JSON and shows it only when it
 * differs from the cache. The sign-in, sign-out, praise and duty panels share the same student
 * model instances, so a change made through any one list shows in all of them. Panel flags decide
 * which sub-lists are rebuilt when the main list reloads.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.AspNet.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxroVo.SharePluginLibrary.ViewModels
{
    public class UCStudentInfoShowViewModel : ViewModelBase
    {
        /// <summary>
        /// ucStudentInfoShow and the control fields below stay null until the Loaded command fills
        /// them with FindName. Any command or loader run before that throws a
        /// NullReferenceException, which the non-try blocks do not catch.
        /// </summary>
        private UCStudentInfoShow ucStudentInfoShow;
        private IxroVoSprocketProgressBar ixrovoProgressBar;
        private Grid gridMain;
        private IxroVoListBox lboxStudentInfo;
        private ListBox lboxAppraise;
        private ListBox lboxDuty;
        private UCSignIn ucSignIn;
        private UCSignOut ucSignOut;
        private UCAppraise ucAppraise;
        private UCDuty ucDuty;
        /// <summary>
        /// These four flags record which overlay panel is open. LoadSignInStudentList,
        /// LoadSignOutStudentList and LoadDutyStudentList rebuild their lists only while the
        /// matching flag is set, so a reload does not refill lists for closed panels.
        /// </summary>
        private bool isShowSignIn = false;
        private bool isShowSignOut = false;
        private bool isShowDuty = false;
        private bool isShowAppraise = false;
        /// <summary>
        /// currentDate is the viewed day. It is used as the date key for loading, the day part of
        /// make-up sign times, the praise AddDate and the duty AddDate, and it is compared with
        /// today to decide push handling and duty eligibility.
        /// </summary>
        private DateTime currentDate;
        private MainStudentInfoModel selectedStudent;
        /// <summary>
        /// appraiseWindow holds the most recent single-student praise dialog, so that
        /// OneAppraiseCommand can close it after a successful save.
        /// </summary>
        private AppraiseWindow appraiseWindow;
        /// <summary>
        /// hubConnection is kept so that CreateSignPush can stop the previous connection before it
        /// opens a new one.
        /// </summary>
        private HubConnection hubConnection;

        /// <summary>
        /// Writing CurrentDate starts a full reload for the new day, even when the value has not
        /// changed.
        /// </summary>
        public DateTime CurrentDate
        {
            get { return currentDate; }
            set
            {
                currentDate = value;
                this.RaisePropertyChanged("CurrentDate");
                // LoadStudentInfoList uses ixrovoProgressBar and ucStudentInfoShow directly, so
                // this setter may only run after the Loaded command has assigned them.
                LoadStudentInfoList();
            }
        }

        /// <summary>
        /// studentSituationList is the master list for the viewed day. AddStudentInfoItem clears it
        /// and rebuilds it, and the sign-in, sign-out and duty lists hold references to the same
        /// models.
        /// </summary>
        private ObservableCollection<MainStudentInfoModel> studentSituationList = new ObservableCollection<MainStudentInfoModel>();
        public ObservableCollection<MainStudentInfoModel> StudentSituationList
        {
            get { return studentSituationList; }
            // This setter raises no change notification. Bindings follow the collection's own add
            // and remove events, so giving this property a new instance would not refresh the
            // view.
            set { studentSituationList = value; }
        }

        public MainStudentInfoModel SelectedStudent
        {
            get { return selectedStudent; }
            set
            {
                selectedStudent = value;
                this.RaisePropertyChanged("SelectedStudent");
            }
        }


        /// <summary>
        /// signInStudentList holds every student in the master list. LoadSignInStudentList refills
        /// it only while the sign-in panel is open.
        /// </summary>
        private ObservableCollection<MainStudentInfoModel> signInStudentList = new ObservableCollection<MainStudentInfoModel>();
        public ObservableCollection<MainStudentInfoModel> SignInStudentList
        {
            get { return signInStudentList; }
            set { signInStudentList = value; }
        }

        /// <summary>
        /// signOutStudentList holds only students with a real sign-in time. The sign-out panel and
        /// the class-praise panel both list it, and sign-in pushes insert into it in StudentNo
        /// order.
        /// </summary>
        private ObservableCollection<MainStudentInfoModel> signOutStudentList = new ObservableCollection<MainStudentInfoModel>();
        public ObservableCollection<MainStudentInfoModel> SignOutStudentList
        {
            get { return signOutStudentList; }
            set { signOutStudentList = value; }
        }

        /// <summary>
        /// dutyStudentList holds the students who can be given duty: for today, only students who
        /// have signed in; for any other day, every student.
        /// </summary>
        private ObservableCollection<MainStudentInfoModel> dutyStudentList = new ObservableCollection<MainStudentInfoModel>();
        public ObservableCollection<MainStudentInfoModel> DutyStudentList
        {
            get { return dutyStudentList; }
            set { dutyStudentList = value; }
        }

        /// <summary>
        /// appraiseTypeList holds praise types, each with its ItemList. AddAppraiseTypeItem clears
        /// and rebuilds it, and the custom-item commands edit it in place.
        /// </summary>
        private ObservableCollection<MainAppraiseModel> appraiseTypeList = new ObservableCollection<MainAppraiseModel>();
        public ObservableCollection<MainAppraiseModel> AppraiseTypeList
        {
            get { return appraiseTypeList; }
            set
            {
                appraiseTypeList = value;
                this.RaisePropertyChanged("AppraiseTypeList");
            }
        }

        /// <summary>
        /// dutyItemList is merged by DutyItemId on every load and is never cleared, so items that
        /// are missing from a later response stay in the list.
        /// </summary>
        private ObservableCollection<MainDutyItemModel> dutyItemList = new ObservableCollection<MainDutyItemModel>();
        public ObservableCollection<MainDutyItemModel> DutyItemList
        {
            get { return dutyItemList; }
            set
            {
                dutyItemList = value;
                this.RaisePropertyChanged("DutyItemList");
            }
        }

        /// <summary>
        /// SignCount is recalculated from IsSignIn on every list rebuild. A make-up sign-in and an
        /// arrival push also raise it by one.
        /// </summary>
        private int signCount = 0;
        public int SignCount
        {
            get { return signCount; }
            set
            {
                signCount = value;
                this.RaisePropertyChanged("SignCount");
            }
        }

        private bool isDeleteMode = false;
        public bool IsDeleteMode
        {
            get { return isDeleteMode; }
            set
            {
                isDeleteMode = value;
                this.RaisePropertyChanged("IsDeleteMode");
            }
        }

        /// <summary>
        /// CustomAppraiseContent holds the text for a new custom praise item.
        /// AddCustomAppraiseCommand refuses empty or whitespace-only text and clears the text after
        /// a save.
        /// </summary>
        private string customAppraiseContent = string.Empty;
        public string CustomAppraiseContent
        {
            get { return customAppraiseContent; }
            set
            {
                customAppraiseContent = value;
                this.RaisePropertyChanged("CustomAppraiseContent");
            }
        }

        /// <summary>
        /// IsAddMode is set back to false after a custom item is saved or the add is cancelled.
        /// </summary>
        private bool isAddMode = false;
        public bool IsAddMode
        {
            get { return isAddMode; }
            set
            {
                isAddMode = value;
                this.RaisePropertyChanged("IsAddMode");
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UCStudentInfoShowViewModel()
        {
            // Any List<CourseAppraiseModel> message with at least one entry reloads the student
            // list. An empty list is ignored, and a message that arrives before the Loaded command
            // has run would reach a null progress bar.
            Messenger.Default.Register<List<CourseAppraiseModel>>(this, (m) =>
            {
                if (m.Count > 0)
                {
                    this.LoadStudentInfoList();
                }
            });
        }

        /// <summary>
        /// 加载事件处理
        /// </summary>
        public ICommand UCStudentInfoShowLoadedCommand
        {
            get
            {
                // The parameter must be the UCStudentInfoShow view itself. A different object
                // makes the cast throw.
                return new RelayCommand<object>((x) =>
                {
                    this.ucStudentInfoShow = (UCStudentInfoShow)x;
                    this.ixrovoProgressBar = (IxroVoSprocketProgressBar)ucStudentInfoShow.FindName("ixrovoProgressBar");
                    this.gridMain = (Grid)ucStudentInfoShow.FindName("gridMain");
                    this.lboxStudentInfo = (IxroVoListBox)ucStudentInfoShow.FindName("lboxStudentInfo");
                    this.ucSignIn = (UCSignIn)ucStudentInfoShow.FindName("ucSignIn");
                    this.ucSignOut = (UCSignOut)ucStudentInfoShow.FindName("ucSignOut");
                    this.ucAppraise = (UCAppraise)ucStudentInfoShow.FindName("ucAppraise");
                    // lboxAppraise is looked up inside ucAppraise, so ucAppraise must be found
                    // first. The same holds for lboxDuty inside ucDuty.
                    this.lboxAppraise = (ListBox)ucAppraise.FindName("lboxAppraise");
                    this.ucDuty = (UCDuty)ucStudentInfoShow.FindName("ucDuty");
                    this.lboxDuty = (ListBox)ucDuty.FindName("lboxDuty");
                    // Setting CurrentDate here happens after all controls are found, which lets
                    // its setter start the first load. It also means reopening the view resets the
                    // day to today.
                    CurrentDate = DateTime.Now.Date;
                    // The push connection is created on each load. CreateSignPush stops any
                    // earlier connection, so only one connection stays open.
                    CreateSignPush();
                });
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // A manual refresh runs the same cache-then-server load for currentDate as a
                    // date change does.
                    this.LoadStudentInfoList();
                });
            }
        }

        #region 签到

        /// <summary>
        /// 打开签到事件Command
        /// </summary>
        public ICommand OpenSignInCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The count is checked against the master list as it stands now. If a load is
                    // still in progress and the list is empty, the panel does not open and a
                    // message is shown.
                    if (studentSituationList.Count > 0)
                    {
                        this.isShowSignIn = true;
                        gridMain.Visibility = Visibility.Hidden;
                        ucSignIn.Visibility = Visibility.Visible;
                        // The flag is set before the load because LoadSignInStudentList does
                        // nothing while isShowSignIn is false.
                        LoadSignInStudentList();
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["NoStudentInClass"].ToString());
                    }
                });
            }
        }

        /// <summary>
        /// 关闭签到事件Command
        /// </summary>
        public ICommand CloseSignInCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Closing only hides the panel and clears the flag. The list contents stay
                    // until the next rebuild while the panel is open.
                    this.isShowSignIn = false;
                    gridMain.Visibility = Visibility.Visible;
                    ucSignIn.Visibility = Visibility.Hidden;
                });
            }
        }

        /// <summary>
        /// 签到事件Command
        /// </summary>
        public ICommand SignInCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    try
                    {
                        // The parameter must be a MainStudentInfoModel, usually the row's own
                        // data. Any other type throws, and the catch below logs the error without
                        // telling the user.
                        MainStudentInfoModel model = (MainStudentInfoModel)x;
                        // "00:00" marks a student with no sign-in, because AddStudentInfoItem
                        // writes that value when the server's SignInTime is null. It chooses
                        // between a make-up sign-in and cancelling one.
                        if (model.SignInTime == "00:00")
                        {
                            
                            if (IxroVoMessageBox.Show("您确定要为学生" + model.StudentName + "补签吗？", string.Empty, IxroVoMessageBoxButton.OKCancel, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.OK)
                            {
                                //补签
                                AddSignModel m_AddSignModel = new AddSignModel()
                                {
                                    SignId = Guid.NewGuid().ToString(),
                                    SignTime = DateTime.Parse(currentDate.ToString("yyyy-MM-dd") + " 08:00:00"),
                                    StudentId = model.StudentId,
                                    IsMachine =0
                                };
                                // The make-up sign-in is sent as an AddSignModel whose SignTime is
                                // 08:00 on the viewed day, with IsMachine set to 0 and a new Guid
                                // as SignId.
                                object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.SignStudent, JsonHelper.ToJson(m_AddSignModel), null, APIMethod.GetStudentSituationList);
                                // The server reply must read as a bool. A null reply or "False"
                                // shows an error, and any other text makes bool.Parse throw, which
                                // is logged in the catch.
                                if (result != null && bool.Parse(result.ToString()))
                                {
                                    model.IsSignIn = true;
                                    // This shows the fixed time from the sent model. For example,
                                    // a make-up on any viewed day shows "08:00".
                                    model.SignInTime = m_AddSignModel.SignTime.ToString("HH:mm");
                                    // Only the make-up path changes SignCount here. The whole
                                    // count is recalculated on the next list rebuild.
                                    SignCount += 1;
                                }
                                else
                                {
                                    IxroVoMessageBox.Show(Application.Current.Resources["SignInError"].ToString() + "！");
                                }
                            }
                        }
                        else
                        {
                            if (IxroVoMessageBox.Show("您确定要取消学生" + model.StudentName + "的补签吗？", string.Empty, IxroVoMessageBoxButton.OKCancel, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.OK)
                            {
                                //取消补签
                                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                                dictionary.Add("studentId", model.StudentId);
                                // signDate is currentDate.ToString() with no format, so the text
                                // follows the current culture's date and time pattern, unlike the
                                // "yyyy-MM-dd" format used for SignTime.
                                dictionary.Add("signDate", currentDate.ToString());
                                object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.CancelSign, (string)null, dictionary, APIMethod.GetStudentSituationList);
                                if (result != null && bool.Parse(result.ToString()))
                                {
                                    // Setting the time back to "00:00" puts the row back into the
                                    // state the next click reads as "no sign-in".
                                    model.IsSignIn = false;
                                    model.SignInTime = "00:00";
                                }
                                else
                                {
                                    IxroVoMessageBox.Show(Application.Current.Resources["CancelSignInError"].ToString() + "！");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are only logged here, so a failed cast or parse gives the
                        // user no message.
                        LogHelper.Error(typeof(UCStudentInfoShowViewModel), ex);
                    }
                });
            }
        }

        #endregion 签到

        #region 签退

        /// <summary>
        /// 打开签退Command
        /// </summary>
        public ICommand OpenSignOutCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The sign-out panel opens only when the master list has students. Its own
                    // list may still be empty if no student has signed in.
                    if (studentSituationList.Count > 0)
                    {
                        this.isShowSignOut = true;
                        gridMain.Visibility = Visibility.Hidden;
                        ucSignOut.Visibility = Visibility.Visible;
                        // The list is rebuilt after isShowSignOut is set, which lets
                        // LoadSignOutStudentList through its gate.
                        LoadSignOutStudentList();
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["NoStudentInClass"].ToString());
                    }
                });
            }
        }

        /// <summary>
        /// 关闭签退Command
        /// </summary>
        public ICommand CloseSignOutCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    this.isShowSignOut = false;
                    gridMain.Visibility = Visibility.Visible;
                    ucSignOut.Visibility = Visibility.Hidden;
                });
            }
        }

        /// <summary>
        /// 签退Command
        /// </summary>
        public ICommand SignOutCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    try
                    {
                        MainStudentInfoModel model = (MainStudentInfoModel)x;
                        // "00:00" marks a student with no sign-out, just as the sign-in time does
                        // for SignInCommand.
                        if (model.SignOutTime == "00:00")
                        {                          
                            if (IxroVoMessageBox.Show("您确定要为学生" + model.StudentName + "补签吗？", string.Empty, IxroVoMessageBoxButton.OKCancel, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.OK)
                            {                                
                                //补签
                                AddSignModel m_AddSignModel = new AddSignModel()
                                {
                                    SignId = Guid.NewGuid().ToString(),
                                    SignTime = DateTime.Parse(currentDate.ToString("yyyy-MM-dd") + " 18:00:00"),
                                    StudentId = model.StudentId,
                                    IsMachine = 0
                                };
                                // The make-up sign-out uses the same SignStudent call as a
                                // sign-in. Only the time differs: 18:00 on the viewed day.
                                object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.SignStudent, JsonHelper.ToJson(m_AddSignModel), null, APIMethod.GetStudentSituationList);
                                if (result != null && bool.Parse(result.ToString()))
                                {
                                    model.IsSignOut = true;
                                    // For example, a make-up sign-out shows "18:00". SignCount is
                                    // not touched, because it counts sign-ins only.
                                    model.SignOutTime = m_AddSignModel.SignTime.ToString("HH:mm");                                   
                                }
                                else
                                {
                                    IxroVoMessageBox.Show(Application.Current.Resources["SignOutError"].ToString() + "！");
                                }
                            }
                        }
                        else
                        {
                            if (IxroVoMessageBox.Show("您确定要取消学生" + model.StudentName + "的补签吗？", string.Empty, IxroVoMessageBoxButton.OKCancel, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.OK)
                            {
                                //取消补签
                                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                                dictionary.Add("studentId", model.StudentId);
                                dictionary.Add("signDate", currentDate.ToString());
                                // The cancel request uses the same CancelSign call with the same
                                // studentId and signDate parameters as the sign-in cancel. On
                                // success only the sign-out fields are reset locally.
                                object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.CancelSign, (string)null, dictionary, APIMethod.GetStudentSituationList);
                                if (result != null && bool.Parse(result.ToString()))
                                {
                                    model.IsSignOut = false;
                                    model.SignOutTime = "00:00";
                                }
                                else
                                {
                                    IxroVoMessageBox.Show(Application.Current.Resources["CancelSignOutError"].ToString() + "！");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(typeof(UCStudentInfoShowViewModel), ex);
                    }
                });
            }
        }

        #endregion 签退
        #region 表扬
        /// <summary>
        /// 显示全班批量表扬界面
        /// </summary>
        public ICommand OpenAppraiseCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // The select-all box is unticked and the selection cleared on every open, so a
                    // praise from an earlier visit does not carry over.
                    CheckBox cBtnSelectAll = (CheckBox)ucAppraise.FindName("cBtnSelectAll");
                    cBtnSelectAll.IsChecked = false;
                    lboxAppraise.UnselectAll();
                    // The flag is set before the rebuild because LoadSignOutStudentList also runs
                    // while isShowAppraise is true. The praise candidates are therefore the
                    // signed-in students.
                    this.isShowAppraise = true;
                    LoadSignOutStudentList();
                    // If no student has a real sign-in time, the panel stays closed and the
                    // no-students message is shown, even if the master list has students.
                    if (signOutStudentList.Count > 0)
                    {
                        // A null parameter is allowed. The earlier SelectedStudent is then kept. A
                        // non-null value that is not a MainStudentInfoModel makes the cast throw,
                        // and there is no catch here.
                        MainStudentInfoModel model = (MainStudentInfoModel)x;
                        if (model != null)
                        {
                            this.SelectedStudent = model;
                        }
                        // Praise types load asynchronously, so the panel may appear first with the
                        // cached or previous types and refresh afterwards.
                        LoadAppraiseTypes();
                        gridMain.Visibility = Visibility.Hidden;
                        ucAppraise.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["NoStudentInClass"].ToString());
                    }
                });
            }
        }

        /// <summary>
        /// 单个表扬窗口
        /// </summary>
        public ICommand OpenOneAppraiseCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // As with OpenAppraiseCommand, a null parameter keeps the earlier
                    // SelectedStudent, which OneAppraiseCommand then praises.
                    MainStudentInfoModel model = (MainStudentInfoModel)x;
                    if (model != null)
                    {
                        this.SelectedStudent = model;
                    }
                    LoadAppraiseTypes();
                    // The dialog gets this view model, so its buttons run OneAppraiseCommand
                    // against SelectedStudent.
                    appraiseWindow = new AppraiseWindow(this);
                    // A new window and a new handler subscription are made on every open. The
                    // handler only refreshes styles, so each window's own Closed event fires it
                    // once.
                    appraiseWindow.Closed += appraiseWindow_Closed;
                    appraiseWindow.Owner = Window.GetWindow(ucStudentInfoShow);
                    // ShowDialog blocks this command until the window closes. OneAppraiseCommand
                    // closes it after a successful save.
                    appraiseWindow.ShowDialog();                    
                });
            }
        }

        /// <summary>
        /// 表扬窗口关闭
        /// </summary>       
        void appraiseWindow_Closed(object sender, EventArgs e)
        {
            // Setting the style selector to null and back makes the list reapply it to every item
            // container. This way row styles that depend on praise data are recalculated after the
            // dialog may have changed a student.
            var studentInfoStyleSelector = lboxStudentInfo.ItemContainerStyleSelector;
            lboxStudentInfo.ItemContainerStyleSelector = null;
            lboxStudentInfo.ItemContainerStyleSelector = studentInfoStyleSelector;
        }


        /// <summary>
        /// 关闭表扬界面
        /// </summary>
        public ICommand CloseAppraiseCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    this.isShowAppraise = false;
                    gridMain.Visibility = Visibility.Visible;
                    ucAppraise.Visibility = Visibility.Hidden;
                });
            }
        }

        /// <summary>
        /// 全选
        /// </summary>
        public ICommand AppraiseSelectAllCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // The parameter must be a boxed bool, such as the select-all box's IsChecked
                    // value. A null from an indeterminate box would throw on unboxing.
                    bool result = (bool)x;
                    if (result)
                    {
                        lboxAppraise.SelectAll();
                    }
                    else
                    {
                        lboxAppraise.UnselectAll();
                    }
                });
            }
        }

        /// <summary>
        /// 表扬
        /// </summary>
        public ICommand AppraiseCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    try
                    {
                        // The parameter is the clicked praise item, a template shared by the
                        // class. Per-student copies are made below.
                        MainAppraiseItemModel model = (MainAppraiseItemModel)x;
                        // Nothing is sent when no student is selected. The user sees the
                        // no-students-selected message instead.
                        if (lboxAppraise.SelectedItems.Count > 0)
                        {
                            List<AddStudentAppraiseModel> appraiseList = new List<AddStudentAppraiseModel>();
                            foreach (MainStudentInfoModel studentModel in lboxAppraise.SelectedItems)
                            {
                                // A student who already has an item with the same ItemName is
                                // skipped, so repeated clicks do not praise the same student twice
                                // for the same item. ItemName is the key, not ItemId.
                                if (studentModel.AppraiseList.FirstOrDefault(t => t.ItemName == model.ItemName) == null)
                                {                                    
                                    // The Guid is stored on a per-student copy of the item and also
                                    // sent as the praise record Id. DeleteAppraiseCommand later reads
                                    // AppraiseId from that item to delete the record on the
                                    // server.
                                    MainAppraiseItemModel studentItem = NewStudentAppraiseItem(model);
                                    // AddDate takes the viewed day's date and the current clock
                                    // time. For example, praising at 14:05:09 while viewing
                                    // another day records that day at 14:05:09.
                                    AddStudentAppraiseModel appraiseModel = new AddStudentAppraiseModel()
                                    {
                                        StudentId = studentModel.StudentId,
                                        TeacherId = ConfigBase.TeacherId,
                                        ClassId = ConfigBase.CurrentClass.ClassId,
                                        CourseId = string.Empty,
                                        AddDate = DateTime.Parse(currentDate.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss")),
                                        Content = model.LongWord,
                                        Id = studentItem.AppraiseId
                                    };
                                    appraiseList.Add(appraiseModel);
                                    // The local list is changed before the server call. If the
                                    // server then fails, the added items stay on screen and only
                                    // an error message is shown.
                                    studentModel.AppraiseList.Add(studentItem);
                                }
                            }
                            
                            // Setting both style selectors to null and back makes each list
                            // reapply its item styles, so the new praise shows without a reload.
                            var appraiseStyleSelector = lboxAppraise.ItemContainerStyleSelector;
                            lboxAppraise.ItemContainerStyleSelector = null;
                            lboxAppraise.ItemContainerStyleSelector = appraiseStyleSelector;

                            var studentInfoStyleSelector = lboxStudentInfo.ItemContainerStyleSelector;
                            lboxStudentInfo.ItemContainerStyleSelector = null;
                            lboxStudentInfo.ItemContainerStyleSelector = studentInfoStyleSelector;

                            // All selected students go in one request. If every selected student
                            // was skipped, an empty list is still posted.
                            object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AppraiseStudent, JsonHelper.ToJson(appraiseList), null, APIMethod.GetStudentSituationList);
                            // Success needs no further step, because the local lists were already
                            // updated above.
                            if (result != null && bool.Parse(result.ToString()))
                            {
                            }
                            else
                            {
                                IxroVoMessageBox.Show(Application.Current.Resources["AppraiseError"].ToString() + "！");
                            }
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["NoAppraiseStudent"].ToString() + "！");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(typeof(UCStudentInfoShowViewModel), ex);
                        // Unlike the sign-in commands, a failure here is shown to the user as well
                        // as logged.
                        IxroVoMessageBox.Show(Application.Current.Resources["AppraiseError"].ToString() + "！");
                    }
                });
            }
        }

        /// <summary>
        /// 单学生表扬
        /// </summary>
        public ICommand OneAppraiseCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    try
                    {
                        // The parameter is the clicked praise item. selectedStudent must already
                        // be set by OpenOneAppraiseCommand, or the next line throws.
                        MainAppraiseItemModel model = (MainAppraiseItemModel)x;
                        List<AddStudentAppraiseModel> appraiseList = new List<AddStudentAppraiseModel>();
                        // If the student already has this ItemName, nothing is added. The empty
                        // list is still posted, and a true reply still closes the window.
                        if (selectedStudent.AppraiseList.FirstOrDefault(t => t.ItemName == model.ItemName) == null)
                        {
                            MainAppraiseItemModel studentItem = NewStudentAppraiseItem(model);
                            AddStudentAppraiseModel appraiseModel = new AddStudentAppraiseModel()
                            {
                                StudentId = selectedStudent.StudentId,
                                TeacherId = ConfigBase.TeacherId,
                                ClassId = ConfigBase.CurrentClass.ClassId,
                                CourseId = string.Empty,
                                AddDate = DateTime.Parse(currentDate.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss")),
                                Content = model.LongWord,
                                Id = studentItem.AppraiseId
                            };
                            appraiseList.Add(appraiseModel);
                            selectedStudent.AppraiseList.Add(studentItem);
                        }
                        // The post happens after the local add. On a false or missing reply the
                        // added item stays and the dialog stays open.
                        object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AppraiseStudent, JsonHelper.ToJson(appraiseList), null, APIMethod.GetStudentSituationList);
                        if (result != null && bool.Parse(result.ToString()))
                        {
                            // Closing the window raises Closed, so appraiseWindow_Closed refreshes
                            // the main list's styles.
                            appraiseWindow.CloseWindow();
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["AppraiseError"].ToString() + "！");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(typeof(UCStudentInfoShowViewModel), ex);
                        IxroVoMessageBox.Show(Application.Current.Resources["AppraiseError"].ToString() + "！");
                    }
                });
            }
        }

        /// <summary>
        /// 删除表扬
        /// </summary>
        public ICommand DeleteAppraiseCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    try
                    {
                        // The parameter must be the delete button itself. The student comes from
                        // its Tag and the praise item from its DataContext. A parameter of any
                        // other type is ignored without a message.
                        IxroVoButton btnDelete = x as IxroVoButton;
                        if (btnDelete != null)
                        {
                            MainStudentInfoModel studentInfoModel = btnDelete.Tag as MainStudentInfoModel;
                            MainAppraiseItemModel appraiseItemModel = btnDelete.DataContext as MainAppraiseItemModel;
                            Dictionary<string, string> dictionary = new Dictionary<string, string>();
                            // AppraiseId is the record key on the server. For items created here
                            // it is the Guid sent as the praise Id, and for loaded items it comes
                            // from the server item's ItemId.
                            dictionary.Add("appraiseId", appraiseItemModel.AppraiseId);
                            object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelAppraise, (string)null, dictionary, APIMethod.GetStudentSituationList);
                            if (result != null && bool.Parse(result.ToString()))
                            {
                                // The item is removed locally only after the server confirms the
                                // delete.
                                studentInfoModel.AppraiseList.Remove(appraiseItemModel);
                                // After removal, a count of 5 or 0 makes the whole list reload
                                // from the server. Any other count leaves only the local removal,
                                // so the other rows are not reloaded.
                                if (studentInfoModel.AppraiseCount == 5 || studentInfoModel.AppraiseCount == 0)
                                {
                                    this.LoadStudentInfoList();
                                }
                                IxroVoMessageBox.Show(Application.Current.Resources["DeleteSuccess"].ToString() + "！");
                            }
                            else
                            {
                                IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(typeof(UCStudentInfoShowViewModel), ex);
                        IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                    }
                });
            }
        }

        /// <summary>
        /// 删除表扬项
        /// </summary>
        public ICommand DelCustomAppraiseCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    try
                    {
                        // The parameter must be the MainAppraiseItemModel to delete. Its ItemId,
                        // not an AppraiseId, is what the server call uses.
                        MainAppraiseItemModel appraiseItemModel = (MainAppraiseItemModel)x;
                        Dictionary<string, string> dictionary = new Dictionary<string, string>();
                        dictionary.Add("itemId", appraiseItemModel.ItemId);
                        object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelCustomAppraiseItem, (string)null, dictionary, APIMethod.GetAppraiseList);
                        if (result != null && bool.Parse(result.ToString()))
                        {
                            // The removal always targets the first type whose IsFixed is false.
                            // The clicked item is removed from that type's ItemList.
                            MainAppraiseModel model = appraiseTypeList.FirstOrDefault(t => t.IsFixed == false);
                            // If no type has IsFixed false, model is null and this line throws.
                            // The catch then shows DeleteError even though the server has already
                            // reported success.
                            model.ItemList.Remove(appraiseItemModel);
                            IxroVoMessageBox.Show(Application.Current.Resources["DeleteSuccess"].ToString() + "！");
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(typeof(UCStudentInfoShowViewModel), ex);
                        IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                    }
                });
            }
        }

        /// <summary>
        /// 添加表扬项
        /// </summary>
        public ICommand AddCustomAppraiseCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // Empty or whitespace-only text stops the command before any server call.
                    if (string.IsNullOrWhiteSpace(customAppraiseContent))
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["PleaseInputAppraiseItem"].ToString() + "！");
                    }
                    else
                    {
                        try
                        {
                            // The parameter must be the MainAppraiseModel type that will receive
                            // the new item. Its TypeId is sent with the request.
                            MainAppraiseModel model = (MainAppraiseModel)x;
                            AddAppraiseItemModel addModel = new AddAppraiseItemModel();
                            // The client creates the ItemId as a new Guid. The item added locally
                            // uses the ItemId from the server reply, which may differ.
                            addModel.ItemId = Guid.NewGuid().ToString();
                            addModel.ItemName = customAppraiseContent;
                            addModel.TeacherId = ConfigBase.TeacherId;
                            addModel.TypeId = model.TypeId;
                            object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddCustomAppraiseItem, JsonHelper.ToJson(addModel), null, APIMethod.GetAppraiseList);
                            // Any non-null reply counts as success here. It is parsed as an
                            // AppraiseItemModel rather than a bool, and a parse failure goes to
                            // the catch.
                            if (result != null)
                            {
                                AppraiseItemModel resultModel = JsonHelper.ToObject<AppraiseItemModel>(result.ToString());
                                // The item is merged by ItemId, so if the reply names an item that
                                // is already in the list, that item is updated rather than added
                                // again.
                                MainAppraiseItemModel itemModel = model.ItemList.FirstOrDefault(t => t.ItemId == resultModel.ItemId);
                                if (itemModel == null)
                                {
                                    itemModel = new MainAppraiseItemModel();
                                    itemModel.ItemId = resultModel.ItemId;
                                    model.ItemList.Add(itemModel);
                                }
                                itemModel.ItemName = resultModel.ItemName;
                                itemModel.AppraiseLevel = resultModel.AppraiseLevel;
                                itemModel.LongWord = resultModel.LongWord;
                                IxroVoMessageBox.Show(Application.Current.Resources["SaveSuccess"].ToString() + "！");
                                // The text is cleared and add mode is left only after a save
                                // succeeds. On failure the entered text stays for another try.
                                this.CustomAppraiseContent = string.Empty;
                                this.IsAddMode = false;
                            }
                            else
                            {
                                IxroVoMessageBox.Show(Application.Current.Resources["SaveError"].ToString() + "！");
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(typeof(UCStudentInfoShowViewModel), ex);
                            IxroVoMessageBox.Show(Application.Current.Resources["SaveError"].ToString() + "！");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 取消添加表扬项
        /// </summary>
        public ICommand CancelCustomAppraiseCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Cancelling only resets the text and IsAddMode. No server call is made.
                    this.CustomAppraiseContent = string.Empty;
                    this.IsAddMode = false;
                });
            }
        }
        #endregion

        #region 安排值日

        /// <summary>
        /// 打开安排值日Command
        /// </summary>
        public ICommand OpenDutyCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The selection is reset on every open, whether or not the panel then opens.
                    CheckBox cBtnSelectAll = (CheckBox)ucDuty.FindName("cBtnSelectAll");
                    cBtnSelectAll.IsChecked = false;
                    lboxDuty.UnselectAll();
                    if (studentSituationList.Count > 0)
                    {
                        this.isShowDuty = true;
                        // The flag is set before LoadDutyStudentList because that method does
                        // nothing while isShowDuty is false.
                        LoadDutyStudentList();
                        // Duty items load asynchronously and are merged into dutyItemList, so
                        // items shown from an earlier open stay visible while they refresh.
                        LoadDutyItems();
                        gridMain.Visibility = Visibility.Hidden;
                        ucDuty.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["NoStudentInClass"].ToString());
                    }
                });
            }
        }

        /// <summary>
        /// 关闭安排值日Command
        /// </summary>
        public ICommand CloseDutyCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    this.isShowDuty = false;
                    gridMain.Visibility = Visibility.Visible;
                    ucDuty.Visibility = Visibility.Hidden;
                });
            }
        }

        /// <summary>
        /// 安排值日全班Command
        /// </summary>
        public ICommand DutySelectAllCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // The parameter must be a boxed bool from the select-all box. Null would throw
                    // on unboxing.
                    bool result = (bool)x;
                    if (result)
                    {
                        lboxDuty.SelectAll();
                    }
                    else
                    {
                        lboxDuty.UnselectAll();
                    }
                });
            }
        }

        /// <summary>
        /// 删除值日Command
        /// </summary>
        public ICommand DeleteDutyCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    try
                    {
                        // The deletion asks for confirmation first. Cancelling does nothing.
                        if (IxroVoMessageBox.Show(Application.Current.Resources["IsDelDuty"].ToString() + "？", "提示:", IxroVoMessageBoxButton.OKCancel, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.OK)
                        {
                            // The parameter must be a student with a non-null Duty. A null Duty
                            // throws on the next line, and the catch shows DeleteError.
                            MainStudentInfoModel model = (MainStudentInfoModel)x;
                            Dictionary<string, string> dictionary = new Dictionary<string, string>();
                            // The server key is the Duty's DutyId. For duties set in this session,
                            // that is the Guid sent as StudentDutyId.
                            dictionary.Add("studentDutyId", model.Duty.DutyId);
                            object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelDuty, (string)null, dictionary, APIMethod.GetStudentSituationList);
                            if (result != null && bool.Parse(result.ToString()))
                            {
                                // IsDuty and Duty are both cleared so that the row and the next
                                // check agree.
                                model.IsDuty = false;
                                model.Duty = null;
                                IxroVoMessageBox.Show(Application.Current.Resources["DeleteSuccess"].ToString() + "！");
                            }
                            else
                            {
                                IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(typeof(UCStudentInfoShowViewModel), ex);
                        IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                    }
                });
            }
        }

        /// <summary>
        /// 安排值日Command
        /// </summary>
        public ICommand DutyCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    try
                    {
                        // The parameter is the chosen MainDutyItemModel. Its DutyItemId, name and
                        // logo are used for every selected student.
                        MainDutyItemModel model = (MainDutyItemModel)x;
                        // With no selection nothing is sent, and the no-duty-students message is
                        // shown.
                        if (lboxDuty.SelectedItems.Count > 0)
                        {
                            // One request is sent per selected student. The local row is updated
                            // only when the server accepted it.
                            foreach (MainStudentInfoModel studentModel in lboxDuty.SelectedItems)
                            {

                                // The Guid is sent as StudentDutyId and also stored locally as
                                // DutyId, so DeleteDutyCommand can later delete this exact record.
                                string dutyId = Guid.NewGuid().ToString();
                                AddStudentDutyModel dutyModel = new AddStudentDutyModel()
                                {
                                    AddDate = currentDate,
                                    ClassId = ConfigBase.CurrentClass.ClassId,
                                    DutyItemId = model.DutyItemId,
                                    StudentDutyId = dutyId,
                                    StudentId = studentModel.StudentId,
                                    TeacherId = ConfigBase.TeacherId
                                };
                                // Each selected student gets a separate request, so some may
                                // succeed while others fail.
                                object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AssignStudentDuty, JsonHelper.ToJson(dutyModel), null, APIMethod.GetStudentSituationList);
                                // A failure shows a message for that student and moves on to the
                                // next. A reply that is neither "True" nor "False" throws instead
                                // and ends the loop in the catch.
                                if (result == null || !bool.Parse(result.ToString()))
                                {
                                    IxroVoMessageBox.Show(Application.Current.Resources["DutyFail"].ToString() + "！");
                                    continue;
                                }
                                // AddDate here is the current time, not currentDate, even though
                                // the request sent currentDate.
                                studentModel.Duty = new MainDutyModel()
                                {
                                    DutyId = dutyId,
                                    DutyName = model.DutyName,
                                    AddDate = DateTime.Now
                                };
                                studentModel.IsDuty = true;
                                string logo = model.DutyLogo;
                                if (!string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                                {
                                    logo = logo.Replace(ConfigBase.FileServerAddress, string.Empty);
                                    logo = "http://" + ConfigBase.UDPServerAddress + logo;
                                }
                                studentModel.Duty.DutyLogo = logo;
                            }
                            // The selection is cleared after the loop, including when some of the
                            // requests failed.
                            lboxDuty.UnselectAll();
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["NoDutyStudent"].ToString() + "！");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(typeof(UCStudentInfoShowViewModel), ex);
                        IxroVoMessageBox.Show(Application.Current.Resources["DutyFail"].ToString() + "！");
                    }
                });
            }
        }

        #endregion
        #region 加载学生班级情况项

        /// <summary>
        /// This overload does the same work as the private LoadStudentInfoList, but for a date
        /// passed in. It guards the progress bar against null only here, at the start; the final
        /// step shows it without a check.
        /// </summary>
        public void LoadStudentInfoList(DateTime iDate)
        {
            if (ixrovoProgressBar != null)
            {
                ixrovoProgressBar.Visibility = Visibility.Visible;
            }
            //1.异步加载缓存
            Task<ReturnDicModel> cacheTask = Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add("classId", ConfigBase.CurrentClass.ClassId);
                dictionary.Add("date", iDate.ToString());
                // GetCache returns the stored JSON for this request key. Null or empty means
                // nothing is cached, and the step returns null.
                string cacheJson = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetStudentSituationList, dictionary);
                if (!string.IsNullOrEmpty(cacheJson))
                {
                    List<StudentSituationModel> cacheList = JsonHelper.ToObject<List<StudentSituationModel>>(cacheJson);
                    // Cached results always carry IsSameWithCache false, so AddStudentInfoItem
                    // always shows them.
                    return new ReturnDicModel(cacheList, cacheJson, false);
                }
                else
                {
                    return null;
                }
            });
            //2.缓存处理
            Task<ReturnDicModel> cachePostTask = cacheTask.ContinueWith(t =>
            {
                // BeginInvoke queues the cached render on the UI thread without waiting. The web
                // fetch below can therefore start while the cached list is still being drawn.
                ucStudentInfoShow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddStudentInfoItem(t.Result);
                    }
                }), null);
                // The cached result is passed on so the web step can compare its raw JSON with the
                // fresh reply.
                return t.Result;
            });
            //3.异步加载
            Task<ReturnDicModel> webTask = cachePostTask.ContinueWith(t =>
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add("classId", ConfigBase.CurrentClass.ClassId);
                dictionary.Add("date", iDate.ToString());
                // This is the blocking server fetch. It runs on a thread pool continuation, not on
                // the UI thread.
                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetStudentSituationList, dictionary);
                if (result != null)
                {
                    List<StudentSituationModel> resultList = JsonHelper.ToObject<List<StudentSituationModel>>(result.ToString());
                    // IsSameWithCache is true only when a cached result existed and the fresh JSON
                    // text matches it exactly. In that case AddStudentInfoItem leaves the cached
                    // list on screen.
                    return new ReturnDicModel(resultList, result.ToString(), t.Result != null && result.ToString() == t.Result.JsonValue);
                }
                else
                {
                    return null;
                }
            });
            //4.异步加载后续处理
            webTask.ContinueWith(t =>
            {
                // The final render is queued after the cached render, so on the dispatcher the
                // server data always replaces the cached data.
                ucStudentInfoShow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddStudentInfoItem(t.Result);
                    }
                    else
                    {
                        // A null server reply shows the load-failed message, but the cached data,
                        // if there was any, stays visible.
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    // The progress bar is hidden on both the success and the failure path.
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });
        }

        /// <summary>
        /// 提取公共方法
        /// </summary>
        private void LoadStudentInfoList()
        {
            // The progress bar is used without a null check, so this needs the Loaded command to
            // have run first.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            //1.异步加载缓存
            Task<ReturnDicModel> cacheTask = Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add("classId", ConfigBase.CurrentClass.ClassId);
                // currentDate is read when the background task runs, not when the load starts. If
                // CurrentDate changes in between, this request uses the new day.
                dictionary.Add("date", currentDate.ToString());
                string cacheJson = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetStudentSituationList, dictionary);
                if (!string.IsNullOrEmpty(cacheJson))
                {
                    List<StudentSituationModel> cacheList = JsonHelper.ToObject<List<StudentSituationModel>>(cacheJson);
                    return new ReturnDicModel(cacheList, cacheJson, false);
                }
                else
                {
                    return null;
                }
            });
            //2.缓存处理
            Task<ReturnDicModel> cachePostTask = cacheTask.ContinueWith(t =>
            {
                ucStudentInfoShow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddStudentInfoItem(t.Result);
                    }
                }), null);
                return t.Result;
            });
            //3.异步加载
            Task<ReturnDicModel> webTask = cachePostTask.ContinueWith(t =>
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add("classId", ConfigBase.CurrentClass.ClassId);
                // The server step reads currentDate again, so a date change between the two steps
                // can make the cache and the web request refer to different days.
                dictionary.Add("date", currentDate.ToString());
                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetStudentSituationList, dictionary);
                if (result != null)
                {
                    List<StudentSituationModel> resultList = JsonHelper.ToObject<List<StudentSituationModel>>(result.ToString());
                    return new ReturnDicModel(resultList, result.ToString(), t.Result != null && result.ToString() == t.Result.JsonValue);
                }
                else
                {
                    return null;
                }
            });
            //4.异步加载后续处理
            webTask.ContinueWith(t =>
            {
                ucStudentInfoShow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddStudentInfoItem(t.Result);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });
        }

        /// <summary>
        /// 加载和显示结果
        /// </summary>
        /// <param name="result"></param>
        private void AddStudentInfoItem(ReturnDicModel result)
        {
            // Errors while mapping, such as a cast failure on Vaule or a null AppraiseList, are
            // only logged. The list may then be left partly filled.
            try
            {
                // When the fresh JSON equals the cached JSON, nothing is rebuilt, so the models
                // already on screen keep any local edits.
                if (!result.IsSameWithCache)
                {
                    // The list is cleared and refilled with new model instances. Selections or
                    // references to old models in other lists now point to objects that are no
                    // longer shown.
                    studentSituationList.Clear();
                    foreach (var item in (List<StudentSituationModel>)result.Vaule)
                    {
                        // Entries are matched by StudentId, so duplicate rows for one student in
                        // the response merge into one model. The later row's fields win, and the
                        // appraise lists add up.
                        MainStudentInfoModel studentInfoModel = studentSituationList.FirstOrDefault(t => t.StudentId == item.StudentId);
                        if (studentInfoModel == null)
                        {
                            studentInfoModel = new MainStudentInfoModel();
                            studentInfoModel.StudentId = item.StudentId;
                            studentSituationList.Add(studentInfoModel);
                        }
                        studentInfoModel.StudentName = item.StudentName;
                        studentInfoModel.StudentNo = item.StudentNo;
                        // A null SignInTime from the server becomes IsSignIn false and the "00:00"
                        // marker that SignInCommand and the sub-list loaders read as "no sign-in".
                        studentInfoModel.IsSignIn = item.SignInTime != null ? true : false;
                        studentInfoModel.SignInTime = item.SignInTime != null ? item.SignInTime : "00:00";
                        studentInfoModel.IsSignOut = item.SignOutTime != null ? true : false;
                        studentInfoModel.SignOutTime = item.SignOutTime != null ? item.SignOutTime : "00:00";
                        // A duty counts only when the Duty object and its DutyId are both
                        // non-null. Otherwise IsDuty is false and Duty keeps the new model's
                        // default.
                        if (item.Duty != null && item.Duty.DutyId != null)
                        {
                            studentInfoModel.IsDuty = true;
                            studentInfoModel.Duty = new MainDutyModel()
                            {
                                DutyId = item.Duty.DutyId,
                                AddDate = item.Duty.AddDate,
                                DutyName = item.Duty.DutyName,
                            };
                            string logo = item.Duty.DutyLogo;
                            if (!string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                            {
                                logo = logo.Replace(ConfigBase.FileServerAddress, string.Empty);
                                logo = "http://" + ConfigBase.UDPServerAddress + logo;
                            }
                            studentInfoModel.Duty.DutyLogo = logo;
                        }
                        else
                        {
                            studentInfoModel.IsDuty = false;
                        }
                        foreach (var appraiseItem in item.AppraiseList)
                        {
                            // The server item's ItemId is stored as AppraiseId, which
                            // DeleteAppraiseCommand sends as appraiseId.
                            studentInfoModel.AppraiseList.Add(new MainAppraiseItemModel()
                            {
                                AppraiseLevel = appraiseItem.AppraiseLevel,
                                AppraiseId = appraiseItem.ItemId,
                                ItemName = appraiseItem.ItemName,
                                LongWord = appraiseItem.LongWord
                            });
                        }
                        studentInfoModel.StudentHeader = item.StudentHeader;
                    }
                    // The sub-lists are rebuilt only when the master list is not empty, so an
                    // empty response leaves them holding the previous day's students.
                    if (studentSituationList.Count > 0)
                    {
                        LoadSignInStudentList();
                        LoadSignOutStudentList();
                        LoadDutyStudentList();
                    }
                    // SignCount is recalculated from the models themselves. For example, 30
                    // students with 27 signed in gives 27, whatever earlier increments had added.
                    this.SignCount = studentSituationList.Count(t => t.IsSignIn == true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(UCStudentInfoShowViewModel), ex);
            }
        }

        #endregion
        #region 表扬项

        /// <summary>
        /// 加载表扬项
        /// </summary>
        private void LoadAppraiseTypes()
        {
            // This follows the same cache-then-server pattern as LoadStudentInfoList, keyed by
            // teacherId instead of class and date.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            //1.异步加载缓存
            Task<ReturnDicModel> cacheTask = Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add("teacherId", ConfigBase.TeacherId);
                string cacheJson = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetAppraiseList, dictionary);
                if (!string.IsNullOrEmpty(cacheJson))
                {
                    List<AppraiseTypeModel> cacheList = JsonHelper.ToObject<List<AppraiseTypeModel>>(cacheJson);
                    return new ReturnDicModel(cacheList, cacheJson, false);
                }
                else
                {
                    return null;
                }
            });
            //2.缓存处理
            Task<ReturnDicModel> cachePostTask = cacheTask.ContinueWith(t =>
            {
                ucStudentInfoShow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddAppraiseTypeItem(t.Result);
                    }
                }), null);
                return t.Result;
            });
            //3.异步加载
            Task<ReturnDicModel> webTask = cachePostTask.ContinueWith(t =>
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add("teacherId", ConfigBase.TeacherId);
                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetAppraiseList, dictionary);
                if (result != null)
                {
                    List<AppraiseTypeModel> resultList = JsonHelper.ToObject<List<AppraiseTypeModel>>(result.ToString());
                    // Raw JSON equality again decides whether AddAppraiseTypeItem rebuilds. An
                    // identical reply leaves the cached types in place.
                    return new ReturnDicModel(resultList, result.ToString(), t.Result != null && result.ToString() == t.Result.JsonValue);
                }
                else
                {
                    return null;
                }
            });
            //4.异步加载后续处理
            webTask.ContinueWith(t =>
            {
                ucStudentInfoShow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddAppraiseTypeItem(t.Result);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });
        }

        /// <summary>
        /// 加载和显示结果
        /// </summary>
        /// <param name="result"></param>
        private void AddAppraiseTypeItem(ReturnDicModel result)
        {
            try
            {
                // An identical server reply skips this method, so custom items added locally since
                // the cached render stay as they are.
                if (!result.IsSameWithCache)
                {
                    // The type list is cleared before merging, so types missing from the response
                    // disappear. Item merging then runs inside each new type.
                    appraiseTypeList.Clear();
                    foreach (var item in (List<AppraiseTypeModel>)result.Vaule)
                    {
                        MainAppraiseModel model = appraiseTypeList.FirstOrDefault(t => t.TypeId == item.TypeId);
                        if (model == null)
                        {
                            model = new MainAppraiseModel();
                            model.TypeId = item.TypeId;
                            appraiseTypeList.Add(model);
                        }
                        model.TypeName = item.TypeName;
                        // IsFixed is 0 for false and any other number for true.
                        // DelCustomAppraiseCommand uses the first false type as the home for
                        // custom items.
                        model.IsFixed = item.IsFixed == 0 ? false : true;
                        model.DefaultIcon = item.DefaultIcon;
                        model.MouseOverIcon = item.MouseOverIcon;
                        foreach (var itemModel in item.ItemList)
                        {
                            // Items are merged by ItemId within a type, so a repeated ItemId in
                            // the response updates one item instead of adding a duplicate.
                            MainAppraiseItemModel itemModel2 = model.ItemList.FirstOrDefault(t => t.ItemId == itemModel.ItemId);
                            if (itemModel2 == null)
                            {
                                itemModel2 = new MainAppraiseItemModel();
                                itemModel2.ItemId = itemModel.ItemId;
                                model.ItemList.Add(itemModel2);
                            }
                            itemModel2.ItemName = itemModel.ItemName;
                            itemModel2.AppraiseLevel = itemModel.AppraiseLevel;
                            itemModel2.LongWord = itemModel.LongWord;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(UCStudentInfoShowViewModel), ex);
            }
        }

        #endregion
        #region 值日

        /// <summary>
        /// 加载值日项
        /// </summary>
        private void LoadDutyItems()
        {
            // This follows the same cache-then-server pattern, keyed by classId only, so the duty
            // items do not depend on the viewed day.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            //1.异步加载缓存
            Task<ReturnDicModel> cacheTask = Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add("classId", ConfigBase.CurrentClass.ClassId);
                string cacheJson = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDutyItem, dictionary);
                if (!string.IsNullOrEmpty(cacheJson))
                {
                    List<DutyItemModel> cacheList = JsonHelper.ToObject<List<DutyItemModel>>(cacheJson);
                    return new ReturnDicModel(cacheList, cacheJson, false);
                }
                else
                {
                    return null;
                }
            });
            //2.缓存处理
            Task<ReturnDicModel> cachePostTask = cacheTask.ContinueWith(t =>
            {
                ucStudentInfoShow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddDutyItem(t.Result);
                    }
                }), null);
                return t.Result;
            });
            //3.异步加载
            Task<ReturnDicModel> webTask = cachePostTask.ContinueWith(t =>
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add("classId", ConfigBase.CurrentClass.ClassId);
                object result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDutyItem, dictionary);
                if (result != null)
                {
                    List<DutyItemModel> resultList = JsonHelper.ToObject<List<DutyItemModel>>(result.ToString());
                    return new ReturnDicModel(resultList, result.ToString(), t.Result != null && result.ToString() == t.Result.JsonValue);
                }
                else
                {
                    return null;
                }
            });
            //4.异步加载后续处理
            webTask.ContinueWith(t =>
            {
                ucStudentInfoShow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddDutyItem(t.Result);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });
        }

        /// <summary>
        /// 加载和显示结果
        /// </summary>
        /// <param name="result"></param>
        private void AddDutyItem(ReturnDicModel result)
        {
            try
            {
                // Unlike the other Add methods, nothing is cleared here. Items are matched by
                // DutyItemId and updated or appended.
                if (!result.IsSameWithCache)
                {
                    foreach (var item in (List<DutyItemModel>)result.Vaule)
                    {
                        MainDutyItemModel model = dutyItemList.FirstOrDefault(t => t.DutyItemId == item.DutyItemId);
                        if (model == null)
                        {
                            model = new MainDutyItemModel();
                            model.DutyItemId = item.DutyItemId;
                            dutyItemList.Add(model);
                        }
                        model.AddDate = item.AddDate;
                        model.DutyName = item.DutyItemName;
                        // The logo is stored as received, with no UDP address rewrite. DutyCommand
                        // does that rewrite when it copies the logo to a student.
                        string logo = item.DutyItemLogo;                      
                        model.DutyLogo = logo;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(UCStudentInfoShowViewModel), ex);
            }
        }

        #endregion

        /// <summary>
        /// A copy of a praise item for one student, with a new AppraiseId that is also sent as the
        /// praise record Id, so deleting one student's praise removes only that record.
        /// </summary>
        private static MainAppraiseItemModel NewStudentAppraiseItem(MainAppraiseItemModel item)
        {
            // ItemName is copied so that the per-student duplicate check in AppraiseCommand and
            // OneAppraiseCommand matches this copy. The ItemId stays that of the template item.
            return new MainAppraiseItemModel() { ItemId = item.ItemId, ItemName = item.ItemName, AppraiseLevel = item.AppraiseLevel, LongWord = item.LongWord, AppraiseId = Guid.NewGuid().ToString() };
        }

        #region 推送

        /// <summary>
        /// 创建签到推送
        /// </summary>
        private void CreateSignPush()
        {
            // The query key is "ClassId" with that capitalization, taken from the current class
            // when the connection is created. A class change needs a new call.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("ClassId", ConfigBase.CurrentClass.ClassId);
            // The ClassId is sent as a query string on the connection so the hub can route pushes
            // for this class. The connection is stored, and any earlier one is stopped before a
            // new one is created.
            if (hubConnection != null)
            {
                // Stop is called before replacing the field, so repeated Loaded events do not
                // leave older connections receiving pushes.
                hubConnection.Stop();
            }
            hubConnection = new HubConnection(ConfigBase.SoftConfigInfo.PushUrl, dictionary);//连接服务  
            // The proxy name must match the hub name on the server. Pushes arrive through its
            // "ReceiveMessage" method as PushModel objects.
            var socket = hubConnection.CreateHubProxy("ClassPlatHub");
			socket.On<PushModel>("ReceiveMessage", model =>
            {
                //接收到推送消息后执行以下代码
                ucStudentInfoShow.Dispatcher.Invoke(new Action(() =>
                {
                    // Only pushes of type BySignInForStudent are handled. Every other type is
                    // ignored without any sound or message.
                    if (model.DynamicType == E_Dynamic_Type.BySignInForStudent)
                    {
                        // The push's KeyId is matched to StudentId in the master list. A student
                        // who is not in the loaded list gets no state change, but still gets the
                        // speech and message below.
                        MainStudentInfoModel studentInfoModel = this.studentSituationList.FirstOrDefault(t=>t.StudentId==model.KeyId);
                        // State is changed only while the viewed day is today, so a push received
                        // while a past day is shown does not alter that day's rows.
                        if (studentInfoModel != null && currentDate.Date.Equals(DateTime.Today))   
                        {                           
                            // The first keyword marks an arrival. A student who was not signed in
                            // gets the push time as SignInTime and joins the sign-out list in
                            // StudentNo order.
                            if (model.VoiceContent.Contains("入园"))
                            {
                                //如果该学生尚未签到或者来迟上课学生
                                if (!studentInfoModel.IsSignIn)
                                {
                                    // The pushed AddDate sets the displayed time. For example, a
                                    // push stamped 07:52 shows "07:52".
                                    studentInfoModel.IsSignIn = true;
                                    studentInfoModel.SignInTime = model.AddDate.ToString("HH:mm");
                                    //增至离园学生列表中按学号顺序排序
                                    MainStudentInfoModel studentInfoModel2 = this.signOutStudentList.FirstOrDefault(t => t.StudentNo >= studentInfoModel.StudentNo);
                                    // The student is inserted before the first entry with an equal
                                    // or higher StudentNo. For example, with numbers 1, 3 and 5, a
                                    // new 4 goes before 5, and a new 6, having no match, is
                                    // appended.
                                    if (studentInfoModel2 != null)
                                    {
                                        this.signOutStudentList.Insert(this.signOutStudentList.IndexOf(studentInfoModel2), studentInfoModel);
                                    }
                                    else
                                    {
                                        this.signOutStudentList.Add(studentInfoModel);
                                    }
                                    // The push adds one to the count instead of recalculating it.
                                    // That is safe only because this branch runs just for students
                                    // who were not signed in before.
                                    this.SignCount += 1;
                                }
                                else
                                {
                                    // A second arrival for a student who is already signed in
                                    // clears the sign-out time, putting the student back into the
                                    // "present" state.
                                    studentInfoModel.SignOutTime = "00:00";
                                }
                                // Every arrival clears the sign-out flag, whether it is a first
                                // sign-in or a repeat.
                                studentInfoModel.IsSignOut = false;
                            }
                            // The second keyword marks a departure and is checked separately. A
                            // text containing both keywords runs both blocks and ends with the
                            // student signed out.
                            if (model.VoiceContent.Contains("离园"))
                            {
                                studentInfoModel.IsSignOut = true;
                                studentInfoModel.SignOutTime = model.AddDate.ToString("HH:mm");
                            }                            
                        }
                        // A new synthesizer is made for each push. SpeakAsync returns at once, so
                        // the message box below opens while the text is being spoken.
                        System.Speech.Synthesis.SpeechSynthesizer player = new System.Speech.Synthesis.SpeechSynthesizer();
                        player.SetOutputToDefaultAudioDevice();
                        player.Volume = 100;
                        player.Rate = 0;
                        player.SpeakAsync(model.VoiceContent);
                        // The message box runs inside Dispatcher.Invoke, which blocks the hub's
                        // callback thread until the UI work is done.
                        IxroVoMessageBox.Show(model.ShowContent);
                    }
                }));
            });//对于推送对应执行函数  
            // Start begins connecting and returns without waiting for the connection.
            hubConnection.Start();//开始  
        }

        #endregion
        #region 加载具体项

        /// <summary>
        /// 加载签到的学生
        /// </summary>
        private void LoadSignInStudentList()
        {
            // This does nothing while the sign-in panel is closed. OpenSignInCommand and
            // AddStudentInfoItem both call it, and it relies on that flag.
            if (isShowSignIn)
            {
                signInStudentList.Clear();
                // Every student is copied, signed in or not, so the sign-in panel shows the whole
                // class with the "00:00" marker for students who have not signed in.
                foreach (MainStudentInfoModel model in studentSituationList)                
                {
                    signInStudentList.Add(model);
                }
            }
        }

        /// <summary>
        /// 加载签退的学生
        /// </summary>
        private void LoadSignOutStudentList()
        {
            // The list is rebuilt while either the sign-out panel or the praise panel is open,
            // because both panels show it.
            if (isShowSignOut || isShowAppraise)
            {
                signOutStudentList.Clear();
                foreach (MainStudentInfoModel model in studentSituationList)
                {
                    // Students with a null SignInTime or the "00:00" marker are left out. For
                    // example, a class of 30 with 27 sign-ins gives 27 entries.
                    if (model.SignInTime != null && model.SignInTime != "00:00")
                    {
                        signOutStudentList.Add(model);
                    }
                }
            }
        }

        /// <summary>
        /// 加载安排值日的学生
        /// </summary>
        private void LoadDutyStudentList()
        {
            // This does nothing while the duty panel is closed, so duty candidates are rebuilt
            // only while that panel is in use.
            if (isShowDuty)
            {
                dutyStudentList.Clear();
                foreach (MainStudentInfoModel model in studentSituationList)
                {
                    // The check runs for each student against the clock. For today only signed-in
                    // students qualify, while for any other day every student does.
                    if (currentDate.Date == DateTime.Now.Date)
                    {
                        //今日考虑学生是否签到
                        if (model.SignInTime != null && model.SignInTime != "00:00")
                        {
                            dutyStudentList.Add(model);
                        }
                    }
                    else
                    {
                        //历史日期加载全部学生
                        dutyStudentList.Add(model);
                    }
                }
            }
        }

        #endregion
    }
}
