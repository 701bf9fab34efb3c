using JalleRen.Model.Testing.Enum;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// DB学生作答备份
    /// </summary>
    public class StudentAnswer
    {

        /// <summary>
        /// Backup row of one student's answer to one question.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 作业ID
        /// </summary>
        public string HomeworkId { get; set; }

        /// <summary>
        /// 课题Id
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// 课题号
        /// </summary>
        public string QuestionNo { get; set; }

        /// <summary>
        /// 是否是客观题
        /// </summary>
        public bool Objective { get; set; }

        /// <summary>
        ///: 是否为预留字段
        /// </summary>
        public bool Composite { get; set; }

        /// <summary>
        /// 学生Id
        /// </summary>
        public string StudentId { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string StudentName { get; set; }

        /// <summary>
        /// 学生答案
        /// </summary>
        public string StudentAnswerText { get; set; }

        /// <summary>
        /// 标准答案
        /// </summary>
        public string StandardAnswerText { get; set; }

        /// <summary>
        /// 是否已提交
        /// </summary>
        public bool IsSubmitted { get; set; }

        /// <summary>
        /// 学生作答状态
        /// </summary>
        public AnswerStatus AnswerStatus { get; set; }

        /// <summary>
        /// 提交时间
        /// </summary>
        public string SubmitTime { get; set; }

        /// <summary>
        /// 答题开始时间
        /// </summary>
        public string StartTime { get; set; }

        /// <summary>
        /// 是否已上传提交标识
        /// </summary>
        public bool IsSubmittedTesting { get; set; }

        /// <summary>
        /// 正确数量
        /// </summary>
        public int CorrectItem { get; set; }

        /// <summary>
        /// 总共数量
        /// </summary>
        public int TotalItem { get; set; }

        /// <summary>
        /// 题目分组，题型划分
        /// </summary>
        public QuestionTag? QuestionTag { get; set; }

       
        /// <summary>
        /// 课堂互动时判断学生是否在线
        /// </summary>
        public bool Online { get; set; }

        /// <summary>
        /// 主观题类型
        /// </summary>
        public SubjectiveAnswerType SubjectiveAnswerType { get; set; }

        /// <summary>
        /// 课堂测评中主观题得分
        /// </summary>
        public double Score { get; set; }

        /// <summary>
        /// 课堂测评中主观题满分
        /// </summary>
        public int FullScore { get; set; }

        /// <summary>
        /// OSS中保存的URL
        /// </summary>
        public string StorageId { get; set; }

        /// <summary>
        /// 写作题中的字数
        /// </summary>
        public int WordNum { get; set; }

        /// <summary>
        /// 学生首字
        /// </summary>
        public string Initial { get; set; }
    }
}
