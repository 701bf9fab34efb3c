/*
 * Builds the report for one class-question item. It reads the cached class question, loads every
 * stored student answer under that question's id and finds the item by id. The handler for the
 * question's type, taken from QuestionFactory, then fills in the report object.
 */
using System.Linq;
using System.Threading.Tasks;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Report;
using Teaching.Service.DAO;
using Teaching.Service.Manager;
using Teaching.Testing.Service.QuestionService;
using Teaching.Testing.Service.ReportService;

namespace Teaching.Testing.Service.ClassQuestion
{
    class ClassQuesQuestionReportService : IQuestionReportService
    {
        public async Task<QuestionVo> GetQuestionReportAsync(string questionId, int questionNo = 0)
        {
            var question = new QuestionVo();
            var classQuestion = CacheService.GetCacheClassQuestion();
            // With no cached class question, or one without questions, an empty QuestionVo is
            // returned rather than null.
            if (classQuestion == null || !classQuestion.Questions.Any()) { return question; }
            //获取答案列表
            var studentAnswers = await Task.Run(() => StudentAnswerRepository.GetStudentAnswersByHomeworkId(classQuestion.Id)).ConfigureAwait(false);

            var paperQuestion = classQuestion.Questions.FirstOrDefault(s => s.Id == questionId);
            // An id not found among the cached questions also returns the empty QuestionVo, after
            // the answers have already been loaded.
            if (paperQuestion == null) { return question; }
            question = new QuestionVo
            {
                questionId = paperQuestion.Id,
                questionNo = paperQuestion.QuestionNo,
                questionTag = paperQuestion.QuestionTag
            };
            // The handler is built for AI review with a false second flag. SetClassQuestionReport
            // fills the same question object, which is then returned.
            QuestionFactory.BuildQuestion(question.questionTag, false, Model.Testing.Enum.ReviewType.AIReview)
                    .SetClassQuestionReport(classQuestion, question, studentAnswers);
            return question;
        }
    }
}
