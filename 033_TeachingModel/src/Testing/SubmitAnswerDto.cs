using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing
{
    /// <summary>
    /// 传递提交答案的Dto
    /// [试卷Id]， [试题Id]， [学生Id]，[学生提交文本]， 
    /// [试题类型]， [状态]， 是否自动提交
    /// </summary>
    public class SubmitAnswerDto
    {
        /// <summary>
        /// 提交的Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 试卷Id
        /// </summary>
        public string TestingId { get; set; }

        /// <summary>
        /// 题目Id
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// 小题号
        /// </summary>
        public string QuestionNo { get; set; }

        /// <summary>
        /// 学生Id
        /// </summary>
        public string StudentId { get; set; }

        /// <summary>
        /// 提交的答案
        /// </summary>
        public string StudentAnswerText { get; set; }

        /// <summary>
        /// 试题类型
        /// </summary>
        public QuestionTag QuestionTag { get; set; }

        /// <summary>
        /// 状态分类
        /// </summary>
        public AnswerStatus Status { get; set; }

        /// <summary>
        /// 是否课堂测试试题提交
        /// </summary>
        public bool IsClassQuestion { get; set; }

        /// <summary>
        /// 是否为AI作答
        /// </summary>
        public bool IsAIAnswer { get; set; }

        /// <summary>
        /// 批改方式
        /// </summary>
        public ReviewType ReviewType { get; set; } = ReviewType.QUESTION_REVIEW;
    }

    /// <summary>
    /// 传递提交答案的Dto
    /// [试卷Id]， [试题Id]， [学生Id]，[学生提交文本]， 
    /// [试题类型]， [状态]， 是否自动提交
    /// </summary>
    public class SubmitSpecialAnswerDto : SubmitAnswerDto
    {
        /// <summary>
        /// 维度得分
        /// </summary>
        public double Score { get; set; }

        /// <summary>
        /// 满分
        /// </summary>
        public int FullScore { get; set; }

        /// <summary>
        /// 课堂反馈-学生个人维度数据
        /// </summary>
        public System.Collections.Generic.Dictionary<TestingDimensionType, int?> DimensionData { get; set; }

        /// <summary>
        /// 课堂反馈-主观题第三方存储ID & 手写内容引用地址
        /// </summary>
        public string StorageId { get; set; }

        /// <summary>
        /// 试卷类型
        /// </summary>
        public PaperType PaperType { get; set; }

        /// <summary>
        /// 课堂反馈-主观题作答字数
        /// </summary>
        public int WordNum { get; set; }
    }

    /// <summary>
    /// Class question submission that adds how the subjective answer was given.
    /// </summary>
    public class SubmitClassQuestionAnswerDto : SubmitAnswerDto
    {
        /// <summary>
        /// Named AnswerType but typed SubjectiveAnswerType, distinct from the AnswerType enum.
        /// </summary>
        public SubjectiveAnswerType AnswerType { get; set; }
    }
}
