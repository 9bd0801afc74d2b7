/*
 * A multi-page drawing board in which each page is a MultiTouchCanvas held in gridContainer, and
 * the 1-based currentPage selects the page as gridContainer.Children[currentPage - 1]. Toolbar
 * handlers push pen size, opacity, colour and editing mode to every page through
 * SetInkCanvasAttributes. Undo/redo, clear, save and student placement act only on the current
 * page. Page turns slide the outgoing page sideways by the primary screen width while fading it,
 * and bring the incoming page to X = 0 at full opacity. Saving renders the current page to a JPEG,
 * then Upload caches a pending upload group and broadcasts it through the MvvmLight messenger.
 */
using IxroVo.CoreLibrary.CacheLib;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.GraffitiboardPlugin.Controls;
using IxroVo.SharePluginLibrary.Models;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
// 015 has a PenMode for its DesignerCanvas too; this board's pages take their own.
using PenMode = IxroVo.GraffitiboardPlugin.Controls.PenMode;

namespace IxroVo.GraffitiboardPlugin.Views
{
    /// <summary>
    /// GraffitiboardWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GraffitiboardWindow : Window
    {
        #region 
        /// <summary>
        /// Remembers whether the pen button was already checked before a click, so btnPen_Click
        /// opens the pen panel only when an already-selected pen is clicked again. btnPen_Unchecked
        /// clears it, and the first click that re-checks the pen only re-arms it.
        /// </summary>
        private bool isPenChecked = true;
        /// <summary>
        /// Both child windows are kept so that exit can close them. Their Closed handlers set these
        /// fields back to null, which lets the next button click build a fresh window.
        /// </summary>
        private StudentWindow studentWindow = null;
        private ImageListWindow imageListWindow = null;
        #endregion

        #region 属性
        /// <summary>
        /// Only the R, G and B channels are used; SetInkCanvasAttributes takes alpha from the
        /// opacity slider instead.
        /// </summary>
        private Color selectedColor = Colors.Black;
        /// <summary>
        /// 1-based page number, while gridContainer.Children is 0-based, so every handler reads
        /// page n at index n - 1.
        /// </summary>
        private int currentPage = 1;
        /// <summary>
        /// The setter also writes the on-screen page number padded to two digits, for example 7
        /// becomes "07" and 12 stays "12". It does no range check, so callers must keep the value
        /// between 1 and the page count.
        /// </summary>
        internal int CurrentPage
        {
            get
            {
                return currentPage;
            }

            set
            {
                this.currentPage = value;
                if (this.currentPage < 10)
                {
                    this.txtCurrentPage.Text = string.Format("0{0}", this.CurrentPage);
                }
                else
                {
                    this.txtCurrentPage.Text = this.CurrentPage.ToString();
                }                
            }
        }


        private int pageCount;
        /// <summary>
        /// Padded the same way as CurrentPage. In the handlers shown it is assigned only after a
        /// new page is added, and it then equals the number of pages.
        /// </summary>
        internal int PageCount
        {
            get
            {
                return pageCount;
            }

            set
            {
                this.pageCount = value;
                if (this.pageCount < 10)
                {
                    this.txtPageCount.Text = string.Format("0{0}", this.PageCount);
                }
                else
                {
                    this.txtPageCount.Text = this.pageCount.ToString();
                }
            }
        }

        private ObservableCollection<string> drawbookImageList = null;
        /// <summary>
        /// Created on first read, so callers always receive a non-null collection.
        /// </summary>
        public ObservableCollection<string> DrawbookImageList
        {
            get
            {
                if (this.drawbookImageList == null)
                {
                    this.drawbookImageList = new ObservableCollection<string>();
                }
                return this.drawbookImageList;
            }
            
        }

        #endregion

        #region 初始化

        public GraffitiboardWindow()
        {
            InitializeComponent();
            // The editing mode is set before SetInkCanvasAttributes because that method builds pen
            // attributes only when the mode is Ink.
            this.inkCanvas.EditingMode = InkCanvasEditingMode.Ink;
            this.SetInkCanvasAttributes(this.inkCanvas);

            this.btnSelect.Click += btnSelect_Click;
            this.btnUndo.Click += btnUndo_Click;
            this.btnRedo.Click += btnRedo_Click;
            // Only this first canvas is wired here; pages added later get the same StrokesChanged
            // handler in newPageStroyboard_Completed.
            this.inkCanvas.StrokesChanged += inkCanvas_StrokesChanged;
            this.btnExit.Click += btnExit_Click;

            this.btnStudent.Click += BtnStudent_Click;
            this.btnSave.Click += BtnSave_Click;
            this.btnImageList.Click += BtnImageList_Click;

            this.sliderOpacity.ValueChanged += sliderOpacity_ValueChanged;
            this.sliderSize.ValueChanged += sliderSize_ValueChanged;

            this.btnPen.Unchecked += btnPen_Unchecked;
            // Pen and eraser both route their Checked event to StylusModeOnClick, which reads the
            // editing mode from the button's Tag.
            this.btnPen.Checked += StylusModeOnClick;
            this.btnPen.Click += btnPen_Click;
            this.btnClosePen.Click += btnClosePen_Click;            

            this.btnColor.Unchecked += btnColor_Unchecked;
            this.btnColor.Click += btnColor_Click;
            this.btnCloseColor.Click += btnCloseColor_Click;
            this.colorPicker.SelectedColorChanged += colorPicker_SelectedColorChanged;

            this.btnEraser.Checked += StylusModeOnClick;
            this.btnNewPage.Click += btnNewPage_Click;
            this.btnClear.Click += btnClear_Click;
            this.btnPrePage.Click += btnPrePage_Click;
            this.btnNextPage.Click += btnNextPage_Click;
        }

        #endregion

        #region 当前页的清空事件
        
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the page being shown; the other pages keep their ink.
            var inkCanvas = (MultiTouchCanvas)this.gridContainer.Children[this.currentPage-1];
            inkCanvas.Clear();
        }

