/*
 * Contract for services returning a question report by id and optional number.
 */
using JalleRen.Model.Testing;

namespace JalleRen.Testing.Service.ReportService
{
    internal interface IQuestionReportService
    {
        QuestionVo GetQuestionReport(string questionId, int questionNo = 0);
    }
    
}
