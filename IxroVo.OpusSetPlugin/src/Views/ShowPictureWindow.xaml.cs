/*
 * Keeps one Grid per page index inside gridPage. AddPage collapses every page, reuses or creates
 * the Grid tagged with the index, refills it and shows only that one. The page sizes fall back to
 * the screen before layout has run.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.OpusSetPlugin.Views
{
    /// <summary>
    /// 作品全屏查看：每页放一组图片或视频，显示最后加入的一页
    /// </summary>
    public partial class ShowPictureWindow : Window
    {
        public ShowPictureWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 一页的宽度
        /// </summary>
        public double GetPageWidth()
        {
            // ActualWidth is 0 until layout, so callers that size content before the window is
            // shown get the primary screen width.
            return gridPage.ActualWidth > 0 ? gridPage.ActualWidth : SystemParameters.PrimaryScreenWidth;
        }

        /// <summary>
        /// 一页的高度
        /// </summary>
        public double GetPageHeight()
        {
            // Before layout, the fallback is the primary screen height less 50.
            return gridPage.ActualHeight > 0 ? gridPage.ActualHeight : SystemParameters.PrimaryScreenHeight - 50;
        }

        /// <summary>
        /// 加入第index页并显示它；同一页再次加入时替换原内容
        /// </summary>
        public void AddPage(List<Control> contents, int index)
        {
            foreach (UIElement item in gridPage.Children)
            {
                item.Visibility = Visibility.Collapsed;
            }
            Grid page = null;
            foreach (Grid item in gridPage.Children)
            {
                // int.Equals(object) is true only when Tag is a boxed int of the same value. For
                // example, AddPage(a, 0), then AddPage(b, 1), then AddPage(c, 0) reuses page 0,
                // swaps a for c and shows page 0 while page 1 is hidden.
                if (index.Equals(item.Tag))
                {
                    page = item;
                }
            }
            if (page == null)
            {
                page = new Grid() { Tag = index };
                gridPage.Children.Add(page);
            }
            // Clearing first makes a repeated index replace the page's content instead of adding
            // to it.
            page.Children.Clear();
            foreach (Control item in contents)
            {
                page.Children.Add(item);
            }
            page.Visibility = Visibility.Visible;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
