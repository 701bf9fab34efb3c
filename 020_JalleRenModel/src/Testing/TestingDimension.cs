/*
 * Score of one student on one dimension of one question within a testing, used for subjective
 * questions.
 */
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Model.Testing
{
    /// <summary>
    /// 学生作答的维度信息，主观题使用
    /// </summary>
    public class TestingDimension
    {
        /// <summary>
        /// ID，类似原来的slice Id
        /// </summary>
        public string SId { get; set; }

        /// <summary>
        /// 智能鲜活ID
        /// </summary>
        public string TestingId { get; set; }

        /// <summary>
        /// 题目Id
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// 题目编号
        /// </summary>
        public int QuestionNo { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentId { get; set; }

        /// <summary>
        /// 维度类型
        /// </summary>
        public TestingDimensionType DimensionType { get; set; }

        /// <summary>
        /// 维度分数
        /// </summary>
        public double DimensionScore { get; set; }

        /// <summary>
        /// Leaves every field at its default, for code that fills the object through setters.
        /// </summary>
        public TestingDimension()
        {
        }

        /// <summary>
        /// Takes all seven values at once in declaration order, copying each straight into its
        /// property; the id argument lands in SId, and questionNo is an int while the ids are
        /// strings.
        /// </summary>
        public TestingDimension(string id, string testingId, string questionId,
          int questionNo, string studentId, TestingDimensionType dimensionType,
          double dimensionScore)
        {
            SId = id;
            TestingId = testingId;
            QuestionId = questionId;
            QuestionNo = questionNo;
            StudentId = studentId;
            DimensionType = dimensionType;
            DimensionScore = dimensionScore;
        }
    }
}
