/*
 * Shows a preview of one class activity and lets a teacher comment on it. The load command takes
 * named elements from the hosting view, then either renders a section list the caller already
 * supplied or loads the activity and its comments. Loading shows cached responses first and then
 * server responses. Sections are drawn as paragraphs in a rich text box: text becomes a run and
 * photos become images. The commands post, reply to and delete comments through the API, updating
 * the shared comment collection, and broadcast added or deleted top-level comments as keyed
 * dictionaries through the default messenger.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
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
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace IxroVo.SharePluginLibrary.ViewModels
{
    public class PreviewActivityViewModel : ViewModelBase
    {
        #region properties
        /// <summary>
        /// View references assigned by UCPreviewActivityLoadCommand; the loading and rendering
        /// methods dereference them, so that command must run before anything else here.
        /// </summary>
        UCPreviewActivity ucPreviewActivity = null;
        RichTextBox flowDocument = null;
        IxroVoSprocketProgressBar ixrovoProgressBar = null;
        /// <summary>
        /// When true, PreviewActivity draws the current SectionList without any API calls; when
        /// false it loads the activity by ActivityId. It raises no change notification, so set it
        /// before the load command runs.
        /// </summary>
        private bool isPreview = false;
        public bool IsPreview
        {
            get
            {
                return this.isPreview;
            }
            set
            {
                this.isPreview = value;
            }
        }

        /// <summary>
        /// Used as the activityId and objectId query parameters when loading, and as ObjectId on
        /// every comment and reply posted.
        /// </summary>
        private string activityId = string.Empty;
        public string ActivityId
        {
            get
            {
                return this.activityId;
            }
            set
            {
                this.activityId = value;
            }
        }

        /// <summary>
        /// Overwritten from the loaded activity's SenderId and sent as ObjectSenderId on top-level
        /// comments.
        /// </summary>
        private string adderId = string.Empty;
        public string AdderId
        {
            get
            {
                return this.adderId;
            }
            set
            {
                this.adderId = value;
            }
        }

        private string activityTitle = string.Empty;
        public string ActivityTitle
        {
            get
            {
                return this.activityTitle;
            }
            set
            {
                this.activityTitle = value;
                this.RaisePropertyChanged("ActivityTitle");
            }
        }

        /// <summary>
        /// Holds the sections that ShowActivity renders in order; a null list leaves the document
        /// untouched.
        /// </summary>
        private List<ClassActivitySectionModel> sectionList;
        public List<ClassActivitySectionModel> SectionList
        {
            get
            {
                return this.sectionList;
            }
            set
            {
                this.sectionList = value;
            }
        }

        /// <summary>
        /// Bound comment collection; loading clears and refills this same instance instead of
        /// assigning a new one, because the CommentList setter raises no change notification.
        /// </summary>
        private ObservableCollection<CommentModel> commentList = new ObservableCollection<CommentModel>();
        public ObservableCollection<CommentModel> CommentList
        {
            get
            {
                return this.commentList;
            }
            set
            {
                this.commentList = value;
            }
        }

        /// <summary>
        /// Raises change notification so that resetting it to empty after a successful post also
        /// clears the bound input.
        /// </summary>
        private string commentContent = string.Empty;
        public string CommentContent
        {
            get
            {
                return this.commentContent;
            }
            set
            {
                this.commentContent = value;
                this.RaisePropertyChanged("CommentContent");
            }
        }

        private string replyContent = string.Empty;
        public string ReplyContent
        {
            get
            {
                return this.replyContent;
            }
            set
            {
                this.replyContent = value;
                this.RaisePropertyChanged("ReplyContent");
            }
        }


        #endregion


        /// <summary>
        /// Expects the command parameter to be the UCPreviewActivity view itself; any other object
        /// fails the cast.
        /// </summary>
        public ICommand UCPreviewActivityLoadCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The view must name its elements "ixrovoProgressBar" and "flowDocument".
                    // FindName returns null otherwise, and later use of these fields would fail.
                    ucPreviewActivity = (UCPreviewActivity)x;
                    ixrovoProgressBar = (IxroVoSprocketProgressBar)ucPreviewActivity.FindName("ixrovoProgressBar");
                    flowDocument = (RichTextBox)ucPreviewActivity.FindName("flowDocument");
                    // Called only after both fields are assigned, because both preview paths use
                    // the rich text box and the load path also shows the progress bar.
                    PreviewActivity();
                });
            }
        }

        public ICommand PublishCommentCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Whitespace-only input is rejected with a prompt and no request is sent.
                    if (!string.IsNullOrWhiteSpace(this.commentContent))
                    {
                        AddCommentModel model = new AddCommentModel();
                        model.CommentId = Guid.NewGuid().ToString();
                        model.Content = this.commentContent;
                        model.IsTeacher = 1;
                        model.ObjectId = activityId;
                        // An empty ParentId, unlike the reply command, which puts the parent
                        // comment's id here, posts this as a top-level comment addressed to the
                        // activity's sender.
                        model.ParentId = string.Empty;
                        model.StudentId = string.Empty;
                        model.UserId = ConfigBase.TeacherId;
                        model.ObjectSenderId = adderId;
                        model.DynamicType = E_Dynamic_Type.HONORROLE;
                        // A null result is treated as failure; otherwise the result's text is
                        // parsed as the created CommentModel.
                        object objModel = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddComment, JsonHelper.ToJson(model), null, new string[] { APIMethod.GetCommentList });
                        if (objModel != null)
                        {
                            CommentModel commentModel = JsonHelper.ToObject<CommentModel>(objModel.ToString());
                            // Appended locally so the new comment appears without reloading the
                            // list.
                            this.commentList.Add(commentModel);
                            this.CommentContent = string.Empty;
                            //发送通知
                            Dictionary<string, CommentModel> msg = new Dictionary<string, CommentModel>();
                            msg.Add("AddComment", commentModel);
                            // Listeners subscribed to Dictionary<string, CommentModel> see the key
                            // "AddComment" with the created comment.
                            Messenger.Default.Send<Dictionary<string, CommentModel>>(msg);
                        }
                        else
                        {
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
        /// Uses the single shared ReplyContent, so a reply goes to whichever comment's button
        /// passed itself as the parameter.
        /// </summary>
        public ICommand ReplyCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    if (!string.IsNullOrWhiteSpace(this.replyContent))
                    {
                        // The parameter must be the parent CommentModel; its CommentId and
                        // SenderId become the reply's ParentId and ObjectSenderId.
                        CommentModel commentModel = (CommentModel)x;
                        AddCommentModel model = new AddCommentModel();
                        model.CommentId = Guid.NewGuid().ToString();
                        model.Content = this.replyContent;
                        model.IsTeacher = 1;
                        model.ObjectId = activityId;
                        model.ParentId = commentModel.CommentId;
                        model.StudentId = string.Empty;
                        model.UserId = ConfigBase.TeacherId;
                        model.ObjectSenderId = commentModel.SenderId;
                        model.DynamicType = E_Dynamic_Type.HONORROLE;

                        object objModel = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddComment, JsonHelper.ToJson(model), null, new string[] { APIMethod.GetCommentList });
                        if (objModel != null)
                        {
                            CommentModel resultModel = JsonHelper.ToObject<CommentModel>(objModel.ToString());
                            // Copies the children, puts the new reply at index 0 so it is listed
                            // first, and assigns the copy back to ChildComment. Example: children
                            // [A, B] become [R, A, B].
                            List<CommentModel> childList = commentModel.ChildComment.ToList();
                            childList.Insert(0, resultModel);
                            commentModel.ChildComment = childList;
                            this.ReplyContent = string.Empty;
                        }
                        else
                        {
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
        /// After a Yes confirmation, deletes a reply on the server and removes it from its parent's
        /// child list. No messenger notice is sent, unlike deleting a top-level comment.
        /// </summary>
        public ICommand DeleteReplyCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    if (IxroVoMessageBox.Show(Application.Current.Resources["IsDelete"].ToString() + "？", "提示", IxroVoMessageBoxButton.YesNo, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.Yes)
                    {
                        CommentModel model = (CommentModel)x;
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("commentId", model.CommentId);
                        dic.Add("userId", ConfigBase.TeacherId);
                        // The comment id and teacher id go as parameters with a null body; the
                        // result is only tested for the text true.
                        object objModel = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelComment, null, dic, new string[] { APIMethod.GetCommentList });
                        // Only a response that reads true removes the reply; any other text
                        // shows the error box.
                        bool deleted;
                        if (objModel != null && bool.TryParse(objModel.ToString(), out deleted) && deleted)
                        {
                            // Looks for the top-level comment that holds a child with the same
                            // CommentId; replies under a parent not in commentList are found
                            // nowhere and are left unchanged locally.
                            var parent = commentList.FirstOrDefault(t => t.ChildComment.FirstOrDefault(c => c.CommentId == model.CommentId) != null);
                            if (parent != null)
                            {
                                // The removal runs on a copy that is then assigned back, the same
                                // pattern the reply command uses when adding.
                                List<CommentModel> childList = parent.ChildComment.ToList();
                                childList.Remove(model);
                                parent.ChildComment = childList;
                            }
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Same confirmation and delete request as DeleteReplyCommand, but it removes a top-level
        /// comment from commentList and broadcasts the removal.
        /// </summary>
        public ICommand DeleteCommentCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    if (IxroVoMessageBox.Show(Application.Current.Resources["IsDelete"].ToString() + "？", "提示", IxroVoMessageBoxButton.YesNo, IxroVoMessageBoxImage.Question) == IxroVoMessageBoxResult.Yes)
                    {
                        CommentModel model = (CommentModel)x;
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("commentId", model.CommentId);
                        dic.Add("userId", ConfigBase.TeacherId);
                        object objModel = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.DelComment, null, dic, new string[] { APIMethod.GetCommentList });
                        bool deleted;
                        if (objModel != null && bool.TryParse(objModel.ToString(), out deleted) && deleted)
                        {
                            commentList.Remove(model);
                            //发送通知
                            Dictionary<string, CommentModel> msg = new Dictionary<string, CommentModel>();
                            // Listeners tell this apart from an added comment by the key
                            // "DeleteComment".
                            msg.Add("DeleteComment", model);
                            Messenger.Default.Send<Dictionary<string, CommentModel>>(msg);
                        }
                        else
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["DeleteError"].ToString() + "！");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Runs a four-step task chain: read cache, show cache on the UI thread, fetch from server,
        /// show server data on the UI thread. The progress bar stays visible until the last step.
        /// </summary>
        private void LoadActivityDetail()
        {
            ixrovoProgressBar.Visibility = Visibility.Visible;
            // Runs on a worker thread. Both entries start as null and are filled only from
            // non-empty cache text, always marked as differing from the cache so they are drawn.
            Task<Dictionary<string, ReturnDicModel>> localTask = Task.Factory.StartNew(() =>
            {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("ActivityModel", null);
                dicResult.Add("CommentList", null);
                Dictionary<string, string> parmeter = new Dictionary<string, string>();
                parmeter.Add("activityId", activityId);
                parmeter.Add("teacherId", ConfigBase.TeacherId);
                string cacheContent = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetClassActivity, parmeter);
                if (!string.IsNullOrEmpty(cacheContent))
                {
                    dicResult["ActivityModel"] = new ReturnDicModel(JsonHelper.ToObject<ClassActivityModel>(cacheContent), cacheContent, false);
                }
                parmeter = new Dictionary<string, string>();
                parmeter.Add("objectId", activityId);
                parmeter.Add("visitorId", ConfigBase.TeacherId);
                string cacheCommentContent = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCommentList, parmeter);
                if (!string.IsNullOrEmpty(cacheCommentContent))
                {
                    dicResult["CommentList"] = new ReturnDicModel(JsonHelper.ToObject<List<CommentModel>>(cacheCommentContent), cacheCommentContent, false);
                }
                return dicResult;
            });
            // BeginInvoke only queues the UI update, so the server fetch in the next step can
            // start before the cached data is drawn. The cached result is passed through for
            // comparison.
            Task<Dictionary<string, ReturnDicModel>> result = localTask.ContinueWith(t =>
            {
                ucPreviewActivity.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result["ActivityModel"] != null || t.Result["CommentList"] != null)
                    {
                        ShowAcitvityDetail(t.Result);
                    }
                }));
                return t.Result;
            });
            // Fetches the activity and the comment list from the server with the same parameters
            // used for the cache lookup.
            Task<Dictionary<string, ReturnDicModel>> serverTask = result.ContinueWith(t =>
            {
                Dictionary<string, ReturnDicModel> dicResult = new Dictionary<string, ReturnDicModel>();
                dicResult.Add("ActivityModel", null);
                dicResult.Add("CommentList", null);
                Dictionary<string, string> parmeter = new Dictionary<string, string>();
                parmeter.Add("activityId", activityId);
                parmeter.Add("teacherId", ConfigBase.TeacherId);
                object resultModel = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetClassActivity, parmeter);
                if (resultModel != null)
                {
                    // IsSameWithCache is true only when a cached entry existed and its JSON text
                    // equals the server text exactly. Example: cache "X" and server "X" give true;
                    // no cache, or "X" against "Y", gives false.
                    dicResult["ActivityModel"] = new ReturnDicModel(JsonHelper.ToObject<ClassActivityModel>(resultModel.ToString()), resultModel.ToString(), t.Result["ActivityModel"] != null && resultModel.ToString() == t.Result["ActivityModel"].JsonValue);
                }
                parmeter = new Dictionary<string, string>();
                parmeter.Add("objectId", activityId);
                parmeter.Add("visitorId", ConfigBase.TeacherId);
                object commentResultModel = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCommentList, parmeter);
                if (commentResultModel != null)
                {
                    dicResult["CommentList"] = new ReturnDicModel(JsonHelper.ToObject<List<CommentModel>>(commentResultModel.ToString()), commentResultModel.ToString(), t.Result["CommentList"] != null && commentResultModel.ToString() == t.Result["CommentList"].JsonValue);
                }
                return dicResult;
            });
            // Runs after the server fetch and moves display work back to the dispatcher, since the
            // view's controls cannot be touched from the worker thread.
            serverTask.ContinueWith(t =>
            {
                ucPreviewActivity.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A failure message appears only when neither the activity nor the comments
                    // came back from the server. Cached data shown earlier stays on screen.
                    if (t.Result["ActivityModel"] == null && t.Result["CommentList"] == null)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    // Entries that match the cache are skipped inside ShowAcitvityDetail, so
                    // identical server data does not redraw the document or rebuild the comments.
                    ShowAcitvityDetail(t.Result);
                    ixrovoProgressBar.Visibility = Visibility.Hidden;
                }));
            });
        }
        /// <summary>
        /// Applies each non-null entry whose IsSameWithCache is false; the activity and the comment
        /// list are handled independently.
        /// </summary>
        private void ShowAcitvityDetail(Dictionary<string, ReturnDicModel> dicResult)
        {
            // Taking the activity sets the sender id used by new comments, the title and a copied
            // section list, then redraws the document.
            if (dicResult["ActivityModel"] != null && dicResult["ActivityModel"].IsSameWithCache == false)
            {
                ClassActivityModel model = (ClassActivityModel)dicResult["ActivityModel"].Vaule;
                this.AdderId = model.SenderId;
                this.ActivityTitle = model.Title;
                this.SectionList = model.SectionList.ToList();
                ShowActivity();
            }
            if (dicResult["CommentList"] != null && dicResult["CommentList"].IsSameWithCache == false)
            {
                // Cleared and refilled in server order so the bound view sees each change on the
                // same collection.
                commentList.Clear();
                foreach (var item in (List<CommentModel>)dicResult["CommentList"].Vaule)
                {
                    commentList.Add((item));
                }
            }
        }

        #region methods

        /// <summary>
        /// 预览
        /// </summary>
        private void PreviewActivity()
        {
            // In preview mode nothing is fetched and the view shows only what SectionList already
            // holds, without comments.
            if (!this.isPreview)
            {
                LoadActivityDetail();
            }
            else
            {
                ShowActivity();
            }
        }

        /// <summary>
        /// 显示教学活动
        /// </summary>
        private void ShowActivity()
        {
            // Clearing first makes each call replace the previous rendering instead of appending
            // to it.
            if (this.sectionList != null)
            {
                flowDocument.Document.Blocks.Clear();
                Paragraph lastP = null;
                foreach (var item in this.sectionList)
                {
                    if (item.IsPhoto == 0)
                    {
                        Run r = new Run(item.Content);
                        r.FontFamily = new FontFamily("Microsoft YaHei");
                        Paragraph p = new Paragraph();
                        p.Margin = new Thickness(10, 0, 10, 0);
                        p.Inlines.Add(r);
                        // The first block is added to the empty document and each later one is
                        // inserted after the one before it, which keeps section order. Example:
                        // sections [text, photo, text] give blocks P1, P2 after P1, P3 after P2.
                        if (lastP == null)
                        {
                            flowDocument.Document.Blocks.Add(p);
                        }
                        else
                        {
                            flowDocument.Document.Blocks.InsertAfter(lastP, p);
                        }
                        lastP = p;
                    }
                    else // 图片
                    {
                        Image image = new Image();
                        image.Stretch = Stretch.Uniform;
                        image.Margin = new Thickness(10, 5, 10, 5);
                        BitmapImage bi3 = new BitmapImage();
                        bi3.BeginInit();
                        string url = item.PhotoUrl;
                        if (!string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                        {
                            url = url.Replace(ConfigBase.FileServerAddress, string.Empty);
                            url = "http://" + ConfigBase.UDPServerAddress + url;
                        }
                        // RelativeOrAbsolute accepts the URL whether or not it carries a scheme;
                        // the bitmap is set up between BeginInit and EndInit, then shown as a
                        // paragraph of its own.
                        bi3.UriSource = new Uri(url, UriKind.RelativeOrAbsolute);
                        bi3.EndInit();
                        image.Source = bi3;

                        Paragraph p = new Paragraph();
                        p.Inlines.Add(image);
                        if (lastP == null)
                        {
                            flowDocument.Document.Blocks.Add(p);
                        }
                        else
                        {
                            flowDocument.Document.Blocks.InsertAfter(lastP, p);
                        }
                        lastP = p;
                    }
                }
            }
        }
        #endregion
    }
}
