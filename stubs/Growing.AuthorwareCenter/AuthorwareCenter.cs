// Stand-in for Growing.AuthorwareCenter, the courseware authoring program that
// ConfigBase.StartAuthorware opens. That program is not served, so this holds only what
// ConfigBase uses: OpenModes, MainWindow (editor) and PlayerWindow. They are plain classes,
// not windows; Show opens a plain window that says what it stands in for.
using System;
using System.Windows;

namespace Growing.AuthorwareCenter.Models
{
    /// <summary>
    /// How the authoring program opens a courseware.
    /// </summary>
    public enum OpenModes
    {
        EditCourseware,
        AddCourseware
    }
}

namespace Growing.AuthorwareCenter.Views
{
    using Growing.AuthorwareCenter.Models;

    /// <summary>
    /// Base of the stand-in windows: an owner, a Closed event and Show.
    /// </summary>
    public abstract class StandInWindow
    {
        // Kept as object so the class loads without WPF.
        private object owner;

        public Window Owner
        {
            get { return (Window)owner; }
            set { owner = value; }
        }

        public event EventHandler Closed;

        protected abstract string Description { get; }

        public void Show()
        {
            Window window = new Window { Title = "Growing.AuthorwareCenter", Content = Description, Owner = Owner, Width = 480, Height = 160 };
            window.Closed += (sender, e) => Closed?.Invoke(this, e);
            window.Show();
        }
    }

    /// <summary>
    /// Stand-in for the courseware editor.
    /// </summary>
    public class MainWindow : StandInWindow
    {
        private readonly string description;

        public MainWindow(OpenModes mode, string coursewareId, string userId, string userAccount, string schoolId, string token)
        {
            description = string.Format("Stand-in for the courseware editor ({0}, courseware {1}).", mode, coursewareId);
        }

        protected override string Description { get { return description; } }
    }

    /// <summary>
    /// Stand-in for the courseware player.
    /// </summary>
    public class PlayerWindow : StandInWindow
    {
        private readonly string description;

        public PlayerWindow(string coursewareId, string userId, string userAccount, string schoolId, string token)
        {
            description = string.Format("Stand-in for the courseware player (courseware {0}).", coursewareId);
        }

        protected override string Description { get { return description; } }
    }
}
