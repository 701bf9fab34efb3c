/*
 * Picks the question report service for a testing source: the class question service for
 * ClassQuestion, and the classroom service for every other source.
 */
using Teaching.Model.Testing.Enum;
using Teaching.Model.Testing.Report;
using Teaching.Testing.Service.ClassQuestion;
using Teaching.Testing.Service.Classroom;

namespace Teaching.Testing.Service.ReportService
{
    internal class QuestionReportServiceFactory
    {
        public static IQuestionReportService BuildQuestionReportService(TestingSource testingSource)
        {
            if (testingSource == TestingSource.ClassQuestion)
            {
                return new ClassQuesQuestionReportService();
            }
            else
            {
                return new ClassroomQuestionReportService();
            }
        }
    }
}
