/*
 * Drives a slide-in window for writing a class activity: a title plus a rich-text body in which
 * pictures can be inserted as their own paragraphs. When the window loads, the owner window is
 * blurred and the background grid gets mouse handlers. Dragging right past a threshold, the close
 * button and publishing all end in the same slide-out animation, and only when that animation
 * completes is the blur removed and the window closed. Publishing and preview both first walk the
 * document into ordered text and photo sections held in a shared field. Publishing then saves an
 * upload group to the cache and broadcasts it; preview opens a preview window on the local files.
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
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace IxroVo.SharePluginLibrary.ViewModels
{
    /// <summary>
    /// View model for the activity window; it receives the window object from its load command and
    /// keeps references to named elements inside it.
    /// </summary>
    public class CreateActivityViewModel : ViewModelBase
    {
        #region 私有变量

        /// <summary>
        /// 发布资讯窗口
        /// </summary>
        private CreateActivityWindow createActivityWindow;
        /// <summary>
        /// 输入文档
        /// </summary>
        private RichTextBox richTextBox;

        /// <summary>
        /// Rebuilt by every GetSectionList call and read straight after that call by PublishCommand
        /// and PreviewCommand; it holds one entry per inline of the document, in reading order.
        /// </summary>
        List<ClassActivitySectionModel> sectionList;

        /// <summary>
        /// 用来移动的背景面板
        /// </summary>
        private Grid grid;
        /// <summary>
        /// Offset added to the drag distance in gridBg_MouseMove; it stays 0, so the grid follows
        /// the pointer from its resting place.
        /// </summary>
        private double startTranslateX = 0;
        /// <summary>
        /// Set on mouse down and cleared on mouse up or leave, so move events only translate the
        /// grid while a press is in progress.
        /// </summary>
        private bool isMove = false;
        /// <summary>
        /// Drag threshold in device-independent pixels: a rightward movement of 5 or less neither
        /// shifts the grid nor starts the slide-out.
        /// </summary>
        private int offsetPixel = 5;

        private string activityTitle;
        /// <summary>
        /// Window-relative X of the last mouse down, the origin for every drag offset.
        /// </summary>
        private double startX;
        #endregion

        #region 公共属性

        /// <summary>
        /// 活动标题
        /// </summary>
        public string ActivityTitle
        {
            get { return activityTitle; }
            set
            {
                activityTitle = value;
                RaisePropertyChanged("ActivityTitle");
            }
        }

        #endregion

        #region 公共ICommand

        /// <summary>
        /// 发布资讯窗口加载事件
        /// </summary>
        public ICommand CreateActivityWindowLoadCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The window passes itself as the command parameter; its Owner must be set,
                    // because the blur is applied to it here and cleared in da_Completed.
                    createActivityWindow = (CreateActivityWindow)x;

                    //给窗体添加一个模糊渐变动画特效
                    BlurEffect by = new BlurEffect();
                    by.Radius = 6;
                    by.KernelType = KernelType.Gaussian;
                    createActivityWindow.Owner.Effect = by;

                    //初始化
                    grid = (Grid)createActivityWindow.FindName("grid");
                    Grid gridBg = (Grid)createActivityWindow.FindName("gridBg");
                    // The named elements grid, gridBg and richTextBox must exist in the window,
                    // since the results of FindName are used without a null check.
                    gridBg.MouseDown += new MouseButtonEventHandler(gridBg_MouseDown);
                    gridBg.MouseMove += new MouseEventHandler(gridBg_MouseMove);
                    gridBg.MouseUp += new MouseButtonEventHandler(gridBg_MouseUp);
                    gridBg.MouseLeave += new MouseEventHandler(gridBg_MouseLeave);
                    richTextBox = (RichTextBox)createActivityWindow.FindName("richTextBox");
                });
            }
        }

        /// <summary>
        /// 关闭事件
        /// </summary>
        public ICommand BtnClosedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Slides the grid right by its own width; the window closes only when that
                    // animation completes.
                    ScreenTranslate(grid.Width);
                });
            }
        }

        /// <summary>
        /// 插入图片
        /// </summary>
        public ICommand InsertPhotoCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    try
                    {
                        OpenFileDialog ofd = new OpenFileDialog();
                        ofd.Filter = ConfigBase.ImageFilter;
                        ofd.Multiselect = true;
                        // Several files may be chosen at once; cancelling the dialog changes
                        // nothing.
                        if (ofd.ShowDialog() == true)
                        {
                            String[] f_names = ofd.FileNames;
                            //获取Start点所在段落  
                            Paragraph para = richTextBox.Selection.Start.Paragraph;
                            bool isPhotoParagraph = false;
                            //获取Start点所在段落的插入点之前的文本  
                            Run run1 = new Run(new TextRange(para.ContentStart, richTextBox.Selection.Start).Text);
                            //获取Start点所在段落的插入点之后的文本  
                            Run run2 = new Run(new TextRange(richTextBox.Selection.End, para.ContentEnd).Text);
                            // A paragraph holding only a picture is left untouched, and the new
                            // pictures simply follow it with no trailing text paragraph.
                            if (para.Inlines.Count == 1 && para.Inlines.FirstInline is InlineUIContainer)
                            {
                                isPhotoParagraph = true;
                            }
                            if (!isPhotoParagraph)
                            {
                                // The paragraph is rebuilt to keep only the text before the caret;
                                // the text after it moves to a new paragraph below the pictures.
                                para.Inlines.Clear();
                                //添加插入点之前的文本  
                                para.Inlines.Add(run1);
                            }
                            // Each picture gets its own paragraph, inserted after the previous one
                            // so the order matches FileNames. Example: caret after "Hello" in
                            // "HelloWorld" with two files gives "Hello", picture 1, picture 2,
                            // "World".
                            for (int i = 0; i < f_names.Length; i++)
                            {
                                //添加一个Image控件到RichTextBox中
                                Image image = new Image();
                                image.Stretch = Stretch.Uniform;
                                image.Margin = new Thickness(10, 5, 10, 5);
                                BitmapImage bi = new BitmapImage();
                                bi.BeginInit();
                                // The picker returns absolute paths. GetSectionList later reads
                                // the path back through UriSource.LocalPath for the upload.
                                bi.UriSource = new Uri(f_names[i], UriKind.Absolute);
                                bi.EndInit();
                                image.Source = bi;
                                Paragraph photoParagraph = new Paragraph();
                                photoParagraph.Inlines.Add(image);

                                richTextBox.Document.Blocks.InsertAfter(para, photoParagraph);

                                // Moving para forward keeps later pictures and the trailing text
                                // after those already inserted.
                                para = photoParagraph;
                            }
                            if (!isPhotoParagraph)
                            {
                                Paragraph p2 = new Paragraph();
                                p2.Inlines.Add(run2);
                                richTextBox.Document.Blocks.InsertAfter(para, p2);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the dialog or the editing is logged and reported;
                        // document changes made before it are not undone.
                        LogHelper.Error(typeof(CreateActivityViewModel), ex);
                        IxroVoMessageBox.Show(Application.Current.Resources["InsertImageError"].ToString() + "！");
                    }
                });
            }
        }

        /// <summary>
        /// 信息分发
        /// </summary>
        public ICommand PublishCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Only the title is checked; an empty body still publishes, with no sections.
                    if (string.IsNullOrWhiteSpace(activityTitle))
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["InputActivityTitile"].ToString() + "！");
                    }
                    else
                    {
                        // Must run before sectionList is read below, since it rebuilds that field;
                        // false makes photo sections point to server album paths.
                        List<UploadFileModel> uploadFileList = GetSectionList(false);

                        string activityId = Guid.NewGuid().ToString();
                        AddActivityModel content = new AddActivityModel()
                        {
                            ActivityId = activityId,
                            ActivityName = activityTitle,
                            ClassId = ConfigBase.CurrentClass.ClassId,
                            TeacherId = ConfigBase.TeacherId,
                            SectionList = sectionList.ToArray()
                        };

                        // The activity travels as JSON inside the upload group, while the group
                        // itself lists the local files to send and counts them for progress.
                        string contentJson = content.ToJson();
                        UploadGroupModel model = new UploadGroupModel()
                        {
                            GroupId = Guid.NewGuid().ToString(),
                            GroupContent = contentJson,
                            ClassId = ConfigBase.CurrentClass.ClassId,
                            TeacherId = ConfigBase.TeacherId,
                            UploadFileList = uploadFileList,
                            UploadGroupType = UploadGroupTypes.班级活动,
                            UploadedCount = 0,
                            UploadTotalCount = uploadFileList.Count,
                            UploadGroupStatus = UploadGroupStatus.等待上传,
                            UploadGroupLevel = 1
                        };
                        // The group is saved to the upload cache under its GroupId before it is
                        // sent to Messenger subscribers.
                        string inputValue = model.ToJson();
                        DataCache.SaveCacheData(ConfigBase.UploadDataDirectory, model.GroupId, inputValue);

                        Messenger.Default.Send(model);

                        // Publishing ends with the same slide-out and close as the close button.
                        ScreenTranslate(grid.Width);
                    }
                });
            }
        }

        /// <summary>
        /// 预览
        /// </summary>
        public ICommand PreviewCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Called with true so photo sections keep their local paths and the preview
                    // can show the pictures before any upload.
                    List<UploadFileModel> uploadFileList = GetSectionList(true);

                    UCPreviewActivity previewActivity = new UCPreviewActivity(true, string.Empty, string.Empty, activityTitle, sectionList);
                    ModuleTemplateWindow moduleTemplateWindow = new ModuleTemplateWindow(Application.Current.Resources["LookActivity"].ToString(), previewActivity);
                    // Owning the preview by the compose window keeps it above that window.
                    moduleTemplateWindow.Owner = createActivityWindow;
                    moduleTemplateWindow.Show();
                });
            }
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 鼠标抬起
        /// </summary>
        void gridBg_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing after a rightward drag of more than offsetPixel closes the window; a
            // shorter drag leaves the grid where the last qualifying move put it.
            if (isMove)
            {
                isMove = false;
                // Example: press at X=100 and release at 112 gives offset 12 > 5, so the slide-out
                // starts; releasing at 104 gives 4 and the window stays.
                double offset = e.GetPosition(createActivityWindow).X - startX;
                if (offset > offsetPixel)
                {
                    ScreenTranslate(grid.Width);
                }
            }
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        void gridBg_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                // Leftward moves give a negative offset and are ignored, so the grid can only be
                // pulled to the right.
                double offset = e.GetPosition(createActivityWindow).X - startX;
                if (offset > offsetPixel)
                {
                    double moveX = startTranslateX + offset;
                    // Each qualifying move replaces RenderTransform with a new TranslateTransform;
                    // ScreenTranslate later animates whichever transform is current.
                    grid.RenderTransform = new TranslateTransform(moveX, 0);
                }
            }
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        void gridBg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the horizontal start is kept; vertical movement plays no part in the drag.
            startX = e.GetPosition(createActivityWindow).X;
            isMove = true;
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        void gridBg_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the background mid-drag counts as a release at the leave point, so a drag
            // cannot continue outside the area.
            if (isMove)
            {
                isMove = false;
                double offset = e.GetPosition(createActivityWindow).X - startX;
                if (offset > offsetPixel)
                {
                    ScreenTranslate(grid.Width);
                }
            }
        }

        /// <summary>
        /// 移出界面
        /// </summary>
        /// <param name="iTranslateX">右移的位置</param>
        void ScreenTranslate(double iTranslateX)
        {
            // Animates X from its current value to iTranslateX over 200 ms; HoldEnd keeps the grid
            // at the end position until the window closes.
            DoubleAnimation da = new DoubleAnimation(iTranslateX, TimeSpan.FromMilliseconds(200));
            da.Completed += new EventHandler(da_Completed);
            da.FillBehavior = FillBehavior.HoldEnd;
            // The grid's RenderTransform has to be a TranslateTransform, from the XAML or from a
            // drag, for its X property to be animated.
            grid.RenderTransform.BeginAnimation(TranslateTransform.XProperty, da);
        }



        /// <summary>
        /// DoubleAnimationCompleted时间
        /// </summary>
        void da_Completed(object sender, EventArgs e)
        {
            // The blur is removed before closing so the owner window is sharp again; this is the
            // only place in this class where the window is closed.
            createActivityWindow.Owner.Effect = null;
            createActivityWindow.Close();
        }

        /// <summary>
        /// 获取版块数据
        /// </summary>
        private List<UploadFileModel> GetSectionList(bool isPreview)
        {
            // Section numbers start at 0 and grow by one per inline across the whole document, so
            // they record reading order.
            int orderNo = 0;
            sectionList = new List<ClassActivitySectionModel>();
            List<UploadFileModel> uploadFileList = new List<UploadFileModel>();
            //遍历段落
            // Pasted content can bring lists, tables or sections; the paragraphs inside them are
            // read in document order too.
            foreach (Paragraph item in GetParagraphs(richTextBox.Document))
            {
                //遍历行内元素
                foreach (Inline inline in item.Inlines)
                {
                    // Every inline becomes its own section, so a paragraph with mixed formatting
                    // yields several text sections and an empty paragraph yields none.
                    ClassActivitySectionModel sectionModel = new ClassActivitySectionModel();
                    sectionModel.SectionId = Guid.NewGuid().ToString();
                    sectionModel.OrderNum = orderNo;
                    orderNo++;

                    //判断行内元素是否包含图像
                    if (inline is InlineUIContainer)
                    {
                        // An InlineUIContainer counts as a photo even if its child is not an
                        // Image; in that case it gets no PhotoUrl and no upload entry.
                        sectionModel.IsPhoto = 1;
                        //获取Image控件
                        Image img = ((InlineUIContainer)inline).Child as Image;
                        if (img != null)
                        {
                            // Reads back the absolute file path set when the picture was inserted.
                            string source = ((BitmapImage)img.Source).UriSource.LocalPath;
                            // The server name is a new GUID plus the original extension taken from
                            // the last dot, so C:\pics\cat.png gives <guid>.png.
                            string saveName = Guid.NewGuid().ToString() + source.Substring(source.LastIndexOf("."));
                            // Preview keeps the local path; publishing stores the album path plus
                            // the GUID name, matching the SavePath and SaveName of the upload
                            // entry.
                            sectionModel.PhotoUrl = isPreview ? source : ConfigBase.SoftConfigInfo.PathAlbumPhoto + saveName;

                            UploadFileModel fileModel = new UploadFileModel()
                            {
                                FileId = Guid.NewGuid().ToString(),
                                FileName = source.Substring(source.LastIndexOf("\\") + 1, source.LastIndexOf(".") - source.LastIndexOf("\\") - 1),
                                FileUrl = source,
                                FilePath = source,
                                FileCreateDate = new System.IO.FileInfo(source).CreationTime,
                                IsUploadCompleted = false,
                                SaveName = saveName,
                                SavePath = ConfigBase.SoftConfigInfo.PathAlbumPhoto
                            };
                            uploadFileList.Add(fileModel);
                        }
                    }
                    //其它
                    else
                    {
                        sectionModel.IsPhoto = 0;
                        // Text sections store the plain text of one inline, without its
                        // formatting.
                        sectionModel.Content = new TextRange(inline.ContentStart, inline.ContentEnd).Text;
                    }
                    sectionList.Add(sectionModel);
                }
            }

            // Only photos whose container holds an Image appear here, so this count can be lower
            // than the number of photo sections.
            return uploadFileList;
        }

        /// <summary>
        /// The paragraphs under a document or block in document order, including those inside
        /// lists, tables and sections.
        /// </summary>
        private static IEnumerable<Paragraph> GetParagraphs(DependencyObject iParent)
        {
            // Only TextElement children are visited: a Paragraph is yielded, and any other
            // element, such as a List, ListItem, Table, row group, row, cell or Section, is
            // searched recursively, so this depth-first order follows reading order.
            foreach (TextElement element in LogicalTreeHelper.GetChildren(iParent).OfType<TextElement>())
            {
                if (element is Paragraph)
                {
                    yield return (Paragraph)element;
                }
                else
                {
                    foreach (Paragraph paragraph in GetParagraphs(element))
                    {
                        yield return paragraph;
                    }
                }
            }
        }

        #endregion
    }
}
