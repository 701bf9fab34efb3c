using System.Collections.Generic;

namespace JalleRen.Model.Testing.Report
{
    /// <summary>
    /// DB学生智能作业
    /// </summary>
    public class SmartAnswer
    {
        /// <summary>
        /// 作业ID
        /// </summary>
        public string homeworkId { get; set; }

        /// <summary>
        /// 作业列表
        /// </summary>
        public List<Answer> answers { get; set; }

        /// <summary>
        /// 是否提交
        /// </summary>
        public bool submit { get; set; }

        /// <summary>
        /// 课堂互动判断学生是否在线
        /// </summary>
        public bool online { get; set; }

        /// <summary>
        /// 作业开始时间
        /// </summary>
        public long startTimestamp { get; set; }

        /// <summary>
        /// 提交时间戳
        /// </summary>
        public long submitTimestamp { get; set; }
    }

    /// <summary>
    /// DB学生作业模型
    /// </summary>
    public class Answer
    {
        /// <summary>
        /// 课题号
        /// </summary>
        public int questionNo { get; set; }

        /// <summary>
        /// 学生作答
        /// </summary>
        public List<StandardAnswer> answers { get; set; }

        /// <summary>
        /// 课题Id
        /// </summary>
        public string questionId { get; set; }

        /// <summary>
        /// 课题类型
        /// </summary>
        public string questionType { get; set; }

        /// <summary>
        /// 课题作答状态
        /// </summary>
        public string answerStatus { get; set; }

        /// <summary>
        /// 正确数量
        /// </summary>
        public int correctItem { get; set; }

        /// <summary>
        /// 总数量
        /// </summary>
        public int totalItem { get; set; }

        /// <summary>
        /// A plain string, unlike the enum QuestionTag used elsewhere.
        /// </summary>
        public string questionTag { get; set; }

        /// <summary>
        /// 课堂测评中主观题得分
        /// </summary>
        public double score { get; set; }

        /// <summary>
        /// 主观题维度批阅情况
        /// </summary>
        public List<NameAndValue<string>> evaluations { get; set; }

        /// <summary>
        /// OSS保存的URL
        /// </summary>
        public string storageId { get; set; }

        /// <summary>
        /// 课堂测评中主观题满分
        /// </summary>
        public int fullScore { get; set; }

        /// <summary>
        /// 写作题中的字数
        /// </summary>
        public int wordNum { get; set; }
    }
}
