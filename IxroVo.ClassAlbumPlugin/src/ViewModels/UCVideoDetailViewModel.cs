/*
 * Drives a video detail view. It keeps the list of videos, the video currently shown and the text
 * of a comment being written, and it forwards playback to a player control found inside the view.
 * The player is only known after UCVideoDetailLoadedCommand runs, so a CurrentMovieModel set
 * earlier is played at load time, and later changes are played straight from the property setter.
 * Publishing builds a comment for the current video, posts it through APIHelper, and then either
 * clears the text or shows a failure message.
 */
using IxroVo.ClassAlbumPlugin.Views;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxroVo.ClassAlbumPlugin.ViewModels
{
    /// <summary>
    /// 视频详情：播放当前视频、同组视频缩略图和发表评论
    /// </summary>
    public class UCVideoDetailViewModel : ViewModelBase
    {
        #region 变量和属性
        //视频播放器，位于contentControl的模板中
        private UCVideoPlayer ucVideoPlayer;

        /// <summary>
        /// Only exposed through a getter and never replaced, so views bound to MovieList follow
        /// every change made to this same collection instance.
        /// </summary>
        private ObservableCollection<PhotoAndVideoModel> movieList = new ObservableCollection<PhotoAndVideoModel>();
        private PhotoAndVideoModel currentMovieModel;
        private string commentContent = string.Empty;

        /// <summary>
        /// 视频集合
        /// </summary>
        public ObservableCollection<PhotoAndVideoModel> MovieList
        {
            get { return movieList; }
        }

        /// <summary>
        /// 当前视频；控件加载后切换即播放
        /// </summary>
        public PhotoAndVideoModel CurrentMovieModel
        {
            get { return currentMovieModel; }
            set
            {
                currentMovieModel = value;
                RaisePropertyChanged("CurrentMovieModel");
                // A null value or a not-yet-found player only updates the binding. Playback for a
                // video selected before load is started by the loaded command instead.
                if (value != null && ucVideoPlayer != null)
                {
                    ucVideoPlayer.PlayVideo(value.FileUrl);
                }
            }
        }

        /// <summary>
        /// 发表评论内容
        /// </summary>
        public string CommentContent
        {
            get { return commentContent; }
            set
            {
                commentContent = value;
                RaisePropertyChanged("CommentContent");
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 视频详情加载，参数为视频详情控件
        /// </summary>
        public ICommand UCVideoDetailLoadedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The command parameter must be the UCVideoDetail control itself; any other
                    // object makes this cast throw.
                    UCVideoDetail ucVideoDetail = (UCVideoDetail)x;

                    //表情插入到评论内容
                    UCFaceList ucFaceList = (UCFaceList)ucVideoDetail.FindName("ucFaceList");
                    // Each selected face is appended to the end of the comment through the
                    // property, so the bound text box is refreshed.
                    ucFaceList.FaceSelected += face => CommentContent += face;

                    // The template is applied before Loaded, so the player can be found here.
                    ContentControl contentControl = (ContentControl)ucVideoDetail.FindName("contentControl");
                    ucVideoPlayer = (UCVideoPlayer)contentControl.Template.FindName("ucVideoPlayer", contentControl);

                    // Covers a video selected before the control loaded, when the setter could not
                    // yet reach the player.
                    if (currentMovieModel != null)
                    {
                        ucVideoPlayer.PlayVideo(currentMovieModel.FileUrl);
                    }
                });
            }
        }

        /// <summary>
        /// 发表评论
        /// </summary>
        public ICommand PublishCommentCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Null, empty or whitespace-only text is not sent; the InputComment prompt is
                    // shown instead.
                    if (!string.IsNullOrWhiteSpace(commentContent))
                    {
                        try
                        {
                            AddCommentModel comment = new AddCommentModel();
                            comment.CommentId = Guid.NewGuid().ToString();
                            comment.Content = commentContent;
                            comment.IsTeacher = 1;
                            // With no current video this line throws, and the catch below turns
                            // that into the CommentFail message.
                            comment.ObjectId = currentMovieModel.Id;
                            comment.ParentId = string.Empty;
                            comment.StudentId = string.Empty;
                            comment.UserId = ConfigBase.TeacherId;
                            comment.ObjectSenderId = currentMovieModel.AdderId;
                            comment.DynamicType = E_Dynamic_Type.其他;
                            object obj = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddComment, JsonHelper.ToJson(comment), null, APIMethod.GetCommentList);

                            // Any non-null result from Post counts as success and clears the
                            // input. A null result is reported as a failure and leaves the text in
                            // place for another try.
                            if (obj != null)
                            {
                                CommentContent = string.Empty;
                            }
                            else
                            {
                                IxroVoMessageBox.Show(Application.Current.Resources["CommentFail"].ToString() + "！");
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception is logged under this view model's type and then shown
                            // with the same CommentFail text as a null result, so the user sees
                            // one message for both cases.
                            LogHelper.Error(typeof(UCVideoDetailViewModel), ex);
                            IxroVoMessageBox.Show(Application.Current.Resources["CommentFail"].ToString() + "！");
                        }
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["InputComment"].ToString() + "！");
                    }
                });
            }
        }
        #endregion
    }
}
