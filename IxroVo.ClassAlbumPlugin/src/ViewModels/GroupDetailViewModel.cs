/*
 * Backs a detail window that shows one photo group's photos and videos one at a time, along with
 * the group's comment thread. The window's Loaded command blurs the owner window, finds the named
 * controls, sets isLoad and then shows the current item and loads comments. After that, every
 * assignment to CurrentPhotoAndVideoModel goes through LoadDetail, which re-syncs currentIndex and
 * switches between the image control and the video player. Arrow commands, drags on the content
 * area and deletes all move currentIndex within the list without wrapping. Every close path slides
 * the root grid off to the right, then stops video, removes the blur and closes the window. The
 * group, list and current item are read by the Loaded command, so they are expected to be set
 * before it runs.
 */
using IxroVo.ClassAlbumPlugin.Models;
using IxroVo.ClassAlbumPlugin.Views;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace IxroVo.ClassAlbumPlugin.ViewModels
{
    public class GroupDetailViewModel:ViewModelBase
    {
        #region 私有成员

        /// <summary>
        /// Set by the Loaded command. Its Owner carries the blur, and its Dispatcher brings comment
        /// results back from background tasks.
        /// </summary>
        private GroupDetailWindow groupDetailWindow = null;
        /// <summary>
        /// Position of the shown item in photoAndVideoList. LoadDetail resets it with IndexOf,
        /// while the arrow commands, da_Completed and DeleteCommand step it and clamp it to
        /// 0..Count-1.
        /// </summary>
        private int currentIndex = 0;

        /// <summary>
        /// Hosts the image and video player in its template. Its ActualWidth is the slide distance,
        /// and drag positions are measured relative to it.
        /// </summary>
        private ContentControl contentControl = null;
        private IxroVoImage ixrovoImage = null;
        private UCVideoPlayer ucVideoPlayer = null;

        /// <summary>
        /// False until the Loaded command has found the template parts. The
        /// CurrentPhotoAndVideoModel setter reads it to decide whether LoadDetail may run.
        /// </summary>
        private bool isLoad = false;

        private int resourceType = 0;

        /// <summary>
        /// Root panel moved by the swipe-to-close drag and animated off screen by
        /// ScreenTranslate(double).
        /// </summary>
        private Grid grid = null;

        private PhotoGroupModel selectedPhotoGroupModel = null;
        private PhotoAndVideoModel currentPhotoAndVideoModel = null;

        /// <summary>
        /// The items that navigation walks through. DeleteCommand removes the deleted item from it.
        /// </summary>
        private ObservableCollection<PhotoAndVideoModel> photoAndVideoList=new ObservableCollection<PhotoAndVideoModel>();
        /// <summary>
        /// Top-level comments only. Replies live in each comment's ChildComment, which the reply
        /// commands replace with a new list instead of editing it.
        /// </summary>
        private ObservableCollection<CommentModel> commentList=new ObservableCollection<CommentModel>();
        /// <summary>
        /// Bound input text for a new comment. It is cleared only after the server reply parses
        /// into a comment.
        /// </summary>
        private string commentContent = string.Empty;
        private string replyContent = string.Empty;

        #endregion

        /// <summary>
        /// 要查看服务器还是摄像头的照片
        /// </summary>
        public int ResourceType
        {
            get { return resourceType; }
            set { resourceType = value; }
        }

        /// <summary>
        /// 传入的选中照片
        /// </summary>
        public PhotoGroupModel SelectedPhotoGroupModel
        {
            get { return selectedPhotoGroupModel; }
            set
            {
                // Set after the window has made this its DataContext, so the group's bindings
                // (likes, comment count, the like command's parameter) need the notification.
                selectedPhotoGroupModel = value;
                RaisePropertyChanged("SelectedPhotoGroupModel");
            }
        }

        /// <summary>
        /// 当前图片
        /// </summary>
        public PhotoAndVideoModel CurrentPhotoAndVideoModel
        {
            get { return currentPhotoAndVideoModel; }
            set
            {
                currentPhotoAndVideoModel = value;
                RaisePropertyChanged("CurrentPhotoAndVideoModel");
                // Only after the Loaded command sets isLoad are ixrovoImage and ucVideoPlayer
                // found, so a value assigned before that is just stored, and the Loaded command
                // shows it through its own LoadDetail call.
                if (value != null && isLoad)
                {
                    LoadDetail();
                }
            }
        }

        /// <summary>
        /// 图片集合
        /// </summary>
        public ObservableCollection<PhotoAndVideoModel> PhotoAndVideoList
        {
            get { return photoAndVideoList; }
            set { photoAndVideoList = value; }
        }

        /// <summary>
        /// 评论列表
        /// </summary>
        public ObservableCollection<CommentModel> CommentList
        {
            get { return commentList; }
            set { commentList = value; }
        }

        /// <summary>
        /// 发表评论内容
        /// </summary>
        public string CommentContent
        {
            get { return commentContent; }
            set 
            { 
                commentContent=value;
                RaisePropertyChanged("CommentContent");
            }
        }

        /// <summary>
        /// 回复内容
        /// </summary>
        public string ReplyContent
        {
            get { return replyContent; }
            set
            {
                replyContent = value;
                RaisePropertyChanged("ReplyContent");
            }
        }

        /// <summary>
        /// 相册详情窗口
        /// </summary>
        public ICommand GroupDetailWindowLoadedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The command parameter is the window itself. The blur set on its Owner is
                    // removed only in X_Completed, so every close path in this class runs through
                    // the slide-out animation.
                    groupDetailWindow = x as GroupDetailWindow;

                    #region 虚化主窗口

                    BlurEffect effect = new BlurEffect();
                    effect.Radius = 6;
                    effect.KernelType = KernelType.Gaussian;
                    groupDetailWindow.Owner.Effect = effect;

                    #endregion

                    #region 获取子控件

                    // The root grid found here is the target of every close animation.
                    grid = groupDetailWindow.FindName("grid") as Grid;

                    Grid gridBg = groupDetailWindow.FindName("gridBg") as Grid;
                    // Background swipe-to-close is wired as plain event handlers, unlike the
                    // content drag, which uses the Mouse* commands.
                    gridBg.MouseDown += gridBg_MouseDown;
                    gridBg.MouseMove += gridBg_MouseMove;
                    gridBg.MouseUp += gridBg_MouseUp;
                    gridBg.MouseLeave += gridBg_MouseLeave;

                    contentControl = groupDetailWindow.FindName("contentControl") as ContentControl;

                    // Template parts can be found only after the template is applied, which is why
                    // this lookup happens in Loaded and why isLoad gates LoadDetail.
                    ixrovoImage = contentControl.Template.FindName("ixrovoImage",contentControl) as IxroVoImage;
                    ucVideoPlayer = contentControl.Template.FindName("ucVideoPlayer",contentControl) as UCVideoPlayer;

                    #endregion              

                    // Set before the first LoadDetail, so later assignments to
                    // CurrentPhotoAndVideoModel also reach LoadDetail.
                    isLoad = true;     

                    LoadDetail();
                    // Starts the background comment load. It returns at once, and results arrive
                    // later through the window's Dispatcher.
                    LoadCommentList();
                });
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public ICommand BtnClosedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Uses the grid's own Width as the target X, so the grid slides right by its
                    // full width before X_Completed closes the window.
                    ScreenTranslate(grid.Width);
                });
            }
        }

        /// <summary>
        /// 删除图片
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (IxroVoMessageBox.Show(Application.Current.Resources["IsDelete"].ToString() + "？", string.Empty, IxroVoMessageBoxButton.OKCancel, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.OK)
                    {
                        try
                        {
                            // The delete API takes a list of ids. Here it carries only the shown
                            // item.
                            List<string> idList = new List<string>() { currentPhotoAndVideoModel.Id };

                            object obj = null;

                            // Photos (IsPhotoOrVideo 0) and videos use different delete methods,
                            // and each is paired with its own album and class list methods in the
                            // last argument.
                            if (currentPhotoAndVideoModel.IsPhotoOrVideo == 0)
                            {
                                obj = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelPhoto, JsonHelper.ToJson(idList), null, new string[] { APIMethod.GetPhotoListByAlbum, APIMethod.GetPhotoListByClass });
                            }
                            else
                            {
                                obj = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelVideo, JsonHelper.ToJson(idList), null, new string[] { APIMethod.GetVideoListByAlbum, APIMethod.GetVideoListByClass });
                            }

                             if (obj != null && bool.Parse(obj.ToString()))
                             {
                                 // Broadcasts the deleted model through the default Messenger, so
                                 // any registered receiver can drop it too.
                                 Messenger.Default.Send<PhotoAndVideoModel>(currentPhotoAndVideoModel);
                                 IxroVoMessageBox.Show(Application.Current.Resources["DeleteSuccess"].ToString() + "！");
                             }
                             else
                             {
                                 IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                                 // A failed delete keeps the item in the viewer.
                                 return;
                             }

                            // currentIndex still points at the removed slot, so the item that
                            // followed moves into it. Example: A,B,C with B at index 1 deleted
                            // leaves A,C, and index 1 shows C. Deleting C at index 2 instead
                            // clamps the index to 1 and shows B.
                            photoAndVideoList.Remove(currentPhotoAndVideoModel);

                            if (photoAndVideoList.Count > 0)
                            {
                                if (currentIndex > photoAndVideoList.Count - 1)
                                {
                                    currentIndex = photoAndVideoList.Count - 1;
                                }
                                // Through the setter this runs LoadDetail, which recomputes
                                // currentIndex with IndexOf.
                                CurrentPhotoAndVideoModel = photoAndVideoList[currentIndex];
                            }
                            else
                            {
                                // With the list empty, the window slides out and closes.
                                ScreenTranslate(grid.Width);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(typeof(UCPhotoDetailViewModel), ex);

                            IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 添加点赞
        /// </summary>
        public ICommand AddGoodCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    PhotoGroupModel model=x as PhotoGroupModel;

                    try
                    {
                        // The like is sent as the configured TeacherId with an empty StudentId,
                        // addressed to the group's adder.
                        AddGoodModel good = new AddGoodModel()
                        {
                            DynamicType = E_Dynamic_Type.其他,
                            ObjectId = model.Id,
                            ObjectSenderId = model.AdderId,
                            UserId = ConfigBase.TeacherId,
                            StudentId = string.Empty
                        };

                        object obj = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddOrDelGood,JsonHelper.ToJson(good),null, new string[] { APIMethod.GetClassAlbumDynamic});

                        // The server toggles the like; the liked state and count flip only when
                        // it returns true. Non-boolean text throws, and the exception is logged
                        // without a message.
                        if (obj != null && bool.Parse(obj.ToString()))
                        {
                            model.IsPraise = !model.IsPraise;
                            model.PraiseCount += model.IsPraise ? 1 : -1;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(typeof(GroupDetailViewModel), ex);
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
                    // Empty or whitespace-only text shows a prompt and posts nothing.
                    if (!string.IsNullOrWhiteSpace(commentContent))
                    {
                        try
                        {
                            AddCommentModel comment = new AddCommentModel();
                            // The comment id is generated on the client as a new GUID.
                            comment.CommentId = Guid.NewGuid().ToString();
                            comment.Content = commentContent;
                            comment.IsTeacher = 1;
                            comment.ObjectId = selectedPhotoGroupModel.Id;
                            // An empty ParentId marks this as a top-level comment, unlike
                            // ReplyCommand, which sets it to the parent's CommentId.
                            comment.ParentId = string.Empty;
                            comment.StudentId = string.Empty;
                            comment.UserId = ConfigBase.TeacherId;
                            comment.ObjectSenderId = selectedPhotoGroupModel.AdderId;
                            comment.DynamicType = E_Dynamic_Type.其他;
                            object obj = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddComment,JsonHelper.ToJson(comment),null, new string[] { APIMethod.GetCommentList });

                            if (obj != null)
                            {
                                // The server reply is parsed as the stored comment. If parsing
                                // yields null, nothing is added, the input is kept and no message
                                // is shown.
                                CommentModel model = JsonHelper.ToObject<CommentModel>(obj.ToString());
                                if (model != null)
                                {
                                    commentList.Add(model);
                                    // Appended at the end of the thread, and only top-level
                                    // comments raise the group's CommentCount.
                                    selectedPhotoGroupModel.CommentCount += 1;
                                    CommentContent = string.Empty;
                                }
                            }
                            else
                            {
                                IxroVoMessageBox.Show(Application.Current.Resources["CommentFail"].ToString() + "！");
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(typeof(GroupDetailViewModel), ex);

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

        /// <summary>
        /// 回复评论
        /// </summary>
        public ICommand ReplyCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    if (!string.IsNullOrWhiteSpace(replyContent))
                    {
                        // The parameter is the comment being replied to.
                        CommentModel model = x as CommentModel;

                        try
                        {
                            AddCommentModel comment = new AddCommentModel();
                            comment.CommentId = Guid.NewGuid().ToString();
                            comment.Content = replyContent;
                            comment.IsTeacher = 1;
                            comment.ObjectId = selectedPhotoGroupModel.Id;
                            comment.ParentId = model.CommentId;
                            comment.StudentId = string.Empty;
                            comment.UserId = ConfigBase.TeacherId;
                            // The reply is addressed to the parent comment's sender, not the
                            // group's adder.
                            comment.ObjectSenderId = model.SenderId;
                            comment.DynamicType = E_Dynamic_Type.其他;
                            object obj = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddComment,JsonHelper.ToJson(comment),null, new string[] { APIMethod.GetCommentList });

                            if (obj != null)
                            {
                                CommentModel child = JsonHelper.ToObject<CommentModel>(obj.ToString());
                                if (child != null)
                                {
                                    // The child list is copied, the new reply is put first and the
                                    // whole list is assigned back, so newest replies lead.
                                    // CommentCount stays unchanged for replies.
                                    List<CommentModel> childList = model.ChildComment.ToList();
                                    childList.Insert(0, child);
                                    model.ChildComment = childList;
                                    ReplyContent = string.Empty;
                                }
                            }
                            else
                            {
                                IxroVoMessageBox.Show(Application.Current.Resources["ReplyError"].ToString() + "！");
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(typeof(GroupDetailViewModel), ex);
                            IxroVoMessageBox.Show(Application.Current.Resources["ReplyError"].ToString() + "！");
                        }
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["InputReply"].ToString() + "！");
                    }
                });
            }
        }

        /// <summary>
        /// 删除自己的回复
        /// </summary>
        public ICommand DeleteReplyCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    if (IxroVoMessageBox.Show(Application.Current.Resources["IsDelete"].ToString() + "？", "提示", IxroVoMessageBoxButton.OKCancel, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.OK)
                    {
                        CommentModel model = x as CommentModel;
                        try
                        {
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            // The comment id and user id go as parameters rather than as a JSON
                            // body, and DeleteCommentCommand sends the same shape.
                            dic.Add("commentId", model.CommentId);
                            dic.Add("userId", ConfigBase.TeacherId);

                            object obj = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelComment, null, dic, new string[] { APIMethod.GetCommentList });

                            if (obj != null && bool.Parse(obj.ToString()))
                            {
                                // Searches one level deep for the top-level comment whose
                                // ChildComment holds a reply with the same CommentId. If none is
                                // found, success is still reported, but nothing on screen changes.
                                CommentModel parent = commentList.FirstOrDefault(t => t.ChildComment.FirstOrDefault(c => c.CommentId == model.CommentId) != null);
                                if (parent != null)
                                {
                                    List<CommentModel> list = parent.ChildComment.ToList();
                                    list.Remove(model);
                                    parent.ChildComment = list;
                                }
                                IxroVoMessageBox.Show(Application.Current.Resources["DeleteSuccess"].ToString() + "！");
                            }
                            else
                            {
                                IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(typeof(GroupDetailViewModel), ex);
                            IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 删除自己的评论
        /// </summary>
        public ICommand DeleteCommentCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    if (IxroVoMessageBox.Show(Application.Current.Resources["IsDelete"].ToString() + "？", "提示", IxroVoMessageBoxButton.OKCancel, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.OK)
                    {
                        CommentModel model = x as CommentModel;
                        try
                        {
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            dic.Add("commentId", model.CommentId);
                            dic.Add("userId", ConfigBase.TeacherId);

                            object obj = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelComment, null, dic, new string[] { APIMethod.GetCommentList });

                            if (obj != null && bool.Parse(obj.ToString()))
                            {
                                // Removes the top-level comment and lowers CommentCount by exactly
                                // 1, whatever replies it had.
                                commentList.Remove(model);
                                selectedPhotoGroupModel.CommentCount -= 1;
                                IxroVoMessageBox.Show(Application.Current.Resources["DeleteSuccess"].ToString() + "！");
                            }
                            else
                            {
                                IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(typeof(GroupDetailViewModel), ex);
                            IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 上一张
        /// </summary>
        public ICommand LineLeftCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Stepping clamps rather than wraps. At the first item the same model is
                    // assigned again, and the setter reloads it through LoadDetail.
                    currentIndex--;

                    if (currentIndex < 0)
                    {
                        currentIndex = 0;
                    }

                    CurrentPhotoAndVideoModel = photoAndVideoList[currentIndex];
                });
            }
        }

        /// <summary>
        /// 下一张
        /// </summary>
        public ICommand LineRightCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    currentIndex++;

                    // Example: Count 3 and index 2 gives 3 here, which is clamped back to 2.
                    if (currentIndex > photoAndVideoList.Count - 1)
                    {
                        currentIndex = photoAndVideoList.Count - 1;
                    }

                    CurrentPhotoAndVideoModel = photoAndVideoList[currentIndex];
                });
            }
        }

        #region 图片切换

        /// <summary>
        /// screenNum is -1 for previous, 0 to stay and 1 for next. screenTime is the slide length
        /// in ms, and swicthOffsetPixel is the minimum drag in px that counts as a swipe.
        /// </summary>
        private int screenNum = 0;
        private int screenTime = 500;
        private bool isSwitchMove = false;
        private double switchStartX;
        private int swicthOffsetPixel = 5;
        private double switchStartTranslateX = 0;

        public ICommand MouseDownCommand
        {
            get
            {
                return new RelayCommand(() => 
                {
                    // The drag start is taken relative to contentControl, and the offset starts
                    // from 0 on each press.
                    switchStartX = Mouse.GetPosition(contentControl).X;
                    switchStartTranslateX = 0;
                    isSwitchMove = true;
                });
            }
        }

        public ICommand MouseMoveCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The parameter is the element being dragged. Each move gives it a new
                    // TranslateTransform, so it follows the pointer horizontally.
                    var element = (FrameworkElement)x;

                    if (isSwitchMove)
                    {
                        double tranlateX = Mouse.GetPosition(contentControl).X - switchStartX;

                        double currentValue = switchStartTranslateX + tranlateX;

                        //窗体移动
                        element.RenderTransform = new TranslateTransform(currentValue, 0);
                    }
                });
            }
        }

        public ICommand MouseUpCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    var element = (FrameworkElement)x;

                    // A release ends the drag. MouseLeaveCommand repeats the same logic, so
                    // leaving the element mid-drag also settles the item.
                    if (isSwitchMove)
                    {
                        isSwitchMove = false;
                        double offsetX = Mouse.GetPosition(contentControl).X - switchStartX;
                        // A drag of 5 px or less counts as a click and does nothing. Only a drag
                        // beyond 50 px in either direction sets screenNum; a drag of 6 to 50 px
                        // leaves it 0, so the item slides back into place.
                        if (Math.Abs(offsetX) > swicthOffsetPixel)
                        {
                            screenNum = 0;
                            if (offsetX > 50)
                            {
                                screenNum = -1;
                            }
                            else if (offsetX < -50)
                            {
                                screenNum = 1;
                            }
                            // Animates the element's current TranslateTransform, which
                            // MouseMoveCommand set during the drag.
                            ScreenTranslate(element);
                        }
                    }
                });
            }
        }

        public ICommand MouseLeaveCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    var element = (FrameworkElement)x;

                    if (isSwitchMove)
                    {
                        isSwitchMove = false;
                        double offsetX = Mouse.GetPosition(contentControl).X - switchStartX;
                        if (Math.Abs(offsetX) > swicthOffsetPixel)
                        {
                            screenNum = 0;
                            if (offsetX > 50)
                            {
                                screenNum = -1;
                            }
                            else if (offsetX < -50)
                            {
                                screenNum = 1;
                            }
                            ScreenTranslate(element);
                        }
                    }
                });
            }
        }

        private void ScreenTranslate(FrameworkElement iElement)
        {
            // Target offset is the opposite of screenNum times the width. Example: with width 800,
            // a left drag (screenNum 1) animates to -800, a right drag (-1) animates to +800, and
            // screenNum 0 returns to 0.
            double num = -screenNum * contentControl.ActualWidth;
            double time = screenTime;

            DoubleAnimation x = new DoubleAnimation(num, TimeSpan.FromMilliseconds(time));
            x.Completed += da_Completed;
            // HoldEnd keeps the element at the final offset after the animation. For a photo,
            // LoadDetail then gives ixrovoImage a fresh zero TranslateTransform.
            x.FillBehavior = FillBehavior.HoldEnd;
            iElement.RenderTransform.BeginAnimation(TranslateTransform.XProperty, x);
        }

        /// <summary>
        /// Runs when the slide animation ends. A negative screenNum steps back, a positive one steps
        /// forward and 0 stays, and both steps are clamped so the first and last items never wrap
        /// around.
        /// </summary>
        private void da_Completed(object sender, EventArgs e)
        {
            if (screenNum < 0)
            {
                currentIndex--;

                if (currentIndex < 0)
                {
                    currentIndex = 0;
                }

                // The setter runs LoadDetail for the new item. When screenNum is 0, nothing is
                // reassigned.
                CurrentPhotoAndVideoModel = photoAndVideoList[currentIndex];
     
            }
            else if (screenNum > 0)
            {
                currentIndex++;

                if (currentIndex > photoAndVideoList.Count - 1)
                {
                    currentIndex = photoAndVideoList.Count - 1;
                }

                CurrentPhotoAndVideoModel = photoAndVideoList[currentIndex];
            }
        }

        #endregion

        #region 窗体关闭

        /// <summary>
        /// State for swipe-to-close on the background. startX is measured relative to the window,
        /// and only a rightward drag beyond offsetPixel moves or closes the grid.
        /// </summary>
        private bool isMove = false;
        private int offsetPixel = 5;
        private double startX;
        private double startTranslateX = 0;

        private void gridBg_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (isMove)
            {
                isMove = false;

                //根据偏移量判断是否关闭窗口
                double tranlateX = e.GetPosition(groupDetailWindow).X - startX;

                // A leftward drag, or one of 5 px or less, neither closes the window nor moved the
                // grid.
                if (tranlateX > offsetPixel)
                {
                    ScreenTranslate(grid.Width);
                }
            }
        }

        private void gridBg_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                double tranlateX = e.GetPosition(groupDetailWindow).X - startX;

                if (tranlateX > offsetPixel)
                {
                    // startTranslateX stays 0, so the grid offset equals the drag distance.
                    double currentValue = startTranslateX + tranlateX;
                    //窗体移动
                    grid.RenderTransform = new TranslateTransform(currentValue, 0);
                }
            }
        }

        private void gridBg_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any press on the background starts tracking, and mouse up or leave ends it.
            startX = e.GetPosition(groupDetailWindow).X;
            isMove = true;
        }

        private void gridBg_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isMove)
            {
                isMove = false;

                //根据偏移量判断是否关闭窗口
                double tranlateX = e.GetPosition(groupDetailWindow).X - startX;

                if (tranlateX > offsetPixel)
                {
                    ScreenTranslate(grid.Width);
                }
            }
        }

        private void ScreenTranslate(double iTranslateX)
        {
            //窗口移出屏幕
            DoubleAnimation d = new DoubleAnimation(iTranslateX, TimeSpan.FromMilliseconds(200));

            d.Completed += X_Completed;

            d.FillBehavior = FillBehavior.HoldEnd;

            grid.RenderTransform.BeginAnimation(TranslateTransform.XProperty, d);
        }

        private void X_Completed(object sender, EventArgs e)
        {
            // The player is stopped before closing, and the owner's blur is cleared before the
            // window goes away.
            ucVideoPlayer.StopVideo();

            //关闭虚化
            groupDetailWindow.Owner.Effect = null;

            groupDetailWindow.Close();
        }

        #endregion

        /// <summary>
        /// 加载评论
        /// </summary>
        private void LoadCommentList()
        {           
            //读取缓存
            Task<ReturnDicModel> task1 = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> dicPara = new Dictionary<string, string>();
                dicPara.Add("objectId", selectedPhotoGroupModel.Id);
                dicPara.Add("visitorId", ConfigBase.TeacherId);

                // Runs on a pool thread. Reads any cached comment list for this group and visitor,
                // and returns null when there is none.
                string cacheJson = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCommentList, dicPara);

                if (!string.IsNullOrEmpty(cacheJson))
                {
                    List<CommentModel> cacheList = JsonHelper.ToObject<List<CommentModel>>(cacheJson);
                    return new ReturnDicModel(cacheList, cacheJson, false);
                }
                return null;
            });

            //显示缓存
            Task<ReturnDicModel> task2 = task1.ContinueWith(t =>
            {
                // Only UI work is sent to the Dispatcher. The continuation returns the cache
                // result at once, without waiting for it to be shown.
                groupDetailWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    
                    if (t.Result!=null)
                    {
                        ShowCommentList(t.Result);
                    }
                }));
                

                return t.Result;
            });

            //异步加载
            Task<ReturnDicModel> task3 = task2.ContinueWith(t =>
            {
                Dictionary<string, string> dicPara = new Dictionary<string, string>();
                dicPara.Add("objectId", selectedPhotoGroupModel.Id);
                dicPara.Add("visitorId", ConfigBase.TeacherId);

                // Runs after the cache step and fetches the live list from the server on a pool
                // thread.
                object obj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCommentList, dicPara);
                if (obj != null)
                {
                    List<CommentModel> list = JsonHelper.ToObject<List<CommentModel>>(obj.ToString());


                    // Raw JSON is compared with the cached text. Example: if the server returns
                    // exactly the cached string, IsSameWithCache is true and the list already
                    // shown from cache is left alone. If there was no cache, the flag is false.
                    return new ReturnDicModel(list, obj.ToString(), t.Result != null && obj.ToString() == t.Result.JsonValue);
                }
                return null;
            });

            //显示异步加载
            task3.ContinueWith(t =>
            {
                groupDetailWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        ShowCommentList(t.Result);
                    }
                    else
                    {
                        // A null server reply shows a load failure even when cached comments are
                        // already on screen.
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                }));
            });
        }

        private void ShowCommentList(ReturnDicModel result)
        {
            // When server data matches the cache, the refill is skipped. Otherwise the same
            // collection is cleared and refilled, so bindings to CommentList keep working.
            if (!result.IsSameWithCache)
            {
                commentList.Clear();
                foreach (var model in result.Vaule as List<CommentModel>)
                {
                    commentList.Add(model);
                }
            }
        }

        private void LoadDetail()
        {
            // Keeps navigation aligned with whichever item was assigned, including the first one.
            // An item missing from the list gives -1, and the next right step from there lands on
            // index 0.
            currentIndex = photoAndVideoList.IndexOf(currentPhotoAndVideoModel);

            switch (currentPhotoAndVideoModel.IsPhotoOrVideo)
            {
                case 0:
                    // A video shown before this photo stops playing.
                    ucVideoPlayer.StopVideo();
                    ixrovoImage.RenderTransform = new TranslateTransform(0, 0);
                    ixrovoImage.EJImageUrl = currentPhotoAndVideoModel.FileUrl;
                    break;

                case 1:
                    // Only the player is started for a video, and IsPhotoOrVideo values other than
                    // 0 and 1 change nothing.
                    ucVideoPlayer.PlayVideo(currentPhotoAndVideoModel.FileUrl);
                    break;
            }
        }
    }
}
