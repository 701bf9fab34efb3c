/*
 * Scores and stores normal classroom answers, records each student's hand-in, and updates
 * knowledge-point reports. Ending a test hands in every online student. An answer is stored only
 * when its seeded row exists and the question is found in the cached question list. Knowledge
 * points change only when the repository reports that the student has submitted.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Teaching.Common.Extensions;
using Teaching.Common.JsonHelper;
using Teaching.Core.Helpers;
using Teaching.Model;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Repository;
using Teaching.Repository.Cache;
using Teaching.Service.DAO;
using Teaching.Service.Manager;
using Teaching.Testing.Service.QuestionService;
using Teaching.Testing.Service.SubmitService;

namespace Teaching.Testing.Service.Classroom
{
    /// <summary>
    /// 提交普通答案
    /// </summary>
    class SubmitNormalService : ISubmitAnswerService, ISubmitTestingService, IEndTestingService
    {
        public void StudentSubmitAnswer(SubmitAnswerDto dto)
        {
            string id = TestingService.GenerateStudentAnswerId(dto.TestingId, dto.QuestionId, dto.QuestionNo, dto.StudentId);
            // The row must have been seeded when the test started; an unknown id makes the
            // submission do nothing.
            StudentAnswer studentAnswer = StudentAnswerRepository.GetStudentAnswerById(id);
            var studentAnswers = JsonConvert.DeserializeObject<List<StandardAnswer>>(dto.StudentAnswerText);
            if (studentAnswer == null || studentAnswers.IsNullOrEmpty())
            {
                return;
            }
            //根据题目id和题号获取当次题目详情
            QuestionVo question = CacheService.GetCacheQuestions().FirstOrDefault(q => q.questionId.Equals(dto.QuestionId));
            // For a composite, the answer belongs to the child whose questionNo text equals
            // dto.QuestionNo, so that child replaces the parent.
            if (question != null && question.children?.Count > 0)
            {
                question = question.children.FirstOrDefault(c => c.questionNo.ToString().Equals(dto.QuestionNo));
            }
            // A question id missing from the cache, or no matching child, leaves question null.
            if (question == null)
            {
                return;
            }
            // Judged against both the stored row and the cached question, using the dto's AI flag
            // and review type.
            CheckResult checkResult = QuestionFactory.BuildQuestion(question.questionTag, dto.IsAIAnswer, dto.ReviewType)
                .CheckAnswer(studentAnswer, question, studentAnswers);
            // The status is stored by name, and the final flag is true for any status whose
            // numeric value is not 0.
            StudentAnswerRepository.UpdateStudentNormalAnswer(id,
                JsonConvert.SerializeObject(studentAnswers), checkResult.Status.ToString(), checkResult.CorrectItem, (uint)(checkResult.Status) != 0);
        }
        /// <summary>
        /// 更新学生是否交卷状态并开启学生客观题的知识点快照功能
        /// </summary>
        /// <param name="testingId">试卷编号</param>
        /// <param name="studentId">老师设备号</param>
        public void StudentSubmitTesting(string testingId, string studentId)
        {
            // The repository decides whether the student counts as submitted and supplies the
            // time, and that state is saved even when it is false.
            var (isSubmitted, stuSubmitTime) = StudentAnswerRepository.ExistNotSubmitedTesting(testingId, studentId);
            StudentAnswerRepository.UpdateStudentTestingSubmittedState(testingId, studentId, isSubmitted, stuSubmitTime);
            if (!isSubmitted) { return; }
            var stuAnswers = StudentAnswerRepository.GetStudentAnswersByStuId(testingId, studentId);
            // Only objective answers update knowledge-point reports, each one with that answer's
            // status applied to its point rows.
            stuAnswers.ForEach(a =>
            {
                if (a.Objective)
                {
                    KnowledgePointRepository.UpdateStudentKnowledgePointReport(GetKnowledgePointsByQuestionId(a.QuestionId)
                        .Select(k => TestingService.GenerateStudentKnowledgeId(testingId, k.Id, studentId))
                        .ToList(), a.AnswerStatus);
                }
            });
        }
        /// <summary>
        /// Uses the first cached question with this id that has knowledge points, skipping any with
        /// an empty list. If none is found, the result is an empty list.
        /// </summary>
        private List<KnowledgePoint> GetKnowledgePointsByQuestionId(string questionId)
        {
            var res = new List<KnowledgePoint>();
            var questionsInCache = LocalCacheHelper.GetCache<List<QuestionVo>>(CacheKey.QuestionsCacheKey);
            foreach (var q in questionsInCache)
            {
                if (q.questionId.Equals(questionId))
                {
                    if (q.knowledgePoints != null && q.knowledgePoints.Count > 0)
                    {
                        res.AddRange(q.knowledgePoints);
                        break;
                    }
                }
            }
            return res;
        }
        public void EndTesting(string testingId)
        {
            // Students come from the cache, and offline students are not handed in.
            var students = LocalCacheHelper.GetCache<List<StudentDto>>(CacheKey.StudentsCacheKey);
            students.ForEach(s =>
            {
                if (s.Online)
                {
                    StudentSubmitTesting(testingId, s.Id);
                }
            });
        }
    }
}