        #endregion 
        #region 新建页、上一页、下一页动画

        /// <summary>
        /// Every page except the current one jumps off-screen to the left at once, then the current
        /// page slides left and fades out over 500 ms. The new canvas is created only when that
        /// storyboard completes, so the page is added about half a second after the click.
        /// </summary>
        private void btnNewPage_Click(object sender, RoutedEventArgs e)
        {
            var inkCanvas = (MultiTouchCanvas)this.gridContainer.Children[this.currentPage - 1];
            foreach (var item in this.gridContainer.Children)
            {
                if (!inkCanvas.Equals(item))
                {
                    MultiTouchCanvas child = item as MultiTouchCanvas;
                    // This replaces each page's RenderTransform with a new TranslateTransform, so
                    // those pages are not visible behind the new page.
                    child.RenderTransform = new TranslateTransform(-SystemParameters.PrimaryScreenWidth, 0);
                }
            }
            var duration = new Duration(TimeSpan.FromMilliseconds(500));
            var trans_x = new DoubleAnimation(-SystemParameters.PrimaryScreenWidth, duration) { FillBehavior = FillBehavior.HoldEnd };
            var opa_new = new DoubleAnimation(0, duration) { FillBehavior = FillBehavior.HoldEnd };
            var newPageStroyboard = new Storyboard();
            // The new page is built in the Completed handler so it only appears after the old page
            // has left the screen.
            newPageStroyboard.Completed += newPageStroyboard_Completed;

            Storyboard.SetTarget(trans_x, inkCanvas);
            // "(0).(1)" resolves to RenderTransform followed by TranslateTransform.X. The
            // animation therefore needs the target's RenderTransform to be a TranslateTransform,
            // which is why new pages are given one.
            PropertyPath ppTransX = new PropertyPath("(0).(1)",
                UIElement.RenderTransformProperty,
                TranslateTransform.XProperty);
            Storyboard.SetTargetProperty(trans_x, ppTransX);
            newPageStroyboard.Children.Add(trans_x);

            Storyboard.SetTarget(opa_new, inkCanvas);
            Storyboard.SetTargetProperty(opa_new, new PropertyPath("Opacity"));
            newPageStroyboard.Children.Add(opa_new);
            newPageStroyboard.Begin();
        }

