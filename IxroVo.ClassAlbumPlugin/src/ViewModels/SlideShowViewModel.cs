/*
 * Drives a full-window slideshow. The caller fills PhotoList first; the window's load command then
 * captures the window and its slideshow control, hooks keyboard and mouse handlers, and gives the
 * control the list of file URLs to play. The button commands and event handlers all act on those
 * two captured references, so they work only after the load command has run. A single click
 * toggles a menu by running one of two storyboards kept in the window's resources, while Escape or
 * a double-click closes the window.
 */
using IxroVo.ClassAlbumPlugin.Views;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace IxroVo.ClassAlbumPlugin.ViewModels
{
    /// <summary>
    /// 班级相册管理的图片轮播功能的ViewModel类
    /// </summary>
    public class SlideShowViewModel
    {
        #region 变量和属性
        /// <summary>
        /// Both are set by the load command and are null until it runs.
        /// </summary>
        private SlideShowWindow slideShowWindow;
        private UCSlideShow ucSlideShow;

        /// <summary>
        /// Starts false, so the first click on the control shows the menu.
        /// </summary>
        private bool isShowMenu = false;

        private List<SharePluginLibrary.Models.PhotoAndVideoModel> photoList;
        /// <summary>
        /// 轮播的图片集合
        /// 注意：属性设置，由控制调用此处前，先赋值，然后再加载此页面
        /// </summary>
        public List<SharePluginLibrary.Models.PhotoAndVideoModel> PhotoList
        {
            set { photoList = value; }
            get { return photoList; }
        }
        #endregion

        #region Command
        #region 加载命令
        /// <summary>
        /// 轮播窗口加载命令
        /// </summary>
        public ICommand SlideShowWindowLoadCommand
        {
            get
            {
                // Expects the command parameter to be the SlideShowWindow itself, and any other
                // type fails the cast. Each read of this property builds a new command instance.
                return new RelayCommand<object>(x =>
                    {
                        //轮播窗体
                        slideShowWindow = (SlideShowWindow)x;

                        //绑定关闭窗体事件——ESC退出
                        slideShowWindow.PreviewKeyUp += new System.Windows.Input.KeyEventHandler(slideShowWindow_KeyUp);

                        //轮播控件
                        ucSlideShow = (UCSlideShow)slideShowWindow.FindName("ucSlideShow");

                        //绑定菜单事件
                        ucSlideShow.MouseDown += new System.Windows.Input.MouseButtonEventHandler(ucSlideShow_MouseDown);
                        ucSlideShow.MouseDoubleClick += new MouseButtonEventHandler(ucSlideShow_MouseDoubleClick);

                        #region 获取原图地址构造轮播图片集合
                        // With no list assigned, the handlers are still attached but nothing
                        // plays.
                        if (photoList != null)
                        {
                            List<string> imgURIList = new List<string>();

                            foreach (SharePluginLibrary.Models.PhotoAndVideoModel imgModel in photoList)
                            {
                                // Only FileUrl is passed on; the other fields of each item are not
                                // used here.
                                imgURIList.Add(imgModel.FileUrl);
                            }

                            //绑定控件的图片集合属性
                            ucSlideShow.AdvertPicList = imgURIList;
                            //播放
                            ucSlideShow.Play();
                        }
                        #endregion
                    });
            }
        }
        #endregion
        #region 按钮命令

        /// <summary>
        /// 关闭命令
        /// </summary>
        public ICommand BtnCloseCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    slideShowWindow.Close();
                });
            }
        }
        /// <summary>
        /// 上一按钮命令
        /// </summary>
        public ICommand PreCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ucSlideShow.Pre();
                });
            }
        }

        /// <summary>
        /// 下一按钮命令
        /// </summary>
        public ICommand NextCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ucSlideShow.Next();
                });
            }
        }

        /// <summary>
        /// 播放按钮命令
        /// </summary>
        public ICommand PlayCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The parameter must be a boxed bool, such as a toggle's checked state. Null
                    // fails the unboxing.
                    bool isPlay = (bool)x;

                    if (isPlay)
                    {
                        //播放
                        ucSlideShow.Play();
                    }
                    else
                    {
                        //停止播放
                        ucSlideShow.Stop();
                    }
                });
            }
        }
        #endregion
        #endregion

        #region 事件
        /// <summary>
        /// 窗体关闭事件——ESC按钮关闭
        /// </summary>
        void slideShowWindow_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // This runs from the window's preview key-up event hooked at load, so it fires before
            // child controls handle the key.
            if (e.Key == Key.Escape)
                slideShowWindow.Close();
        }

        /// <summary>
        /// 轮播控件鼠标双击事件——窗口关闭
        /// </summary>
        void ucSlideShow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            slideShowWindow.Close();
        }

        /// <summary>
        /// 轮播控件鼠标点击事件——显示、隐藏菜单
        /// </summary>
        void ucSlideShow_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The flag is flipped first and then picks the storyboard: true plays
            // CheckedStoryboard and false plays UnCheckedStoryboard, so clicks alternate between
            // show and hide.
            isShowMenu = !isShowMenu;

            if (isShowMenu)
            {
                //获取显示菜单的动画
                Storyboard Checked = (Storyboard)slideShowWindow.Resources["CheckedStoryboard"];

                // The window is passed as the containing object so the storyboard's named targets
                // resolve within it.
                Checked.Begin(slideShowWindow);
            }
            else
            {
                //获取隐藏菜单的动画
                Storyboard UnChecked = (Storyboard)slideShowWindow.Resources["UnCheckedStoryboard"];

                UnChecked.Begin(slideShowWindow);
            }
        }
        #endregion
    }
}
