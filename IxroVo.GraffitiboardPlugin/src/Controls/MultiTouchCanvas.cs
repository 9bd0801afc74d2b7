using System;
using System.Linq;

namespace IxroVo.GraffitiboardPlugin.Controls
{
    /// <summary>
    /// A page of the graffiti board: an ink page (mouse, pen or fingers) whose stroke changes can
    /// be undone and redone, holding the pupils' avatars put on the page.
    /// </summary>
    public class MultiTouchCanvas : IxroVo.CustomControlLibrary.DesignerCanvas
    {
        /// <summary>
        /// Room taken by one avatar in the row along the top of the page.
        /// </summary>
        private const double StudentHeaderSpace = 90;
        private bool canUndo, canRedo;

        /// <summary>
        /// The pen chosen for this page; the board sets the drawing attributes that go with it.
        /// </summary>
        public new PenMode PenMode { get; set; }

        /// <summary>
        /// Raised with this page after each change of its strokes, Undo and Redo included.
        /// </summary>
        public event Action<object> StrokesChanged;

        public MultiTouchCanvas()
        {
            // Toolbox stencils are not dropped on the board's pages.
            AllowDrop = false;
            OperationStatusChanged += (undo, redo) =>
            {
                canUndo = undo;
                canRedo = redo;
                if (StrokesChanged != null)
                {
                    StrokesChanged(this);
                }
            };
        }

        public bool CanUndo()
        {
            return canUndo;
        }

        public bool CanRedo()
        {
            return canRedo;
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
    }
}
