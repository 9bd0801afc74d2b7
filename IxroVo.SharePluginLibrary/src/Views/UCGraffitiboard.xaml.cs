/*
 * Code-behind for a paged drawing board in which each page is a DesignerCanvas in gridContainer,
 * and the 1-based currentPage picks the page to act on. Toolbar handlers for edit mode, pen mode,
 * size, opacity and color first update local state and then call SetInkCanvasAttributes on every
 * page, so all pages share one set of pen settings. Page changes run storyboards that slide the
 * outgoing page one primary-screen width sideways and fade it out, while the incoming page slides
 * back to X = 0 and fades in. A new page is added only when its outgoing animation completes, and
 * each page's OperationStatusChanged event drives the undo and redo buttons.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using IxroVo.CustomControlLibrary;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// UCGraffitiboard.xaml 的交互逻辑
    /// </summary>
    public partial class UCGraffitiboard : UserControl
    {
        /// <summary>
        /// Only the RGB channels are used; the alpha of the ink always comes from sliderOpacity in
        /// SetInkCanvasAttributes.
        /// </summary>
        private Color selectedColor = Colors.Black;
        /// <summary>
        /// Tells a click on the pen button that was already checked, which opens the pen popup,
        /// apart from the click that just checked it.
        /// </summary>
        private bool isPenChecked = true;
        /// <summary>
        /// 1-based, so page n is gridContainer.Children[n - 1].
        /// </summary>
        private int currentPage = 1;
        /// <summary>
        /// In the shown code this is set only in newPageStroyboard_Completed, so it stays 0 until
        /// the first page is added.
        /// </summary>
        private int pageCount;

        /// <summary>
        /// Assigning through the property also refreshes txtCurrentPage. Writing the field directly
        /// would leave the label stale.
        /// </summary>
        internal int CurrentPage
        {
            get
            {
                return this.currentPage;
            }
            set
            {
                this.currentPage = value;
                // Pads to two digits: 7 shows as "07" and 12 as "12".
                if (this.currentPage < 10)
                {
                    this.txtCurrentPage.Text = string.Format("0{0}", this.currentPage);
                }
                else
                {
                    this.txtCurrentPage.Text = this.currentPage.ToString();
                }
            }
        }

        internal int PageCount
        {
            get
            {
                return this.pageCount;
            }
            set
            {
                this.pageCount = value;
                // Same two-digit padding as CurrentPage: 3 shows as "03".
                if (this.pageCount < 10)
                {
                    this.txtPageCount.Text = string.Format("0{0}", this.pageCount);
                }
                else
                {
                    this.txtPageCount.Text = this.pageCount.ToString();
                }
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UCGraffitiboard()
        {
            // Must run first because every named element used below is created here.
            InitializeComponent();
            
            // 默认绘制模式
            inkCanvas.EditingMode = InkCanvasEditingMode.Ink;
            inkCanvas.OperationStatusChanged += inkCanvas_OperationStatusChanged;

            // Gives the initial canvas the current slider and color settings before the user
            // draws.
            SetInkCanvasAttributes(inkCanvas);
            sliderOpacity.ValueChanged += sliderOpacity_ValueChanged;
            sliderSize.ValueChanged += sliderSize_ValueChanged;
            // Every mode radio button shares one handler, and each button's Tag holds the
            // InkCanvasEditingMode it applies.
            btnSelect.Checked += StylusModeOnClick;

            btnPen.Unchecked += btnPen_Unchecked;
            btnPen.Checked += StylusModeOnClick;
            btnPen.Click += btnPen_Click;

            btnEraser.Checked += StylusModeOnClick;

            // The scene tab's content must be a ListBox, or this cast throws during construction.
            ListBox lbScene = (ListBox)tiScene.Content;
            lbScene.SelectionChanged += new SelectionChangedEventHandler(lbScene_SelectionChanged);
        }

        /// <summary>
        /// 绘图模式改变触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void StylusModeOnClick(object sender, RoutedEventArgs args)
        {
            // Tag must box an InkCanvasEditingMode, or the unboxing cast throws. Every child of
            // gridContainer must be a DesignerCanvas for the foreach cast to succeed.
            RadioButton selectedRB = sender as RadioButton;
            foreach (DesignerCanvas child in gridContainer.Children)
            {
                // EditingMode is set before SetInkCanvasAttributes because that method branches on
                // it.
                child.EditingMode = (InkCanvasEditingMode)selectedRB.Tag;
                SetInkCanvasAttributes(child);
            }
        }

        /// <summary>
        /// 画笔按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPen_Click(object sender, RoutedEventArgs e)
        {
            // WPF raises Checked before Click. If the button was unchecked, btnPen_Unchecked has
            // cleared the flag, so this click only re-arms it and the next click opens popPen.
            if (isPenChecked)
            {
                this.popPen.IsOpen = true;
            }
            else
            {
                isPenChecked = true;
            }
        }

        /// <summary>
        /// 按钮点击取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnPen_Unchecked(object sender, RoutedEventArgs e)
        {
            isPenChecked = false;
        }

        /// <summary>
        /// 画笔模式改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PenModeOnClick(object sender, RoutedEventArgs e)
        {
            // Tag must box a PenMode. Setting sliderSize.Value raises sliderSize_ValueChanged,
            // which reapplies attributes to all pages, including pages whose PenMode this loop has
            // not reached yet. Each of those pages is corrected on its own iteration.
            IxroVoImageRadioButton selectedRB = sender as IxroVoImageRadioButton;
            foreach (DesignerCanvas child in gridContainer.Children)
            {
                child.PenMode = (PenMode)selectedRB.Tag;
                switch (child.PenMode)
                {
                    case PenMode.PEN:
                        sliderSize.Value = 10;
                        break;
                    case PenMode.MARK:
                        sliderSize.Value = 20;
                        break;
                    case PenMode.HBRUSH:
                        sliderSize.Value = 20;
                        break;
                    case PenMode.VBRUSH:
                        sliderSize.Value = 20;
                        break;
                }
                // Still needed when the preset equals the current slider value, because then no
                // ValueChanged event fires.
                SetInkCanvasAttributes(child);
            }
        }

        /// <summary>
        /// 大小发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void sliderSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            foreach (DesignerCanvas child in gridContainer.Children)
            {
                SetInkCanvasAttributes(child);
            }
        }

        /// <summary>
        /// 透明度发送改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void sliderOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            foreach (DesignerCanvas child in gridContainer.Children)
            {
                SetInkCanvasAttributes(child);
            }
        }

        /// <summary>
        /// 获取许选中的颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            // Tag must be a string that ColorConverter accepts, such as "Red" or "#FF0000".
            this.selectedColor = (Color)ColorConverter.ConvertFromString(rb.Tag.ToString());
            foreach (DesignerCanvas child in gridContainer.Children)
            {
                SetInkCanvasAttributes(child);
            }
        }

        /// <summary>
        /// 获取选中的颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            this.selectedColor = e.NewValue;
            foreach (DesignerCanvas child in gridContainer.Children)
            {
                SetInkCanvasAttributes(child);
            }
        }

        public void Clear()
        {
            // Acts only on the current page and throws if currentPage is outside 1 to
            // Children.Count.
            DesignerCanvas canvas = (DesignerCanvas)gridContainer.Children[currentPage - 1];
            canvas.Clear();
        }

        public DesignerCanvas GetCurrentPage()
        {
            return (DesignerCanvas)gridContainer.Children[currentPage - 1];
        }

        /// <summary>
        /// Removes the current page's selection through ClearSelection; the strokes themselves
        /// stay.
        /// </summary>
        public void ClearSection()
        {
            DesignerCanvas canvas = (DesignerCanvas)gridContainer.Children[currentPage - 1];
            canvas.ClearSelection();
        }

        /// <summary>
        /// 设置InkCanvas的属性
        /// </summary>
        /// <param name="child"></param>
        void SetInkCanvasAttributes(DesignerCanvas child)
        {
            // One slider value sets both dimensions; the brush modes halve one of them below.
            double width = sliderSize.Value;
            double heigth = sliderSize.Value;
            //处理绘图模式
            if (child.EditingMode == InkCanvasEditingMode.Ink)
            {
                DrawingAttributes inkAttribute = new DrawingAttributes();
                inkAttribute.IgnorePressure = true;
                // The opacity slider value is used directly as the alpha byte, so its useful range
                // is 0 to 255. The cast truncates, so 127.9 becomes 127.
                inkAttribute.Color = Color.FromArgb((byte)this.sliderOpacity.Value, selectedColor.R, selectedColor.G, selectedColor.B);

                // The preview swatch shows the final color, alpha included; all pages get the same
                // color, so it does not matter which call sets it last.
                bdColor.Background = new SolidColorBrush(inkAttribute.Color);


                // With size 20, PEN and MARK give a 20x20 ellipse, MARK as a highlighter. HBRUSH
                // gives a 20x10 rectangle and VBRUSH a 10x20 ellipse. Any other PenMode keeps the
                // default size of a new DrawingAttributes.
                switch (child.PenMode)
                {
                    case PenMode.PEN:
                        inkAttribute.Width = width;
                        inkAttribute.Height = heigth;
                        inkAttribute.IsHighlighter = false;
                        inkAttribute.StylusTip = StylusTip.Ellipse;
                        break;
                    case PenMode.MARK:
                        inkAttribute.Width = width;
                        inkAttribute.Height = heigth;
                        inkAttribute.IsHighlighter = true;
                        inkAttribute.StylusTip = StylusTip.Ellipse;
                        break;
                    case PenMode.HBRUSH:
                        inkAttribute.Width = width;
                        inkAttribute.Height = heigth / 2;
                        inkAttribute.IsHighlighter = false;
                        inkAttribute.StylusTip = StylusTip.Rectangle;
                        break;
                    case PenMode.VBRUSH:
                        inkAttribute.Width = width / 2;
                        inkAttribute.Height = heigth;
                        inkAttribute.IsHighlighter = false;
                        inkAttribute.StylusTip = StylusTip.Ellipse;
                        break;
                }
                // New strokes use these attributes; strokes already drawn keep the attributes they
                // were made with.
                child.DefaultDrawingAttributes = inkAttribute;
            }
            //处理橡皮模式
            else if (child.EditingMode == InkCanvasEditingMode.EraseByPoint)
            {
                // The point eraser is always 15x15 whatever the size slider says. Other editing
                // modes, such as Select or None, leave the canvas unchanged.
                RectangleStylusShape rectangleEraser = new RectangleStylusShape(15, 15);
                child.EraserShape = rectangleEraser;
            }
        }

        /// <summary>
        /// Every page subscribes to this handler, so the buttons show the state of whichever page
        /// raised the event last.
        /// </summary>
        private void inkCanvas_OperationStatusChanged(bool undoEnabled, bool redoEnabled)
        {
            btnUndo.IsEnabled = undoEnabled;
            btnRedo.IsEnabled = redoEnabled;
        }

        private void btnUndo_Click(object sender, RoutedEventArgs e)
        {
            DesignerCanvas inkCanvas = (DesignerCanvas)gridContainer.Children[CurrentPage - 1];
            inkCanvas.Undo();
        }

        private void btnRedo_Click(object sender, RoutedEventArgs e)
        {
            DesignerCanvas inkCanvas = (DesignerCanvas)gridContainer.Children[CurrentPage - 1];
            inkCanvas.Redo();
        }

        /// <summary>
        /// 新建页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNewPage_Click(object sender, RoutedEventArgs e)
        {
            // The animated path targets TranslateTransform.X, so the page's RenderTransform must
            // be a TranslateTransform; new pages get one in newPageStroyboard_Completed. HoldEnd
            // keeps the old page off-screen and invisible after the animation ends.
            DesignerCanvas curPage = (DesignerCanvas)gridContainer.Children[CurrentPage - 1];
            Duration duration = new Duration(TimeSpan.FromMilliseconds(500));
            DoubleAnimation newPageAnimate = new DoubleAnimation(-SystemParameters.PrimaryScreenWidth, duration) { FillBehavior = FillBehavior.HoldEnd };
            DoubleAnimation opacityAnimate = new DoubleAnimation(0.0, duration) { FillBehavior = FillBehavior.HoldEnd };
            Storyboard storyboard = new Storyboard();
            // The page is created only after the slide-out completes, so the old page has left
            // before the new one appears.
            storyboard.Completed += newPageStroyboard_Completed;
            Storyboard.SetTarget(newPageAnimate, curPage);
            Storyboard.SetTargetProperty(newPageAnimate, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
            storyboard.Children.Add(newPageAnimate);

            Storyboard.SetTarget(opacityAnimate, curPage);
            Storyboard.SetTargetProperty(opacityAnimate, new PropertyPath("Opacity"));
            storyboard.Children.Add(opacityAnimate);
            storyboard.Begin();
        }

        void newPageStroyboard_Completed(object sender, EventArgs e)
        {
            DesignerCanvas inkCanvas = new DesignerCanvas();
            // Checking the pen raises StylusModeOnClick, which puts the existing pages back in ink
            // mode; the new canvas is not added yet. The flag is set so the next pen click opens
            // the popup.
            btnPen.IsChecked = true;
            isPenChecked = true;
            inkCanvas.OperationStatusChanged += inkCanvas_OperationStatusChanged;
            // Gives the TranslateTransform that the page-change storyboards animate; it starts at
            // 0, so the page appears in place.
            inkCanvas.RenderTransform = new TranslateTransform(0, 0);
            gridContainer.Children.Add(inkCanvas);
            // Called after the canvas is added so the new page gets the current pen, size and
            // color settings.
            SetInkCanvasAttributes(inkCanvas);
            // The new page is the last one, so it becomes current. Next is disabled and Previous
            // is enabled.
            PageCount = gridContainer.Children.Count;
            CurrentPage = gridContainer.Children.Count;

            btnPrePage.IsEnabled = true;
            btnNextPage.IsEnabled = false;
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrePage_Click(object sender, RoutedEventArgs e)
        {
            // Must not run on page 1, because the index below would become -1; btnPrePage is
            // disabled on page 1 to prevent this.
            Duration duration = new Duration(TimeSpan.FromMilliseconds(500));
            PropertyPath path = new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)");
            DesignerCanvas curPage = (DesignerCanvas)gridContainer.Children[CurrentPage - 1];
            curPage.ClearSelection();
            DoubleAnimation curPageRightAnimate = new DoubleAnimation(SystemParameters.PrimaryScreenWidth, duration) { FillBehavior = FillBehavior.HoldEnd };
            DoubleAnimation curPageOpacityAnimate = new DoubleAnimation(0.0, duration) { FillBehavior = FillBehavior.HoldEnd };

            Storyboard storyboard = new Storyboard();

            Storyboard.SetTarget(curPageRightAnimate, curPage);
            Storyboard.SetTargetProperty(curPageRightAnimate, path);
            storyboard.Children.Add(curPageRightAnimate);

            Storyboard.SetTarget(curPageOpacityAnimate, curPage);
            Storyboard.SetTargetProperty(curPageOpacityAnimate, new PropertyPath("Opacity"));
            storyboard.Children.Add(curPageOpacityAnimate);

            // Decremented before the target page is fetched. On page 3, page 3 slides to +screen
            // width while page 2 comes back from -screen width, where an earlier forward move left
            // it.
            CurrentPage -= 1;
            btnNextPage.IsEnabled = true;
            // The button disables itself when page 1 is reached.
            btnPrePage.IsEnabled = !(CurrentPage == 1);
            var preCanvas = (DesignerCanvas)gridContainer.Children[CurrentPage - 1];
            DoubleAnimation preViewLeftAnimate = new DoubleAnimation(0.0, duration) { FillBehavior = FillBehavior.HoldEnd };
            DoubleAnimation preViewOpacityAnimate = new DoubleAnimation(1.0, duration) { FillBehavior = FillBehavior.HoldEnd };

            Storyboard.SetTarget(preViewLeftAnimate, preCanvas);
            Storyboard.SetTargetProperty(preViewLeftAnimate, path);
            storyboard.Children.Add(preViewLeftAnimate);

            Storyboard.SetTarget(preViewOpacityAnimate, preCanvas);
            Storyboard.SetTargetProperty(preViewOpacityAnimate, new PropertyPath("Opacity"));
            storyboard.Children.Add(preViewOpacityAnimate);

            // One storyboard runs both pages' animations at the same time.
            storyboard.Begin();
        }

        /// <summary>
        /// Mirrors btnPrePage_Click: the current page slides left, and the next page returns from
        /// +screen width, where a backward move left it. Must not run on the last page.
        /// </summary>
        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            Duration duration = new Duration(TimeSpan.FromMilliseconds(500));
            PropertyPath path = new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)");
            DesignerCanvas curPage = (DesignerCanvas)gridContainer.Children[currentPage - 1];
            curPage.ClearSelection();
            DoubleAnimation curPageRightAnimate = new DoubleAnimation(-SystemParameters.PrimaryScreenWidth, duration) { FillBehavior = FillBehavior.HoldEnd };
            DoubleAnimation curPageOpacityAnimate = new DoubleAnimation(0, duration) { FillBehavior = FillBehavior.HoldEnd };

            Storyboard storyboard = new Storyboard();

            Storyboard.SetTarget(curPageRightAnimate, curPage);
            Storyboard.SetTargetProperty(curPageRightAnimate, path);
            storyboard.Children.Add(curPageRightAnimate);

            Storyboard.SetTarget(curPageOpacityAnimate, curPage);
            Storyboard.SetTargetProperty(curPageOpacityAnimate, new PropertyPath("Opacity"));
            storyboard.Children.Add(curPageOpacityAnimate);

            CurrentPage += 1;
            btnPrePage.IsEnabled = true;
            // Uses pageCount, so Next turns off when the last existing page is reached.
            btnNextPage.IsEnabled = !(currentPage == pageCount);

            DesignerCanvas curCanvas = (DesignerCanvas)gridContainer.Children[currentPage - 1];
            DoubleAnimation curViewLeftAnimate = new DoubleAnimation(0, duration) { FillBehavior = FillBehavior.HoldEnd };
            DoubleAnimation curViewOpacityAnimate = new DoubleAnimation(1, duration) { FillBehavior = FillBehavior.HoldEnd };

            Storyboard.SetTarget(curViewLeftAnimate, curCanvas);
            Storyboard.SetTargetProperty(curViewLeftAnimate, path);
            storyboard.Children.Add(curViewLeftAnimate);

            Storyboard.SetTarget(curViewOpacityAnimate, curCanvas);
            Storyboard.SetTargetProperty(curViewOpacityAnimate, new PropertyPath("Opacity"));
            storyboard.Children.Add(curViewOpacityAnimate);

            storyboard.Begin();
        }

        /// <summary>
        /// 点击场景
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Checking btnSelect applies its Tag mode to every page through StylusModeOnClick.
            // After that, only the named inkCanvas is set to None.
            btnSelect.IsChecked = true;
            inkCanvas.EditingMode = InkCanvasEditingMode.None;
        }

        /// <summary>
        /// 选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void lbScene_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected item counts. A Border item resets the current page to
            // white, an Image item sets a stencil image, and any other item is ignored.
            if (e.AddedItems.Count > 0)
            {
                Border selectedItem = e.AddedItems[0] as Border;
                if (selectedItem != null)
                {
                    DesignerCanvas canvas = (DesignerCanvas)gridContainer.Children[currentPage - 1];
                    canvas.Background = new SolidColorBrush(Colors.White);
                }
                else
                {
                    Image selectedImage = e.AddedItems[0] as Image;
                    if (selectedImage != null)
                    {
                        DesignerCanvas canvas = (DesignerCanvas)gridContainer.Children[currentPage - 1];
                        // The Image's Tag is a file name appended to the Stencils folder of the
                        // IxroVo.ThemeLibrary assembly; for example, a Tag of "a.png" loads
                        // .../Stencils/a.png.
                        canvas.Background = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/IxroVo.ThemeLibrary;component/Stencils/" + selectedImage.Tag.ToString(), UriKind.Absolute)));
                    }
                }
            }
        }
    }
}
