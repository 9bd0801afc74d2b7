/*
 * Shows a three-page image pager that the user can drag sideways or step through with left and
 * right buttons before closing it. Mouse down records where the drag began, mouse move shifts the
 * strip spImage live with a new TranslateTransform, and mouse up or mouse leave pick the final
 * page and animate the strip to it. The page index currentPage is shared by all these handlers and
 * kept within 0 through pageNum - 1. Each page's resting offset is minus its index times the width
 * of csImage.
 */
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ClassPlat.Views
{
    /// <summary>
    /// OpenFailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OpenFailWindow : Window
    {
        #region 变量
        /// <summary>
        /// 开始位置
        /// </summary>
        double startX;
        /// <summary>
        /// 开始偏移量
        /// </summary>
        double startTranslateX;
        /// <summary>
        ///开始滑动标记
        /// </summary>
        bool isMove = false;
        /// <summary>
        /// 当前页索引
        /// </summary>
        int currentPage = 0;
        /// <summary>
        /// 总页数
        /// </summary>
        int pageNum = 3;
        /// <summary>
        /// 耗时
        /// </summary>
        double pageTime = 200;
        #endregion
        public OpenFailWindow()
        {
            InitializeComponent();
            // 添加事件
            spImage.MouseDown += new MouseButtonEventHandler(spContent_MouseDown);
            spImage.MouseLeave += new MouseEventHandler(spContent_MouseLeave);
            spImage.MouseMove += new MouseEventHandler(spContent_MouseMove);
            spImage.MouseUp += new MouseButtonEventHandler(spContent_MouseUp);
        }

        /// <summary>
        /// 完成按钮单击事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">路由事件参数</param>
        private void IxroVoButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 滑动开始事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">鼠标按键事件参数</param>
        void spContent_MouseDown(object sender, MouseButtonEventArgs e)
        {
            startX = e.GetPosition(csImage).X;
            // The drag starts from the current page's resting offset rather than from the
            // transform's present value; on page 1 of a 400-wide canvas that is -400.
            startTranslateX = -currentPage * csImage.ActualWidth;

            isMove = true;
        }
        /// <summary>
        /// 鼠标移动时事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">鼠标事件参数</param>
        void spContent_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                // 获取偏移量
                double offsetX = e.GetPosition(csImage).X - startX;
                // 计算偏移量 用于展示动画效果
                double translateX = startTranslateX + offsetX;

                // A new transform is set on each move, so the drag is free of the X value that a
                // previous page animation holds with HoldEnd. Dragging 60 to the left from page 1
                // at width 400 shows the strip at -460.
                spImage.RenderTransform = new TranslateTransform(translateX, 0);
            }
        }
        /// <summary>
        /// 滑动结果
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">鼠标按键事件参数</param>
        void spContent_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // 获取偏移量
            if (isMove)
            {
                isMove = false;
                // Moves of 5 or less are ignored. Between 5 and 25 in either direction the strip
                // springs back to the current page, and beyond 25 it moves one page, never past
                // the first or last: -60 on page 1 goes to page 2, at offset -800 for width 400.
                double offsetX = e.GetPosition(csImage).X - startX;
                // 判断是否满足左右滑动
                if (Math.Abs(offsetX) > 5)
                {
                    // 向右滑
                    if (offsetX > 25)
                    {
                        if (currentPage != 0)
                        {
                            currentPage--;
                        }
                    }
                        // 左滑
                    else if (offsetX < -25)
                    {
                        if (currentPage != pageNum - 1)
                        {
                            currentPage++;
                        }
                    }
                    ScreenTranslate();
                }
            }
        }
        /// <summary>
        /// 鼠标离开时事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">鼠标按键事件参数</param>
        void spContent_MouseLeave(object sender, MouseEventArgs e)
        {
            // 获取偏移量
            if (isMove)
            {
                isMove = false;
                // Leaving the area mid-drag settles the page the same way as releasing the button,
                // so the strip is not left between pages when the pointer exits.
                double offsetX = e.GetPosition(csImage).X - startX;
                // 判断是否满足左右滑动
                if (Math.Abs(offsetX) > 5)
                {
                    // 向右滑
                    if (offsetX > 25)
                    {
                        if (currentPage != 0)
                        {
                            currentPage--;
                        }
                    }
                        // 左滑
                    else if (offsetX < -25)
                    {
                        if (currentPage != pageNum - 1)
                        {
                            currentPage++;
                        }
                    }
                    ScreenTranslate();
                }
            }
        }

        /// <summary>  
        /// 屏幕动画  
        /// </summary>  
        void ScreenTranslate()
        {
            double transformX;
            double doubleAnimationTime = pageTime;
            transformX = -currentPage * csImage.ActualWidth;
            // The strip's X is animated to minus the page index times the canvas width over
            // pageTime milliseconds, 200 by default. HoldEnd keeps that offset after the animation
            // ends, so page 2 at width 400 stays at -800.
            DoubleAnimation animation = new DoubleAnimation(transformX, TimeSpan.FromMilliseconds(doubleAnimationTime));
            animation.FillBehavior = FillBehavior.HoldEnd;
            spImage.RenderTransform.BeginAnimation(TranslateTransform.XProperty, animation);
        }
        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LineLeftButton_Click(object sender, RoutedEventArgs e)
        {
            // The buttons keep the page index within range the same way dragging does, and they
            // still animate at the first or last page, which just re-settles the strip on that
            // page.
            if (currentPage != 0)
            {
                currentPage--;
            }
            ScreenTranslate();
        }
        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LineRightButton_Click(object sender, RoutedEventArgs e)
        {
            if (currentPage != pageNum - 1)
            {
                currentPage++;
            }
            ScreenTranslate();
        }
    }
}
