/*
 * Handles class-question answers. A single answer is matched to the cached class question to
 * rebuild its stored answer id, then written through the repository. Handing in and ending the
 * session go straight to repository calls keyed by the class question id.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Teaching.Core.Helpers;
using Teaching.Model;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Repository;
using Teaching.Repository.Cache;
using Teaching.Service.DAO;
using Teaching.Service.Manager;
using Teaching.Testing.Service.SubmitService;

namespace Teaching.Testing.Service.ClassQuestion
{
    /// <summary>
    /// 课堂提问提交答案
    /// </summary>
    internal class SubmitClassQuestionService : ISubmitAnswerService,ISubmitTestingService, IEndTestingService
    {
        public void StudentSubmitAnswer(SubmitAnswerDto dto)
        {
            //获取课堂提问id
            var c = CacheService.GetCacheClassQuestion();
            if (c != null)
            {
                // Returns when the cached class question has no question list.
                if (c == null || c.Questions == null) return;

                string ClassQuestionId = c.Id;
                var question = c.Questions.FirstOrDefault(q => q.Id == dto.QuestionId);

                // An answer for a question id that is not in the cached class question is dropped
                // without any error.
                if (question == null) return;
                var questionNo = question.QuestionNo;
                var id = TestingService.GenerateStudentAnswerId(ClassQuestionId.ToString(), dto.QuestionId, questionNo.ToString(), dto.StudentId);
                // Only SubmitClassQuestionAnswerDto carries answer text and type; other dto types
                // store nothing.
                if (dto is SubmitClassQuestionAnswerDto submitClassQuestionAnswer)
                {
                    var status = AnswerStatus.NotSubmit;
                    // Untagged (None) questions are marked for lightning scoring, and every other
                    // tag is stored as NotSubmit.
                    if (question.QuestionTag == QuestionTag.None) status = AnswerStatus.LightningScoring;
                    StudentAnswerRepository.UpdateStudentClassQuestionAnswer(submitClassQuestionAnswer.StudentAnswerText, id, submitClassQuestionAnswer.AnswerType, status);
                }
            }
        }
        //提交课堂提问
        public void StudentSubmitTesting(string classQuestionId, string studentId)
        {
            StudentAnswerRepository.SubmitClassQuestion(classQuestionId, studentId);
        }

        public void EndTesting(string classQuestionId)
        {
            // EndClassQuestion hands in every online student at once, so it runs once, whoever is
            // online.
            StudentAnswerRepository.EndClassQuestion(classQuestionId);
        }
    }
}
