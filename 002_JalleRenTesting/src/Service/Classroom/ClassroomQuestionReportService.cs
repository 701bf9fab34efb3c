/*
 * Builds the report for one question of the cached classroom test. It finds the question among the
 * cached questions by id, stamps it with the cached test's paper id and source, and loads the
 * student answers stored under the test's id. A handler chosen by QuestionFactory then fills in
 * the report. For composite questions, each child gets its own handler and reads the same answer
 * list. The cache must already hold the test and its questions before this runs.
 */
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using System.Collections.Generic;
using System.Linq;
using JalleRen.Service.Manager;
using JalleRen.Service.DAO;
using JalleRen.Testing.Service.ReportService;
using JalleRen.Testing.Service.QuestionService;

namespace JalleRen.Testing.Service.Classroom
{
    class ClassroomQuestionReportService : IQuestionReportService
    {
        /// <summary>
        /// 获取题目报告
        /// </summary>
        /// <param name="questionId"></param>
        /// <param name="questionNo"></param>
        /// <returns></returns>
        public QuestionVo GetQuestionReport(string questionId, int questionNo = 0)
        {
            SimpleTesting simpleTesting = CacheService.GetCacheTesting();
            List<QuestionVo> questions = CacheService.GetCacheQuestions();
            QuestionVo questionVo = new QuestionVo();
            questionVo = questions.FirstOrDefault(q => q.questionId == questionId);
            questionVo.paperId = simpleTesting.PaperId.ToString();
            questionVo.paperSource = simpleTesting.PaperSource;
            List<StudentAnswer> cacheStudentAnswers = StudentAnswerRepository.GetStudentAnswersByHomeworkId(simpleTesting.Id);
            // Composite questions that are not speaking questions are retagged NORMAL_COMPOSITE,
            // so the factory returns the grade-band handler instead of one for the original tag.
            // Composite speaking questions keep their own tag.
            if (QuestionHelper.IsNormalCompositeQuestion(questionVo.composite, questionVo.questionTag))
            {
                questionVo.questionTag = QuestionTag.NORMAL_COMPOSITE;
            }
            // AI mode is passed as the AI flag, so writing questions use AI grading only in AI
            // mode.
            QuestionFactory.BuildQuestion(questionVo.questionTag, simpleTesting.Model == TestingMode.AI, questionVo.reviewType).SetQuestionReport(questionVo, cacheStudentAnswers, simpleTesting.Model);
            if (questionVo.composite)
            {
                if (questionVo.children?.Count > 0)
                {
                    foreach (var child in questionVo.children)
                    {
                        // Children are built with the parent's reviewType rather than any value of
                        // their own. So under a MANUAL parent, a blank-fill child is reported as a
                        // subjective question.
                        QuestionFactory.BuildQuestion(child.questionTag, simpleTesting.Model == TestingMode.AI, questionVo.reviewType).SetQuestionReport(child, cacheStudentAnswers, simpleTesting.Model);
                    }
                }
            }
            return questionVo;
        }
    }
}
