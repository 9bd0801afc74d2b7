using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Ink;

namespace IxroVo.GraffitiboardPlugin.Controls
{
    /// <summary>
    /// A page of the graffiti board: it takes ink from the mouse, a pen or fingers, keeps every
    /// change of its strokes for Undo and Redo, and holds the pupils' avatars put on the page.
    /// </summary>
    public class MultiTouchCanvas : InkCanvas
    {
        /// <summary>
        /// Room taken by one avatar in the row along the top of the page.
        /// </summary>
        private const double StudentHeaderSpace = 90;
        private readonly Stack<StrokeCollection[]> undoChanges = new Stack<StrokeCollection[]>();
        private readonly Stack<StrokeCollection[]> redoChanges = new Stack<StrokeCollection[]>();
        private bool isReplaying;

        /// <summary>
        /// The pen chosen for this page; the board sets the drawing attributes that go with it.
        /// </summary>
        public PenMode PenMode { get; set; }

        /// <summary>
        /// Raised with this page after each change of its strokes, Undo and Redo included.
        /// </summary>
        public event Action<object> StrokesChanged;

        public MultiTouchCanvas()
        {
            Strokes.StrokesChanged += Strokes_StrokesChanged;
        }

        public bool CanUndo()
        {
            return undoChanges.Count > 0;
        }

        public bool CanRedo()
        {
            return redoChanges.Count > 0;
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
        /// Removes all strokes, as one change that Undo can bring back, and the avatars.
        /// </summary>
        public void Clear()
        {
            Strokes.Clear();
            Children.Clear();
        }

        /// <summary>
        /// Puts a pupil's avatar in the next free place of the row along the top of the page;
        /// in select mode it can be moved from there.
        /// </summary>
        public void SetStudentHeader(UCStudent student)
        {
            int index = Children.OfType<UCStudent>().Count();
            SetLeft(student, 10 + index * StudentHeaderSpace);
            SetTop(student, 10);
            Children.Add(student);
        }

        private void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            if (isReplaying)
            {
                return;
            }
            undoChanges.Push(new[] { e.Added, e.Removed });
            redoChanges.Clear();
            RaiseStrokesChanged();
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
            RaiseStrokesChanged();
        }

        private void RaiseStrokesChanged()
        {
            if (StrokesChanged != null)
            {
                StrokesChanged(this);
            }
        }
    }
}
