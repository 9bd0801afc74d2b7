/*
 * Lays out its items with a WrapPanel and lets an item that is itself a FrameworkElement be
 * dragged out as a copy. A press records the start point and the item under the mouse. A later
 * move with the left button still down starts DoDragDrop, keyed by the FrameworkElement type, once
 * either axis passes the system drag distance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// Shows its items side by side; an item dragged out of it is dropped on a DesignerCanvas as
    /// a stencil.
    /// </summary>
    public class Toolbox : ItemsControl
    {
        private Point dragStart;
        private FrameworkElement dragItem;

        static Toolbox()
        {
            ItemsPanelTemplate panel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
            panel.Seal();
            ItemsPanelProperty.OverrideMetadata(typeof(Toolbox), new FrameworkPropertyMetadata(panel));
            // A background makes the whole box take the mouse, also where the items are not hit.
            BackgroundProperty.OverrideMetadata(typeof(Toolbox), new FrameworkPropertyMetadata(Brushes.Transparent));
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            dragStart = e.GetPosition(this);
            dragItem = null;
            foreach (object item in Items)
            {
                FrameworkElement element = item as FrameworkElement;
                // The loop does not stop at a match, so where visible items overlap, the last one
                // in Items wins.
                if (element != null && element.IsVisible && new Rect(element.RenderSize).Contains(e.GetPosition(element)))
                {
                    dragItem = element;
                }
            }
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (dragItem == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Vector moved = e.GetPosition(this) - dragStart;
            // For example, with a threshold of 4, a move of (3, 5) starts the drag on its vertical
            // part.
            if (System.Math.Abs(moved.X) > SystemParameters.MinimumHorizontalDragDistance || System.Math.Abs(moved.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                FrameworkElement item = dragItem;
                // dragItem is cleared first, so later moves during the same press do not start a
                // second drag.
                dragItem = null;
                DragDrop.DoDragDrop(this, new DataObject(typeof(FrameworkElement), item), DragDropEffects.Copy);
            }
        }
    }
}
