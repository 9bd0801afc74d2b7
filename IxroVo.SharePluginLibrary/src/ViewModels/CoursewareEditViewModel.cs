/*
 * Drives a dialog that creates or edits a courseware and queues its media for upload. The load
 * command stores the window and its sliding `grid`, blurs the owner, and hooks drag handlers on
 * `gridBg`. It treats a non-empty CoursewareId as an edit, then fetches detail and subject/grade
 * lists, first from cache and then from the API. Picked local files go into `list` as
 * UploadFileModel entries. Each entry shares its Guid with a CourseResModel in ResourceList, so
 * delete and preview can find the local path. Save turns the form into JSON inside an
 * UploadGroupModel, caches it, broadcasts it, and slides the window out. Every other command
 * relies on the load command having set `coursewareEditWindow` and `grid`.
 */
using IxroVo.CoreLibrary.CacheLib;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace IxroVo.SharePluginLibrary.ViewModels
{
    /// <summary>
    /// One instance holds one dialog's editing session: all commands and mouse handlers read and
    /// write the same private fields, with `list`, `themeModel` and `isChangeTheme` carrying picked
    /// files from the pick commands to save.
    /// </summary>
    public class CoursewareEditViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts non-null so the load command's CoursewareId check and the view's bindings have an
        /// object before a caller assigns one; the setter raises no change notification, so a
        /// replacement model must be assigned before the view binds.
        /// </summary>
        CourseModel selectedCourseModel = new CourseModel();
        /// <summary>
        /// 当前课表项
        /// </summary>
        public CourseModel SelectedCourseModel
        {
            get
            {
                return selectedCourseModel;
            }
            set
            {
                selectedCourseModel = value;
            }
        }
        /// <summary>
        /// 是否为新建课件
        /// </summary>
        public bool IsNew
        {
            get
            {
                return isNew;
            }
            set
            {
                // The backing field `isNew` is declared at the end of the class;
                // DeleteResourceCommand, MoveFileToUploadDir and ShowCondition read the field
                // directly rather than this property.
                isNew = value;
                RaisePropertyChanged("IsNew");
            }
        }

        /// <summary>
        /// 要上传的多媒体素材列表
        /// </summary>
        List<UploadFileModel> list = new List<UploadFileModel>();
        /// <summary>
        /// Assigned by CoursewareEditWindowLoadedCommand from its parameter; it owns the preview
        /// windows and supplies the Dispatcher that the background loads post to.
        /// </summary>
        IxroVo.SharePluginLibrary.Views.CoursewareEditWindow coursewareEditWindow;
        /// <summary>
        /// Panel that slides right to dismiss; both the drag handlers and ScreenTranslate replace
        /// or animate its RenderTransform.
        /// </summary>
        Grid grid;
        /// <summary>
        /// Set only by UpdateThemeCommand; at save it decides whether `themeModel` is queued and
        /// whether ThemePath points at the new upload location or keeps the server path.
        /// </summary>
        bool isChangeTheme = false;
        /// <summary>
        /// Holds the type of the file being processed in AddResourceCommand's loop; each iteration
        /// overwrites it before use.
        /// </summary>
        E_TeacherResource_Type resType;
        /// <summary>
        /// Replaced on every pick, so only the most recently chosen cover image is queued at save.
        /// </summary>
        UploadFileModel themeModel;//课件预览图
        /// <summary>
        /// Filled by ShowCondition from the subject list; ShowCoursewareDetail also searches it to
        /// preselect the subject.
        /// </summary>
        List<DicModel> typeList;
        /// <summary>
        /// 课件类别列表
        /// </summary>
        public List<DicModel> TypeList
        {
            get
            {
                return typeList;
            }
            set
            {
                typeList = value;
                RaisePropertyChanged("TypeList");
            }
        }
        /// <summary>
        /// Its Id becomes AddCoursewareModel.SubjectId at save.
        /// </summary>
        DicModel selectedType;
        /// <summary>
        /// 课件的类别
        /// </summary>
        public DicModel SelectedType
        {
            get
            {
                return selectedType;
            }
            set
            {
                selectedType = value;
                RaisePropertyChanged("SelectedType");
            }
        }
        /// <summary>
        /// Filled by ShowCondition from the grade list; ShowCoursewareDetail also searches it to
        /// preselect the grade.
        /// </summary>
        List<DicModel> gradeList;
        /// <summary>
        /// 课件年级列表
        /// </summary>
        public List<DicModel> GradeList
        {
            get
            {
                return gradeList;
            }
            set
            {
                gradeList = value;
                RaisePropertyChanged("GradeList");
            }
        }
        /// <summary>
        /// Its Id becomes AddCoursewareModel.GradeId at save.
        /// </summary>
        DicModel selectedGrade;
        /// <summary>
        /// 课件年级
        /// </summary>
        public DicModel SelectedGrade
        {
            get
            {
                return selectedGrade;
            }
            set
            {
                selectedGrade = value;
                RaisePropertyChanged("SelectedGrade");
            }
        }
        /// <summary>
        /// Optional timetable entry; when set, a successful save writes the courseware name and id
        /// into it and calls the window's OnSaveCompleted.
        /// </summary>
        ClassTableModel courseTableItem;
        /// <summary>
        /// 课表项
        /// </summary>
        public ClassTableModel CourseTableItem
        {
            get
            {
                return courseTableItem;
            }
            set
            {
                courseTableItem = value;
                RaisePropertyChanged("CourseTableItem");
            }
        }
        /// <summary>
        /// 修改课件预览图指令
        /// </summary>
        public ICommand UpdateThemeCommand
        {
            get
            {
                // The getter builds a new RelayCommand on every read, so the command keeps no
                // state of its own; everything it changes lives in the view model's fields.
                return new RelayCommand(() =>
                {
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.Filter = ConfigBase.ImageFilter;
                    // A cancelled dialog returns false and leaves the current cover untouched.
                    if (dialog.ShowDialog().Value)
                    {
                        string url = dialog.FileName;
                        // The stored name is a fresh Guid plus the original extension with its
                        // dot, e.g. "D:\img\cover.PNG" gives "<guid>.PNG"; SavePath plus SaveName
                        // later becomes ThemePath.
                        string fileName = Guid.NewGuid().ToString() + url.Substring(url.LastIndexOf("."));
                        themeModel = new UploadFileModel
                        {
                            FileId = Guid.NewGuid().ToString(),
                            FileName = url.Substring(url.LastIndexOf("\\") + 1),
                            FileUrl = url,
                            FilePath = url,
                            FileCreateDate = new FileInfo(url).CreationTime,
                            IsAddButton = false,
                            FileType = (int)E_TeacherResource_Type.图片,
                            IsUploadCompleted = false,
                            SaveName = fileName,
                            SavePath = ConfigBase.SoftConfigInfo.PathCourseware
                        };
                        // Pointing the face URI at the local file lets the view show the new cover
                        // before upload; save only sets ThemePath when this value is non-blank.
                        SelectedCourseModel.CoursewareFaceUri = url;
                        isChangeTheme = true;
                        selectedCourseModel.IsShowTheme = true;
                    }
                }
            );
            }
        }
        /// <summary>
        /// 添加资源
        /// </summary>
        public ICommand AddResourceCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.Multiselect = true;
                    dialog.Filter = ConfigBase.CoursewareResFilter;
                    if (dialog.ShowDialog().Value)
                    {
                        // Each selected file produces two linked entries: an UploadFileModel in
                        // `list` for the upload queue and a CourseResModel in ResourceList for
                        // display and saving.
                        for (int i = 0; i < dialog.FileNames.Length; i++)
                        {
                            string url = dialog.FileNames[i];
                            string fileName = Guid.NewGuid().ToString() + url.Substring(url.LastIndexOf("."));
                            // The extension is taken without its dot, e.g. "C:\res\intro.MP4"
                            // passes "MP4" to GetResType.
                            resType = GetResType(url.Substring(url.LastIndexOf(".") + 1));
                            // The same Guid is used as FileId and resource Id;
                            // DeleteResourceCommand and ShowResourceCommand use it to find the
                            // pending upload.
                            string id = Guid.NewGuid().ToString();
                            // For "C:\res\intro.mp4" the display name is "intro": the text between
                            // the last backslash and the last dot.
                            UploadFileModel uFile = new UploadFileModel
                            {
                                FileId = id,
                                FileName = url.Substring(url.LastIndexOf("\\") + 1, url.LastIndexOf(".") - url.LastIndexOf("\\") - 1),
                                FileUrl = url,
                                FilePath = url,
                                FileCreateDate = DateTime.Now,
                                IsAddButton = false,
                                FileType = (int)resType,
                                IsUploadCompleted = false,
                                SaveName = fileName,
                                SavePath = ConfigBase.SoftConfigInfo.PathCourseware
                            };
                            list.Add(uFile);
                            // ResourceUrl is the destination path PathCourseware plus the Guid
                            // save name, not the local file; save sends it as FilePath, while
                            // previews of new items use the local path from `list`.
                            CourseResModel classResModel = new CourseResModel
                            {
                                CanModify = true,
                                IsNew = true,
                                Id = id,
                                ResourceName = url.Substring(url.LastIndexOf("\\") + 1, url.LastIndexOf(".") - url.LastIndexOf("\\") - 1),
                                ResourceUrl = ConfigBase.SoftConfigInfo.PathCourseware + fileName,
                            };
                            // A failed thumbnail is only logged; the resource is still added, just
                            // without ThumbImageSource.
                            try
                            {
                                classResModel.ThumbImageSource = FileHelper.GetThumbnail(url, 150, 150, ThumbnailOptions.ResizeToFill);

                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(this.GetType(), ex);
                            }
                            // Maps the type to numeric codes 0 to 3; ShowResourceCommand switches
                            // on these codes and save casts them to E_Courseware_FileType, so the
                            // three mappings must stay in step.
                            switch (resType)
                            {
                                case E_TeacherResource_Type.其他:
                                    classResModel.ResourceType = 0;
                                    break;
                                case E_TeacherResource_Type.图片:
                                    classResModel.ResourceType = 1;
                                    break;
                                case E_TeacherResource_Type.视频:
                                    classResModel.ResourceType = 2;
                                    break;
                                case E_TeacherResource_Type.音频:
                                    classResModel.ResourceType = 3;
                                    break;
                            }
                            SelectedCourseModel.ResourceList.Add(classResModel);
                        }
                    }
                });
            }
        }
        /// <summary>
        /// 删除资源
        /// </summary>
        public ICommand DeleteResourceCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // The command parameter is expected to be the bound CourseResModel.
                    var model = (CourseResModel)x;
                    // The pending upload is found by the shared Guid and dropped only when the
                    // courseware is new; in every case the entry leaves ResourceList, which is
                    // what save turns into the file list.
                    if (isNew)
                    {
                        UploadFileModel itemModel = list.FirstOrDefault(t => t.FileId == model.Id);
                        list.Remove(itemModel);
                    }
                    selectedCourseModel.ResourceList.Remove(model);
                });
            }
        }
        /// <summary>
        /// 保存指令
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // A blank or whitespace-only name stops here with a message, before anything
                    // is built or queued.
                    if (string.IsNullOrWhiteSpace(selectedCourseModel.CoursewareName))
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["InputCoursewareName"].ToString() + "！");
                        return;
                    }
                    MoveFileToUploadDir();
                });
            }
        }
        /// <summary>
        /// 查看资源
        /// </summary>
        public ICommand ShowResourceCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    var model = (CourseResModel)x;
                    // Codes come from AddResourceCommand (0 other, 1 image, 2 video, 3 audio) or
                    // from server data; any other value opens no window.
                    switch (model.ResourceType)
                    {
                        case 0:
                            // Setting Owner makes the modal preview stay above the edit dialog.
                            var flash = new FlashPlayerWindow();
                            flash.Owner = coursewareEditWindow;
                            // New items are not uploaded yet and their ResourceUrl is only the
                            // future destination, so the local FilePath is looked up in `list` by
                            // id; server items play from ResourceUrl.
                            if (model.IsNew)
                            {
                                flash.PlayFlash(list.FirstOrDefault(t => t.FileId == model.Id).FilePath);
                            }
                            else
                            {
                                flash.PlayFlash(model.ResourceUrl);
                            }
                            flash.ShowDialog();
                            break;
                        case 1:
                            var photoWin = new PhotoPlayerWindow();
                            photoWin.Owner = coursewareEditWindow;
                            if (model.IsNew)
                            {
                                photoWin.PlayImage(list.FirstOrDefault(t => t.FileId == model.Id).FilePath);
                            }
                            else
                            {
                                photoWin.PlayImage(model.ResourceUrl);
                            }
                            photoWin.ShowDialog();
                            break;
                        case 2:
                            var videoWin = new VideoPlayerWindow();
                            videoWin.Owner = coursewareEditWindow;
                            if (model.IsNew)
                            {
                                videoWin.PlayVideo(list.FirstOrDefault(t => t.FileId == model.Id).FilePath);
                            }
                            else
                            {
                                videoWin.PlayVideo(model.ResourceUrl);
                            }
                            videoWin.ShowDialog();
                            break;
                        case 3:
                            var soundWin = new SoundPlayerWindow();
                            soundWin.Owner = coursewareEditWindow;
                            if (model.IsNew)
                            {
                                soundWin.PlaySound(list.FirstOrDefault(t => t.FileId == model.Id).FilePath);
                            }
                            else
                            {
                                soundWin.PlaySound(model.ResourceUrl);
                            }
                            soundWin.ShowDialog();
                            break;
                    }
                });
            }
        }
        /// <summary>
        /// 窗口加载完成指令
        /// </summary>
        public ICommand CoursewareEditWindowLoadedCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // The parameter is the window itself; it must be stored before any other
                    // command or handler runs, since they all dereference it.
                    coursewareEditWindow = (IxroVo.SharePluginLibrary.Views.CoursewareEditWindow)x;
                    // Blurs the owner window while the dialog is open; da_Completed removes the
                    // effect just before closing.
                    BlurEffect objBlur = new BlurEffect();
                    objBlur.Radius = 6;
                    objBlur.KernelType = KernelType.Gaussian;
                    coursewareEditWindow.Owner.Effect = objBlur;

                    // `grid` is the panel that slides and `gridBg` receives the mouse events for
                    // the swipe-to-close gesture.
                    grid = (Grid)coursewareEditWindow.FindName("grid");
                    Grid gridBg = (Grid)coursewareEditWindow.FindName("gridBg");
                    gridBg.MouseDown += gridBg_MouseDown;
                    gridBg.MouseMove += gridBg_MouseMove;
                    gridBg.MouseUp += gridBg_MouseUp;
                    gridBg.MouseLeave += gridBg_MouseLeave;
                    // A non-empty CoursewareId means an existing courseware is being edited, so
                    // its details are fetched; null or empty starts a new one.
                    if (selectedCourseModel.CoursewareId != null && selectedCourseModel.CoursewareId.Length > 0)//加载课件详细信息
                    {
                        coursewareEditWindow.Title = Application.Current.Resources["UpdateCourseware"].ToString();
                        this.IsNew = false;
                        // Both loads run on background tasks and post their UI updates through the
                        // window's dispatcher, so their results may arrive in either order.
                        LoadCoursewareDetail();
                    }
                    else
                    {
                        coursewareEditWindow.Title = Application.Current.Resources["NewCourseware"].ToString();
                        this.IsNew = true;
                    }
                    // Called after IsNew is set because ShowCondition picks default subject and
                    // grade based on isNew.
                    LoadConditions();
                });
            }
        }
        /// <summary>
        /// 关闭窗口指令
        /// </summary>
        public ICommand BtnCloseCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Closing slides the grid right by its own width; the window closes only when
                    // the animation completes.
                    ScreenTranslate(grid.Width);
                });
            }
        }
        /// <summary>
        /// Base offset added to the drag distance while moving; at 0 the grid follows the pointer
        /// from its rest position.
        /// </summary>
        double startTranslateX = 0;
        /// <summary>
        /// True between a press on gridBg outside a ListBox and the next release or leave.
        /// </summary>
        bool isMove = false;
        /// <summary>
        /// Minimum rightward drag in pixels that moves the grid and, on release, dismisses the
        /// window.
        /// </summary>
        int offsetPixel = 5;
        /// <summary>
        /// 鼠标左键放开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void gridBg_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A release after a rightward drag of more than 5 pixels finishes the slide and
            // closes, e.g. press at X=100, release at X=130 gives 30.
            if (isMove)
            {
                isMove = false;
                Point endP = e.GetPosition(coursewareEditWindow);  //结束点相对于窗口的坐标点
                double offsetX = endP.X - startX;    //计算出鼠标拉动的距离
                if (offsetX > this.offsetPixel)
                {
                    ScreenTranslate(grid.Width);
                }
            }
        }
        /// <summary>
        /// 鼠标正在移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void gridBg_MouseMove(object sender, MouseEventArgs e)
        {
            // Only rightward drags beyond the threshold move the grid; leftward or tiny moves
            // leave the transform as it is.
            if (isMove)
            {
                Point endP = e.GetPosition(coursewareEditWindow);  //结束点相对于窗口的坐标点
                double offsetX = endP.X - startX;    //计算出鼠标拉动的距离
                if (offsetX > this.offsetPixel)
                {
                    // E.g. startX 100 and pointer at 140 gives a translate of 40, so the grid
                    // tracks the pointer; a new TranslateTransform replaces the old one each move.
                    double translateX = startTranslateX + offsetX;
                    grid.RenderTransform = new TranslateTransform(translateX, 0);
                }
            }
        }
        double startX = 0;
        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void gridBg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Presses that start in a ListBox are ignored so scrolling or selecting resources does
            // not begin a drag.
            if (e.Source is ListBox)
            {

            }
            else
            {
                startX = e.GetPosition(coursewareEditWindow).X;
                isMove = true;
            }
        }
        /// <summary>
        /// 鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void gridBg_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving gridBg mid-drag ends the drag with the same rule as a release, since no
            // mouse-up would otherwise arrive.
            if (isMove)
            {
                isMove = false;
                Point endP = e.GetPosition(coursewareEditWindow);  //结束点相对于窗口的坐标点
                double offsetX = endP.X - startX;    //计算出鼠标拉动的距离
                if (offsetX > this.offsetPixel)
                {
                    ScreenTranslate(grid.Width);
                }
            }
        }
        /// <summary>
        /// 窗口平移
        /// </summary>
        /// <param name="iTranslateX"></param>
        private void ScreenTranslate(double iTranslateX)
        {
            // Animates the current transform's X from its present value to the target over 200 ms;
            // HoldEnd keeps the grid off-screen until the window closes.
            System.Windows.Media.Animation.DoubleAnimation da = new System.Windows.Media.Animation.DoubleAnimation(iTranslateX, TimeSpan.FromMilliseconds(200));
            da.Completed += da_Completed;
            da.FillBehavior = System.Windows.Media.Animation.FillBehavior.HoldEnd;
            grid.RenderTransform.BeginAnimation(TranslateTransform.XProperty, da);
        }
        /// <summary>
        /// Runs after every slide-out, whether started by the close button, a drag, or a successful
        /// save.
        /// </summary>
        void da_Completed(object sender, EventArgs e)
        {
            coursewareEditWindow.Owner.Effect = null;
            coursewareEditWindow.Close();
        }
        /// <summary>
        /// 根据文件后缀获取资源类型
        /// </summary>
        /// <param name="iFileType"></param>
        /// <returns></returns>
        private E_TeacherResource_Type GetResType(string iFileType)
        {
            // The lowercased extension is searched as a substring of each filter string, checked
            // in image, video, sound order; the first hit wins and anything unmatched is Other,
            // e.g. "JPG" becomes "jpg" and is looked up in ImageFilter first.
            if (ConfigBase.ImageFilter.Contains(iFileType.ToLower()))
            {
                return E_TeacherResource_Type.图片;
            }
            else if (ConfigBase.VideoFilter.Contains(iFileType.ToLower()))
            {
                return E_TeacherResource_Type.视频;
            }
            else if (ConfigBase.SoundFilter.Contains(iFileType.ToLower()))
            {
                return E_TeacherResource_Type.音频;
            }
            else return E_TeacherResource_Type.其他;
        }
        //将文件转移到轮询目录
        private void MoveFileToUploadDir()
        {
            try
            {
                // Every save uses a fresh Id, even when editing; the link to an existing
                // courseware travels in OriginalId and the upload group's TargetId.
                string coursewareId = Guid.NewGuid().ToString();
                #region 课件数据传输辅助对象
                AddCoursewareModel courseware = new AddCoursewareModel();
                courseware.CoursewareName = selectedCourseModel.CoursewareName;
                courseware.Id = coursewareId;
                courseware.OriginalId = selectedCourseModel.OriginalId;
                // New courseware is marked original (1) and owned by the teacher; an edit keeps
                // the owner loaded from the server.
                courseware.IsOriginal = isNew ? 1 : 0;
                courseware.IsShowTheme = selectedCourseModel.IsShowTheme ? 1 : 0;
                courseware.Tag = selectedCourseModel.CoursewareTag;
                courseware.TeacherId = ConfigBase.TeacherId;
                courseware.TeachPlan = selectedCourseModel.CoursewareTeachPlan;
                // With no grade or subject selected, this throws. The outer catch then logs it,
                // nothing is queued and the window stays open.
                courseware.GradeId = selectedGrade.Id;
                courseware.SubjectId = selectedType.Id;
                courseware.Owner = isNew ? E_Courseware_Owner.教师个人 : (E_Courseware_Owner)selectedCourseModel.Owner;
                // A newly picked cover is queued with the other uploads and ThemePath points at
                // its destination; otherwise the server path loaded by ShowCoursewareDetail is
                // kept.
                if (isChangeTheme)//修改主题
                {
                    // Added to `list` only here, and removed again in the catch below, so a failed
                    // save followed by a retry does not queue the cover twice.
                    list.Add(themeModel);
                    if (!string.IsNullOrWhiteSpace(selectedCourseModel.CoursewareFaceUri))//如果存在设置
                    {
                        courseware.ThemePath = themeModel.SavePath + themeModel.SaveName;
                    }
                }
                else
                {
                    courseware.ThemePath = selectedCourseModel.ThemeOriginalPath;
                }
                List<CoursewareFileModel> files = new List<CoursewareFileModel>();
                // OrderNum is the item's position in ResourceList, so the list's display order
                // becomes the saved file order.
                foreach (var item in selectedCourseModel.ResourceList)
                {
                    CoursewareFileModel file = new CoursewareFileModel()
                    {
                        Id = Guid.NewGuid().ToString(),
                        FileName = item.ResourceName,
                        FileType = (E_Courseware_FileType)item.ResourceType,
                        FilePath = item.ResourceUrl,
                        OrderNum = selectedCourseModel.ResourceList.IndexOf(item)
                    };
                    files.Add(file);
                }
                courseware.FileList = files.ToArray();
                #endregion
                string objJson = JsonHelper.ToJson(courseware);
                // Pairs the files to upload with the courseware JSON in GroupContent;
                // UploadTotalCount counts the cover image too when one was queued.
                UploadGroupModel iUploadGroupModel = new UploadGroupModel()
                {
                    GroupId = Guid.NewGuid().ToString(),
                    TargetId = selectedCourseModel.OriginalId,
                    ClassId = ConfigBase.CurrentClass.ClassId,
                    TeacherId = ConfigBase.TeacherId,
                    UploadFileList = list,
                    UploadGroupType = UploadGroupTypes.课件多媒体资源,
                    UploadedCount = 0,
                    UploadTotalCount = list.Count,
                    UploadGroupStatus = UploadGroupStatus.等待上传,
                    UploadGroupLevel = 0,
                    GroupContent = objJson
                };
                string json = JsonHelper.ToJson(iUploadGroupModel);

                // The group is written to the upload data directory under its GroupId and then
                // broadcast through the default Messenger to whatever recipient has registered for
                // UploadGroupModel.
                DataCache.SaveCacheData(ConfigBase.UploadDataDirectory, iUploadGroupModel.GroupId, json);
                Messenger.Default.Send(iUploadGroupModel);

                // Flags the model as changed for whoever reads SelectedCourseModel after the
                // dialog closes.
                selectedCourseModel.IsModify = true;
                #region 修改课表状态
                // Only when opened from a timetable entry: the entry takes the saved name and new
                // Id, and the window is told the save finished.
                if (courseTableItem != null)
                {
                    courseTableItem.CourseName = courseware.CoursewareName;
                    courseTableItem.CoursewareId = courseware.Id;
                    courseTableItem.IsTeacherArrange = true;
                    coursewareEditWindow.OnSaveCompleted();
                }
                #endregion
                ScreenTranslate(grid.Width);
            }
            catch (Exception ex)
            {
                // Undoes the cover queued above so `list` matches what the user has picked, then
                // logs and reports the failure while the window stays open.
                if (isChangeTheme)
                    list.Remove(themeModel);
                LogHelper.Error(typeof(CoursewareEditViewModel), ex);
                IxroVoMessageBox.Show(Application.Current.Resources["SaveError"].ToString() + "！");
            }
        }

        private void LoadCoursewareDetail()
        {
            // First stage reads the cached API response; an empty cache yields null, and a hit is
            // marked not-same so it is always shown.
            Task<ReturnDicModel> cacheTask = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> dicParams = new Dictionary<string, string>();
                dicParams.Add("coursewareId", selectedCourseModel.CoursewareId);
                dicParams.Add("teacherId", ConfigBase.TeacherId);
                string result = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareInfo, dicParams);
                if (!string.IsNullOrEmpty(result))
                {
                    var data = JsonHelper.ToObject<CoursewareModel>(result);
                    return new ReturnDicModel(data, result, false);
                }
                return null;
            });
            // Posts the cached detail to the UI thread and passes the same result on for
            // comparison with the live response.
            Task<ReturnDicModel> t1 = cacheTask.ContinueWith<ReturnDicModel>((t) =>
            {
                coursewareEditWindow.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (t.Result != null)
                        ShowCoursewareDetail(t.Result);
                }));
                return t.Result;
            });
            // Second stage calls the API; the result is flagged same-as-cache when its JSON text
            // equals the cached text, so an unchanged response causes no second refresh.
            Task<ReturnDicModel> t2 = t1.ContinueWith<ReturnDicModel>((t) =>
            {
                Dictionary<string, string> dicParams = new Dictionary<string, string>();
                dicParams.Add("coursewareId", selectedCourseModel.CoursewareId);
                dicParams.Add("teacherId", ConfigBase.TeacherId);
                var result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareInfo, dicParams);
                if (result != null)
                {
                    var data = JsonHelper.ToObject<CoursewareModel>(result.ToString());
                    return new ReturnDicModel(data, result.ToString(), t.Result != null && result.ToString() == t.Result.JsonValue);
                }
                return null;
            });
            // A null live result shows the load-failure message; otherwise ShowCoursewareDetail
            // applies it unless it matched the cache.
            t2.ContinueWith((t) =>
            {
                coursewareEditWindow.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (t.Result != null)
                        ShowCoursewareDetail(t.Result);
                    else
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                }));
            });
        }
        private void ShowCoursewareDetail(ReturnDicModel result)
        {
            // A result identical to the cache has already been displayed, so it is skipped to
            // avoid resetting fields twice.
            if (!result.IsSameWithCache)
            {
                var model = (CoursewareModel)result.Vaule;
                SelectedCourseModel.CoursewareName = model.CoursewareName;
                SelectedCourseModel.CoursewarePublisher = model.Publisher;
                SelectedCourseModel.CoursewareSeries = model.SeriesName;
                SelectedCourseModel.LastModifier = model.LastModifyPeople;
                SelectedCourseModel.LastModifyTime = model.LastModifyTime;
                SelectedCourseModel.CoursewareTeachPlan = model.TeachPlan;
                SelectedCourseModel.GradeName = model.GradeName;
                SelectedCourseModel.CoursewareType = model.SubjectName;
                // Preselection here covers the case where the subject and grade lists arrived
                // first; if they arrive later, ShowCondition matches by name instead. With
                // duplicate display names the last match is chosen.
                if (typeList != null && typeList.Any(i => i.DisplayName == model.SubjectName))
                    SelectedType = typeList.Last(i => i.DisplayName == model.SubjectName);
                if (gradeList != null && gradeList.Any(i => i.DisplayName == model.GradeName))
                    SelectedGrade = gradeList.Last(i => i.DisplayName == model.GradeName);
                // The server sends IsTheme as an int; 0 means false and any other value true.
                SelectedCourseModel.IsShowTheme = model.IsTheme == 0 ? false : true;
                SelectedCourseModel.CoursewareTag = model.Tag;
                SelectedCourseModel.ThemeOriginalPath = model.CoverImg;
                SelectedCourseModel.OriginalId = model.OriginalId;
                SelectedCourseModel.Owner = (int)model.Owner;
                SelectedCourseModel.CoursewareFaceUri = model.Thumbnail;

                // The list is rebuilt from the server; the lookup by Id makes repeated Ids in
                // FileList update one entry instead of adding duplicates.
                SelectedCourseModel.ResourceList.Clear();
                foreach (var item in model.FileList)
                {
                    CourseResModel res = SelectedCourseModel.ResourceList.FirstOrDefault(r => r.Id == item.Id);
                    if (res == null)
                    {
                        res = new CourseResModel();
                        res.Id = item.Id;
                        SelectedCourseModel.ResourceList.Add(res);
                    }

                    res.ResourceName = item.FileName;
                    res.ResourceType = (int)item.FileType;
                    res.ResourceUrl = item.FilePath;
                    // IsNew false makes previews use ResourceUrl instead of searching `list` for a
                    // local file.
                    res.IsNew = false;
                    res.CanModify = true;
                    res.ResourceThumbnail = item.Thumbnail;
                    res.OrderNum = item.OrderNum;
                }
            }
        }
        private void LoadConditions()
        {
            // Both keys are always present with null meaning no data, so later stages can index
            // them without checking existence.
            Task<Dictionary<string, ReturnDicModel>> cacheTask = Task.Factory.StartNew<Dictionary<string, ReturnDicModel>>(() =>
            {
                Dictionary<string, ReturnDicModel> iDicResult = new Dictionary<string, ReturnDicModel>();
                iDicResult.Add("TypeList", null);
                iDicResult.Add("GradeList", null);
                string typeListResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareSubjectList, null);
                if (!string.IsNullOrEmpty(typeListResult))
                {
                    List<DicModel> Lst_Type = JsonHelper.ToObject<List<DicModel>>(typeListResult);
                    // Entries with a blank Id are dropped so they cannot be chosen;
                    // SingleOrDefault expects at most one, and when none exists Remove(null)
                    // leaves the list unchanged.
                    Lst_Type.Remove(Lst_Type.SingleOrDefault(t => string.IsNullOrWhiteSpace(t.Id)));
                    iDicResult["TypeList"] = new ReturnDicModel(Lst_Type, typeListResult, false);
                }
                string gradeListResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareGradeList, null);
                if (!string.IsNullOrEmpty(gradeListResult))
                {
                    List<DicModel> Lst_Grade = JsonHelper.ToObject<List<DicModel>>(gradeListResult);
                    Lst_Grade.Remove(Lst_Grade.SingleOrDefault(t => string.IsNullOrWhiteSpace(t.Id)));
                    iDicResult["GradeList"] = new ReturnDicModel(Lst_Grade, gradeListResult, false);
                }
                return iDicResult;
            });
            Task<Dictionary<string, ReturnDicModel>> t1 = cacheTask.ContinueWith<Dictionary<string, ReturnDicModel>>((t) =>
              {
                  coursewareEditWindow.Dispatcher.BeginInvoke((Action)(() =>
                  {
                      // Cached lists are shown as soon as either one is available.
                      if (t.Result["TypeList"] != null || t.Result["GradeList"] != null)
                          ShowCondition(t.Result);
                  }));
                  return t.Result;
              });
            Task<Dictionary<string, ReturnDicModel>> t2 = t1.ContinueWith<Dictionary<string, ReturnDicModel>>((t) =>
            {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("TypeList", null);
                dicResult.Add("GradeList", null);
                var typeResult = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareSubjectList, null);
                if (typeResult != null)
                {
                    List<DicModel> Lst_Type = JsonHelper.ToObject<List<DicModel>>(typeResult.ToString());
                    Lst_Type.Remove(Lst_Type.SingleOrDefault(type => string.IsNullOrWhiteSpace(type.Id)));
                    // Each list gets its own same-as-cache flag by comparing the live JSON text
                    // with the cached text for that list.
                    dicResult["TypeList"] = new ReturnDicModel(Lst_Type, typeResult.ToString(), t.Result["TypeList"] != null && typeResult.ToString() == t.Result["TypeList"].JsonValue);
                }
                var gradeResult = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCoursewareGradeList, null);
                if (gradeResult != null)
                {
                    List<DicModel> Lst_Grade = JsonHelper.ToObject<List<DicModel>>(gradeResult.ToString());
                    Lst_Grade.Remove(Lst_Grade.SingleOrDefault(grade => string.IsNullOrWhiteSpace(grade.Id)));
                    dicResult["GradeList"] = new ReturnDicModel(Lst_Grade, gradeResult.ToString(), t.Result["GradeList"] != null && gradeResult.ToString() == t.Result["GradeList"].JsonValue);
                }
                return dicResult;
            });
            t2.ContinueWith((t) =>
            {
                coursewareEditWindow.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // The failure message appears only when both live lists are missing;
                        // ShowCondition still runs and skips any null or unchanged list.
                        if (t.Result["TypeList"] == null && t.Result["GradeList"] == null)
                            IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                        ShowCondition(t.Result);
                    }));
            });
        }
        /// <summary>
        /// 展现课件类别等信息
        /// </summary>
        /// <param name="dicResult"></param>
        private void ShowCondition(Dictionary<string, ReturnDicModel> dicResult)
        {
            // A list is applied only when present and different from what the cache stage already
            // showed.
            if (dicResult["TypeList"] != null && !dicResult["TypeList"].IsSameWithCache)
            {
                TypeList = (List<DicModel>)dicResult["TypeList"].Vaule;
                if (typeList != null && typeList.Count > 0)
                {
                    foreach (var item in typeList)
                    {
                        // New courseware defaults to the subject named "其他"; an edit selects the
                        // subject matching the loaded CoursewareType. The loop keeps going, so the
                        // last match wins.
                        if (isNew)
                        {
                            if (item.DisplayName == "其他")
                            {
                                SelectedType = item;
                            }
                        }
                        else
                        {
                            if (item.DisplayName == selectedCourseModel.CoursewareType)
                            {
                                SelectedType = item;
                            }
                        }
                    }
                }
            }
            if (dicResult["GradeList"] != null && !dicResult["GradeList"].IsSameWithCache)
            {
                GradeList = (List<DicModel>)dicResult["GradeList"].Vaule;
                if (gradeList != null && gradeList.Count > 0)
                {
                    if (isNew)
                    {
                        // For new courseware the grade whose Tag equals the current class's
                        // GradeLevel is chosen, compared as strings, e.g. level 3 matches Tag "3";
                        // with no match the first grade is used.
                        DicModel item = gradeList.FirstOrDefault(g => g.Tag.ToString() == ConfigBase.CurrentClass.GradeLevel.ToString());
                        if (item == null)
                        {
                            SelectedGrade = gradeList[0];
                        }
                        else
                        {
                            SelectedGrade = item;
                        }
                    }
                    else
                    {
                        // An edit selects the grade whose display name equals the loaded
                        // GradeName; with duplicates the last match wins.
                        foreach (var item in gradeList)
                        {
                            if (item.DisplayName == selectedCourseModel.GradeName)
                            {
                                SelectedGrade = item;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Stays false until the load command sets IsNew, so commands that read it before the load
        /// command runs treat the courseware as existing.
        /// </summary>
        bool isNew = false;
    }
}
