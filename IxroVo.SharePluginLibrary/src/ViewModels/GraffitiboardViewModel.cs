/*
 * Backs a graffiti board window: on load it finds the board, toolbox and progress bar by name and
 * fills a student roster, first from the local API cache and then from the server. The roster is
 * kept twice, as toolbox tiles showing a head picture, number and name, and as StudentInfoModel
 * entries in StudentList. Both are rebuilt together unless the server data match the cached data
 * already shown. Saving renders the board's current page to a timestamped JPEG in the user's
 * folder and appends it to CurrentAttendRecord's photo list, which must be set beforehand. Closing
 * clears the board section and only hides the window, so it can be shown again.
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
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace IxroVo.SharePluginLibrary.ViewModels
{
    public class GraffitiboardViewModel : ViewModelBase
    {
        #region 私有变量定义

        private GraffitiboardWindow graffitiboardWindow;
        private UCGraffitiboard ucGraffitiboard;
        private Toolbox toolBox;
        //学生列表
        private ObservableCollection<StudentInfoModel> studentList = new ObservableCollection<StudentInfoModel>();
        //进度条
        private IxroVoSprocketProgressBar ixrovoProgressBar;
        //当前课堂记录
        private ClassRecordModel currentAttendRecord;

        #endregion

        #region 公共属性

        /// <summary>
        /// 当前的课堂记录
        /// </summary>
        public ClassRecordModel CurrentAttendRecord
        {
            get { return currentAttendRecord; }
            set
            {
                currentAttendRecord = value;
                RaisePropertyChanged("CurrentAttendRecord");
            }
        }
        /// <summary>
        /// 学生列表
        /// </summary>
        public ObservableCollection<StudentInfoModel> StudentList
        {
            get { return studentList; }
            // The roster code clears and refills the existing collection in place rather than
            // assigning a new one.
            set { studentList = value; }
        }

        #endregion

        #region 公共方法定义

        /// <summary>
        /// 加载白板窗口事件
        /// </summary>
        public ICommand GraffitiboardWindowLoadedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The window passes itself as the parameter; the three named controls are
                    // looked up on each load and used later without null checks.
                    graffitiboardWindow = (GraffitiboardWindow)x;
                    ucGraffitiboard = (UCGraffitiboard)graffitiboardWindow.FindName("ucGraffitiboard");
                    toolBox = (Toolbox)graffitiboardWindow.FindName("toolBox");
                    ixrovoProgressBar = (IxroVoSprocketProgressBar)graffitiboardWindow.FindName("ixrovoProgressBar");

                    //加载学生列表
                    LoadStudentInfoList();
                });
            }
        }

        /// <summary>
        /// 关闭命令
        /// </summary>
        public ICommand BtnCloseCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The board is cleared before hiding; Hide keeps the window and this view
                    // model for the next time it is shown.
                    ucGraffitiboard.ClearSection();
                    graffitiboardWindow.Hide();
                });
            }
        }

        /// <summary>
        /// 清除命令
        /// </summary>
        public ICommand ClearCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ucGraffitiboard.Clear();
                });
            }
        }

        /// <summary>
        /// 保存命令
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    try
                    {
                        // Only the page currently shown is saved.
                        DesignerCanvas canvas = ucGraffitiboard.GetCurrentPage();
                        DateTime currentImageName = DateTime.Now;
                        // Names are timestamps to the second, and FileMode.Create below replaces
                        // an existing file with the same name.
                        string currentImageNameStr = currentImageName.ToString("yyyyMMddHHmmss");
                        // Each account gets its own subfolder, created on its first save.
                        string path = ConfigBase.GraffitiboardDirectory + ConfigBase.UserAccount + "\\";
                        if (!System.IO.Directory.Exists(path))
                        {
                            System.IO.Directory.CreateDirectory(path);
                        }
                        string currentImagePath = path + currentImageNameStr + ".jpg";
                        using (System.IO.FileStream fs = new System.IO.FileStream(currentImagePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                        {
                            //将UserControl保存为JPG
                            double actualHeight = canvas.ActualHeight;
                            double actualWidth = canvas.ActualWidth;
                            //将Canvas保存为JPG
                            RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)Math.Round(actualWidth), (int)Math.Round(actualHeight), 96d, 96d, PixelFormats.Default);
                            DrawingVisual dv = new DrawingVisual();
                            using (DrawingContext dc = dv.RenderOpen())
                            {
                                // Painting the canvas through a VisualBrush at the origin renders
                                // it from its own top-left corner, wherever it sits inside its
                                // parent.
                                VisualBrush vb = new VisualBrush(canvas);
                                dc.DrawRectangle(vb, null, new Rect(new System.Windows.Point(), new Size(actualWidth, actualHeight)));
                            }
                            renderBitmap.Render(dv);

                            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                            encoder.Save(fs);

                            fs.Close();
                        }



                        ClassRecordImageModel model = new ClassRecordImageModel()
                        {
                            Id = Guid.NewGuid().ToString(),
                            ImageName = currentImageNameStr + ".jpg",
                            ImagePath = currentImagePath,
                            IsClassRecord = false
                        };

                        // A missing current record throws here, and like any file or render error
                        // it ends in the SaveError message with nothing added.
                        this.currentAttendRecord.PhotoList.Add(model);
                    }
                    catch (Exception ex)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["SaveError"].ToString());
                        LogHelper.Error(typeof(GraffitiboardViewModel), ex);
                    }
                });
            }
        }

        #endregion

        #region 私有方法定义

        /// <summary>
        /// 加载学生列表信息
        /// </summary>
        private void LoadStudentInfoList()
        {
            //从缓存中加载数据
            Task<ReturnDicModel> loadTask = Task.Factory.StartNew(() =>
            {
                // First stage, on the thread pool: reads the roster from the local API cache,
                // giving null when the cache is empty.
                var paramDic = new System.Collections.Generic.Dictionary<string, string>();
                paramDic.Add("classId", ConfigBase.CurrentClass.ClassId);
                string nonGroupStuJsonValue = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetStudentListByClass, paramDic);
                if (!string.IsNullOrEmpty(nonGroupStuJsonValue))
                {
                    var nonGroupStuList = nonGroupStuJsonValue.ToObject<List<StudentListModel>>();
                    ReturnDicModel dicModel = new ReturnDicModel(nonGroupStuList, nonGroupStuJsonValue, false);
                    return dicModel;
                }
                else
                {
                    return null;
                }
            });

            // Second stage posts the cached roster to the UI thread and passes it on for
            // comparison with the server data.
            var uiTask = loadTask.ContinueWith((t) =>
            {
                //在界面上添加数据
                graffitiboardWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!t.IsFaulted && t.Result != null)
                    {
                        AddStudentInfoItem(t.Result);
                    }
                }));
                // t.Result is returned at once and is not held until the dispatcher has added the
                // items. The server download can therefore start before the cached roster is on
                // screen. A failed cache read is passed on as no cache.
                return t.IsFaulted ? null : t.Result;
            });

            // Third stage asks the server; it runs after the second stage whether or not the cache
            // read worked.
            var downloadTask = uiTask.ContinueWith<ReturnDicModel>((t) =>
            {
                var paramDic = new System.Collections.Generic.Dictionary<string, string>();
                paramDic.Add("classId", ConfigBase.CurrentClass.ClassId);
                object nonGroupStuJsonValue = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetStudentListByClass, paramDic);
                if (nonGroupStuJsonValue != null)
                {
                    var nonGroupStuList = nonGroupStuJsonValue.ToString().ToObject<List<StudentListModel>>();
                    // The third argument is true only when a cached result exists and the
                    // downloaded JSON text matches it exactly.
                    ReturnDicModel dicModel = new ReturnDicModel(nonGroupStuList, nonGroupStuJsonValue.ToString(), t.Result != null && nonGroupStuJsonValue.ToString() == t.Result.JsonValue);
                    return dicModel;
                }
                else
                {
                    return null;
                }
            });

            // Continuation task should be run on the UI thread.
            Task uiCompletion = downloadTask.ContinueWith((t) =>
            {
                // The progress bar is hidden here whether or not loading worked. An exception in
                // an earlier task is logged and reported inside this delegate on the UI thread.
                graffitiboardWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // t is the download task, so only an exception from the server stage lands
                    // here; a failed cache read was already turned into null.
                    if (t.IsFaulted)
                    {
                        LogHelper.Error(typeof(GraffitiboardViewModel), t.Exception);
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    else if (t.Result != null)
                    {
                        AddStudentInfoItem(t.Result);
                    }
                    else
                    {
                        // A null server result is reported as a failure even when a cached roster
                        // is already on screen.
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }

                    ixrovoProgressBar.Visibility = Visibility.Collapsed;
                }));
            });

        }

        /// <summary>
        /// 将学生信息添加到列表中并显示
        /// </summary>
        /// <param name="result">学生列表数据</param>
        private void AddStudentInfoItem(ReturnDicModel result)
        {
            // When the server data equal the cached data already shown, both lists are left as
            // they are.
            if (!result.IsSameWithCache)
            {
                // The data list and the toolbox are both emptied, so a server result replaces the
                // cached one instead of being appended to it.
                studentList.Clear();
                toolBox.Items.Clear();
                // The cast requires Vaule to hold a List<StudentListModel>.
                List<StudentListModel> nonGroupStuList = (List<StudentListModel>)result.Vaule;
                foreach (var item in nonGroupStuList)
                {
                    #region Toolbox

                    Grid toolboxItemGrid = new Grid();
                    // Tile layout: the picture fills the first row, and a second row 20 units high
                    // holds the number and name.
                    toolboxItemGrid.RowDefinitions.Add(new RowDefinition());
                    RowDefinition rowDefinition = new RowDefinition();
                    rowDefinition.Height = new GridLength(20);
                    toolboxItemGrid.RowDefinitions.Add(rowDefinition);
                    Image image = new Image();
                    // The picture and both text blocks ignore hit testing, so mouse input reaches
                    // the tile grid itself.
                    image.IsHitTestVisible = false;
                    // The toolbox image is rewritten to the external address in the same way as
                    // stuItem.StudentHeader below. A value that is not an absolute URL shows no image.
                    string headerUrl = item.StudentHeader;
                    if (!string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress) && !string.IsNullOrEmpty(headerUrl))
                    {
                        headerUrl = "http://" + ConfigBase.UDPServerAddress + headerUrl.Replace(ConfigBase.FileServerAddress, string.Empty);
                    }
                    Uri headerUri;
                    if (Uri.TryCreate(headerUrl, UriKind.Absolute, out headerUri))
                    {
                        image.Source = new BitmapImage(headerUri);
                    }
                    image.Margin = new Thickness(5);
                    toolboxItemGrid.Children.Add(image);
                    StackPanel infoStackPanel = new StackPanel();
                    infoStackPanel.Orientation = Orientation.Horizontal;
                    infoStackPanel.VerticalAlignment = VerticalAlignment.Center;
                    infoStackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    infoStackPanel.Margin = new Thickness(5, 0, 5, 0);
                    Grid.SetRow(infoStackPanel, 1);
                    toolboxItemGrid.Children.Add(infoStackPanel);
                    TextBlock studentNo = new TextBlock();
                    studentNo.IsHitTestVisible = false;
                    studentNo.Foreground = Brushes.Black;
                    studentNo.Text = item.StudentNo;
                    infoStackPanel.Children.Add(studentNo);
                    TextBlock studentName = new TextBlock();
                    studentName.IsHitTestVisible = false;
                    studentName.Foreground = Brushes.Black;
                    studentName.Text = item.StudentName;
                    // Names wider than 80 units stay on one line and are cut with an ellipsis.
                    studentName.MaxWidth = 80;
                    studentName.Margin = new Thickness(5, 0, 0, 0);
                    studentName.TextWrapping = TextWrapping.NoWrap;
                    studentName.TextTrimming = TextTrimming.CharacterEllipsis;
                    infoStackPanel.Children.Add(studentName);

                    toolBox.Items.Add(toolboxItemGrid);
                    #endregion

                    // The list was just cleared, so a match only occurs when a StudentId repeats
                    // within the same data; that entry is updated, not added twice, while the
                    // toolbox still gets one tile per row.
                    var stuItem = studentList.FirstOrDefault(t => t.StudentId == item.StudentId);
                    if (stuItem == null)
                    {
                        stuItem = new StudentInfoModel();
                        stuItem.StudentId = item.StudentId;
                        studentList.Add(stuItem);
                    }
                    stuItem.StudentName = item.StudentName;
                    // A blank number becomes 0; int.Parse throws FormatException for any other
                    // text that is not an integer.
                    stuItem.StudentNo = int.Parse(string.IsNullOrWhiteSpace(item.StudentNo) ? "0" : item.StudentNo);
                    string iconUrl = item.StudentHeader;
                    //当配置了外网地址，在加载资源时，需将相关路径替换为外网路径
                    if (!string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress) && !string.IsNullOrEmpty(iconUrl))
                    {
                        iconUrl = iconUrl.Replace(ConfigBase.FileServerAddress, string.Empty);
                        iconUrl = "http://" + ConfigBase.UDPServerAddress + iconUrl;
                    }
                    stuItem.StudentHeader = iconUrl;
                }
            }
        }


        #endregion
    }
}
