/*
 * Keeps per-student, per-homework knowledge point tallies in the student_knowledge_point table of
 * the Classroom SQLite instance. InitKnowledgePoint inserts one row per knowledge point, marked
 * not submitted. UpdateStudentKnowledgePointReport then bumps counters by row Id as answers
 * arrive, and it only reaches rows that were inserted first. The two read methods compute a
 * mastery percentage in SQL, where a partially correct answer counts as half a correct one. String
 * values are put into the hand-built SQL only after EscapeSqlLiteral doubles their quotes.
 */
using JalleRen.Core.Helpers;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using JalleRen.Model.Testing.Report;
using JalleRen.Repository.SQLite;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace JalleRen.Service.DAO
{
    public class KnowledgePointRepository
    {
        public static void InitKnowledgePoint(List<StudentKnowledgePoint> knowledgePoints)
        {
            // Each dictionary maps column name to value text, and every numeric field is converted
            // to its string form.
            List<Dictionary<string, string>> values = new List<Dictionary<string, string>>();
            foreach (var item in knowledgePoints)
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("Id", item.Id);
                data.Add("HomeworkId", item.HomeworkId);
                data.Add("KnowledgePointId", item.KnowledgePointId);
                data.Add("KnowledgePointName", item.KnowledgePointName);
                data.Add("StudentId", item.StudentId);
                data.Add("ObjectiveQuestionCount", item.ObjectiveQuestionCount.ToString());
                data.Add("CorrectObjectiveQuestionCount", item.CorrectObjectiveQuestionCount.ToString());
                data.Add("PartialCorrectObjectiveQuestionCount", item.PartialCorrectObjectiveQuestionCount.ToString());
                // Rows start with IsSubmitted set to the text "False". The update and the
                // submitted-only query compare against the text 'True', so these string forms must
                // stay in step.
                data.Add("IsSubmitted", false.ToString());
                values.Add(data);
            }
            // All rows are written in a single batch call after the full list is built, so an
            // empty input list still reaches BatchInsertValues with no rows.
            SQLiteFacade sqlHelper = SqlHelper.GetInstance(SqliteInstanceEnum.Classroom);
            sqlHelper.BatchInsertValues("student_knowledge_point", values);
        }

        /// <summary>
        /// Each Id gets its own UPDATE; ANSWER returns before any row is touched, so such answers
        /// neither mark the row submitted nor change counts.
        /// </summary>
        public static void UpdateStudentKnowledgePointReport(List<string> kpointIds, AnswerStatus answerState)
        {
            if (answerState == AnswerStatus.ANSWER)
            {
                return;
            }
            foreach (var item in kpointIds)
            {
                // Any status other than PERFECT or PARTIAL keeps only this clause, which marks the
                // row submitted without touching either counter.
                string sql = $"UPDATE student_knowledge_point SET IsSubmitted='True'";
                if (answerState == AnswerStatus.PERFECT)
                {
                    sql = $"{sql},CorrectObjectiveQuestionCount=CorrectObjectiveQuestionCount+1 ";
                }
                else if (answerState == AnswerStatus.PARTIAL)
                {
                    sql = $"{sql},PartialCorrectObjectiveQuestionCount=PartialCorrectObjectiveQuestionCount+1 ";
                }
                // The trailing space after each counter clause, plus the space before WHERE, keeps
                // the SQL valid whichever branch ran.
                sql = $"{sql} WHERE Id='{EscapeSqlLiteral(item)}'";
                SQLiteFacade sqlHelper = SqlHelper.GetInstance(SqliteInstanceEnum.Classroom);
                sqlHelper.ExecuteNoneQuery(sql);
            }
        }

        /// <summary>
        /// 获取学生掌握程度数据
        /// </summary>
        /// <returns></returns>
        public static List<object> GetStudentKnowledgeLevel(String homeworkId,String studentId)
        {
            List<object> list = new List<object>();
            // Multiplying by 2.0 and 100.0 forces real division. For example, 3 correct, 2 partial
            // and 10 questions give (3 + 1.0) * 100.0 / 10 = 40.0. This query does not filter on
            // IsSubmitted, so unsubmitted rows are included.
            string sql = $"SELECT " +
                $"\r\n            KnowledgePointName," +
                $"\r\n            (CorrectObjectiveQuestionCount + PartialCorrectObjectiveQuestionCount/2.0) *100.0/ObjectiveQuestionCount as level" +
                $"\r\n            FROM student_knowledge_point" +
                $"\r\n            WHERE HomeworkId = '{EscapeSqlLiteral(homeworkId)}'  AND StudentId='{EscapeSqlLiteral(studentId)}';";

            SQLiteDataReader dataReader = SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).ExecuteQuery(sql);
            while (dataReader.Read())
            {
                // 百分比取小数点后2位
                double level = dataReader["level"].ToString().ToDoublue();
                // y rounds through text: a level of 33.3333 becomes "33.33" and then 33.33. x
                // carries the knowledge point name.
                var obj = new
                {
                    x = dataReader["KnowledgePointName"].ToString(),
                    y = level.ToString("F2").ToDoublue()
                };
                list.Add(obj);
            }
            return list;
        }

        public static List<KnowledgePointStatistics4Remote> GetAllStudentKnowledgeLevels(String homeworkId)
        {
            List<KnowledgePointStatistics4Remote> list = new List<KnowledgePointStatistics4Remote>();
            // Unlike the per-student query, this one returns rows for every student of the
            // homework, but only those marked submitted.
            string sql = $"SELECT " +
                $"\r\n            KnowledgePointName," +
                $"\r\n            KnowledgePointId," +
                $"\r\n            (CorrectObjectiveQuestionCount + PartialCorrectObjectiveQuestionCount/2.0) *100.0/ObjectiveQuestionCount as level," +
                $"\r\n            ObjectiveQuestionCount," +
                $"\r\n            StudentId" +
                $"\r\n            FROM student_knowledge_point" +
                $"\r\n            WHERE HomeworkId = '{EscapeSqlLiteral(homeworkId)}' AND IsSubmitted = 'True';";

            SQLiteDataReader dataReader = SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).ExecuteQuery(sql);
            while (dataReader.Read())
            {
                KnowledgePointStatistics4Remote knowledgePointStatistics4Remote = new KnowledgePointStatistics4Remote();
                // The stored KnowledgePointId text is converted with ToInt, so it is expected to
                // hold a number.
                knowledgePointStatistics4Remote.knowledgePointId = dataReader["KnowledgePointId"].ToString().ToInt();
                knowledgePointStatistics4Remote.knowledgePointName = dataReader["KnowledgePointName"].ToString();
                knowledgePointStatistics4Remote.level = dataReader["level"].ToString().ToDoublue();
                knowledgePointStatistics4Remote.questionCount = dataReader["ObjectiveQuestionCount"].ToString().ToInt();
                knowledgePointStatistics4Remote.studentId = dataReader["StudentId"].ToString();
                list.Add(knowledgePointStatistics4Remote);
            }
            return list;
        }

        /// <summary>
        /// Doubling each single quote keeps the value inside its SQL literal. A null value stays
        /// null, and interpolation or concatenation turns that into an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
