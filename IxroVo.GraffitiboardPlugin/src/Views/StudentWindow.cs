using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.ViewModels;
using System;
using System.Windows;
using System.Windows.Threading;

namespace IxroVo.GraffitiboardPlugin.Views
{
    /// <summary>
    /// The board's handle on the shared library's student panel: StudentViewModel lists the
    /// class's pupils there, and the board is told each pupil the teacher picks or the roll call
    /// stops at. (A XAML window cannot be derived from in another assembly, so the panel is held.)
    /// </summary>
    public class StudentWindow
    {
        private readonly IxroVo.SharePluginLibrary.Views.StudentWindow window = new IxroVo.SharePluginLibrary.Views.StudentWindow();
        private readonly StudentViewModel vm = new StudentViewModel();
        private readonly DispatcherTimer pickTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(800) };

        /// <summary>
        /// Raised once SelectedStudent has stayed the same for a moment, so a roll call that runs
        /// through the list gives only the pupil it stops at.
        /// </summary>
        public event EventHandler SelectedChanged;

        public StudentWindow()
        {
            // The panel marks praised pupils in a class record; the board has none, so the marks
            // go into one that nothing saves.
            vm.CurrentAttendRecord = new ClassRecordModel();
            window.DataContext = vm;
            vm.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "SelectStudentInfo")
                {
                    pickTimer.Stop();
                    pickTimer.Start();
                }
            };
            pickTimer.Tick += (s, e) =>
            {
                pickTimer.Stop();
                if (SelectedChanged != null)
                {
                    SelectedChanged(this, EventArgs.Empty);
                }
            };
            // The panel blurs its owner while it is open; the board also closes it directly.
            window.Closed += (s, e) =>
            {
                pickTimer.Stop();
                if (window.Owner != null)
                {
                    window.Owner.Effect = null;
                }
            };
        }

        public event EventHandler Closed
        {
            add { window.Closed += value; }
            remove { window.Closed -= value; }
        }

        public Window Owner
        {
            get { return window.Owner; }
            set { window.Owner = value; }
        }

        public StudentInfoModel SelectedStudent
        {
            get { return vm.SelectStudentInfo; }
        }

        public void Show()
        {
            window.Show();
        }

        public void Close()
        {
            window.Close();
        }
    }
}
