using System.Collections.Generic;
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing.Report
{
    /// <summary>
    /// 学生所做的整份试卷的答案
    /// 传参给IC，描绘答案格子
    /// </summary>
    public class SmartAnswer
    {
        /// <summary>
        /// 作业ID/试卷ID
        /// </summary>
        public string homeworkId { get; set; }

        /// <summary>
        /// 回答的列表
        /// </summary>
        public List<Answer> answers { get; set; }

        /// <summary>
        /// 是否提交
        /// Android新增字段
        /// </summary>
        public bool submit { get; set; }

        /// <summary>
        /// 是否在线
        /// Android新增字段
        /// </summary>
        public bool online { get; set; }

        /// <summary>
        /// 开始时间
        /// Android新增字段
        /// </summary>
        public long startTimestamp { get; set; }

        /// <summary>
        /// 提交时间
        /// Android新增字段
        /// </summary>
        public long submitTimestamp { get; set; }
    }

    /// <summary>
    /// One question's answer state for a student; status and type are raw strings here.
    /// </summary>
    public class Answer
    {
        /// <summary>
        /// 题号
        /// </summary>
        public int questionNo { get; set; }

        /// <summary>
        /// 标准答案
        /// </summary>
        public List<StandardAnswer> answers { get; set; }

        /// <summary>
        /// 题目Id
        /// </summary>
        public string questionId { get; set; }

        /// <summary>
        /// 试题类型
        /// </summary>
        public string questionType { get; set; }

        /// <summary>
        /// 回答状态
        /// </summary>
        public string answerStatus { get; set; }

        /// <summary>
        /// 正确小题数 客观题
        /// </summary>
        public int correctItem { get; set; }

        /// <summary>
        /// 全部小题数
        /// </summary>
        public int totalItem { get; set; }

        // ****  手动批改+手势批改

        /// <summary>
        /// 课堂反馈-试题类型
        /// </summary>
        public string questionTag { get; set; }

        /// <summary>
        /// 课堂反馈-客观题得分
        /// </summary>
        public double score { get; set; }

        /// <summary>
        /// 课堂反馈-主观题个人维度得分
        /// 课堂反馈-客观题个人维度得分
        /// </summary>
        public List<NameAndValue<string>> evaluations { get; set; }

        /// <summary>
        /// 课堂反馈-主观题第三方存储ID
        /// </summary>
        public string storageId { get; set; }

        /// <summary>
        /// 课堂反馈-客观题满分
        /// </summary>
        public int fullScore { get; set; }

        /// <summary>
        /// 主观题字数
        /// </summary>
        public int wordNum { get; set; }

    }

}
