/*
 * Runs the class record detail view. When the control loads, the Loaded command stores the
 * control, its hosting window (read from the control's Tag) and the progress bar (found by name).
 * It then sets each photo's and drawboard image's local path to its thumbnail path.
 * CurrentClassRecord must be set before Loaded fires, because loading reads its lists. Clicking an
 * image opens a modal photo player owned by the detail window.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using IxroVo.SharePluginLibrary.Views;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.CoursewareLibPlugin.Views;

namespace IxroVo.CoursewareLibPlugin.ViewModels
{
    public class ClassRecordDetailViewModel
    {
        /// <summary>
        /// Taken from the control's Tag when it loads, and used as the owner of photo player
        /// windows.
        /// </summary>
        private ModuleTemplateWindow classRecordDetailWindow;
        
        /// <summary>
        /// 课堂记录详情控件
        /// </summary>
        private UCClassRecordDetail ucClassRecordDetail;
        /// <summary>
        /// 进度条
        /// </summary>
        private IxroVoSprocketProgressBar ixrovoProgressBar;

        #region 课堂记录详情模型
        /// <summary>
        /// 当前课堂记录
        /// </summary>
        private ClassRecordModel currentClassRecord;
        /// <summary>
        /// 当前课堂记录
        /// </summary>
        public ClassRecordModel CurrentClassRecord
        {
            set { currentClassRecord = value; }
            get { return currentClassRecord; }
        }
        #endregion

        /// <summary>
        /// 课堂记录详情加载
        /// </summary>
        public ICommand UCClassRecordDetailLoadedCommand
        {
            get
            {
                // Each get builds a new command. The parameter must be the UCClassRecordDetail
                // itself, and its Tag must hold a ModuleTemplateWindow, or the casts throw.
                return new RelayCommand<object>(x =>
                {
                    ucClassRecordDetail = (UCClassRecordDetail)x;
                    classRecordDetailWindow = (ModuleTemplateWindow)ucClassRecordDetail.Tag;
                    // The control needs an element with this name and type, since
                    // LoadClassRecordDetail uses the bar directly.
                    ixrovoProgressBar = ucClassRecordDetail.FindName("ixrovoProgressBar") as IxroVoSprocketProgressBar;
                    LoadClassRecordDetail();
                });
            }
        }

        /// <summary>
        /// 退出课堂记录
        /// </summary>
        public ICommand UCClassRecordDetailUnloadedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {

                });
            }
        }

        /// <summary>
        /// 显示笔记详情
        /// </summary>
        public ICommand ShowRecordDetailCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The parameter must be a ClassRecordImageModel. The player is given its full
                    // ImagePath, not the thumbnail.
                    ClassRecordImageModel imgModel = (ClassRecordImageModel)x;
                    PhotoPlayerWindow photoPlayerWindow = new PhotoPlayerWindow();
                    photoPlayerWindow.Owner = classRecordDetailWindow;
                    photoPlayerWindow.PlayImage(imgModel.ImagePath);
                    // Blocks until the player window is closed.
                    photoPlayerWindow.ShowDialog();                    
                });
            }
        }

        /// <summary>
        /// 加载课堂记录详情
        /// </summary>
        private void LoadClassRecordDetail()
        {
            // Both PhotoList and DrawboardList must be non-null, or the loops throw.
            ixrovoProgressBar.Visibility = Visibility.Visible;
            foreach (ClassRecordImageModel imageModel in currentClassRecord.PhotoList)
            {
                imageModel.LocalImagePath = imageModel.ThumbImagePath;
            }
            foreach (ClassRecordImageModel imageModel in currentClassRecord.DrawboardList)
            {
                imageModel.LocalImagePath = imageModel.ThumbImagePath;
            }
            // Hiding is queued on the control's dispatcher rather than done inline, so it runs
            // after the current UI-thread work finishes.
            ucClassRecordDetail.Dispatcher.BeginInvoke(new Action(delegate
            {
                ixrovoProgressBar.Visibility = Visibility.Hidden;
            }), null);
        }
    }
}
