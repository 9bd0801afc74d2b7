/*
 * Code-behind logic for a slide-in panel that shows one class record and lets the user attach,
 * preview and remove images for it. The loaded command blurs the owner window, sizes the panel and
 * slides it into view, then hooks mouse handlers on the background so that a rightward drag moves
 * the panel along with the pointer. Every close path, whether the button, releasing the drag or
 * leaving the background, runs ScreenTranslate, whose completion clears the blur and closes the
 * window. Images are kept in two places: ClassRecordImageList for display, and
 * CurrentAttendRecord.PhotoList. Adding and deleting update both.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxroVo.SharePluginLibrary.ViewModels
{
    public class ClassRecordViewModel : ViewModelBase
    {
        #region 私有成员
        /// <summary>
        /// Set by the loaded command. The close and drag handlers use it, so they rely on that
        /// command having run first.
        /// </summary>
        private ClassRecordWindow classRecordWindow;
        private Grid grid;
        private ClassRecordModel currentAttendRecord;
        /// <summary>
        /// Never changed, so a drag offsets the panel by exactly the distance dragged.
        /// </summary>
        private double startTranslateX = 0;
        private bool isMove = false;
        private double startX;
        /// <summary>
        /// Minimum rightward drag, in pixels, before the panel follows the pointer or a release
        /// closes it.
        /// </summary>
        private int offsetPixel = 5;
        /// <summary>
        /// Mirrors CurrentAttendRecord.PhotoList for binding.
        /// </summary>
        ObservableCollection<ClassRecordImageModel> classRecordImageList = new ObservableCollection<ClassRecordImageModel>();
        #endregion

        #region 公开属性访问
        public ClassRecordModel CurrentAttendRecord
        {
            get { return currentAttendRecord; }
            set { currentAttendRecord = value; RaisePropertyChanged("CurrentAttendRecord"); }
        }

        public ObservableCollection<ClassRecordImageModel> ClassRecordImageList
        {
            get { return classRecordImageList; }
            // Assigning a new collection raises no change notification, so bindings keep the old
            // instance.
            set { classRecordImageList = value; }
        }
        #endregion

        #region Command
        public ICommand ClassRecordWindowLoadedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    classRecordWindow = (ClassRecordWindow)x;
                    // The blur on the owner stays until da_Completed clears it.
                    classRecordWindow.Owner.Effect = new System.Windows.Media.Effects.BlurEffect() { Radius = 6, KernelType = System.Windows.Media.Effects.KernelType.Gaussian };
                    grid = (Grid)classRecordWindow.FindName("grid");
                    // The panel takes 80% of the window width. That width is also the distance
                    // ScreenTranslate slides it to move it out of view.
                    grid.Width = classRecordWindow.ActualWidth * 0.8;
                    // Animates the panel from its current X offset to 0 over 200 ms, sliding it
                    // into place.
                    var da = new System.Windows.Media.Animation.DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(200)));
                    grid.RenderTransform.BeginAnimation(System.Windows.Media.TranslateTransform.XProperty, da);
                    Grid gridBg = (Grid)classRecordWindow.FindName("gridBg");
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

        public ICommand AddFileCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.Multiselect = true;
                    openFileDialog.Filter = ConfigBase.ImageFilter;
                    // ShowDialog returns a nullable bool, and only an explicit OK adds files.
                    if (openFileDialog.ShowDialog().Value)
                    {
                        AddCaptureImage(openFileDialog.FileNames.ToArray());
                    }
                });
            }
        }


        public ICommand ShowRecordDetailCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    ClassRecordImageModel model = (ClassRecordImageModel)x;
                    PhotoPlayerWindow photoPlayer = new PhotoPlayerWindow();
                    // Returns focus to the record window once the modal preview closes.
                    photoPlayer.Closed += Window_Closed;
                    photoPlayer.Owner = classRecordWindow;
                    photoPlayer.PlayImage(model.ImagePath);
                    photoPlayer.ShowDialog();
                });
            }
        }
        public ICommand DeleteFileCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    ClassRecordImageModel model = (ClassRecordImageModel)x;
                    classRecordImageList.Remove(model);
                    // Removes the item from both collections so the view and the record stay in
                    // step. This assumes CurrentAttendRecord has been set.
                    currentAttendRecord.PhotoList.Remove(model);
                });
            }
        }
        #endregion

        #region 私有方法
        private void Window_Closed(object sender, EventArgs e)
        {
            classRecordWindow.Activate();
        }
        private void gridBg_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing after a rightward drag of more than 5 px closes the panel. A shorter or
            // leftward drag does not close it.
            if (isMove)
            {
                isMove = false;
                var left = e.GetPosition(classRecordWindow).X - startX;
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
                var left = e.GetPosition(classRecordWindow).X - startX;
                if (left > offsetPixel)
                {
                    // Example: a press at X=100 followed by a move to X=160 gives left=60, so the
                    // panel is offset 60 px to the right.
                    var move = startTranslateX + left;
                    // Replaces the transform instead of animating it. Later close animations
                    // therefore act on this new TranslateTransform.
                    grid.RenderTransform = new System.Windows.Media.TranslateTransform(move, 0);
                }
            }
        }

        private void gridBg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            startX = e.GetPosition(classRecordWindow).X;
            isMove = true;
        }

        /// <summary>
        /// Treated like a release, so dragging off the background also ends the drag and can close
        /// the panel.
        /// </summary>
        private void gridBg_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                isMove = false;
                var left = e.GetPosition(classRecordWindow).X - startX;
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
            // HoldEnd keeps the panel at the off-screen offset until the window closes.
            da.FillBehavior = System.Windows.Media.Animation.FillBehavior.HoldEnd;
            grid.RenderTransform.BeginAnimation(System.Windows.Media.TranslateTransform.XProperty, da);
        }
        void da_Completed(object sender, EventArgs e)
        {
            // Clears the owner blur before closing, otherwise the parent would stay blurred.
            classRecordWindow.Owner.Effect = null;
            classRecordWindow.Close();
        }

        private void AddCaptureImage(string[] iFiles)
        {
            foreach (var item in iFiles)
            {
                FileInfo thumbFileInfo = new FileInfo(item);
                // A path already in the list is not added again, but its thumbnail is still
                // regenerated below.
                var thumb = classRecordImageList.FirstOrDefault(t => t.ImagePath == item);
                if (thumb == null)
                {
                    thumb = new ClassRecordImageModel();
                    thumb.Id = Guid.NewGuid().ToString();
                    thumb.ImageName = thumbFileInfo.Name;
                    thumb.ImagePath = thumbFileInfo.FullName;
                    thumb.IsClassRecord = true;
                    classRecordImageList.Add(thumb);
                    // CurrentAttendRecord must be set before adding, since new images also go into
                    // its PhotoList.
                    currentAttendRecord.PhotoList.Add(thumb);
                }

                try
                {
                    // Builds a 150×150 thumbnail. A failure is logged and the image stays in both
                    // lists with its previous ThumbImageSource.
                    thumb.ThumbImageSource = FileHelper.GetThumbnail(thumbFileInfo.FullName, 150, 150, ThumbnailOptions.BackgroundParse | ThumbnailOptions.ScaleUp);
                }
                catch (Exception ex)
                {
                    LogHelper.Error(GetType(), ex);
                }
            }
        }
        #endregion


    }
}
