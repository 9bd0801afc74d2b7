using IxroVo.CoreLibrary.Models.Record;
using System;
using System.Collections.Generic;

namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// A student's day at a glance: sign-in and sign-out status, points item and appraisals. Unlike
    /// StudentListModel, StudentNo is an int and Birthday a DateTime here. The three counts start
    /// at 0 and are tallies for the day.
    /// </summary>
    public class StudentSituationModel
    {
        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentId { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string StudentName { get; set; }

        /// <summary>
        /// 学生编号
        /// </summary>
        public int StudentNo { get; set; }

        /// <summary>
        /// 生日
        /// </summary>
        public DateTime Birthday { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string StudentHeader { get; set; }

        /// <summary>
        /// 签到状态ID
        /// </summary>
        public string SignStatusId { get; set; }

        /// <summary>
        /// 是否签到
        /// </summary>
        public bool IsSignIn { get; set; }

        /// <summary>
        /// 签到时间
        /// </summary>
        public string SignInTime { get; set; }

        /// <summary>
        /// 是否签出
        /// </summary>
        public bool IsSignOut { get; set; }

        /// <summary>
        /// 签出时间
        /// </summary>
        public string SignOutTime { get; set; }

        /// <summary>
        /// 积分项
        /// </summary>
        public DutyModel Duty { get; set; }

        /// <summary>
        /// 评价等级
        /// </summary>
        public List<LevelModel> LevelList { get; set; }

        /// <summary>
        /// 当日获得的表扬
        /// </summary>
        public List<AppraiseItemModel> AppraiseList { get; set; }

        /// <summary>
        /// 该学生当日获得“优”的数量
        /// </summary>
        public int HighestCount { get; set; } = 0;

        /// <summary>
        /// 该学生当日获得“良”的数量
        /// </summary>
        public int HighCount { get; set; } = 0;

        /// <summary>
        /// 该学生当日获得“一般”的数量
        /// </summary>
        public int LowerestCount { get; set; } = 0;
    }
}
