namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 动态类型
    /// </summary>
    public enum E_Dynamic_Type
    {
        /// <summary>
        /// 在成长公告
        /// </summary>
        在成长公告,

        /// <summary>
        /// 幼儿园公告
        /// </summary>
        幼儿园公告,

        /// <summary>
        /// 班级公告
        /// </summary>
        班级公告,

        /// <summary>
        /// 育儿文章
        /// </summary>
        育儿文章,

        /// <summary>
        /// 成长动态
        /// </summary>
        成长动态,

        /// <summary>
        /// 班级动态
        /// </summary>
        班级动态,

        /// <summary>
        /// 课程信息
        /// </summary>
        课程信息,

        /// <summary>
        /// 绘本推荐
        /// </summary>
        绘本推荐,

        /// <summary>
        /// 涂鸦板
        /// </summary>
        涂鸦板,

        /// <summary>
        /// 食谱
        /// </summary>
        食谱,

        /// <summary>
        /// 评价
        /// </summary>
        评价,
        /// <summary>
        /// 班级活动
        /// </summary>
        班级活动,
        /// <summary>
        /// 签到
        /// </summary>
        签到,
        /// <summary>
        /// 交流
        /// </summary>
        交流,
        /// <summary>
        /// 美文
        /// </summary>
        美文,
        /// <summary>
        /// 动感影集
        /// </summary>
        动感影集=16,
        /// <summary>
        /// 教学反思
        /// </summary>
        教学反思 = 17,
        /// <summary>
        /// 学生签到（推送）
        /// </summary>
        BySignInForStudent = 签到,
        /// <summary>
        /// 荣誉榜
        /// </summary>
        HONORROLE = 18,
        /// <summary>
        /// 班级相册的照片、视频动态（AddMood）
        /// </summary>
        DynamicPic = 班级动态,
        /// <summary>
        /// 其他（相册动态的点赞、评论）
        /// </summary>
        其他 = 19

    }
}
