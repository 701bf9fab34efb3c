/*
 * Prepares a class question for answering. Given a PublishTestingDto, it writes the cached class
 * question as JSON to a file named after its id. It then stores one blank StudentAnswer row for
 * each student and question. The question data comes from the cache, not from the dto, and
 * arguments of any other type are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Teaching.Model;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Repository.File;
using Teaching.Service.DAO;
using Teaching.Service.Manager;

namespace Teaching.Testing.Service.ClassQuestion
{
    /// <summary>
    /// 课堂提问
    /// </summary>
    public class InitClassQuestionService : IInitService
    {
        public void InitTesting<T>(T t, List<StudentDto> students)
        {
            // The type test runs at runtime, so any T other than PublishTestingDto does nothing.
            if (t is PublishTestingDto publishClassQuestion)
            {
                InitClassQuestionTesting(publishClassQuestion, students);
            }
        }
        private void InitClassQuestionTesting(PublishTestingDto dto, List<StudentDto> students)
        {
            var classQuestion = CacheService.GetCacheClassQuestion();
            if (classQuestion != null)
            {
                // Without a cached class question, or without questions, nothing is written or
                // seeded.
                if (classQuestion.Questions == null || classQuestion.Questions.Count == 0) { return; }
                ReposityClassQuestion();
                InitStudentAnswers(classQuestion.Id, classQuestion.Questions, students);
            }
        }
        public void ReposityClassQuestion()
        {
            var classQuestion = CacheService.GetCacheClassQuestion();
            // The lifted comparison is false when classQuestion or Questions is null, so only a
            // non-null, empty list returns early here.
            if (classQuestion?.Questions?.Count <= 0)
                return;
            // The file path is derived from the class question id and the shared testing JSON file
            // name.
            string filePath = JalleRenPath.GetTestingJsonPath(classQuestion.Id, JalleRenPath.TestingJsonName);
            File.WriteAllText(filePath, JsonConvert.SerializeObject(classQuestion));
        }
        //每个学生的答案初始化
        private void InitStudentAnswers(string classQuestinId, List<Question> questions, List<StudentDto> students)
        {
            // Rows for all students are collected first and handed to the repository in a single
            // call.
            var studentAnswers = new List<StudentAnswer>();
            foreach (var stu in students)
            {
                var answers = BuildStudentAnswers(classQuestinId, questions, stu);
                studentAnswers.AddRange(answers);
            }
            StudentAnswerRepository.InitStudentAnswers(studentAnswers);
        }
        private List<StudentAnswer> BuildStudentAnswers(string classQuestinId, List<Question> questions, StudentDto student)
        {
            var answers = new List<StudentAnswer>();
            foreach (var item in questions)
            {
                var studentAnswer = new StudentAnswer();
                studentAnswer.HomeworkId = classQuestinId;
                studentAnswer.QuestionId = item.Id;
                // The question number is stored as text and feeds the answer id, together with the
                // class question id, the question id and the student id.
                studentAnswer.QuestionNo = item.QuestionNo.ToString();
                studentAnswer.Objective = IsObjective(item.QuestionTag);
                studentAnswer.Composite = false;
                // Class questions store no standard answer text.
                studentAnswer.StandardAnswerText = "";
                studentAnswer.StudentId = student.Id;
                studentAnswer.StudentName = student.Name;
                studentAnswer.Id = TestingService.GenerateStudentAnswerId(classQuestinId, studentAnswer.QuestionId, studentAnswer.QuestionNo, studentAnswer.StudentId);
                studentAnswer.IsSubmitted = false;
                studentAnswer.IsSubmittedTesting = false;
                studentAnswer.CorrectItem = 0;
                // Subjective tags count 0 items, Judge counts 2 and the other objective tags count
                // 1, so a SingleChoice row gets 1 and a None row gets 0.
                studentAnswer.TotalItem = !IsObjective(item.QuestionTag) ? 0 : item.QuestionTag == QuestionTag.Judge ? 2 : 1;
                studentAnswer.QuestionTag = item.QuestionTag;
                studentAnswer.Online = student.Online;
                // The start time is local time, stored as text in a fixed format.
                studentAnswer.StartTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                studentAnswer.SubjectiveAnswerType = SubjectiveAnswerType.Text; // 课堂提问默认为普通文本
                answers.Add(studentAnswer);
            }
            return answers;
        }

        /// <summary>
        /// Exactly four tags count as objective. Every other tag, including None, is treated as
        /// subjective.
        /// </summary>
        private static bool IsObjective(QuestionTag questionTag)
        {
            return questionTag == QuestionTag.MultipleChoice ||
                 questionTag == QuestionTag.SingleChoice ||
                 questionTag == QuestionTag.IndefiniteItem ||
                 questionTag == QuestionTag.Judge;
        }
    }
}
