/*
 * Builds the report for one question of the cached class question: it finds the question by id,
 * loads the stored student answers for that class question, and lets the service for the
 * question's tag fill the report. When there is no cached class question, no questions, or no
 * match, an empty QuestionVo comes back rather than null.
 */
using System.Linq;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using JalleRen.Repository.File;
using JalleRen.Repository.Cache;
using JalleRen.Testing.Service.ReportService;
using JalleRen.Testing.Service.QuestionService;
using JalleRen.Service.DAO;
using JalleRen.Service.Manager;

namespace JalleRen.Testing.Service.ClassQuestion
{
    /// <summary>
    /// 获取题目报告
    /// </summary>
    internal class ClassQuesQuestionReportService : IQuestionReportService
    {
        public QuestionVo GetQuestionReport(string questionId, int questionNo = 0)
        {
            var questionVo = new QuestionVo();
            var classQuestion = CacheService.GetCacheClassQuestion();
            if (classQuestion == null || !classQuestion.Questions.Any())
            {
                return questionVo;
            }
            var studentAnswerDicInCache = StudentAnswerRepository.GetStudentAnswersByHomeworkId(classQuestion.Id);
            var question = classQuestion.Questions.FirstOrDefault(s => s.Id == questionId);
            if (question == null)
            {
                return questionVo;
            }
            questionVo = new QuestionVo()
            {
                questionId = question.Id,
                questionNo = question.QuestionNo,
                questionTag = question.QuestionTag
            };

            //创建题目
            var service = QuestionFactory.BuildQuestion(questionVo.questionTag, false, ReviewType.AI_WRITING);
            // The same questionVo passed here is returned, so any report data on the result comes
            // from this call; the review type is fixed to AI_WRITING and the AI flag to false.
            service.SetClassQuestionReport(classQuestion, questionVo, studentAnswerDicInCache);

            return questionVo;
        }
    }
}
