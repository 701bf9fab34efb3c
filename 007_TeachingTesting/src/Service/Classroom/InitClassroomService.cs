/*
 * Sets up a classroom test from its published JSON. It caches the JObject, writes it to a file
 * named by testing.id, and then seeds answer rows and knowledge-point rows for each student from
 * paper.questions. Composite questions are flattened into their children for answer rows, while
 * knowledge points are counted per point id across each student's objective and composite
 * questions. Caching and the file write still happen when the paper has no questions; only the
 * seeding is skipped. Arguments that are not a JObject are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Teaching.Core.Helpers;
using Teaching.Model;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Repository.File;
using Teaching.Service.DAO;
using Teaching.Service.Manager;
namespace Teaching.Testing.Service.Classroom
{
    //课堂测试 试卷任务
    class InitClassroomService : IInitService
    {
        public void InitTesting<T>(T t, List<StudentDto> students)
        {
            if (t is JObject testingObj)
            {
                // The order matters: the cache and the file are written before any row is seeded.
                CacheService.CacheTesting(testingObj);
                ReposityTestingData(testingObj);
                InitClassroomTesting(testingObj, students);
            }
        }
        // 整份数组序列化到本地
        private void ReposityTestingData(JObject obj)
        {
            // testing.id must be present, since it names the file.
            string filePath = JalleRenPath.GetTestingJsonPath(obj["testing"]["id"].ToString(), JalleRenPath.TestingJsonName);
            File.WriteAllText(filePath, obj.ToString());
        }
        //试卷任务每个学生的答案和知识点初始化
        private void InitClassroomTesting(JObject obj, List<StudentDto> students)
        {
            //测试编号
            string testingId = obj["testing"]["id"].ToString();
            // The null-conditionals let a missing paper or questions node reach the empty check
            // below instead of failing.
            JArray questions = obj["paper"]?["questions"]?.ToObject<JArray>();
            if (questions == null || questions.Count == 0)
                return;
            InitStudentAnswers(testingId, questions, students);
            InitKnowledgePoints(testingId, questions, students);
        }
        #region 每个学生的答案初始化
        /// <summary>
        /// Rows for all students are gathered and stored in one repository call.
        /// </summary>
        private void InitStudentAnswers(string testingId, JArray questions, List<StudentDto> students)
        {
            var studentAnswers = new List<StudentAnswer>();
            foreach (var stu in students)
            {
                var answers = BuildStudentAnswers(testingId, questions, stu);
                studentAnswers.AddRange(answers);
            }
            StudentAnswerRepository.InitStudentAnswers(studentAnswers);
        }
        private List<StudentAnswer> BuildStudentAnswers(string testingId, JArray questions, StudentDto student)
        {
            var answers = new List<StudentAnswer>();
            foreach (JObject item in questions)
            {
                // Every question node must carry a composite flag.
                bool composite = item["composite"].ToObject<bool>();
                if (!composite)
                {
                    StudentAnswer stuAnswer = BuildStudentAnswers4SingleQuestion(testingId, item, student);
                    answers.Add(stuAnswer);
                }
                else
                {
                    // 组合题目
                    var children = item["children"].ToObject<JArray>();
                    // Recursion: a composite adds one row per child and none for itself, so a
                    // composite with 3 children yields 3 rows per student.
                    answers.AddRange(BuildStudentAnswers(testingId, children, student));
                }
            }
            return answers;
        }
        private StudentAnswer BuildStudentAnswers4SingleQuestion(string testingId, JObject question, StudentDto student)
        {
            var studentAnswer = new StudentAnswer();
            studentAnswer.HomeworkId = testingId;
            studentAnswer.QuestionId = question["questionId"].ToString();
            studentAnswer.QuestionNo = question["questionNo"].ToString();
            studentAnswer.QuestionTag = GetQuestionTag(question);
            studentAnswer.Objective = TestingService.IsObjective(question);
            studentAnswer.Composite = question["composite"].ToObject<bool>();
            // Holds the answers node as JSON text, or an empty string when the node is absent.
            studentAnswer.StandardAnswerText = GetStandardAnswerText(question);
            studentAnswer.StudentId = student.Id;
            studentAnswer.StudentName = student.Name;
            // The answer id combines the testing id, question id, question number and student id,
            // so a submission can rebuild it from the same values.
            studentAnswer.Id = TestingService.GenerateStudentAnswerId(testingId, studentAnswer.QuestionId, studentAnswer.QuestionNo, studentAnswer.StudentId);
            studentAnswer.IsSubmitted = false;
            studentAnswer.IsSubmittedTesting = false;
            studentAnswer.CorrectItem = 0;
            studentAnswer.TotalItem = GetQuestionTotalItem(question);
            studentAnswer.Online = student.Online;
            studentAnswer.StartTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            studentAnswer.SubjectiveAnswerType = SubjectiveAnswerType.Text; // 试卷练习默认为普通文本
            return studentAnswer;
        }
        /// <summary>
        /// 答案文本
        /// </summary>
        /// <returns></returns>
        private string GetStandardAnswerText(JObject question)
        {
            // Serializing a missing or null answers token produces the text null, which is turned
            // into an empty string.
            var answerText = JsonConvert.SerializeObject(question["answers"]);
            return answerText == "null" ? "" : answerText;
        }
        private QuestionTag GetQuestionTag(JObject question)
        {
            var questionTag = question["questionTag"]?.ToString();
            if (string.IsNullOrWhiteSpace(questionTag)) { return QuestionTag.None; }
            // The tag text must parse as a QuestionTag name or number, or Enum.Parse throws.
            return (QuestionTag)Enum.Parse(typeof(QuestionTag), questionTag);
        }
        /// <summary>
        /// 试题总分 如果是客观题
        /// </summary>
        /// <param name="question"></param>
        /// <returns></returns>
        private int GetQuestionTotalItem(JObject question)
        {
            bool isObjective = TestingService.IsObjective(question);
            QuestionTag questionTag = GetQuestionTag(question);
            // For objective questions the answers node must hold an array; a judge question counts as 2 no matter how many
            // answers it lists, e.g. a single choice with 1 answer gives 1, one with 3 answers
            // gives 3.
            JArray answers = question["answers"]?.ToObject<JArray>();
            if (isObjective)
            {
                return questionTag == QuestionTag.Judge ? 2 : answers.Count;
            }
            return 0;
        }
        #endregion
        //每个学生的知识点初始化
        private void InitKnowledgePoints(string testingId, JArray questions, List<StudentDto> students)
        {
            var allStudentKnowledgePoints = new List<StudentKnowledgePoint>();
            foreach (var s in students)
            {
                var studentKnowledgePoints = BuildStudentKnowledgePoints(testingId, questions, s);
                allStudentKnowledgePoints.AddRange(studentKnowledgePoints);
            }
            KnowledgePointRepository.InitKnowledgePoint(allStudentKnowledgePoints);
        }
        //组装一个学生的知识点
        private List<StudentKnowledgePoint> BuildStudentKnowledgePoints(string testingId, JArray questions, StudentDto student)
        {
            // Keyed by knowledge point id, so a point shared by several questions becomes a single
            // row whose count adds up.
            var dic = new Dictionary<int, StudentKnowledgePoint>();
            foreach (JObject question in questions)
            {
                bool composite = question["composite"].ToObject<bool>();
                // Plain subjective questions add no knowledge points.
                if (TestingService.IsObjective(question) || composite)//客观题和组合题
                {
                    // The node's text is parsed as a JSON array below; empty text skips the
                    // question.
                    var check = question["knowledgePoints"].ToString(); //知识点json数组
                    if (string.IsNullOrEmpty(check)) { continue; }
                    // For a composite, this is the number of its objective children, for example 2
                    // for a composite with two choice children and one essay.
                    var count = SumObjectiveCountInComposite(question); //当组合题下全是主观题时计数为0     
                    if (composite && count == 0) { continue; }
                    var kps = JsonConvert.DeserializeObject<JArray>(check);
                    foreach (var kp in kps)
                    {
                        StudentKnowledgePoint knowledgePoint = new StudentKnowledgePoint();
                        // The id text is converted to an int for the dictionary key and converted
                        // back to a string when stored.
                        int knowledgePointId = kp["id"].ToString().ToInt();
                        if (dic.ContainsKey(knowledgePointId))
                        {
                            // 叠加就是为了报告页面点开大图时需要对每道同知识点题目进行计算
                            int count1 = 1;
                            if (composite) // 考虑到 等于0的时候排除之后，此处不再需要做校验
                            {
                                count1 = count;
                            }
                            // Example: point 7 seen first on a single choice (count 1), then on a
                            // composite with two objective children, ends at 1 + 2 = 3.
                            dic[knowledgePointId].ObjectiveQuestionCount += count1;
                        }
                        else
                        {
                            knowledgePoint.ObjectiveQuestionCount = composite ? count : 1; // 非组合题只有一道客观题
                            knowledgePoint.KnowledgePointId = knowledgePointId.ToString();
                            knowledgePoint.KnowledgePointName = kp["name"].ToString();
                            knowledgePoint.HomeworkId = testingId;
                            knowledgePoint.StudentId = student.Id;
                            // The row id is derived from the testing id, point id and student id,
                            // which is how the hand-in step finds it again.
                            knowledgePoint.Id = TestingService.GenerateStudentKnowledgeId(testingId, knowledgePointId.ToString(), student.Id);
                            dic.Add(knowledgePointId, knowledgePoint);
                        }
                    }
                }
            }
            return dic.Values.ToList();
        }
        /// <summary>
        /// 计算组合下的客观题的分值
        /// </summary>
        /// <param name="question"></param>
        /// <returns></returns>
        private int SumObjectiveCountInComposite(JObject question)
        {
            int count = 0;
            // Only direct children are examined; a grandchild is not looked at.
            var children = question["children"].ToObject<JArray>();
            if (children != null && children.Count > 0)
            {
                foreach (var item in children)
                {
                    if (TestingService.IsObjective((JObject)item))
                    {
                        count += 1;
                    }
                }
            }
            return count;
        }
    }
}
