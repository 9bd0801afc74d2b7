/*
 * Hosts a user control in a window that the user can drag downward to dismiss. After load, the
 * handlers find two template borders and wire the mouse events of `borderDrag`. A press records
 * the start height, and each move shifts `borderWindow` down and raises `DragMoving`. A release or
 * leave then animates the border either back to rest or down by the window's height, and the
 * second case closes the window. Every animation tick also raises `DragMoving`, so subscribers can
 * follow the border's offset until it settles.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight.Command;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// ModuleTemplateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ModuleTemplateWindow
    {
        /// <summary>
        /// Subscribers receive the border's current downward offset in pixels, first from drag
        /// moves and then from each animation tick.
        /// </summary>
        public delegate void DragMovingHandler(object sender, double offsetY);

        /// <summary>
        /// Set on mouse down and cleared on release or leave, so moves without a press do nothing.
        /// </summary>
        private bool isMove = false;
        /// <summary>
        /// Dead zone: the border only follows once the pointer is more than 5 px below the start,
        /// so upward drags never move it.
        /// </summary>
        private int offsetPixel = 5;
        private Border borderWindow;

        public ModuleTemplateWindow()
        {
            InitializeComponent();
            // Binding to itself lets the template reach `BtnCloseCommand`.
            this.DataContext = this;
            Loaded += new RoutedEventHandler(ModuleTemplateWindow_Loaded);
            this.Closed += new EventHandler(ModuleTemplateWindow_Closed);
        }

        private void ModuleTemplateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Template parts can only be found once the template is applied, so the lookup happens
            // on Loaded. Every later translate and animation uses `borderWindow`.
            borderWindow = (Border)this.Template.FindName("borderWindow", this);
            var borderDrag = (Border)this.Template.FindName("borderDrag", this);
            borderDrag.MouseDown += new MouseButtonEventHandler(borderDrag_MouseDown);
            borderDrag.MouseMove += new MouseEventHandler(borderDrag_MouseMove);
            borderDrag.MouseUp += new MouseButtonEventHandler(borderDrag_MouseUp);
            borderDrag.MouseLeave += new MouseEventHandler(borderDrag_MouseLeave);
        }

        public ModuleTemplateWindow(string iTitle, UserControl iChildControl)
            : this()
        {
            // The child control gets its host window through `Tag`.
            iChildControl.Tag = this;
            this.Title = iTitle;
            gridContainer.Children.Add(iChildControl);
        }

        public ICommand BtnCloseCommand
        {
            get
            {
                // Each read builds a new command that closes this window.
                return new RelayCommand(() =>
                {
                    this.Close();
                });
            }
        }

        public event DragMovingHandler DragMoving;
        public void OnDragMoving(double offsetY)
        {
            if (this.DragMoving != null)
            {
                this.DragMoving(this, offsetY);
            }
        }

        private double startY;

        private void borderDrag_MouseDown(object sender, MouseButtonEventArgs e)
        {
            startY = e.GetPosition(this).Y;
            isMove = true;
        }

        private void borderDrag_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                // Example: a press at Y=20 and a move to Y=70 give an offset of 50, which is above
                // 5, so the border is translated 50 px down.
                double offsetY = e.GetPosition(this).Y - startY;
                if (offsetY > offsetPixel)
                {
                    borderWindow.RenderTransform = new TranslateTransform(0, offsetY);
                    this.OnDragMoving(offsetY);
                }
            }
        }

        private void borderDrag_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (isMove)
            {
                isMove = false;
                double offsetY = e.GetPosition(this).Y - startY;
                // 80 px decides the outcome. An offset of 120 animates from 120 to the window
                // height and then closes, while 50 animates from 50 back to 0.
                if (offsetY > 80)
                {
                    this.ScreenTranslate(offsetY, this.Height, true);
                }
                else
                {
                    this.ScreenTranslate(offsetY, 0, false);
                }
            }
        }

        /// <summary>
        /// Leaving the drag border ends the drag exactly as a release does, so the drag cannot stay
        /// active after the pointer leaves.
        /// </summary>
        private void borderDrag_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                isMove = false;
                double offsetY = e.GetPosition(this).Y - startY;
                if (offsetY > 80)
                {
                    this.ScreenTranslate(offsetY, this.Height, true);
                }
                else
                {
                    this.ScreenTranslate(offsetY, 0, false);
                }
            }
        }

        private void ScreenTranslate(double iFromY, double iToY, bool isClose)
        {
            DoubleAnimation da = new DoubleAnimation(iFromY, iToY, TimeSpan.FromMilliseconds(200));
            da.CurrentTimeInvalidated += new EventHandler(da_CurrentTimeInvalidated);
            if (isClose)
            {
                da.Completed += new EventHandler(da_Completed);
            }

            // `HoldEnd` keeps the last Y value, so a cancelled drag rests at 0 and a closing one
            // stays down until Close runs.
            da.FillBehavior = FillBehavior.HoldEnd;
            // A new transform replaces the one set during the move. Because the animation starts
            // at `iFromY`, the border continues from where it was dragged.
            borderWindow.RenderTransform = new TranslateTransform();
            borderWindow.RenderTransform.BeginAnimation(TranslateTransform.YProperty, da);
        }

        private void da_CurrentTimeInvalidated(object sender, EventArgs e)
        {
            // Reports the animated Y so listeners track the border through the 200 ms slide.
            this.OnDragMoving((borderWindow.RenderTransform as TranslateTransform).Y);
        }

        private void da_Completed(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ModuleTemplateWindow_Closed(object sender, EventArgs e)
        {
            // Returns activation to the owner window once this one closes.
            if (this.Owner != null)
            {
                this.Owner.Activate();
            }
        }
    }
}
