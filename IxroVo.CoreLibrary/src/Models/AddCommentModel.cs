namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 添加评论实体
    /// </summary>
    public class AddCommentModel
    {
        /// <summary>
        /// 评论ID（添加评论不需要赋值，回复评论时设置为主评论ID）
        /// </summary>
        public string CommentId { get; set; }

        /// <summary>
        /// 评论内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 对象ID（例如课程、作品图片等）
        /// </summary>
        public string ObjectId { get; set; }

        /// <summary>
        /// 父对象ID（例如课程系列）
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// 评论对象的用户ID
        /// </summary>
        public string ObjectSenderId { get; set; }

        /// <summary>
        /// 回复人ID
        /// </summary>
        public string ReplyId { get; set; }

        /// <summary>
        /// 回复人用户名
        /// </summary>
        public string ReplyUserName { get; set; }

        /// <summary>
        /// 是否教师评论（1是）
        /// </summary>
        public int IsTeacher { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentId { get; set; }

        /// <summary>
        /// 评论对象的动态类型
        /// </summary>
        public E_Dynamic_Type DynamicType { get; set; }
    }
}
