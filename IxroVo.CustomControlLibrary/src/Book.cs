/*
 * A template-based items control that shows two items at a time through PART_LeftPage and
 * PART_RightPage, chosen from CurrentSheetIndex. ShowSheet refills both pages when the template is
 * applied, when the items change and when the index changes. A horizontal press-and-release
 * gesture, tracked through pressPoint, moves the index by one sheet.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// Shows its items as the pages of an open book. Sheet 0 holds item 0 alone on the right;
    /// sheet k holds item 2k-1 on the left and item 2k on the right. Swiping left turns to the
    /// next sheet, swiping right to the previous one.
    /// </summary>
    public class Book : ItemsControl
    {
        /// <summary>
        /// The default is sheet 0. The value is not coerced, so a value set from code beyond the
        /// last sheet simply shows empty pages.
        /// </summary>
        public static readonly DependencyProperty CurrentSheetIndexProperty =
            DependencyProperty.Register("CurrentSheetIndex", typeof(int), typeof(Book), new PropertyMetadata(0, OnCurrentSheetIndexChanged));

        private ContentPresenter leftPage;
        private ContentPresenter rightPage;
        /// <summary>
        /// Set on left-button press and cleared on release; null means no press is being tracked.
        /// </summary>
        private Point? pressPoint;

        public int CurrentSheetIndex
        {
            get { return (int)GetValue(CurrentSheetIndexProperty); }
            set { SetValue(CurrentSheetIndexProperty, value); }
        }

        static Book()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Book), new FrameworkPropertyMetadata(typeof(Book)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the template lacks either part, ShowSheet leaves both pages unset.
            leftPage = GetTemplateChild("PART_LeftPage") as ContentPresenter;
            rightPage = GetTemplateChild("PART_RightPage") as ContentPresenter;
            ShowSheet();
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            ShowSheet();
        }

        /// <summary>
        /// The preview event is used so the press is seen even when the page content handles the
        /// click itself.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            pressPoint = e.GetPosition(this);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            if (pressPoint == null)
            {
                return;
            }
            double distance = e.GetPosition(this).X - pressPoint.Value.X;
            pressPoint = null;
            // Movements under 50 units count as a click, not a page turn. For example, a release
            // 80 units left of the press gives distance -80, which turns to the next sheet.
            if (Math.Abs(distance) < 50)
            {
                return;
            }
            int sheet = CurrentSheetIndex + (distance < 0 ? 1 : -1);
            // The last item sits on sheet Items.Count / 2.
            if (sheet >= 0 && sheet <= Items.Count / 2)
            {
                CurrentSheetIndex = sheet;
            }
        }

        private static void OnCurrentSheetIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Book)d).ShowSheet();
        }

        private void ShowSheet()
        {
            if (leftPage == null || rightPage == null)
            {
                return;
            }
            // On sheet 0, left is -1, so the left page is empty; on sheet 1, the pages get items 1
            // and 2.
            int left = CurrentSheetIndex * 2 - 1;
            int right = CurrentSheetIndex * 2;
            leftPage.Content = left >= 0 && left < Items.Count ? Items[left] : null;
            rightPage.Content = right >= 0 && right < Items.Count ? Items[right] : null;
        }
    }
}
