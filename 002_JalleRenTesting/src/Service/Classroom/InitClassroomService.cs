/*
 * Sets up a classroom test from the published JSON: the whole object is cached, written to a file
 * named by testing.id, and then used to create blank answer records and knowledge point records
 * for every student. Composite questions are flattened so answer records exist only for their leaf
 * children, while knowledge points are counted from top-level questions only. Answer ids and
 * knowledge point ids come from TestingService generators that SubmitNormalService calls again
 * with the same inputs to update these records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalleRen.Testing.Manager.Factory;
using JalleRen.Repository.File;
using JalleRen.Repository.Cache;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using JalleRen.Model;
using JalleRen.Core.Helpers;
using JalleRen.Service.DAO;
using JalleRen.Service.Manager;

namespace JalleRen.Testing.Service.Classroom
{
    /// <summary>
    /// 试卷初始化
    /// </summary>
    internal class InitClassroomService : IInitService
    {
        public void InitTesting<T>(T t, List<StudentDto> students)
        {
            // Only a JObject is handled; any other argument type does nothing.
            var dto = t as JObject;
            if (dto != null)
            {
                // A paper with no questions is still cached and written to file; only the record
                // creation further down is skipped for it.
                CacheService.CacheTesting(dto);
                ReposityTestingData(dto);                
                InitClassroomTesting(dto, students);
            }
        }

        private void ReposityTestingData(JObject obj)
        {
            File.WriteAllText(JalleRenPath.GetTestingJsonPath(obj["testing"]["id"].ToString(), JalleRenPath.TestingJsonName), obj.ToString());
        }

        private void InitClassroomTesting(JObject obj, List<StudentDto> students)
        {
            var testingId = obj["testing"]["id"].ToString();
            // A missing paper or questions node yields null through the ?. chain, which the check
            // below treats like an empty list.
            var questions = obj["paper"]?["questions"]?.ToObject<JArray>();
            if (questions == null || questions.Count == 0)
                return ;
            InitStudentAnswers(testingId, questions, students);
            InitKnowledgePoints(testingId, questions, students);
        }

        private void InitStudentAnswers(string testingId, JArray questions, List<StudentDto> students)
        {
            List<StudentAnswer> studentAnswers = new List<StudentAnswer>();
            foreach (var student in students)
            {
                var answers = BuildStudentAnswers(testingId, questions, student);
                studentAnswers.AddRange(answers);
            }
            StudentAnswerRepository.InitStudentAnswers(studentAnswers);
        }

        private List<StudentAnswer> BuildStudentAnswers(string testingId, JArray questions, StudentDto student)
        {
            var studentAnswers = new List<StudentAnswer>();
            // Each element is cast to JObject, so the questions array must hold objects only.
            foreach (JObject question in questions)
            {
                var composite = question["composite"].ToObject<bool>();
                // Composite questions get no record of their own; their children are walked
                // recursively, so nested composites flatten too. Example: a composite with
                // children 3.1 and 3.2 yields two records per student.
                if (!composite)
                {
                    var studentAnswer = BuildStudentAnswers4SingleQuestion(testingId, question, student);
                    studentAnswers.Add(studentAnswer);
                }
                else
                {
                    var subQuestions = question["children"].ToObject<JArray>();
                    studentAnswers.AddRange(BuildStudentAnswers(testingId, subQuestions, student));
                }
            }
            return studentAnswers;
        }

        private StudentAnswer BuildStudentAnswers4SingleQuestion(string testingId, JObject question, StudentDto student)
        {
            var studentAnswer = new StudentAnswer();
            studentAnswer.HomeworkId = testingId;
            studentAnswer.QuestionId = question["questionId"].ToString();
            studentAnswer.QuestionNo = question["questionNo"].ToString();            
            studentAnswer.QuestionTag = GetQuestionTag(question);
            //客观题
            studentAnswer.Objective = TestingService.IsObjective(question);
            // Always false here, since only non-composite questions reach this method.
            studentAnswer.Composite = question["composite"].ToObject<bool>();
            studentAnswer.StandardAnswerText = GetStandardAnswerText(question);
            studentAnswer.StudentId = student.Id;
            studentAnswer.StudentName = student.Name;
            // Same generator and inputs SubmitNormalService uses when it looks the record up on
            // submission.
            studentAnswer.Id = TestingService.GenerateStudentAnswerId(testingId, studentAnswer.QuestionId, studentAnswer.QuestionNo, studentAnswer.StudentId);
            //未提交
            studentAnswer.IsSubmitted = false;
            //未提交 - 整份试卷
            studentAnswer.IsSubmittedTesting = false;
            studentAnswer.CorrectItem = 0;
            // The number of objective work items this record can score, from GetQuestionTotalItem.
            studentAnswer.TotalItem = GetQuestionTotalItem(question);
            studentAnswer.Online = student.Online;
            studentAnswer.StartTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            studentAnswer.SubjectiveAnswerType = SubjectiveAnswerType.Text;

            return studentAnswer;
        }

        private string GetStandardAnswerText(JObject question)
        {
            // A missing or null answers field serializes to the text null, which is stored as an
            // empty string instead.
            var seializeAnswerText = JsonConvert.SerializeObject(question["answers"]);
            if (seializeAnswerText != "null")
            {
                return seializeAnswerText;
            }
            return "";
        }

        /// <summary>
        /// 获取题目的标签
        /// </summary>
        private QuestionTag GetQuestionTag(JObject question)
        {
            // Missing or blank questionTag means UNDEFINE; any other text must parse as a
            // QuestionTag name or value, or Enum.Parse throws.
            var questionTag = question["questionTag"]?.ToString();
            if (string.IsNullOrWhiteSpace(questionTag))
            {
                return QuestionTag.UNDEFINE;
            }
            return (QuestionTag)Enum.Parse(typeof(QuestionTag), questionTag);
        }

        /// <summary>
        /// Objective work items: a multiple choice counts 2, other objective questions count their
        /// answers (e.g. 3 blanks gives 3), subjective questions count 0.
        /// </summary>
        private int GetQuestionTotalItem(JObject question)
        {
            bool isObjective = TestingService.IsObjective(question);
            QuestionTag questionTag = GetQuestionTag(question);
            // Read before the objective check; a missing "answers" field gives null, which only
            // objective questions use.
            JArray answers = question["answers"]?.ToObject<JArray>();
            if (isObjective)
            {
                //多项选择
                if(questionTag == QuestionTag.MULTI_CHOICE)
                {
                    // Multiple choice counts 2 no matter how many options the answers array lists.
                    return 2;
                }
                else
                {
                    return answers.Count;
                }
            }
            else
            {
                return 0;
            }
        }

        private void InitKnowledgePoints(string testingId, JArray questions, List<StudentDto> students)
        {
            var stuKnowledgePoints = new List<StudentKnowledgePoint>();
            foreach (var student in students)
            {
                var knowledgePoints = BuildStudentKnowledgePoints(testingId, questions, student);
                stuKnowledgePoints.AddRange(knowledgePoints);
            }
            // All students' knowledge point records are created in one repository call.
            KnowledgePointRepository.InitKnowledgePoint(stuKnowledgePoints);
        }

        private List<StudentKnowledgePoint> BuildStudentKnowledgePoints(string testingId, JArray questions, StudentDto student)
        {
            var result = new Dictionary<int, StudentKnowledgePoint>();
            foreach (JObject question in questions)
            {
                var isComposite = question["composite"].ToObject<bool>();
                //判断是否为客观题或大题
                if (TestingService.IsObjective(question) || isComposite)
                {
                    // knowledgePoints is read as text and parsed as a JSON array of objects with
                    // id and name; empty text skips the question.
                    var knowledge = question["knowledgePoints"].ToString();
                    //考点不为空
                    if (!string.IsNullOrEmpty(knowledge))
                    {
                        //大题中客观题个数
                        var objectiveQuestionCountInComposite = SumObjectiveCountInComposite(question);
                        //单道客观题或（大题且客观题不为0）才产生知识点数据
                        if (!isComposite || objectiveQuestionCountInComposite != 0)
                        {
                            var points = JsonConvert.DeserializeObject<JArray>(knowledge);
                            foreach (var p in points)
                            {
                                var studentknowledgePoint = new StudentKnowledgePoint();
                                // The id text is converted with ToInt and used as the dictionary
                                // key, so each point yields one record per student however many
                                // questions share it.
                                var knowledgePointId = p["id"].ToString().ToInt();
                                if (result.ContainsKey(knowledgePointId))
                                {
                                    //当大题包含客观题时，该考点对应的贡献数加上该客观题的个数
                                    int quesCont = 1;
                                    if (isComposite)
                                    {
                                        quesCont = objectiveQuestionCountInComposite;
                                    }
                                    // Example: point 7 tagged on one single choice and on a
                                    // composite with 3 objective children ends with
                                    // ObjectiveQuestionCount 1 + 3 = 4.
                                    result[knowledgePointId].ObjectiveQuestionCount += quesCont;
                                }
                                else
                                {
                                    studentknowledgePoint.ObjectiveQuestionCount = isComposite ? objectiveQuestionCountInComposite : 1;
                                    studentknowledgePoint.KnowledgePointId = knowledgePointId.ToString();
                                    studentknowledgePoint.KnowledgePointName = p["name"].ToString();
                                    studentknowledgePoint.HomeworkId = testingId;
                                    studentknowledgePoint.StudentId = student.Id;
                                    // Same id inputs SubmitNormalService uses to find this record
                                    // when the student hands in.
                                    studentknowledgePoint.Id = TestingService.GenerateStudentKnowledgeId(testingId, knowledgePointId.ToString(), student.Id);
                                    result.Add(knowledgePointId, studentknowledgePoint);
                                }
                            }
                        }
                    }
                }
            }
            return result.Values.ToList();
        }

        private int SumObjectiveCountInComposite(JObject question)
        {
            int count = 0;
            // Only direct children are counted; objective questions inside a nested composite are
            // not included, and empty or null children give 0.
            var subQuestions = question["children"].ToObject<JArray>();
            if (subQuestions != null && subQuestions.Count > 0)
            {
                foreach (JObject subQuestion in subQuestions)
                {
                    if(TestingService.IsObjective(subQuestion))
                    {
                        count++;
                    }
                }
            }
            return count;
        }

    }
}
