/*
 * Records class question answers and hand-ins in the student answer repository. A single answer is
 * tied to its pre-created record by regenerating the answer id from the cached class question's
 * id, the question's number and the student, and is stored only when the request is a
 * SubmitClassQuestionAnswerDto; whole-paper hand-in and ending the session go straight to the
 * repository.
 */
using System.Collections.Generic;
using System.Linq;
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

namespace JalleRen.Testing.Service.ClassQuestion
{
    internal class SubmitClassQuestionService:SubmitService.ISubmitAnswerService,SubmitService.ISubmitTestingService, SubmitService.IEndTestingService
    {
        public void StudentSubmitAnswer(SubmitAnswerDto dto)
        {
            var classQuestion = CacheService.GetCacheClassQuestion();
            if(classQuestion != null)
            {
                if(classQuestion == null || classQuestion.Questions == null)
                {
                    return;
                }
                var homeworkId = classQuestion.Id;
                var question = classQuestion.Questions.FirstOrDefault(q => q.Id == dto.QuestionId);
                if(question == null)
                {
                    // An answer for a question not in the cached class question is dropped without
                    // any update.
                    return;
                }
                var questionNo = question.QuestionNo;
                // Same id inputs InitClassQuestionService uses, which is why the question number
                // comes from the cached question and not from the request.
                var studentAnswerId = TestingService.GenerateStudentAnswerId(homeworkId.ToString(), dto.QuestionId, questionNo.ToString(), dto.StudentId);
                
                if (dto is SubmitClassQuestionAnswerDto submitClassQuestionAnswerDto)
                {
                    // Objective answers start as UNANSWER; only UNDEFINE-tagged (subjective) questions
                    // become submitted-but-not-marked (UNMARK).
                    var status = AnswerStatus.UNANSWER;
                    //主观题默认为：已提交未批改
                    if (question.QuestionTag == QuestionTag.UNDEFINE)
                    {
                        status = AnswerStatus.UNMARK;
                    }
                    // The answer text, its answer type and the chosen status are written to the
                    // record with that id.
                    StudentAnswerRepository.UpdateStudentClassQuestionAnswer(submitClassQuestionAnswerDto.StudentAnswerText, studentAnswerId,submitClassQuestionAnswerDto.AnswerType,status);
                }
                
            }
        }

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
