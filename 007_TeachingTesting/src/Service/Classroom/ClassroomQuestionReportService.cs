/*
 * Builds the report for one question of the cached classroom test. It finds the question by id in
 * the cached question list and stamps it with the test's paper id and source. Then, on a worker
 * thread, it loads every student answer for the test and lets a question-type object from
 * QuestionFactory fill in the report. Composite questions that are not speaking items are switched
 * to the graded-band statistics. Each child of a composite question gets its own report, from an
 * object built for the child's own tag.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Teaching.Model.Hub;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Service.DAO;
using Teaching.Service.Manager;
using Teaching.Service.Util;
using Teaching.Testing.Service.QuestionService;

namespace Teaching.Testing.Service.Classroom
{
    using Testing.Service.ReportService;

    class ClassroomQuestionReportService : IQuestionReportService
    {
        public async Task<QuestionVo> GetQuestionReportAsync(string questionId, int questionNo = 0)
        {             
            var testing = CacheService.GetCacheTesting();
            var questions = CacheService.GetCacheQuestions();
            var question = new QuestionVo();
            question = questions.FirstOrDefault(q => q.questionId == questionId);
            question.paperId = testing.PaperId.ToString();
            question.paperSource = testing.PaperSource;

            return await Task.Run(() =>
            {             
                var studentAnswers = StudentAnswerRepository.GetStudentAnswersByHomeworkId(testing.Id);
                //复合题里的 部分题型要用大题的统计方式
                if (QuestionHelper.IsNormalCompositeQuestion(question.composite, question.questionTag))
                {
                    // Overwriting the tag makes the factory return NormalCompositeQuestion, so the
                    // parent is reported in A to D bands; the children keep their own tags.
                    question.questionTag = QuestionTag.SubjectiveNormal;
                }

                // The AI flag matters only for short-answer tags, and the review type only for
                // fill-blank tags. The parent's review type is also passed for every child below.
                var highQuestion = QuestionFactory.BuildQuestion(question.questionTag, testing.Model == TestingMode.AI, question.reviewType);
                highQuestion.SetQuestionReport(question, studentAnswers, testing.Model);                

                if (question.composite)
                { 
                    if (question.children?.Count > 0)
                    {
                        foreach (var child in question.children)
                        {
                            // The same studentAnswers list, loaded once for the whole test, is
                            // handed to each child's report.
                            var highChildrenQuestion = QuestionFactory.BuildQuestion(child.questionTag, testing.Model == TestingMode.AI, question.reviewType);
                            highChildrenQuestion.SetQuestionReport(child, studentAnswers, testing.Model);
                        }
                    }
                }

                return question;
            }).ConfigureAwait(false);
        }
    }
}
