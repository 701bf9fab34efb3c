/*
 * Handles ordinary classroom questions: a single answer is checked against the cached standard
 * answer and written to its pre-created record; a hand-in marks the student's paper and, when the
 * repository reports unsubmitted answers, updates knowledge point results from each objective
 * answer; ending the test hands in every online student. Ids are regenerated with the inputs
 * InitClassroomService used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalleRen.Core.Extensions;
using JalleRen.Core.Helpers;
using JalleRen.Model;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using JalleRen.Repository;
using JalleRen.Repository.Cache;
using JalleRen.Repository.File;
using JalleRen.Testing.Service.QuestionService;
using Newtonsoft.Json;
using JalleRen.Service.DAO;
using JalleRen.Service.Manager;

namespace JalleRen.Testing.Service.Classroom
{
    /// <summary>
    /// 课堂 - 提交普通题目（除AI和跟读）
    /// </summary>
    internal class SubmitNormalService : SubmitService.ISubmitAnswerService, SubmitService.ISubmitTestingService, SubmitService.IEndTestingService
    {
        public void StudentSubmitAnswer(SubmitAnswerDto dto)
        {           
            var studentAnswerId = TestingService.GenerateStudentAnswerId(dto.TestingId, dto.QuestionId, dto.QuestionNo, dto.StudentId);
            //从内存取该学生的答题记录
            var studentAnswer = StudentAnswerRepository.GetStudentAnswerById(studentAnswerId);
            //反序列化学生答案数据
            var standardAnswers = JsonConvert.DeserializeObject<List<StandardAnswer>>(dto.StudentAnswerText);
            // No stored record or an empty parsed answer list drops the submission without any
            // update.
            if (studentAnswer == null || standardAnswers.IsNullOrEmpty())
                return;

            //从内存中取得标准答案
            var question = CacheService.GetCacheQuestions().FirstOrDefault(q => q.questionId.Equals(dto.QuestionId));
            //校验客观题 - 大题的话比对标准答案与学生答案
            if (question != null && question.children?.Count() > 0)
            {
                // For a composite, the child whose questionNo text equals the request's QuestionNo
                // is checked instead; no such child leaves question null and ends the method.
                question = question.children.FirstOrDefault(c => c.questionNo.ToString().Equals(dto.QuestionNo));
            }           
            if (question == null)
                return;
            // The stored answer is the re-serialized parsed list, the status is stored as its enum
            // name, and the last argument is true unless the check returned UNANSWER.
            var checkResult = QuestionFactory.BuildQuestion(question.questionTag, dto.IsAIAnswer, dto.ReviewType).CheckAnswer(studentAnswer, question, standardAnswers);
            //更新 - 按内存缓冲中
            StudentAnswerRepository.UpdateStudentNormalAnswer(studentAnswerId, JsonConvert.SerializeObject(standardAnswers), checkResult.Status.ToString(), checkResult.CorrectItem,
                checkResult.Status != AnswerStatus.UNANSWER);
                       
        }

        public void StudentSubmitTesting(string testingId, string studentId)
        {
            // The tuple gives a flag and a start time; the submitted state is updated with both
            // whatever the flag is, but knowledge points are updated only when it is true.
            var v = StudentAnswerRepository.ExistNotSubmitedTesting(testingId, studentId);
            var existNotSubmited = v.Item1;
            var startTime = v.Item2;
            //更新提交状态
            StudentAnswerRepository.UpdateStudentTestingSubmittedState(testingId, studentId, existNotSubmited, startTime);
            if (!existNotSubmited)
            {
                return ;
            }
            //获取学生的答案，仅取客观题，更新考点数据
            StudentAnswerRepository.GetStudentAnswersByStuId(testingId, studentId).ForEach(a =>
            {
                if (a.Objective)
                {
                    var kids = GetKnowledgePointsByQuestionId(a.QuestionId).Select(k => TestingService.GenerateStudentKnowledgeId(testingId, k.Id, studentId)).ToList();
                    KnowledgePointRepository.UpdateStudentKnowledgePointReport(kids, a.AnswerStatus);
                }
            });           
        }

        private List<KnowledgePoint> GetKnowledgePointsByQuestionId(string questionId)
        {
            var result = new List<KnowledgePoint>();            
            // Stops at the first cached question with this id that has knowledge points; none
            // gives an empty list.
            var questions = LocalCacheHelper.GetCache<List<QuestionVo>>(CacheKey.QuestionsCacheKey);
            foreach (QuestionVo question in questions)
            {
                if (question.questionId.Equals(questionId) && question.knowledgePoints != null && question.knowledgePoints.Count != 0)
                {
                    result.AddRange(question.knowledgePoints); 
                    break;
                }                
            }
            return result;
        }

        public void EndTesting(string testingId)
        {
            var students = LocalCacheHelper.GetCache<List<StudentDto>>(CacheKey.StudentsCacheKey);
            // Offline students are skipped; each online one goes through the same hand-in path as
            // a student's own submission.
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
