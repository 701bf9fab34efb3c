/*
 * Message describing a testing; its four constructors each fill a different subset of fields for a
 * classroom testing, a bare testing id, a homework keyed by hwkKey and class code, or a class
 * question, and only three of them set TestingSource. Fields a constructor does not touch keep
 * their defaults, and IsClassroomReport starts as true unless the first constructor is given
 * false.
 */
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 测评消息传输实体
    /// </summary>
    public class TestingMessengerDto
    {
        /// <summary>
        /// 测评ID
        /// </summary>
        public string TestingId { get; set; }

        /// <summary>
        /// 组卷ID
        /// </summary>
        public string PaperId { get; set; }

        /// <summary>
        /// 测评类型
        /// </summary>
        public TestingType TestingType { get; set; }

        /// <summary>
        /// 题目Id
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// 是否是课堂互动生成课题
        /// </summary>
        public bool IsClassroomReport { get; set; } = true;

        /// <summary>
        /// 测评来源，Classroom，homework，class_question
        /// </summary>
        public TestingSource TestingSource { get; set; }

        /// <summary>
        /// 试卷类型
        /// </summary>
        public PaperType PaperType { get; set; }

        /// <summary>
        /// 班级代码
        /// </summary>
        public string ClassCode { get; set; }

        /// <summary>
        /// 历史作业Key
        /// </summary>
        public string HwkKey { get; set; }

        /// <summary>
        /// 课堂问答题课题链接
        /// </summary>
        public string ClassQuestionUrl { get; set; }

        /// <summary>
        /// 课堂问答题课题描述
        /// </summary>
        public string QuestionTypeDesc { get; set; }

        /// <summary>
        /// 课堂问答题目作答方式
        /// </summary>
        public AnswerType AnswerMethod { get; set; }

        /// <summary>
        /// 练习模式
        /// 1. none－没有AI－默认参数
        /// 2. normal－开启AI
        /// </summary>
        public TestingMode TestingMode { get; set; }

        /// <summary>
        /// 训练类型子类型  1:听力训练
        /// </summary>
        public string TrainingSubType { get; set; }

        /// <summary>
        /// Classroom form: fixes TestingSource to Classroom and lets the caller turn
        /// IsClassroomReport off with the optional last argument.
        /// </summary>
        public TestingMessengerDto(string testingId, string paperId, string questionId, TestingType testingType, PaperType paperType, bool isClassroomReport = true)
        {
            TestingId = testingId;
            PaperId = paperId;
            QuestionId = questionId;
            TestingType = testingType;
            TestingSource = TestingSource.Classroom;
            PaperType = paperType;
            IsClassroomReport = isClassroomReport;
        }

        /// <summary>
        /// Sets only TestingId; TestingSource stays at the enum's default value and every other
        /// reference field stays null.
        /// </summary>
        public TestingMessengerDto(string testingId)
        {
            TestingId = testingId;
        }

        /// <summary>
        /// 测评对象
        /// </summary>
        public TestingMessengerDto(string hwkKey, string classCode, TestingType testingType)
        {
            // Homework form: identified by hwkKey and class code rather than a testing id, which
            // stays null; IsClassroomReport keeps its initializer value true.
            HwkKey = hwkKey;
            ClassCode = classCode;
            TestingType = testingType;
            TestingSource = TestingSource.Homework;
        }

        /// <summary>
        /// 测评对象
        /// </summary>
        public TestingMessengerDto(string testingId, AnswerType answerType, string questionTypeDesc, string questionUrl = "")
        {
            // Class question form: questionUrl defaults to an empty string, so ClassQuestionUrl is
            // never null after this constructor.
            TestingId = testingId;
            AnswerMethod = answerType;
            ClassQuestionUrl = questionUrl;
            QuestionTypeDesc = questionTypeDesc;
            TestingSource = TestingSource.ClassQuestion;
        }
    }
}
