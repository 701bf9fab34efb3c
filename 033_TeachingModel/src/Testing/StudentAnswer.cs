using System.Collections.Generic;
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing
{
    /// <summary>
    /// One student's answer to one question, with grading and display fields.
    /// </summary>
    public class StudentAnswer
    {
        /// <summary>
        /// Record id; distinct from QuestionId and StudentId.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 试卷Id
        /// </summary>
        public string HomeworkId { get; set; }

        /// <summary>
        /// 题目Id
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// 题目序号
        /// </summary>
        public string QuestionNo { get; set; }

        /// <summary>
        /// 是否是客观题
        /// </summary>
        public bool Objective { get; set; }

        /// <summary>
        /// 是否是子题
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
        /// 学生作答文本 - 针对飞鸽等
        /// </summary>
        public string StudentAnswerText { get; set; }

        /// <summary>
        /// 标准答案，如果是填空题就是多选
        /// </summary>
        public string StandardAnswerText { get; set; }

        /// <summary>
        /// 是否已提交
        /// </summary>
        public bool IsSubmitted { get; set; }

        /// <summary>
        /// 答题状态
        /// </summary>
        public AnswerStatus AnswerStatus { get; set; }

        /// <summary>
        /// 提交时间
        /// </summary>
        public string SubmitTime { get; set; }

        /// <summary>
        /// 开始作答时间
        /// </summary>
        public string StartTime { get; set; }

        /// <summary>
        /// 是否提交了此次作答
        /// </summary>
        public bool IsSubmittedTesting { get; set; }

        /// <summary>
        /// 正确的小项个数
        /// </summary>
        public int CorrectItem { get; set; }

        /// <summary>
        /// 总的小项个数
        /// </summary>
        public int TotalItem { get; set; }

        /// <summary>
        /// 试题类型
        /// </summary>
        public QuestionTag? QuestionTag { get; set; }

        /// <summary>
        /// 是否在线
        /// </summary>
        public bool Online { get; set; }

        /// <summary>
        /// 图片处理: 连线
        /// </summary>
        public SubjectiveAnswerType SubjectiveAnswerType { get; set; }

        /// <summary>
        /// 客观题得分
        /// </summary>
        public double Score { get; set; }

        /// <summary>
        /// 满分
        /// </summary>
        public int FullScore { get; set; }

        /// <summary>
        /// 课堂反馈-主观题第三方存储ID
        /// </summary>
        public string StorageId { get; set; }

        /// <summary>
        /// 课堂反馈-主观题作答字数
        /// </summary>
        public int WordNum { get; set; }

        /// <summary>
        /// 学生姓名转换
        /// 中文转换为拼音
        /// </summary>
        public string Initial { get; set; }
    }

    /// <summary>
    /// Orders online students before offline ones, then by Initial with the culture-aware
    /// string.Compare.
    /// </summary>
    public class StudentAnswerCompare : IComparer<StudentAnswer>
    {
        /// <summary>
        /// Explicit interface implementation: reachable only through
        /// IComparer&lt;StudentAnswer&gt;, as when passed to List.Sort.
        /// </summary>
        int IComparer<StudentAnswer>.Compare(StudentAnswer x, StudentAnswer y)
        {
            // Online beats offline regardless of Initial.
            if (x.Online && !y.Online)
                return -1;

            // Mirror of the case above so the ordering stays consistent.
            if (!x.Online && y.Online)
                return 1;

            // Null Initial sorts before any non-null value; two nulls compare equal.
            return string.Compare(x.Initial, y.Initial);
        }
    }
}
