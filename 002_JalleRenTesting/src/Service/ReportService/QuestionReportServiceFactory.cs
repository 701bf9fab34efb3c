/*
 * Picks the report service by source: ClassQuestion gets the class-question service, and every
 * other source gets the classroom one.
 */
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Testing.Service.ReportService
{
    class QuestionReportServiceFactory
    {
        public static IQuestionReportService BuildQuestionReportService(TestingSource testingSource)
        {
            return testingSource == TestingSource.ClassQuestion
                ? (IQuestionReportService)new ClassQuestion.ClassQuesQuestionReportService()
                : new Classroom.ClassroomQuestionReportService();
        }
    }
}
