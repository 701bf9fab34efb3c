/*
 * Stores and reads per-dimension scores for student answers in the student_answer_statistic table
 * of the Student SQLite database. SaveTestingDimensionData loads the rows already saved under an
 * answer id, then inserts or updates one row per dimension, so a repeated submission overwrites
 * scores instead of adding rows. The read methods build SQL text with quotes doubled by EscapeSql
 * and map rows to TestingDimension through Translate2TestingDimensions. The two aggregate queries
 * sum scores per dimension and map their own columns.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Teaching.Model.Testing;
using Teaching.Core.Helpers;
using Teaching.Repository.SQLite;
using Teaching.Service.Sqlite;
using System.Linq;
using Teaching.Model.Testing.Enum;
using Teaching.Common.Utils;
using Teaching.Model;

namespace Teaching.Service.DAO
{
    /// <summary>
    /// Holds no state; every method is static and asks SqlHelper for the Student instance on each
    /// call.
    /// </summary>
    public class StudentAnswerStatisticRepository
    {
        /// <summary>
        /// 保存练习维度数据
        /// </summary>
        /// <param name="dto"></param>
        public static void SaveTestingDimensionData(SubmitSpecialAnswerDto dto)
        {
            // Without dimension data there is nothing to store, so the method returns before
            // touching the database.
            if (dto.DimensionData == null)
            {
                return;
            }
            // Existing rows are read once, before the loop, so matches are checked against the
            // rows stored before this save.
            var existDimensionList = GetTestingDimensions(dto.Id);
            foreach (var item in dto.DimensionData)
            {
                // A null dimension score is stored as 0.
                TestingDimension testingDimension = new TestingDimension(dto.Id, dto.TestingId, dto.QuestionId, dto.QuestionNo.ToInt(),
                                                                         dto.StudentId, item.Key, item.Value ?? 0);
                // The list is already filtered by SId, so a row counts as existing when it has the
                // same dimension type.
                var dimension = existDimensionList.FirstOrDefault(d => d.DimensionType == item.Key);
                //如果此维度记录不存在则插入
                if (dimension == null)
                {
                    InsertTestingDimensions(testingDimension);
                }
                //如果此维度记录已经存在则更新
                else
                {
                    UpdateTestingDimensions(testingDimension);
                }
            }
        }

        /// <summary>
        /// 根据条件获取学生对所有题目的维度情况表中的所有维度信息
        /// </summary>
        /// <returns></returns>
        public static List<TestingDimension> GetTestingDimensions(string sid)
        {
            // A null sid makes EscapeSql return null, which string concatenation turns into an
            // empty string, so the query then matches SId=''.
            string sql = "SELECT * FROM student_answer_statistic WHERE sid='" + EscapeSql(sid) + "'";
            return Translate2TestingDimensions(SqlHelper.GetInstance(SqliteInstanceEnum.Student).ExecuteQuery(sql));
        }

        /// <summary>
        /// 插入单条面向对象统计
        /// </summary>
        /// <param name="dto"></param>
        private static void InsertTestingDimensions(TestingDimension dto)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("SId", dto.SId);
            keyValues.Add("HomeworkId", dto.TestingId);
            keyValues.Add("QuestionId", dto.QuestionId);
            keyValues.Add("QuestionNo", dto.QuestionNo.ToString());
            keyValues.Add("StudentId", dto.StudentId);
            keyValues.Add("DimensionType", dto.DimensionType.ToString());
            keyValues.Add("DimensionScore", dto.DimensionScore.ToString());
            // Only the dictionary values are passed, so the keys act as labels and the values must
            // line up with the table's column order.
            SqlHelper.GetInstance(SqliteInstanceEnum.Student).InsertValues("student_answer_statistic", keyValues.Values.ToArray());
        }

        /// <summary>
        /// 更新单个学生某题某维度的统计
        /// </summary>
        /// <param name="dto"></param>
        private static void UpdateTestingDimensions(TestingDimension dto)
        {
            // The enum is formatted by its name, the same text InsertTestingDimensions stores, so
            // the DimensionType comparison matches rows written by this class.
            string sql = string.Format("UPDATE student_answer_statistic SET DimensionScore= {0}  WHERE SId='{1}' AND DimensionType='{2}';", dto.DimensionScore, EscapeSql(dto.SId), dto.DimensionType);
            SqlHelper.GetInstance(SqliteInstanceEnum.Student).ExecuteNoneQuery(sql);
        }

        /// <summary>
        /// 根据条件获取学生对所有题目的维度情况表中的所有维度信息
        /// </summary>
        /// <returns></returns>
        public static List<TestingDimension> GetTestingDimensions(string testingId, string questionId)
        {
            string sql = "SELECT * FROM student_answer_statistic WHERE HomeworkId='" + EscapeSql(testingId) + "' AND QuestionId='" + EscapeSql(questionId) + "';";
            return Translate2TestingDimensions(SqlHelper.GetInstance(SqliteInstanceEnum.Student).ExecuteQuery(sql));
        }

        /// <summary>
        /// 获取班级某次练习的平均维度数据
        /// </summary>
        /// <param name="homeworkId"></param>
        /// <returns></returns>
        public static List<TestingDimension> GetClassAvgDimensionData(string homeworkId)
        {
            // No averaging happens here: the query sums scores per student and dimension, giving
            // one entry for each pair.
            string sql = string.Format(@"SELECT 
                              StudentId,
                              DimensionType,
                              sum(dimensionScore) as score
                              FROM student_answer_statistic 
                              where HomeworkId='{0}'
                              GROUP by StudentId,DimensionType;", EscapeSql(homeworkId));
            SQLiteDataReader dr = SqlHelper.GetInstance(SqliteInstanceEnum.Student).ExecuteQuery(sql);
            List<TestingDimension> result = new List<TestingDimension>();
            while (dr.Read())
            {
                string studentId = dr["StudentId"].ToString();
                // Enum.Parse throws on a DimensionType value that is not a TestingDimensionType
                // name or number, unlike the TryParse in GetStudentDimensionData.
                TestingDimensionType dimensionType = (TestingDimensionType)Enum.Parse(typeof(TestingDimensionType), dr["DimensionType"].ToString());
                double value = MathUtil.RoundToNegative(dr["score"].ToString().ToDoublue(), 1);
                result.Add(new TestingDimension() { StudentId = studentId, DimensionType = dimensionType, DimensionScore = value });
            }
            return result;
        }

        /// <summary>
        /// 获取学生维度结果
        /// </summary>
        /// <returns></returns>
        public static List<NameAndValue<string>> GetStudentDimensionData(string testingId, string studentId, int questionTotal)
        {
            //这里是取某个学生做了的题目总分
            string sql = string.Format(@"SELECT 
                              DimensionType,
                              sum(dimensionScore) as score
                              FROM student_answer_statistic 
                              where HomeworkId='{0}' AND StudentId='{1}'
                              GROUP by DimensionType;", EscapeSql(testingId), EscapeSql(studentId));
            SQLiteDataReader sqlite = SqlHelper.GetInstance(Repository.SQLite.SqliteInstanceEnum.Student).ExecuteQuery(sql);
            List<NameAndValue<string>> barModels = new List<NameAndValue<string>>();
            while (sqlite.Read())
            {
                TestingDimensionType type;
                // Rows whose type does not parse are skipped instead of failing the whole call.
                bool convert = Enum.TryParse(sqlite["DimensionType"].ToString(), out type);
                if (convert)
                {
                    // The key is the lowercased enum name, and the summed score goes through ToInt
                    // before being kept as text.
                    barModels.Add(new NameAndValue<string>(type.ToString().ToLower(), sqlite["score"].ToString().ToInt().ToString()));
                }
            }
            // Each total is divided by questionTotal with integer division, which truncates: a sum
            // of 17 over 5 questions gives 3. A questionTotal of zero throws
            // DivideByZeroException.
            foreach (var dimesion in barModels)
            {
                dimesion.Value = (dimesion.Value.ToInt() / questionTotal).ToString();
            }
            return barModels;
        }

        /// <summary>
        /// 翻译
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private static List<TestingDimension> Translate2TestingDimensions(SQLiteDataReader dr)
        {
            // A null reader yields an empty list, so callers can iterate the result without a null
            // check.
            if (dr == null)
            {
                return new List<TestingDimension>();
            }
            List<TestingDimension> result = new List<TestingDimension>();
            while (dr.Read())
            {
                TestingDimension dto = new TestingDimension();
                dto.SId = dr["SId"].ToString();
                dto.TestingId = dr["HomeworkId"].ToString();
                dto.QuestionId = dr["QuestionId"].ToString();
                dto.QuestionNo = dr["QuestionNo"].ToString().ToInt();
                dto.StudentId = dr["StudentId"].ToString();
                dto.DimensionType = (TestingDimensionType)Enum.Parse(typeof(TestingDimensionType), dr["DimensionType"].ToString());
                // Stored scores pass through MathUtil.RoundToNegative with 1, as in
                // GetClassAvgDimensionData, so both read paths treat scores alike.
                dto.DimensionScore = MathUtil.RoundToNegative(dr["DimensionScore"].ToString().ToDoublue(), 1);
                result.Add(dto);
            }
            return result;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps the value inside its SQL literal. For example, a'b
            // becomes a''b, and null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
