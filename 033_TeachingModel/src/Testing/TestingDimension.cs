/*
 * Score of one student on one dimension of one question in a testing, identified by its own string
 * id. The full constructor fills every field in one call, and the empty constructor leaves every
 * field at its default.
 */
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Testing
{
    /// <summary>
    /// 试题维度实体
    /// </summary>
    public class TestingDimension
    {
        public TestingDimension()
        {
        }

        public TestingDimension(string id, string testingId, string questionId, int questionNo,
            string studentId, TestingDimensionType dimensionType, double dimensionScore)
        {
            // The id argument is stored in SId.
            this.SId = id;
            this.TestingId = testingId;
            this.QuestionId = questionId;
            this.QuestionNo = questionNo;
            this.StudentId = studentId;
            this.DimensionType = dimensionType;
            // The score is stored as a double, unlike the nullable integer dimension values
            // carried by SubmitSpecialAnswerDto.
            this.DimensionScore = dimensionScore;
        }

        /// <summary>
        /// 维度Id
        /// </summary>
        public string SId { get; set; }

        /// <summary>
        /// 试卷Id
        /// </summary>
        public string TestingId { get; set; }

        /// <summary>
        /// 试题Id
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// 题号
        /// </summary>
        public int QuestionNo { get; set; }

        /// <summary>
        /// 学生Id
        /// </summary>
        public string StudentId { get; set; }

        /// <summary>
        /// 维度类型
        /// </summary>
        public TestingDimensionType DimensionType { get; set; }

        /// <summary>
        /// 维度分值
        /// </summary>
        public double DimensionScore { get; set; }
    }
}
