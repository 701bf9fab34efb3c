/*
 * Message object that identifies a testing for the client. It is built by one of four
 * constructors, and each sets a different subset of fields. The paper constructor marks the source
 * as classroom, the homework constructor works from a homework key and a class code, and the
 * class-question constructor sets the answer method, the question URL and the type description.
 */
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing
{
    /// <summary>
    /// 客户端通信试卷实体
    /// </summary>
    public class TestingMessengerDto
    {
        public TestingMessengerDto(string testingId, string paperId, string questionId, TestingType testingType, PaperType paperType, bool isClassroomReport = true)
        {
            this.TestingId = testingId;
            this.PaperId = paperId;
            this.QuestionId = questionId;
            this.TestingType = testingType;
            // The source is fixed here rather than passed in, so a caller that needs another
            // source must use a different constructor or set the property afterwards.
            this.TestingSource = TestingSource.Classroom;
            this.PaperType = paperType;
            // Overrides the property initializer, so this is the only constructor that can yield
            // false; the other constructors keep the initializer's true.
            this.IsClassroomReport = isClassroomReport;
        }

        public TestingMessengerDto(string testingId)
        {
            // Sets only TestingId, so TestingSource and the type fields stay at their enum
            // defaults and IsClassroomReport stays true.
            this.TestingId = testingId;
        }

        public TestingMessengerDto(string hwkKey, string classCode, TestingType testingType)
        {
            this.HwkKey = hwkKey;
            this.ClassCode = classCode;
            this.TestingType = testingType;
            this.TestingSource = TestingSource.Homework;
        }

        /// <summary>
        /// questionUrl defaults to an empty string when omitted, and the source is always
        /// ClassQuestion.
        /// </summary>
        public TestingMessengerDto(string testingId, AnswerType answerType, string questionTypeDesc, string questionUrl = "")
        {
            this.TestingId = testingId;
            this.AnswerMethod = answerType;
            this.ClassQuestionUrl = questionUrl;
            this.QuestionTypeDesc = questionTypeDesc;
            this.TestingSource = TestingSource.ClassQuestion;
        }

        /// <summary>
        /// 试卷ID / 班级题目｜标识
        /// </summary>
        public string TestingId { get; set; }

        /// <summary>
        /// 试卷Id｜试题ID
        /// </summary>
        public string PaperId { get; set; }

        /// <summary>
        /// 试题类型
        /// </summary>
        public TestingType TestingType { get; set; }

        /// <summary>
        /// 试题Id
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// 试题来源
        /// </summary>
        public TestingSource TestingSource { get; set; }

        /// <summary>
        /// 试卷类型
        /// </summary>
        public PaperType PaperType { get; set; }

        /// <summary>
        /// 是否是课堂结果
        /// </summary>
        public bool IsClassroomReport { get; set; } = true;

        /// <summary>
        /// 班级Code
        /// </summary>
        public string ClassCode { get; set; }

        /// <summary>
        /// 作业Key
        /// </summary>
        public string HwkKey { get; set; }

        public string ClassQuestionUrl { get; set; }

        /// <summary>
        /// 题型描述
        /// </summary>
        public string QuestionTypeDesc { get; set; }

        public AnswerType AnswerMethod { get; set; }

        /// <summary>
        /// 报告样式
        /// </summary>
        public TestingMode TestingMode { get; set; }

        public string TrainingSubType { get; set; }
    }
}
