/*
 * Code-behind logic for a slide-in panel that shows teaching-plan text over a blurred owner
 * window. The loaded command stores the window, blurs its owner, sets the panel to 80% of the
 * window width and animates it into view. It also hooks background mouse handlers: a rightward
 * drag of more than five pixels moves the panel with the pointer, and releasing or leaving ends
 * the drag. The close button and a completed drag both run ScreenTranslate, whose animation clears
 * the blur and closes the window when it finishes.
 */
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace IxroVo.SharePluginLibrary.ViewModels
{
    public class TeachPlanViewModel : ViewModelBase
    {
        #region 私有成员
        /// <summary>
        /// Set by the loaded command, which must run before any close or drag handler uses it.
        /// </summary>
        TeachPlanWindow teachPlanWindow;
        private Grid grid;
        private string teachPlanContent;
        /// <summary>
        /// Stays 0, so the drag offset equals the distance moved.
        /// </summary>
        private double startTranslateX = 0;
        private bool isMove = false; 
        private double startX;
        /// <summary>
        /// Pixel threshold that a rightward drag must exceed before it moves or closes the panel.
        /// </summary>
        private int offsetPixel = 5;
        #endregion

        #region 公开属性访问

        public string TeachPlanContent
        {
            get { return teachPlanContent; }
            set { teachPlanContent = value; RaisePropertyChanged("TeachPlanContent"); }
        }

        #endregion

        #region Command
        public ICommand TeachPlanWindowLoadedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    teachPlanWindow = (TeachPlanWindow)x;
                    teachPlanWindow.Owner.Effect = new System.Windows.Media.Effects.BlurEffect() { Radius = 6, KernelType = System.Windows.Media.Effects.KernelType.Gaussian };
                    grid = (Grid)teachPlanWindow.FindName("grid");
                    // This width is also the distance ScreenTranslate slides the panel to hide it.
                    grid.Width = teachPlanWindow.ActualWidth * 0.8;
                    // Slides the panel from its current X offset to 0 in 200 ms.
                    var da = new System.Windows.Media.Animation.DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(200)));
                    grid.RenderTransform.BeginAnimation(System.Windows.Media.TranslateTransform.XProperty, da);
                    Grid gridBg = (Grid)teachPlanWindow.FindName("gridBg");
                    gridBg.MouseDown += gridBg_MouseDown;
                    gridBg.MouseMove += gridBg_MouseMove;
                    gridBg.MouseUp += gridBg_MouseUp;
                    gridBg.MouseLeave += gridBg_MouseLeave;
                });
            }
        }

        public ICommand BtnClosedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ScreenTranslate(grid.Width);
                });
            }
        } 
        #endregion

        #region 私有方法
        private void gridBg_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (isMove)
            {
                isMove = false;
                // Example: a press at X=50 and a release at X=58 gives left=8, which is above 5,
                // so the panel slides out and the window closes.
                var left = e.GetPosition(teachPlanWindow).X - startX;
                if (left > offsetPixel)
                {
                    ScreenTranslate(grid.Width);
                }
            }
        }

        private void gridBg_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                var left = e.GetPosition(teachPlanWindow).X - startX;
                if (left > offsetPixel)
                {
                    var move = startTranslateX + left;
                    // A fresh TranslateTransform is installed on each move. The close animation
                    // then targets that transform.
                    grid.RenderTransform = new System.Windows.Media.TranslateTransform(move, 0);
                }
            }
        }

        private void gridBg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            startX = e.GetPosition(teachPlanWindow).X;
            isMove = true;
        }

        /// <summary>
        /// Leaving the background ends the drag just as a release does.
        /// </summary>
        private void gridBg_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                isMove = false;
                var left = e.GetPosition(teachPlanWindow).X - startX;
                if (left > offsetPixel)
                {
                    ScreenTranslate(grid.Width);
                }
            }
        }

        private void ScreenTranslate(double iTranslateX)
        {
            var da = new System.Windows.Media.Animation.DoubleAnimation(iTranslateX, TimeSpan.FromMilliseconds(200));
            da.Completed += da_Completed;
            // Holds the final offset so the panel does not snap back before the window closes.
            da.FillBehavior = System.Windows.Media.Animation.FillBehavior.HoldEnd;
            grid.RenderTransform.BeginAnimation(System.Windows.Media.TranslateTransform.XProperty, da);
        }
        void da_Completed(object sender, EventArgs e)
        {
            // Removes the owner's blur before closing so the parent window is left unblurred.
            teachPlanWindow.Owner.Effect = null;
            teachPlanWindow.Close();
        }
        #endregion
    }
}
