/*
 * Backs the photo detail control: the current photo, its comments and the comment being typed.
 * Setting CurrentPhotoDetail after the control has loaded, or the load command when a photo was
 * set earlier, starts LoadCommentList. LoadCommentList shows cached comments and then the
 * server's, each through ShowCommentList on the UI thread, which drops results for a photo no
 * longer current. Publishing posts the typed text, to which face selections are appended, and adds
 * the server's returned comment to the list.
 */
using IxroVo.ClassAlbumPlugin.Views;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace IxroVo.ClassAlbumPlugin.ViewModels
{
    /// <summary>
    /// 照片详情：当前照片、同组照片缩略图、照片的评论和发表评论
    /// </summary>
    public class UCPhotoDetailViewModel : ViewModelBase
    {
        #region 变量和属性
        //照片详情控件
        private UCPhotoDetail ucPhotoDetail;

        private ObservableCollection<PhotoAndVideoModel> photoDetailList = new ObservableCollection<PhotoAndVideoModel>();
        private PhotoAndVideoModel currentPhotoDetail;
        private ObservableCollection<CommentModel> commentList = new ObservableCollection<CommentModel>();
        private string commentContent = string.Empty;

        /// <summary>
        /// 照片集合
        /// </summary>
        public ObservableCollection<PhotoAndVideoModel> PhotoDetailList
        {
            get { return photoDetailList; }
        }

        /// <summary>
        /// 当前照片；切换照片后重新加载它的评论
        /// </summary>
        public PhotoAndVideoModel CurrentPhotoDetail
        {
            get { return currentPhotoDetail; }
            set
            {
                // Assigned before the check below, so LoadCommentList reads the new photo's Id.
                currentPhotoDetail = value;
                RaisePropertyChanged("CurrentPhotoDetail");
                // Before the control has loaded there is no dispatcher to show comments on; the
                // load command loads them for the photo set by then.
                if (value != null && ucPhotoDetail != null)
                {
                    LoadCommentList();
                }
            }
        }

        /// <summary>
        /// 当前照片的评论
        /// </summary>
        public ObservableCollection<CommentModel> CommentList
        {
            get { return commentList; }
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
        /// 照片详情加载，参数为照片详情控件
        /// </summary>
        public ICommand UCPhotoDetailLoadedCommand
        {
            get
            {
                return new RelayCommand<object>(x =>
                {
                    // The parameter must be the UCPhotoDetail; LoadCommentList posts its results
                    // through this control's dispatcher.
                    ucPhotoDetail = (UCPhotoDetail)x;

                    //表情插入到评论内容
                    UCFaceList ucFaceList = (UCFaceList)ucPhotoDetail.FindName("ucFaceList");
                    // Each selected face goes to the end of the typed text through the property,
                    // so the change is raised for the view.
                    ucFaceList.FaceSelected += face => CommentContent += face;

                    if (currentPhotoDetail != null)
                    {
                        LoadCommentList();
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
                    // Empty or whitespace-only text sends nothing and shows the input prompt
                    // instead.
                    if (!string.IsNullOrWhiteSpace(commentContent))
                    {
                        try
                        {
                            AddCommentModel comment = new AddCommentModel();
                            comment.CommentId = Guid.NewGuid().ToString();
                            comment.Content = commentContent;
                            // IsTeacher 1, the teacher's UserId and an empty StudentId mark a
                            // teacher's comment; with no current photo, the NullReferenceException
                            // from reading its Id lands in the catch below.
                            comment.IsTeacher = 1;
                            comment.ObjectId = currentPhotoDetail.Id;
                            comment.ParentId = string.Empty;
                            comment.StudentId = string.Empty;
                            comment.UserId = ConfigBase.TeacherId;
                            comment.ObjectSenderId = currentPhotoDetail.AdderId;
                            comment.DynamicType = E_Dynamic_Type.其他;
                            object obj = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddComment, JsonHelper.ToJson(comment), null, APIMethod.GetCommentList);

                            if (obj != null)
                            {
                                // The reply is read as the new comment and appended locally
                                // instead of reloading; the text is cleared only then, so after a
                                // failure it stays for another try.
                                CommentModel model = JsonHelper.ToObject<CommentModel>(obj.ToString());
                                if (model != null)
                                {
                                    commentList.Add(model);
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
                            LogHelper.Error(typeof(UCPhotoDetailViewModel), ex);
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

        #region 私有方法
        /// <summary>
        /// 加载当前照片的评论：先显示缓存，再显示与缓存不同的服务器数据
        /// </summary>
        private void LoadCommentList()
        {
            // Captured once, so every step below refers to the photo current when the load began,
            // even if the user switches photos meanwhile.
            string objectId = currentPhotoDetail.Id;
            // Cleared at once, so the previous photo's comments never show under the new one.
            commentList.Clear();

            // Reads the cached comment list on the thread pool; an empty cache yields null.
            Task<ReturnDicModel> task1 = Task.Factory.StartNew<ReturnDicModel>(() =>
            {
                Dictionary<string, string> dicPara = new Dictionary<string, string>();
                dicPara.Add("objectId", objectId);
                dicPara.Add("visitorId", ConfigBase.TeacherId);

                string cacheJson = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCommentList, dicPara);
                if (!string.IsNullOrEmpty(cacheJson))
                {
                    return new ReturnDicModel(JsonHelper.ToObject<List<CommentModel>>(cacheJson), cacheJson, false);
                }
                return null;
            });

            Task<ReturnDicModel> task2 = task1.ContinueWith(t =>
            {
                // A non-null cache result has IsSameWithCache false, so ShowCommentList shows it
                // if the photo is still current; a null result changes nothing.
                ucPhotoDetail.Dispatcher.BeginInvoke(new Action(() => ShowCommentList(t.Result, objectId)));
                return t.Result;
            });

            // The server request follows the cache step in every case, with the same parameters.
            Task<ReturnDicModel> task3 = task2.ContinueWith(t =>
            {
                Dictionary<string, string> dicPara = new Dictionary<string, string>();
                dicPara.Add("objectId", objectId);
                dicPara.Add("visitorId", ConfigBase.TeacherId);

                object obj = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetCommentList, dicPara);
                if (obj != null)
                {
                    // True only when a cache existed and the server text equals it exactly, in
                    // which case the cached comments stay.
                    return new ReturnDicModel(JsonHelper.ToObject<List<CommentModel>>(obj.ToString()), obj.ToString(), t.Result != null && obj.ToString() == t.Result.JsonValue);
                }
                return null;
            });

            task3.ContinueWith(t =>
            {
                ucPhotoDetail.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // On failure the message appears, and ShowCommentList with a null result
                    // leaves any cached comments shown.
                    if (t.Result == null)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                    ShowCommentList(t.Result, objectId);
                }));
            });
        }

        /// <summary>
        /// 显示评论；结果为空、与缓存相同或属于已切换走的照片时不变
        /// </summary>
        private void ShowCommentList(ReturnDicModel result, string objectId)
        {
            // Example: the user moves from photo A to photo B before A's server reply arrives; the
            // reply carries A's id, which differs from B's, so it is ignored.
            if (result != null && !result.IsSameWithCache && currentPhotoDetail != null && currentPhotoDetail.Id == objectId)
            {
                commentList.Clear();
                foreach (CommentModel model in (List<CommentModel>)result.Vaule)
                {
                    commentList.Add(model);
                }
            }
        }
        #endregion
    }
}
