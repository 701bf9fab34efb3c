using System.Threading.Tasks;
using Teaching.Model.Testing;

namespace Teaching.Testing.Service.ReportService
{
    /// <summary>
    /// 班级提问报告
    /// </summary>
    interface IQuestionReportService
    {
        /// <summary>
        /// 获取班级提问报告
        /// </summary>
        /// <param name="questionId"></param>
        /// <param name="questionNo"></param>
        Task<QuestionVo> GetQuestionReportAsync(string questionId, int questionNo=0);
    }
}