        private void newPageStroyboard_Completed(object sender, EventArgs e)
        {
            MultiTouchCanvas newInkCanvas = new MultiTouchCanvas();
            newInkCanvas.StrokesChanged += inkCanvas_StrokesChanged;
            // 绘制墨迹
            newInkCanvas.EditingMode = InkCanvasEditingMode.Ink;
            // An identity TranslateTransform is assigned so that later page-turn storyboards can
            // animate X through the "(0).(1)" path.
            newInkCanvas.RenderTransform = new TranslateTransform(0, 0);
            //画笔状态
            this.btnPen.IsChecked = true;
            this.isPenChecked = true;
            //显示新的画布
            this.gridContainer.Children.Add(newInkCanvas);
            // This runs after the editing mode was set to Ink above, so the new page receives the
            // current size, colour and opacity.
            this.SetInkCanvasAttributes(newInkCanvas);
            //调整页面显示
            this.PageCount = this.gridContainer.Children.Count;
            this.CurrentPage = this.gridContainer.Children.Count;

            // There are now at least two pages and the new page is the last one, so only Previous
            // is usable.
            this.btnPrePage.IsEnabled = true;
            this.btnNextPage.IsEnabled = false;
            // The fresh canvas has no history, so CanUndo and CanRedo decide the button states
            // from its empty stacks.
            this.SetUnReDoStatus(newInkCanvas);
        }

        /// <summary>
        /// Moves forward one page. The outgoing page slides to -screen width while fading to 0, and
        /// the incoming page animates from its current offset to X = 0 and opacity 1. All four
        /// animations share one storyboard, so they start together.
        /// </summary>
        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            var duration = new Duration(TimeSpan.FromMilliseconds(500));
            PropertyPath ppTransX = new PropertyPath("(0).(1)",
                UIElement.RenderTransformProperty,
            TranslateTransform.XProperty);
            // Taken before CurrentPage is incremented, so this is the outgoing page.
            var inkCanvas = (MultiTouchCanvas)this.gridContainer.Children[this.currentPage - 1];

            var trans_x = new DoubleAnimation(-SystemParameters.PrimaryScreenWidth, duration) { FillBehavior = FillBehavior.HoldEnd };
            var opa_new = new DoubleAnimation(0, duration) { FillBehavior = FillBehavior.HoldEnd };
            var storyboard = new Storyboard();
            Storyboard.SetTarget(trans_x, inkCanvas);
            Storyboard.SetTargetProperty(trans_x, ppTransX);
            storyboard.Children.Add(trans_x);

