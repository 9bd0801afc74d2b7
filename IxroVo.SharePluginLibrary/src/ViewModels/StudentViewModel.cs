/*
 * Drives a slide-in student panel over a blurred owner window. On load it hooks up drag handlers,
 * creates the draw timer and fills the student list, first from cache and then from the API. A
 * random draw cycles the highlighted student on a background thread: fast until the timer fires,
 * then slower for a few more steps. Appraisals are kept in CurrentAttendRecord.AppraiseList, keyed
 * by student id. The close button and a rightward drag both slide the panel out, then remove the
 * blur and close the window. CurrentAttendRecord must be set before the window loads, because
 * loading and scoring both dereference it.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace IxroVo.SharePluginLibrary.ViewModels
{
    public class StudentViewModel : ViewModelBase
    {
        #region 属性

        private StudentWindow studentWindow;
        private Grid grid;
        /// <summary>
        /// 点名窗口定时器
        /// </summary>
        private System.Timers.Timer timer;
        /// <summary>
        /// 是否开始减速
        /// </summary>
        private bool isDeceleration =false;
        /// <summary>
        /// 学生索引值
        /// </summary>
        private int currentIndex=0;
        /// <summary>
        /// 是否已经开始
        /// </summary>
        private bool isStart = false;

        /// <summary>
        /// 学生列表
        /// </summary>
        private ObservableCollection<StudentInfoModel> studentList=new ObservableCollection<StudentInfoModel>();
        public ObservableCollection<StudentInfoModel> StudentList
        {
            get { return studentList; }
            set { studentList = value; }
        }

        /// <summary>
        /// 点名结果
        /// </summary>
        private StudentInfoModel selectStudentInfo;
        public StudentInfoModel SelectStudentInfo
        {
            get { return selectStudentInfo; }
            set
            {
                selectStudentInfo = value;
                this.RaisePropertyChanged("SelectStudentInfo");
            }
        }

        //窗体的起始x轴坐标
        private double startTranslateX = 0; 
        
        //是否开启移动窗体
        private bool isMove = false;
        private double startX;

        /// <summary>
        /// 偏移量的像素
        /// </summary>
        private int offsetPixel = 5;

        private ClassRecordModel currentAttendRecord;
        public ClassRecordModel CurrentAttendRecord
        {
            get { return currentAttendRecord; }
            set { currentAttendRecord = value; }
        }
        #endregion

        #region Commands
        public ICommand StudentWindowViewLoadedCommand
        {
            get {
                return new RelayCommand<object>((x) => {

                    studentWindow = (StudentWindow)x;

                    //设置背景模糊效果
                    BlurEffect objBlur = new BlurEffect();
                    objBlur.Radius = 6D;
                    objBlur.KernelType = KernelType.Gaussian;
                    studentWindow.Owner.Effect = objBlur;

                    // The window must contain elements named "grid" and "gridBg", or these casts
                    // and the event hookups below fail.
                    grid = (Grid)studentWindow.FindName("grid");
                    //设置插件窗体初始位置
                    grid.Width=studentWindow.ActualWidth*0.8;
                    DoubleAnimation da = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(200)));
                    // Animates the grid's X translation to 0 over 200 ms, the reverse of the
                    // slide-out in ScreenTranslate.
                    grid.RenderTransform.BeginAnimation(TranslateTransform.XProperty, da);

                    Grid gridBg = (Grid)studentWindow.FindName("gridBg");
                    //绑定拖拽事件
                    gridBg.MouseDown += gridBg_MouseDown;
                    gridBg.MouseMove += gridBg_MouseMove;
                    gridBg.MouseUp += gridBg_MouseUp;
                    gridBg.MouseLeave += gridBg_MouseLeave;

                    // The interval is set on each draw in RandomSelectCommand; the timer only
                    // flips isDeceleration when it fires.
                    timer = new System.Timers.Timer();
                    timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);

                    //加载班级学生列表
                    LoadStudentInfoList();
                });
            }
        }

        public ICommand BtnClosedCommand
        {
            get {
                return new RelayCommand(() =>
                {
                    ScreenTranslate(grid.Width);
                   
                });
            }
        }

        public ICommand ScoreCommand
        {
            get {
                return new RelayCommand<object>((x) => {
                    try
                    {
                        StudentInfoModel info = (StudentInfoModel)x;
                        this.SelectStudentInfo = info;
                        // The list is created on first use, so a record with no appraisals can
                        // still take one.
                        if (currentAttendRecord.AppraiseList==null)
                        {
                            currentAttendRecord.AppraiseList = new List<CourseAppraiseModel>();
                        }
                        // When IsAppraise is true, this adds or updates the record's entry for the
                        // student; when false, it clears the text and removes any entry, so each
                        // student has at most one appraisal.
                        if (selectStudentInfo.IsAppraise)
                        {
                            SelectStudentInfo.AppraiseContent = selectStudentInfo.StudentName + Application.Current.Resources["ChildrenGood"].ToString()+ "！";

                            var appraise = currentAttendRecord.AppraiseList.FirstOrDefault(t => t.StudentId == selectStudentInfo.StudentId);
                            if (appraise==null)
                            {
                                appraise = new CourseAppraiseModel();
                                currentAttendRecord.AppraiseList.Add(appraise);
                            }
                            appraise.StudentId = selectStudentInfo.StudentId;
                            appraise.StudentName = selectStudentInfo.StudentName;
                            appraise.HeaderPhoto = selectStudentInfo.StudentHeader;
                            appraise.AppraiseContent = selectStudentInfo.AppraiseContent;
                        }
                        else
                        {
                            SelectStudentInfo.AppraiseContent = string.Empty;
                            var appraise = currentAttendRecord.AppraiseList.FirstOrDefault(t => t.StudentId == selectStudentInfo.StudentId);
                            if (appraise!=null)
                            {
                                currentAttendRecord.AppraiseList.Remove(appraise);
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        LogHelper.Error(typeof(StudentViewModel), err);
                        // Any failure, such as a missing record or resource key, is logged and
                        // reported instead of escaping the command.
                        IxroVoMessageBox.Show(Application.Current.Resources["AppraiseError"].ToString() + "！");
                    }
                });
            }
        }      

        public ICommand RandomSelectCommand
        {
            get {
                return new RelayCommand(() => 
                {
                    if (!isStart)
                    {
                        isStart = true;
                        //初始化定时器，定时器：随机系数*0.1*5s
                        Random random = new Random();
                        var result = random.Next(1, 10);
                        // random.Next(1, 10) returns 1 to 9, so the fast phase lasts result * 500
                        // ms, from 500 to 4500 ms; for example, 3 gives 1500 ms.
                        timer.Interval = result * 0.1 * 5 * 1000;
                        timer.Start();

                        new Thread(() => 
                        {
                            // Number of slow steps after the timer fires: 3 to 9, because the
                            // upper bound is exclusive.
                            int rs = random.Next(3, 10);
                            while (rs > 0)
                            {
                                // Before the timer fires, the highlight advances about every 100
                                // ms. After it fires, each pass stops the timer, spends one slow
                                // step and waits 500 ms, so the draw ends exactly rs advances
                                // later.
                                if (isDeceleration)
                                {
                                    timer.Stop();
                                    rs--;
                                    Thread.Sleep(500);
                                }
                                else
                                {
                                    Thread.Sleep(100);
                                }
                                // The change is marshalled to the UI thread because
                                // SelectStudentInfo raises PropertyChanged for bound controls.
                                studentWindow.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (studentList.Count == 0)
                                    {
                                        return;
                                    }
                                    SelectStudentInfo = studentList[currentIndex];
                                    currentIndex++;
                                    // The index wraps to 0 after the last student, so the
                                    // highlight cycles through the list.
                                    if (currentIndex == studentList.Count)
                                    {
                                        currentIndex = 0;
                                    }
                                }));

                            }
                            // Both flags are reset here so that the next click starts a fresh fast
                            // phase.
                            isStart = false;
                            isDeceleration = false;
                        })
                        {
                            // A background thread does not keep the process alive if the window
                            // closes mid-draw.
                            IsBackground = true
                        }.Start();
                    }
                });
            }
        }
        #endregion


        #region 自定义方法

        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            isDeceleration = true;
        }

        #region 窗体拖拽事件

        /// <summary>  
        /// 插件窗体的拖拽事件(弹起)  
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private void gridBg_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (isMove)
            {
                isMove = false;
                // The release position is measured against the press recorded in MouseDown; only a
                // net rightward move beyond offsetPixel dismisses the panel, and smaller moves
                // leave it where it is.
                double moveMargin = e.GetPosition(studentWindow).X - startX;
                //又往右移动了
                if (moveMargin > offsetPixel)
                {
                    ScreenTranslate(grid.Width);
                }
            }
        }

        private void gridBg_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                double moveMargin = e.GetPosition(studentWindow).X - startX;
                if (moveMargin > offsetPixel)
                {
                    //插件窗体向右移动  
                    double x2 = startTranslateX + moveMargin;
                    // This replaces RenderTransform with a new TranslateTransform; ScreenTranslate
                    // later animates whichever transform is current.
                    grid.RenderTransform = new TranslateTransform(x2, 0);
                }
            }
        }

        private void gridBg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            startX = e.GetPosition(studentWindow).X;
            isMove = true;
        }

        private void gridBg_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the area ends the drag like a release does, so the panel does not stay stuck
            // following a mouse that is outside it.
            if (isMove)
            {
                isMove = false;
                double moveMargin = e.GetPosition(studentWindow).X - startX;
                //又往右移动了
                if (moveMargin > offsetPixel)
                {
                    ScreenTranslate(grid.Width);
                }
            }
        }

        private void ScreenTranslate(double iTranslateX)
        {
            //插件窗体向右移动
            DoubleAnimation moveAnimation = new DoubleAnimation(iTranslateX, TimeSpan.FromMilliseconds(200));
            moveAnimation.Completed += new EventHandler(da_Completed);
            moveAnimation.FillBehavior = FillBehavior.HoldEnd;
            grid.RenderTransform.BeginAnimation(TranslateTransform.XProperty, moveAnimation);
        }

        private void da_Completed(object sender, EventArgs e)
        {
            //遮罩层消失
            studentWindow.Owner.Effect = null;
            studentWindow.Close();
        }
        #endregion

        /// <summary>
        /// 加载班级所有学生
        /// </summary>
        private void LoadStudentInfoList()
        {
            //先加载缓存数据
            Task<ReturnDicModel> firstTask = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("classId", ConfigBase.CurrentClass.ClassId);
                // Reads cached data so the list can be shown before the network call returns; a
                // null result means there is no cache.
                var json = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetStudentListByClass, dic);
                if (json != null)
                {
                    var studentList = JsonHelper.ToObject<List<StudentListModel>>(json);
                    return new ReturnDicModel(studentList, json, false);
                }
                return null;
            });

            Task<ReturnDicModel> secondTask= firstTask.ContinueWith<ReturnDicModel>((t) =>
            {
                studentWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The cached list, if any, is applied on the UI thread while the same result
                    // passes on to the next task.
                    if (t.Result != null)
                    {
                        AddStudentInfoItem(t.Result);
                    }
                }));
                return t.Result;
            });

            Task<ReturnDicModel> thirdTask= secondTask.ContinueWith<ReturnDicModel>((t) =>
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("classId", ConfigBase.CurrentClass.ClassId);
                var json = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetStudentListByClass, dic);                
                if (json != null)
                {                    
                    var studentList = JsonHelper.ToObject<List<StudentListModel>>(json.ToString());
                    // The API result is flagged as matching the cache when its JSON text equals
                    // the cached JSON; AddStudentInfoItem then skips it.
                    return new ReturnDicModel(studentList, json.ToString(), t.Result != null && json.ToString() == t.Result.JsonValue);                    
                }
                return null;
            });
            
            thirdTask.ContinueWith((t) =>
            {
                studentWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    //是否拉取到数据
                    if (t.Result != null)
                    {                        
                        AddStudentInfoItem(t.Result);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }

                }));
            });
        }

        /// <summary>
        /// 添加学生信息
        /// </summary>
        /// <param name="result"></param>
        private void AddStudentInfoItem(ReturnDicModel result)
        {
            // Only changed data is merged. Students are matched by StudentId and updated in place,
            // new ones are appended, and none are removed.
            if (!result.IsSameWithCache)
            {
                foreach (var item in (List<StudentListModel>)result.Vaule)
                {
                    var student = StudentList.FirstOrDefault(t => t.StudentId == item.StudentId);
                    if (student == null)
                    {
                        student = new StudentInfoModel() { StudentId = item.StudentId };
                        studentList.Add(student);
                    }
                    student.StudentName = item.StudentName;
                    // A blank or whitespace student number becomes 0; any other value goes through
                    // int.Parse.
                    student.StudentNo = int.Parse(string.IsNullOrWhiteSpace(item.StudentNo) ? "0" : item.StudentNo);
                    student.StudentHeader = item.StudentHeader;

                    // A student who already has an appraisal on the record gets its flag and text
                    // restored, so the list reflects earlier scoring.
                    if (currentAttendRecord.AppraiseList != null)
                    {
                        var appraise = currentAttendRecord.AppraiseList.FirstOrDefault(t => t.StudentId == item.StudentId);
                        if (appraise != null)
                        {
                            student.IsAppraise = true;
                            student.AppraiseContent = appraise.AppraiseContent;
                        }
                    }

                }
            }
        }

        #endregion
    }
}
