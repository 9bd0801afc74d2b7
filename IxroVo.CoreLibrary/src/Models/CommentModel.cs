using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 评论模型
    /// </summary>
    public class CommentModel : ObservableObject
    {
        /// <summary>
        /// 评论ID
        /// </summary>
        public string CommentId { get; set; }

        /// <summary>
        /// 评论人姓名（家长或者教师）
        /// </summary>
        public string SenderName { get; set; }

        /// <summary>
        /// 评论人头像（家长或者教师）
        /// </summary>
        public string SenderPhoto { get; set; }

        /// <summary>
        /// 评论内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 评论人ID
        /// </summary>
        public string SenderId { get; set; }

        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 评论人是否为教师（0否1是）
        /// </summary>
        public int IsTeacher { get; set; }

        /// <summary>
        /// 是否可以编辑评论
        /// </summary>
        public int IsManage { get; set; }

        /// <summary>
        /// 主评论ID
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// 回复人用户名
        /// </summary>
        public string ReplyUserName { get; set; }

        /// <summary>
        /// 回复人ID（有值为层主，无值为楼主）
        /// </summary>
        public string ReplyId { get; set; }

        /// <summary>
        /// 子评论
        /// </summary>
        public List<CommentModel> ChildComment
        {
            get { return childComment; }
            // Replies are added and removed by assigning a new list, so the change is announced
            // for the reply tree on screen.
            set { childComment = value; RaisePropertyChanged("ChildComment"); }
        }
        private List<CommentModel> childComment = new List<CommentModel>();

        /// <summary>
        /// 评论得分
        /// </summary>
        public int Score { get; set; }
    }
}