            Storyboard.SetTarget(opa_new, inkCanvas); 
            Storyboard.SetTargetProperty(opa_new, new PropertyPath("Opacity"));
            storyboard.Children.Add(opa_new);
            // Increments before the incoming page is looked up. This relies on the Next button
            // being disabled on the last page, because otherwise the index below would be past the
            // end of Children.
            this.CurrentPage++;
            this.btnPrePage.IsEnabled = true;
            // For example, moving from page 2 to page 3 of 4 leaves Next enabled, while reaching
            // page 4 of 4 disables it.
            this.btnNextPage.IsEnabled = !(this.CurrentPage == this.PageCount);
            var newInkCanvas = (MultiTouchCanvas)this.gridContainer.Children[this.currentPage - 1];
            SetUnReDoStatus(newInkCanvas);
            // Despite its name, oldAnimation drives the incoming page's X to 0, and newAnimation
            // raises that page's opacity to 1.
            var oldAnimation = new DoubleAnimation(0, duration) { FillBehavior = FillBehavior.HoldEnd };
            var newAnimation = new DoubleAnimation(1, duration) { FillBehavior = FillBehavior.HoldEnd };
            Storyboard.SetTarget(oldAnimation, newInkCanvas);
            Storyboard.SetTargetProperty(oldAnimation, ppTransX);
            storyboard.Children.Add(oldAnimation);
            Storyboard.SetTarget(newAnimation, newInkCanvas);
            Storyboard.SetTargetProperty(newAnimation, new PropertyPath("Opacity"));
            storyboard.Children.Add(newAnimation);
            storyboard.Begin();
        }

        /// <summary>
        /// Mirror of btnNextPage_Click. The outgoing page slides right to +screen width while
        /// fading, and the previous page returns to X = 0 at full opacity.
        /// </summary>
        private void btnPrePage_Click(object sender, RoutedEventArgs e)
        {
            var duration = new Duration(TimeSpan.FromMilliseconds(500));
            PropertyPath ppTransX = new PropertyPath("(0).(1)",
                UIElement.RenderTransformProperty,
                TranslateTransform.XProperty);
            var inkCanvas = (MultiTouchCanvas)this.gridContainer.Children[this.CurrentPage - 1];
            var trans_x = new DoubleAnimation(SystemParameters.PrimaryScreenWidth, duration) { FillBehavior = FillBehavior.HoldEnd };
            var opa_new = new DoubleAnimation(0, duration) { FillBehavior = FillBehavior.HoldEnd };

            var storyboard = new Storyboard();
            Storyboard.SetTarget(trans_x, inkCanvas);
            Storyboard.SetTargetProperty(trans_x, ppTransX);
            storyboard.Children.Add(trans_x);

            Storyboard.SetTarget(opa_new, inkCanvas);
            Storyboard.SetTargetProperty(opa_new, new PropertyPath("Opacity"));
            storyboard.Children.Add(opa_new);
            // Decrements before the incoming page is looked up. This relies on Previous being
            // disabled on page 1, because otherwise the index would be -1.
            this.CurrentPage--;
            this.btnNextPage.IsEnabled = true;
            // For example, going from page 2 to page 1 disables Previous, while Next is enabled
            // because a later page now exists.
            this.btnPrePage.IsEnabled = !(this.CurrentPage == 1);
            var newInkCanvas = (MultiTouchCanvas)this.gridContainer.Children[this.CurrentPage - 1];
            SetUnReDoStatus(newInkCanvas);
            var oldAnimation = new DoubleAnimation(0, duration) { FillBehavior = FillBehavior.HoldEnd };
            var newAnimation = new DoubleAnimation(1, duration) { FillBehavior = FillBehavior.HoldEnd };
            Storyboard.SetTarget(oldAnimation, newInkCanvas);
            Storyboard.SetTargetProperty(oldAnimation, ppTransX);
            storyboard.Children.Add(oldAnimation);
            Storyboard.SetTarget(newAnimation, newInkCanvas);
            Storyboard.SetTargetProperty(newAnimation, new PropertyPath("Opacity"));
            storyboard.Children.Add(newAnimation);
            storyboard.Begin();
        }
        #endregion
        #region 全局事件

        /// <summary>
        /// The sender's Tag must hold an InkCanvasEditingMode value for the unboxing cast. Every
        /// page gets that mode, then its attributes are re-applied: pen attributes in Ink mode, the
        /// eraser shape in EraseByPoint mode.
        /// </summary>
        private void StylusModeOnClick(object sender, RoutedEventArgs args)
        {
            var rb = sender as IxroVoImageRadioButton;
            foreach (var item in this.gridContainer.Children)
            {
                MultiTouchCanvas child = item as MultiTouchCanvas;
                child.EditingMode = (InkCanvasEditingMode)rb.Tag;
                this.SetInkCanvasAttributes(child);
            }
        }

        /// <summary>
        /// 画笔属性值改变的事件
        /// </summary>
        private void sliderSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Re-applies attributes to all pages so a new size affects every page, not just the
            // visible one. In EraseByPoint mode the eraser stays 15 by 15 whatever the slider
            // says.
            foreach (var item in this.gridContainer.Children)
            {
                MultiTouchCanvas child = item as MultiTouchCanvas;
                this.SetInkCanvasAttributes(child);
            }
        }
        /// <summary>
        /// 画笔透明度改变
        /// </summary>
        private void sliderOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value becomes the alpha byte in SetInkCanvasAttributes, so its useful
            // range is 0 to 255, and the cast truncates, so 127.8 gives 127.
            foreach (var item in this.gridContainer.Children)
            {
                MultiTouchCanvas child = item as MultiTouchCanvas;
                this.SetInkCanvasAttributes(child);
            }
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Closing a child window raises its Closed handler, which sets the field to null and
            // re-activates this window. Hide keeps this window and its pages alive for the next
            // Show.
            if (this.studentWindow != null)
            {
                this.studentWindow.Close();
            }
            if (this.imageListWindow != null)
            {
                this.imageListWindow.Close();
            }
            this.Hide();
        }
        /// <summary>
        /// 选择画布中的墨迹
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // Switches every page to selection and does not touch DrawingAttributes, so the pen
            // settings come back unchanged when Ink mode is restored.
            foreach (var item in this.gridContainer.Children)
            {
                MultiTouchCanvas child = item as MultiTouchCanvas;
                child.EditingMode = InkCanvasEditingMode.Select;
            }
        }

        #endregion

        #region 画笔相关

        /// <summary>
        /// 画笔选取界面状态判断
        /// </summary>
        private void btnPen_Click(object sender, RoutedEventArgs e)
        {
            // Opens the pen panel only when the pen was already checked. For a toggle button,
            // Checked fires before Click, so a click that re-selects the pen only re-arms the
            // flag.
            if (this.isPenChecked)
            {                
                this.popPen.Visibility = Visibility.Visible;
            }
            else
            {
                this.isPenChecked = true;
            }
        }
        /// <summary>
        /// 关闭画笔选择
        /// </summary>
        private void btnClosePen_Click(object sender, RoutedEventArgs e)
        {
            this.popPen.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 画笔状态改变
        /// </summary>
        private void btnPen_Unchecked(object sender, RoutedEventArgs e)
        {
            // Leaving pen mode hides the panel and resets the flag, so the next pen click selects
            // the pen without opening the panel.
            this.isPenChecked = false;
            this.popPen.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 绘笔种类
        /// </summary>
        private void PenModeOnClick(object sender, RoutedEventArgs e)
        {
            // Sets the PenMode from the sender's Tag on every page and resets the size slider: 10
            // for pencil and any unlisted mode, 20 for the other three.
            var rb = sender as IxroVoImageRadioButton;
            foreach (var item in this.gridContainer.Children)
            {
                MultiTouchCanvas child = item as MultiTouchCanvas;
                child.PenMode = (PenMode)rb.Tag;
                
                switch (child.PenMode)
                {
                    case PenMode.PencilInk:
                        // Changing the slider raises sliderSize_ValueChanged, which re-applies
                        // attributes to all pages, including pages whose PenMode has not been
                        // updated yet in this loop.
                        this.sliderSize.Value = 10;
                        break;
                    case PenMode.NiteWriterInk:
                        this.sliderSize.Value = 20;
                        break;
                    case PenMode.SetTypeInk:
                        this.sliderSize.Value = 20;
                        break;
                    case PenMode.BrushInk:
                        this.sliderSize.Value = 20;
                        break;
                    default:
                        this.sliderSize.Value = 10;
                        break;
                }
                // Re-applied for this page after its PenMode changes, because the slider event may
                // have run before the mode was set or may not fire when the value is unchanged.
                this.SetInkCanvasAttributes(child);
            }
        }

        /// <summary>
        /// 选中画笔颜色面板
        /// </summary>
        private void btnColor_Click(object sender, RoutedEventArgs e)
        {
            // Only shows the colour panel; closing it is left to the Unchecked and close handlers
            // below.
            this.pop.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 折叠画笔颜色选择
        /// </summary>
        private void btnColor_Unchecked(object sender, RoutedEventArgs e)
        {
            this.pop.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 取消颜色选择
        /// </summary>
        private void btnCloseColor_Click(object sender, RoutedEventArgs e)
        {
            this.pop.Visibility = Visibility.Collapsed;
        }
        //选择颜色
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            var ctl = (RadioButton)sender;
            // The Tag text goes through ColorConverter, so it may be a name such as "Red" or a hex
            // form such as "#FF0000". Text the converter cannot parse makes it throw.
            this.selectedColor = (Color)ColorConverter.ConvertFromString(ctl.Tag.ToString());
            foreach (var item in this.gridContainer.Children)
            {
                MultiTouchCanvas child = item as MultiTouchCanvas;
                this.SetInkCanvasAttributes(child);
            }
        }
        /// <summary>
        /// 选择颜色方法
        /// </summary>
        private void colorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            // Like the preset buttons, the picked colour is applied to all pages, but its alpha is
            // replaced by the opacity slider.
            this.selectedColor = e.NewValue;
            foreach (var item in this.gridContainer.Children)
            {
                MultiTouchCanvas child = item as MultiTouchCanvas;
                this.SetInkCanvasAttributes(child);
            }
        }

        #endregion

        #region 图片保存
        /// <summary>
        /// 保存
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Any failure in rendering, writing or queueing the upload shows the SaveError message
            // and is logged. No partial result is reported to the user.
            try
            {
                var inkCanvas = (MultiTouchCanvas)this.gridContainer.Children[this.currentPage-1];
                // Only ink strokes count, so a page holding only student headers is treated as
                // empty and is not saved.
                if (inkCanvas.Strokes.Count > 0)
                {
                    DateTime now = DateTime.Now;
                    // The file name has one-second resolution, so two saves within the same second
                    // reuse the name, and FileMode.Create overwrites the earlier file.
                    string dateString = now.ToString("yyyyMMddHHmmss");
                    string dirPath = Path.Combine(ConfigBase.GraffitiboardDirectory,ConfigBase.UserAccount);
                    if (Directory.Exists(dirPath) == false)
                    {
                        // CreateDirectory also creates any missing parent folders of the
                        // per-account path.
                        Directory.CreateDirectory(dirPath);
                    }
                    string saveFile = Path.Combine(dirPath, dateString + ".jpg");
                    using (FileStream fs = new FileStream(saveFile, FileMode.Create, FileAccess.Write))
                    {
                        var multiCanvas = (MultiTouchCanvas)this.gridContainer.Children[this.currentPage - 1];
                        double totalWidth = multiCanvas.ActualWidth;
                        double totalHeight = multiCanvas.ActualHeight;
                        // The bitmap is sized to the canvas's rounded actual size at 96 DPI,
                        // giving one pixel per device-independent unit. For example, 1365.6 by
                        // 767.4 becomes 1366 by 767.
                        RenderTargetBitmap bitmap = new RenderTargetBitmap(
                            (int)Math.Round(totalWidth),
                            (int)Math.Round(totalHeight), 96, 96,
                            System.Windows.Media.PixelFormats.Default);
                        DrawingVisual drawingVisual = new DrawingVisual();
                        using (DrawingContext context = drawingVisual.RenderOpen())
                        {
                            // Painting the canvas through a VisualBrush into a new DrawingVisual
                            // at (0,0) places the page at the bitmap's origin, wherever the canvas
                            // sits in the layout.
                            VisualBrush visualBrush = new VisualBrush(multiCanvas);
                            context.DrawRectangle(
                                visualBrush, null,
                                new Rect(new System.Windows.Point(),
                                    new System.Windows.Size(totalWidth, totalHeight)));
                        }
                        bitmap.Render(drawingVisual);
                        JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(bitmap));
                        encoder.Save(fs);
                        fs.Close();
                    }
                    // Called after the using block disposes the stream, so the JPEG is fully
                    // written before Upload reads its creation time.
                    this.Upload(saveFile);
                }
                else
                {
                    IxroVoMessageBox.Show(Application.Current.Resources["CantSaveEmptyPage"].ToString());
                }
            }
            catch (Exception ex)
            {
                IxroVoMessageBox.Show(Application.Current.Resources["SaveError"].ToString());
                LogHelper.Error(ex);
            }
        }
        #endregion
        #region 学生选择

        /// <summary>
        /// Only one student window exists at a time. While it is open, further clicks do nothing
        /// and do not bring it to the front.
        /// </summary>
        private void BtnStudent_Click(object sender, RoutedEventArgs e)
        {
            if (this.studentWindow == null)
            {
                this.studentWindow = new StudentWindow();
                this.studentWindow.Owner = this;
                this.studentWindow.SelectedChanged+=studentWindow_SelectedChanged;
                this.studentWindow.Closed += StudentWindow_Closed;
                this.studentWindow.Show();
            }
        }

        /// <summary>
        /// Adds the chosen student's header to the current page only. A page holds at most 10
        /// headers, and a student whose StudentId is already on the page is refused with a message.
        /// </summary>
        private void studentWindow_SelectedChanged(object sender, EventArgs e)
        {
            if (this.studentWindow.SelectedStudent != null)
            {
                var inkCanvas = (MultiTouchCanvas)this.gridContainer.Children[this.currentPage - 1];
                // Counts only UCStudent children. For example, with 9 headers one more is allowed,
                // making 10, after which any further choice shows the ten-student message.
                if (inkCanvas.Children.OfType<UCStudent>().Count() < 10)
                {
                    var temp = inkCanvas.Children.OfType<UCStudent>().FirstOrDefault
                        (p => p.StudentId == this.studentWindow.SelectedStudent.StudentId);
                    if (temp == null)
                    {
                        UCStudent ucStudent = new UCStudent(this.studentWindow.SelectedStudent.StudentId,
                            this.studentWindow.SelectedStudent.StudentName,
                            this.studentWindow.SelectedStudent.StudentHeader);
                        inkCanvas.SetStudentHeader(ucStudent);
                    }
                    else
                    {
                        // The resource string is a format string into which the student's name is
                        // inserted.
                        IxroVoMessageBox.Show(
                            string.Format(Application.Current.Resources["SelctedStudent"].ToString(),
                                this.studentWindow.SelectedStudent.StudentName));
                    }
                }
                else
                {
                    IxroVoMessageBox.Show(
                        string.Format(Application.Current.Resources["SelctedTenStudent"].ToString()));
                }
            }
        }

        private void StudentWindow_Closed(object sender, EventArgs e)
        {
            // Clearing the field lets the next click create a new window; Activate brings the
            // board back to the front.
            this.studentWindow = null;
            this.Activate();
        }

        #endregion

        #region 图片列表

        /// <summary>
        /// Unlike the student window, Show is called on every click, so an existing list window is
        /// shown again rather than ignored.
        /// </summary>
        private void BtnImageList_Click(object sender, RoutedEventArgs e)
        {
            if (this.imageListWindow == null)
            {
                this.imageListWindow = new ImageListWindow();
                this.imageListWindow.Owner = this;
                // The lambda resets the field on close, so the next click creates a new list
                // window.
                this.imageListWindow.Closed += (o, arg) =>
                {
                    this.imageListWindow = null;
                    this.Activate();
                };
            }
            this.imageListWindow.Show();
        }

        #endregion

        #region 笔划管理

        /// <summary>
        /// 重做
        /// </summary>
        private void btnRedo_Click(object sender, RoutedEventArgs e)
        {
            // Acts on the current page's own history, then refreshes both buttons from that page's
            // state.
            var inkCanvas = (MultiTouchCanvas)this.gridContainer.Children[this.currentPage - 1];
            inkCanvas.Redo();
            this.SetUnReDoStatus(inkCanvas);
        }
        /// <summary>
        /// 撤销
        /// </summary>
        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            var inkCanvas = (MultiTouchCanvas)this.gridContainer.Children[this.currentPage - 1];
            inkCanvas.Undo();
            this.SetUnReDoStatus(inkCanvas);
        }

        /// <summary>
        /// Raised by whichever page's strokes changed, and the buttons are refreshed from that
        /// page.
        /// </summary>
        private void inkCanvas_StrokesChanged(object sender)
        {
            var inkCanvas = (MultiTouchCanvas)sender;
            this.SetUnReDoStatus(inkCanvas);
        }
        #endregion
        #region 公共方法

        /// <summary>
        /// 设置墨迹属性
        /// </summary>
        /// <param name="child"></param>
        private void SetInkCanvasAttributes(MultiTouchCanvas child)
        {
            // Builds a fresh DrawingAttributes on each call, with pressure ignored and alpha taken
            // from the opacity slider. With size 20, SetTypeInk gives a 20 by 10 rectangle tip,
            // BrushInk a 10 by 20 ellipse, NiteWriterInk a 20 by 20 highlighter, and pencil or
            // default a 20 by 20 ellipse.
            double width = this.sliderSize.Value;
            double height = this.sliderSize.Value;
            if (child.EditingMode == InkCanvasEditingMode.Ink)
            {
                DrawingAttributes drawingAttributes = new DrawingAttributes();
                drawingAttributes.IgnorePressure = true;
                drawingAttributes.Color = Color.FromArgb((byte)this.sliderOpacity.Value, this.selectedColor.R, this.selectedColor.G, this.selectedColor.B);
                // The colour swatch is refreshed only in Ink mode, so it keeps its previous colour
                // while another mode is active.
                this.bdColor.Background = new SolidColorBrush(drawingAttributes.Color);
                switch (child.PenMode)
                {
                    case PenMode.PencilInk:
                        drawingAttributes.Width = width;
                        drawingAttributes.Height = height;
                        drawingAttributes.IsHighlighter = false;
                        drawingAttributes.StylusTip = StylusTip.Ellipse;
                        break;
                    case PenMode.NiteWriterInk:
                        drawingAttributes.Width = width;
                        drawingAttributes.Height = height;
                        drawingAttributes.IsHighlighter = true;
                        drawingAttributes.StylusTip = StylusTip.Ellipse;
                        break;
                    case PenMode.SetTypeInk:
                        drawingAttributes.Width = width;
                        drawingAttributes.Height = height / 2;
                        drawingAttributes.IsHighlighter = false;
                        drawingAttributes.StylusTip = StylusTip.Rectangle;
                        break;
                    case PenMode.BrushInk:
                        drawingAttributes.Width = width / 2;
                        drawingAttributes.Height = height;
                        drawingAttributes.IsHighlighter = false;
                        drawingAttributes.StylusTip = StylusTip.Ellipse;
                        break;
                    default:
                        drawingAttributes.Width = width;
                        drawingAttributes.Height = height;
                        drawingAttributes.IsHighlighter = false;
                        drawingAttributes.StylusTip = StylusTip.Ellipse;
                        break;
                }

                child.DefaultDrawingAttributes = drawingAttributes;
            }
            else if (child.EditingMode == InkCanvasEditingMode.EraseByPoint)
            {
                StylusShape shape = new EllipseStylusShape(15, 15);
                child.EraserShape = shape;
            }
        }

        /// <summary>
        /// 设置撤销恢复按钮可用性状态
        /// </summary>
        /// <param name="canvas"></param>
        private void SetUnReDoStatus(MultiTouchCanvas canvas)
        {
            // Must be called after any change to a page's strokes or after switching pages,
            // because the buttons only show the state of the page passed in.
            this.btnUndo.IsEnabled = canvas.CanUndo();
            this.btnRedo.IsEnabled = canvas.CanRedo();
        }

        /// <summary>
        /// Builds an upload group holding this one image and persists it before announcing it.
        /// SaveName is a new GUID plus the file's extension, for example "&lt;guid&gt;.jpg". That
        /// GUID is distinct from the FileId and GroupId GUIDs generated below.
        /// </summary>
        private void Upload(string iImagePath)
        {
            string filePath = iImagePath;
            string fileId = Guid.NewGuid().ToString();
            string groupId = fileId;
            string saveFileName = groupId + filePath.Substring(filePath.LastIndexOf("."));
            List<UploadFileModel> uploadFileList = new List<UploadFileModel>();
            uploadFileList.Add(new UploadFileModel()
            {
                FileId = Guid.NewGuid().ToString(),
                FileName = filePath.Substring(filePath.LastIndexOf("\\") + 1),
                FileUrl = filePath,
                FilePath = filePath,
                FileCreateDate = new FileInfo(filePath).CreationTime,
                IsAddButton = false,
                FileType = 1,
                IsUploadCompleted = false,
                SaveName = saveFileName,
                SavePath = ConfigBase.SoftConfigInfo.PathAlbumPhoto
            });
            // The group starts with status waiting, 0 of 1 files uploaded, and an empty TargetId.
            // A null CurrentClass would throw here, and the exception would reach BtnSave_Click's
            // catch after the JPEG is already written.
            UploadGroupModel groupModel = new UploadGroupModel()
            {
                GroupId = Guid.NewGuid().ToString(),
                TargetId = string.Empty,
                GroupContent = filePath.Substring(filePath.LastIndexOf("\\") + 1),
                ClassId = ConfigBase.CurrentClass.ClassId,
                TeacherId = ConfigBase.TeacherId,
                IsAddAutograph = false,
                UploadFileList = uploadFileList,
                UploadGroupType = UploadGroupTypes.涂鸦板,
                UploadedCount = 0,
                UploadTotalCount = uploadFileList.Count,
                UploadGroupStatus = UploadGroupStatus.等待上传,
                UploadGroupLevel = 0
            };
            string content = JsonHelper.ToJson(groupModel);
            // The JSON is written to the upload cache under GroupId before the message is sent, so
            // the pending group exists on disk even if no recipient is registered.
            DataCache.SaveCacheData(ConfigBase.UploadDataDirectory, groupModel.GroupId, content);
            // The MvvmLight default messenger delivers the model to every recipient registered for
            // UploadGroupModel.
            Messenger.Default.Send<UploadGroupModel>(groupModel);
        }

        #endregion
    }
}
