/*
 * Reads and writes per-dimension answer scores in the SQLite table student_answer_statistic, with
 * one row per answer id (SId) and dimension type. Saving first reads the rows already stored for
 * an answer, then inserts or updates each dimension on its own. The query methods either rebuild
 * TestingDimension objects or sum scores with GROUP BY per student and dimension. All SQL is built
 * as text, and string arguments pass through EscapeSql first.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using JalleRen.Core.Util;
using JalleRen.Core.Helpers;
using JalleRen.Model;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using JalleRen.Repository.SQLite;

namespace JalleRen.Service.DAO
{
    public class StudentAnswerStatisticRepository
    {
        /// <summary>
        /// Does nothing when DimensionData is null. Existing rows are read once, before the loop.
        /// Each dimension key is inserted if no stored row for this answer has that type, and
        /// updated otherwise. A null value is saved as 0.
        /// </summary>
        public static void SaveTestingDimensionData(SubmitSpecialAnswerDto dto)
        {
            if (dto.DimensionData == null)
            {
                return;
            }

            var oldData = GetTestingDimensions(dto.Id);

            foreach (var item in dto.DimensionData)
            {
                var data = new TestingDimension(dto.Id, dto.TestingId, dto.QuestionId, dto.QuestionNo.ToInt(), dto.StudentId, item.Key, item.Value ?? 0);
                if (oldData.FirstOrDefault(d => d.DimensionType == item.Key) == null)
                {
                    InsertTestingDimensions(data);
                }
                else
                {
                    UpdateTestingDimensions(data);
                }
            }
        }

        /// <summary>
        /// Returns every stored dimension row for one answer id, matched on the sid column.
        /// </summary>
        public static List<TestingDimension> GetTestingDimensions(string sid)
        {
            string sql = "SELECT * FROM student_answer_statistic WHERE sid='" + EscapeSql(sid) + "'";
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql);
            return Translate2TestingDimensions(dr);
        }

        /// <summary>
        /// Only dic.Values reaches InsertValues, so the key names are not sent, only the values in
        /// the order the dictionary yields them. TestingId is stored under the HomeworkId key.
        /// </summary>
        private static void InsertTestingDimensions(TestingDimension dto)
        {
            var dic = new Dictionary<string, string>();
            dic.Add("SId", dto.SId);
            dic.Add("HomeworkId", dto.TestingId);
            dic.Add("QuestionId", dto.QuestionId);
            dic.Add("QuestionNo", dto.QuestionNo.ToString());
            dic.Add("StudentId", dto.StudentId);
            dic.Add("DimensionType", dto.DimensionType.ToString());
            dic.Add("DimensionScore", dto.DimensionScore.ToString());
            SqlHelper.GetInstance().InsertValues("student_answer_statistic", dic.Values.ToArray());
        }

        /// <summary>
        /// Rewrites only the score of the row found by answer id and dimension type. The type is
        /// written by its enum name, the same text InsertTestingDimensions stores.
        /// </summary>
        private static void UpdateTestingDimensions(TestingDimension dto)
        {
            var sql = $"UPDATE student_answer_statistic SET DimensionScore= {dto.DimensionScore}  WHERE SId='{EscapeSql(dto.SId)}' AND DimensionType='{dto.DimensionType}';";
            SqlHelper.GetInstance().ExecuteNoneQuery(sql);
        }

        public static List<TestingDimension> GetTestingDimensions(string testingId, string questionId)
        {
            string sql = "SELECT * FROM student_answer_statistic WHERE HomeworkId='" + EscapeSql(testingId) + "' AND QuestionId='" + EscapeSql(questionId) + "';";
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql);
            return Translate2TestingDimensions(dr);
        }

        /// <summary>
        /// Each result holds one student's summed score for one dimension across the homework, e.g.
        /// scores 2 and 3 on two questions give 5. Only StudentId, DimensionType and DimensionScore
        /// are set.
        /// </summary>
        public static List<TestingDimension> GetClassAvgDimensionData(string homeworkId)
        {
            var sql = $"SELECT \r\n                              StudentId,\r\n                              DimensionType,\r\n                              sum(dimensionScore) as score\r\n                              FROM student_answer_statistic \r\n                              where HomeworkId='{EscapeSql(homeworkId)}'\r\n                              GROUP by StudentId,DimensionType;";
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql);
            var dataList = new List<TestingDimension>();

            while (dr.Read())
            {
                string studentId = dr["StudentId"].ToString();
                // Enum.Parse throws if a stored type is neither a known name nor a number, unlike
                // the TryParse skip in GetStudentDimensionData.
                TestingDimensionType dimensionType = (TestingDimensionType)Enum.Parse(typeof(TestingDimensionType), dr["DimensionType"].ToString());
                double score = MathUtil.RoundToNegative(dr["score"].ToString().ToDoublue(), 1);
                dataList.Add(new TestingDimension() { StudentId = studentId, DimensionType = dimensionType, DimensionScore = score });
            }

            return dataList;
        }

        public static List<NameAndValue<string>> GetStudentDimensionData(string testingId, string studentId, int questionTotal)
        {
            string sql = $"SELECT \r\n                              DimensionType,\r\n                              sum(dimensionScore) as score\r\n                              FROM student_answer_statistic \r\n                              where HomeworkId='{EscapeSql(testingId)}' AND StudentId='{EscapeSql(studentId)}'\r\n                              GROUP by DimensionType;";
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql);
            var dataList = new List<NameAndValue<string>>();
            while (dr.Read())
            {
                TestingDimensionType dimensionType;
                // Rows whose DimensionType is not a TestingDimensionType are skipped, and the
                // names that are kept are lowercased.
                if (Enum.TryParse(dr["DimensionType"].ToString(), out dimensionType))
                {
                    dataList.Add(new NameAndValue<string>(dimensionType.ToString().ToLower(), dr["score"].ToString().ToInt().ToString()));
                }
            }

            dataList.ForEach(d =>
            {
                // Integer division truncates, so a summed score of 17 with questionTotal 5 becomes
                // 3. questionTotal must not be zero, since int division by zero throws.
                var before4Way = d.Value.ToInt() / questionTotal;
                d.Value = before4Way.ToString();
            });

            return dataList;
        }

        private static List<TestingDimension> Translate2TestingDimensions(SQLiteDataReader dr)
        {
            // A null reader yields an empty list instead of an exception.
            if (dr == null)
            {
                return new List<TestingDimension>();
            }

            var dataList = new List<TestingDimension>();
            while (dr.Read())
            {
                var data = new TestingDimension();
                data.SId = dr["SId"].ToString();
                data.TestingId = dr["HomeworkId"].ToString();
                data.QuestionId = dr["QuestionId"].ToString();
                data.QuestionNo = dr["QuestionNo"].ToString().ToInt();
                data.StudentId = dr["StudentId"].ToString();
                data.DimensionType = (TestingDimensionType)Enum.Parse(typeof(TestingDimensionType), dr["DimensionType"].ToString());
                data.DimensionScore = MathUtil.RoundToNegative(dr["DimensionScore"].ToString().ToDoublue(), 1);
                dataList.Add(data);
            }

            return dataList;
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal, e.g. it's
            // becomes it''s. Null stays null.
            return value?.Replace("'", "''");
        }
    }
}
