/*
 * Shows content in a panel that slides in from the right over a blurred owner window and slides
 * back out before closing. On load the owner gets a Gaussian blur and the grid's horizontal offset
 * animates from grid.Width to 0 over 200 ms. The close button, CloseWithAnimation, or a rightward
 * drag of more than offsetPixel on gridBg all call ScreenTranslate, which slides the grid back to
 * grid.Width and closes the window when that animation completes. The Closed handler then removes
 * the blur, so Owner must be set before the window loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IxroVo.CourseTablePlugin.Views
{
    public partial class TemplateWindow : Window
    {
        #region Fields (4) 

        /// <summary>
        /// Drag origin for the grid offset; nothing here reassigns it, so a drag offset equals the
        /// pointer's displacement.
        /// </summary>
        private double startTranslateX = 0d;
        private double startX;
        private bool isMove = false;

        /// <summary>
        /// Threshold in pixels: a rightward move must exceed this before the grid follows the
        /// pointer or the window closes.
        /// </summary>
        private int offsetPixel = 5;
        #endregion Fields 

        #region Constructors (1) 

        public TemplateWindow()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(TemplateWindow_Loaded);
            this.Closed += new EventHandler(TemplateWindow_Closed);
            this.gridBg.MouseDown += new System.Windows.Input.MouseButtonEventHandler(gridBg_MouseDown);
            this.gridBg.MouseMove += new System.Windows.Input.MouseEventHandler(gridBg_MouseMove);
            this.gridBg.MouseUp += new System.Windows.Input.MouseButtonEventHandler(gridBg_MouseUp);
            this.gridBg.MouseLeave += new System.Windows.Input.MouseEventHandler(gridBg_MouseLeave);
        }

        #endregion Constructors 

        #region Methods (11) 

        public void AddChild(UIElement iElement)
        {
            border.Child = iElement;
        }
        public void CloseWithAnimation()
        {
            this.ScreenTranslate(grid.Width);
        }
        private void TemplateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            BlurEffect be = new BlurEffect();

            be.Radius = 6d;
            be.KernelType = KernelType.Gaussian;

            // Blurs the owner while this window is open; TemplateWindow_Closed clears the effect.
            this.Owner.Effect = be;

            DoubleAnimation da = new DoubleAnimation(grid.Width, 0d, new Duration(TimeSpan.FromMilliseconds(200)));
            grid.RenderTransform.BeginAnimation(TranslateTransform.XProperty, da);
        }
        private void TemplateWindow_Closed(object sender, EventArgs e)
        {
            this.Owner.Effect = null;
        }
      
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ScreenTranslate(grid.Width);
        }


        private void gridBg_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (isMove)
            {
                isMove = false;
                double dis = e.GetPosition(this).X - startX;

                // A release more than offsetPixel right of the press dismisses the window, e.g.
                // press at 100 and release at 130 gives 30 > 5.
                if (dis > offsetPixel)
                {
                    ScreenTranslate(grid.Width);
                }
            } 
        }
        private void gridBg_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (isMove)
            {
                double dis = e.GetPosition(this).X - startX;

                if (dis > offsetPixel)
                {

                    // With startX 100 and pointer at 130, the grid is drawn 30 pixels to the
                    // right, following the drag.
                    double x = startTranslateX + dis;
                    // Replaces the render transform, so a later ScreenTranslate animates this new
                    // transform from its current offset.
                    grid.RenderTransform = new TranslateTransform(x, 0);
                }
            }
        }
        private void gridBg_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            startX = e.GetPosition(this).X;
            isMove = true;
        }
        /// <summary>
        /// Leaving the backdrop ends the drag like a release, so a drag cannot stay active without
        /// a mouse-up.
        /// </summary>
        private void gridBg_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (isMove)
            {
                isMove = false;
                double dis = e.GetPosition(this).X - startX;

                if (dis > offsetPixel)
                {
                    ScreenTranslate(grid.Width); 
                }
            }
        }

        private void ScreenTranslate(double iTranslateX)
        {
            // Only the target value is given, so the slide starts from the current offset, either
            // 0 or wherever a drag left it.
            DoubleAnimation da = new DoubleAnimation(iTranslateX, TimeSpan.FromMilliseconds(200));
            da.Completed += new EventHandler(da_Completed);

            // Keeps the grid at the end position until da_Completed closes the window.
            da.FillBehavior = FillBehavior.HoldEnd;

            grid.RenderTransform.BeginAnimation(TranslateTransform.XProperty, da);

        }
        private void da_Completed(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion Methods 

    }
}
