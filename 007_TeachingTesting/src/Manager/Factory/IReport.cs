using System.Threading.Tasks;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Report;

namespace Teaching.Testing.Manager.Factory
{
    /// <summary>
    /// 获取习题单报告
    /// </summary>
    public interface IReport
    {
        /// <summary>
        /// 做题报告
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        ComplexReport GetComplexReport(string testingId);

        /// <summary>
        /// 试卷报告
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        PaperReport GetPaperReport(string testingId);

        /// <summary>
        /// 单个题目交互信息
        /// </summary>
        /// <param name="questionId"></param>
        /// <param name="questionNo"></param>
        /// <returns></returns>
        Task<QuestionVo> GetQuestionReportAsync(string questionId, int questionNo = 0);
    }
}
