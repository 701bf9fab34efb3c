/*
 * Prepares a published class question for answering: given a publish request, it takes the cached
 * class question, writes it as JSON to its testing folder, and creates one blank answer record per
 * student per question before any answers arrive. Submission code later finds these records by the
 * same generated answer id, so the id inputs here and at submit time must stay in step. A class
 * question with no questions is neither written nor given answer records.
 */
using System.Collections.Generic;
using JalleRen.Core.Helpers;
using JalleRen.Model;
using JalleRen.Service.DAO;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using JalleRen.Repository.File;
using JalleRen.Repository.Cache;
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Linq;
using System.IO;
using JalleRen.Service.Manager;

namespace JalleRen.Testing.Service.ClassQuestion
{
    /// <summary>
    /// 课堂提问初始化
    /// </summary>
    public class InitClassQuestionService : IInitService
    {
        public void InitTesting<T>(T t, List<StudentDto> students)
        {
            // For anything other than a PublishTestingDto, as gives null and the call does
            // nothing.
            var dto = t as PublishTestingDto;
            if (dto != null)
            {
                InitClassQuestionTesting(dto, students);
                
            }
        }

        private void InitClassQuestionTesting(PublishTestingDto dto, List<StudentDto> students)
        {
            var classQuestion = CacheService.GetCacheClassQuestion();
            if (classQuestion != null)
            {
                if(classQuestion.Questions == null || classQuestion.Questions.Count == 0)
                {
                    return;
                }

                // ReposityClassQuestion reads the cache again itself instead of taking
                // classQuestion as an argument.
                ReposityClassQuestion();
                InitStudentAnswers( classQuestion.Id, classQuestion.Questions, students);                
            }
        }

        public void ReposityClassQuestion()
        {
           var classQuestion = CacheService.GetCacheClassQuestion();
           if (classQuestion != null)
           {
                // Questions?.Count is an int?; for a null list count is null and the lifted
                // comparison count <= 0 is false, so the separate null test is what stops that
                // case.
                var count = classQuestion.Questions?.Count;
                if (count <= 0 || count == null)
                {
                    return;
                }
           }
           File.WriteAllText(JalleRenPath.GetTestingJsonPath(classQuestion.Id, JalleRenPath.TestingJsonName), JsonConvert.SerializeObject(classQuestion));
        }

        private void InitStudentAnswers(string classQuestinId, List<Model.Testing.Question> questions, List<StudentDto> students)
        {
            var studentAnswers = new List<StudentAnswer>();
            foreach (var student in students)
            {
                var answers = BuildStudentAnswers(classQuestinId, questions, student);
                studentAnswers.AddRange(answers);
            }
            // All students' records are built first and handed to the repository in a single call.
            StudentAnswerRepository.InitStudentAnswers(studentAnswers);
        }

        private List<StudentAnswer> BuildStudentAnswers(string classQuestinId, List<Model.Testing.Question> questions, StudentDto student)
        {
            var studentAnswers = new List<StudentAnswer>();
            foreach (var question in questions)
            {
                var studentAnswer = new StudentAnswer();
                studentAnswer.HomeworkId = classQuestinId;
                studentAnswer.QuestionId = question.Id;
                studentAnswer.QuestionNo = question.QuestionNo.ToString();
                studentAnswer.Objective = IsObjective(question.QuestionTag);
                studentAnswer.Composite = false;
                studentAnswer.StandardAnswerText = "";
                studentAnswer.StudentId = student.Id;
                studentAnswer.StudentName = student.Name;
                // Built from the class question id, question id, question number text and student
                // id, the same inputs SubmitClassQuestionService uses, so a later answer updates
                // this record.
                studentAnswer.Id = TestingService.GenerateStudentAnswerId(classQuestinId, studentAnswer.QuestionId, studentAnswer.QuestionNo, studentAnswer.StudentId);
                //未提交
                studentAnswer.IsSubmitted = false;
                //未提交 - 整份试卷
                studentAnswer.IsSubmittedTesting = false;
                studentAnswer.CorrectItem = 0;
                //无批改类型的题目，工作量为0
                studentAnswer.TotalItem = !IsObjective(question.QuestionTag) ? 0 : (question.QuestionTag == QuestionTag.MULTI_CHOICE ? 2 : 1);
                studentAnswer.QuestionTag = question.QuestionTag;
                studentAnswer.Online = student.Online;
                // Local time of initialization, in yyyy/MM/dd HH:mm:ss form.
                studentAnswer.StartTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                studentAnswer.SubjectiveAnswerType = SubjectiveAnswerType.Text;             
                studentAnswers.Add(studentAnswer);
            }
            
            return studentAnswers;
        }

        /// <summary>
        /// Only choice, multiple choice and judgement count as objective for class questions.
        /// </summary>
        private static bool IsObjective(QuestionTag questionTag)
        {
            return questionTag == QuestionTag.MULTI_CHOICE  
                || questionTag == QuestionTag.CHOICE 
                || questionTag == QuestionTag.JUDGE 
                || questionTag == QuestionTag.MULTI_CHOICE;
        }

    }
}
