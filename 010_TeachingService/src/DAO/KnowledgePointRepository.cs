/*
 * Stores and reports each student's mastery of knowledge points for a homework in the SQLite table
 * student_knowledge_point. InitKnowledgePoint seeds one row per student and knowledge point with
 * IsSubmitted set to False. As answers are graded, UpdateStudentKnowledgePointReport marks rows
 * submitted and increments their correct or half-correct counters. The two read methods turn those
 * counters into a percentage level. Every string spliced into SQL text passes through EscapeSql
 * first.
 */
using System.Collections.Generic;
using Teaching.Core.Helpers;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Report;
using Teaching.Repository.SQLite;

namespace Teaching.Service.DAO
{
    public class KnowledgePointRepository
    {
        

        /// <summary>
        /// Builds one column-to-value dictionary per point and sends them all in a single batch
        /// insert. Counts are written as text, and every row starts unsubmitted, so
        /// GetAllStudentKnowledgeLevels skips it until an answer is recorded.
        /// </summary>
        public static void InitKnowledgePoint(List<StudentKnowledgePoint> knowledgePoints)
        {

            var knowledgePointsDicts = new List<Dictionary<string, string>>();

            foreach (var knowledgePoint in knowledgePoints)
            {
                Dictionary<string, string> item = new Dictionary<string, string>();

                item.Add("Id", knowledgePoint.Id);
                item.Add("HomeworkId", knowledgePoint.HomeworkId);
                item.Add("KnowledgePointId", knowledgePoint.KnowledgePointId);
                item.Add("KnowledgePointName", knowledgePoint.KnowledgePointName);
                item.Add("StudentId", knowledgePoint.StudentId);
                item.Add("ObjectiveQuestionCount", knowledgePoint.ObjectiveQuestionCount.ToString());
                item.Add("CorrectObjectiveQuestionCount", knowledgePoint.CorrectObjectiveQuestionCount.ToString());
                item.Add("PartialCorrectObjectiveQuestionCount", knowledgePoint.PartialCorrectObjectiveQuestionCount.ToString());
                item.Add("IsSubmitted", "False");
                knowledgePointsDicts.Add(item);
            }


            SqlHelper.GetInstance().BatchInsertValues("student_knowledge_point", knowledgePointsDicts);
        }

        /// <summary>
        /// Each entry of kpointIds is matched against the row's Id column, not KnowledgePointId. A
        /// Notsure answer changes nothing. Any status other than Correct or HalfCorrect still sets
        /// IsSubmitted but leaves both counters unchanged.
        /// </summary>
        public static void UpdateStudentKnowledgePointReport(List<string> kpointIds, Model.Testing.Enum.AnswerStatus answerState)
        {
            if (answerState == Model.Testing.Enum.AnswerStatus.Notsure) return;

            foreach (var kpointId in kpointIds)
            {
                var sql = "UPDATE student_knowledge_point SET IsSubmitted='True'";

                if (answerState == Model.Testing.Enum.AnswerStatus.Correct)
                {
                    sql += ",CorrectObjectiveQuestionCount=CorrectObjectiveQuestionCount+1 ";
                }
                else if (answerState == Model.Testing.Enum.AnswerStatus.HalfCorrect)
                {
                    sql += ",PartialCorrectObjectiveQuestionCount=PartialCorrectObjectiveQuestionCount+1 ";
                }

                sql += " WHERE Id='" + EscapeSql(kpointId) + "'";

                SqlHelper.GetInstance().ExecuteNoneQuery(sql);
            }

        }

        /// <summary>
        /// Returns anonymous objects holding KnowledgePointName and level for one student, whether
        /// or not the rows have been submitted.
        /// </summary>
        public static List<object> GetStudentKnowledgeLevel(string homeworkId, string studentId)
        {
            var items = new List<object>();

            // 3 partial and 2 correct out of 5 give (2+1.5)*100.0/5 = 70. A zero
            // ObjectiveQuestionCount yields NULL for level.
            var sql = string.Format(@"SELECT 
            KnowledgePointName,
            (CorrectObjectiveQuestionCount + PartialCorrectObjectiveQuestionCount/2.0) *100.0/ObjectiveQuestionCount as level
            FROM student_knowledge_point
            WHERE HomeworkId = '{0}'  AND StudentId='{1}';",EscapeSql(homeworkId),EscapeSql(studentId));

            var reader = SqlHelper.GetInstance().ExecuteQuery(sql);

            while (reader.Read())
            {
                var level = reader["level"].ToString().ToDoublue();

                // Formatting with F2 and parsing the text back rounds the level to two decimals,
                // so 66.6667 becomes 66.67.
                var item = new { KnowledgePointName = reader["KnowledgePointName"].ToString(), level =(level.ToString("F2")).ToDoublue() };

                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Unlike GetStudentKnowledgeLevel, this reads every student of the homework and keeps only
        /// submitted rows. It returns the level unrounded, together with the question count and
        /// ids.
        /// </summary>
        public static List<KnowledgePointStatistics4Remote> GetAllStudentKnowledgeLevels(string homeworkId)
        {
            var items = new List<KnowledgePointStatistics4Remote>();

            var sql = string.Format(@"SELECT 
            KnowledgePointName,
            KnowledgePointId,
            (CorrectObjectiveQuestionCount + PartialCorrectObjectiveQuestionCount/2.0) *100.0/ObjectiveQuestionCount as level,
            ObjectiveQuestionCount,
            StudentId
            FROM student_knowledge_point
            WHERE HomeworkId = '{0}' AND IsSubmitted = 'True';", EscapeSql(homeworkId));

            var reader = SqlHelper.GetInstance().ExecuteQuery(sql);

            while (reader.Read())
            {
                var item = new KnowledgePointStatistics4Remote();
                item.knowledgePointId = reader["KnowledgePointId"].ToString().ToInt();
                item.knowledgePointName = reader["KnowledgePointName"].ToString();
                item.level = reader["level"].ToString().ToDoublue();
                item.questionCount = reader["ObjectiveQuestionCount"].ToString().ToInt();
                item.studentId = reader["StudentId"].ToString();
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted SQL literal. A null value
        /// comes back as null, and concatenation then turns it into an empty literal.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
