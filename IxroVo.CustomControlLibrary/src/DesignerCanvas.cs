using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// A page of the graffiti board: it takes ink, keeps every change of its strokes for Undo and
    /// Redo, and places a picture of each Toolbox item dropped on it as a stencil that can be
    /// selected, moved and sized.
    /// </summary>
    public class DesignerCanvas : InkCanvas
    {
        private readonly Stack<StrokeCollection[]> undoChanges = new Stack<StrokeCollection[]>();
        private readonly Stack<StrokeCollection[]> redoChanges = new Stack<StrokeCollection[]>();
        private bool isReplaying;

        /// <summary>
        /// The pen chosen for this page; the board sets the drawing attributes that go with it.
        /// </summary>
        public PenMode PenMode { get; set; }

        /// <summary>
        /// Raised after each change with whether Undo and Redo have anything to do.
        /// </summary>
        public event Action<bool, bool> OperationStatusChanged;

        public DesignerCanvas()
        {
            AllowDrop = true;
            Strokes.StrokesChanged += Strokes_StrokesChanged;
        }

        public void Undo()
        {
            Replay(undoChanges, redoChanges, true);
        }

        public void Redo()
        {
            Replay(redoChanges, undoChanges, false);
        }

        /// <summary>
        /// Removes all strokes, as one change that Undo can bring back, and all stencils.
        /// </summary>
        public void Clear()
        {
            Strokes.Clear();
            Children.Clear();
        }

        /// <summary>
        /// Drops the selection of a selecting page; Select would switch any other tool to Select.
        /// </summary>
        public void ClearSelection()
        {
            if (ActiveEditingMode == InkCanvasEditingMode.Select)
            {
                Select(new StrokeCollection());
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            FrameworkElement item = e.Data.GetData(typeof(FrameworkElement)) as FrameworkElement;
            if (item == null || item.ActualWidth < 1 || item.ActualHeight < 1)
            {
                return;
            }
            // The stencil is a picture of the item, so the toolbox can be refilled without
            // changing what was placed.
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)Math.Ceiling(item.ActualWidth), (int)Math.Ceiling(item.ActualHeight), 96d, 96d, PixelFormats.Pbgra32);
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                dc.DrawRectangle(new VisualBrush(item), null, new Rect(0, 0, item.ActualWidth, item.ActualHeight));
            }
            bitmap.Render(visual);
            Image stencil = new Image { Source = bitmap, Width = item.ActualWidth, Height = item.ActualHeight };
            Point position = e.GetPosition(this);
            SetLeft(stencil, position.X - item.ActualWidth / 2);
            SetTop(stencil, position.Y - item.ActualHeight / 2);
            Children.Add(stencil);
            e.Handled = true;
        }

        private void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            if (isReplaying)
            {
                return;
            }
            undoChanges.Push(new[] { e.Added, e.Removed });
            redoChanges.Clear();
            RaiseOperationStatusChanged();
        }

        /// <summary>
        /// Takes the last change from one stack, undoes or redoes it, and keeps it on the other.
        /// </summary>
        private void Replay(Stack<StrokeCollection[]> from, Stack<StrokeCollection[]> to, bool isUndo)
        {
            if (from.Count == 0)
            {
                return;
            }
            StrokeCollection[] change = from.Pop();
            isReplaying = true;
            Strokes.Remove(isUndo ? change[0] : change[1]);
            Strokes.Add(isUndo ? change[1] : change[0]);
            isReplaying = false;
            to.Push(change);
            RaiseOperationStatusChanged();
        }

        private void RaiseOperationStatusChanged()
        {
            if (OperationStatusChanged != null)
            {
                OperationStatusChanged(undoChanges.Count > 0, redoChanges.Count > 0);
            }
        }
    }
}
