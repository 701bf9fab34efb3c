/*
 * Defines the report, settings and API log tables and creates or upgrades them through SqlHelper's
 * cached facades. CreateTestingReportTables builds the four Classroom tables in order, while the
 * API log lives in the ApiStatistics database with one table per local date. The student answer
 * table is either created with its full column set and index, or, if it already exists, brought up
 * to date by adding missing columns. The other tables use CREATE TABLE IF NOT EXISTS and are never
 * altered. Indexes are looked up by name in sqlite_master before CREATE INDEX runs, so repeated
 * calls do not try to create them twice.
 */
using JalleRen.Logger;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace JalleRen.Repository.SQLite
{
    public class SqliteTabelFactory
    {
        public const string STUDENT_ANSWER_TABLE_NAME = "student_answer";
        public const string STUDENT_KNOWLEDGE_POINT_TABLE_NAME = "student_knowledge_point";
        public const string STUDENT_ANSWER_STATISTIC_TABLE_NAME = "student_answer_statistic";
        public const string API_STATISTICS_LOG_TABLE = "api_log";
        public const string SETTINGS_TABLE = "settings";

        /// <summary>
        /// 报告相关的db表
        /// </summary>
        public static void CreateTestingReportTables()
        {
            // Each step calls SqlHelper.GetInstance, so the first call here also opens the
            // Classroom database.
            CreateStudentAnswerReport();
            CreateStudentKnowledgePointReport();
            CreateStudentAnswerStatistic();
            CreateSettings();
        }

        /// <summary>
        /// api统计相关的db表
        /// </summary>
        public static void CreateApiStatisticsTables()
        {
            // Only today's table is created; tables for other days are left alone.
            CreateApiLogTable(GetApiStatisticsTableName());
        }

        /// <summary>
        /// 按天分表
        /// </summary>
        public static string GetApiStatisticsTableName()
        {
            // Uses the local clock, so records go to the table for the local day of the call:
            // api_log_ followed by eight digits for year, month and day.
            string today = DateTime.Now.ToString("yyyyMMdd");
            return API_STATISTICS_LOG_TABLE + "_" + today;
        }

        /// <summary>
        /// 学生答题详情
        /// </summary>
        private static void CreateStudentAnswerReport()
        {
            // When the table exists, only these eleven columns are checked, and each missing one
            // is added with the given type. The index block below is then skipped.
            if (SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).ExistTable(STUDENT_ANSWER_TABLE_NAME))
            {
                List<(string columnName, string columnType)> columns = new List<(string columnName, string columnType)>();

                columns.Add(("CorrectItem", "INTEGER"));
                columns.Add(("TotalItem", "INTEGER"));
                columns.Add(("QuestionTag", "TEXT"));
                columns.Add(("Online", "TEXT"));
                columns.Add(("StartTime", "TEXT"));
                columns.Add(("SpendTime", "INTEGER"));
                columns.Add(("SubjectiveAnswerType", "TEXT"));
                columns.Add(("Score", "NUMERIC"));
                columns.Add(("StorageId", "TEXT"));
                columns.Add(("FullScore", "INTEGER"));
                columns.Add(("WordNum", "INTEGER"));

                SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).AddTableColumns(STUDENT_ANSWER_TABLE_NAME, columns);
                return;
            }

            Console.WriteLine("start create");
            // TickCount is in milliseconds. The difference is printed only when this call goes on
            // to create the index.
            int ms1 = Environment.TickCount;
            Dictionary<string, string> fieldMap = new Dictionary<string, string>();
            fieldMap.Add("Id", "TEXT PRIMARY KEY");//题目唯一ID
            fieldMap.Add("HomeworkId", "TEXT");// 作业id（即课堂测试id）
            fieldMap.Add("QuestionId", "TEXT");//题目id
            fieldMap.Add("QuestionNo", "INTEGER");//题号
            fieldMap.Add("Objective", "TEXT");//题型
            fieldMap.Add("Composite", "TEXT");//复合题，需要重点支持，分为主观客观复合题，复合题为treeQid并存的主观客观题
            fieldMap.Add("StudentId", "TEXT");
            fieldMap.Add("StudentName", "TEXT");
            fieldMap.Add("StudentAnswerText", "TEXT");
            fieldMap.Add("StandardAnswerText", "TEXT");
            fieldMap.Add("IsSubmitted", "TEXT");
            fieldMap.Add("AnswerStatus", "TEXT");
            fieldMap.Add("SubmiteTime", "TEXT");
            fieldMap.Add("IsSubmittedTesting", "TEXT");
            fieldMap.Add("CorrectItem", "INTEGER");//小题正确数（支持复合题能力回传,难题诊断）
            fieldMap.Add("TotalItem", "INTEGER");//小题总数（支持复合题能力回传,难题诊断）
            fieldMap.Add("QuestionTag", "TEXT");//题目tag，用于主观题统计（支持选作题）
            fieldMap.Add("Online", "TEXT");//手动or拍照上传
            fieldMap.Add("StartTime", "TEXT");//题目开始显现时间
            fieldMap.Add("SpendTime", "INTEGER");//题目花费时间
            fieldMap.Add("SubjectiveAnswerType", "TEXT");//主观题答题类型（文字，语言，double,...）
            fieldMap.Add("Score", "NUMERIC");//主观题分数（支持主观题讲评）
            fieldMap.Add("StorageId", "TEXT");//storageKey可以获取图片
            fieldMap.Add("FullScore", "INTEGER");//主观题满分（支持主观题讲评）
            fieldMap.Add("WordNum", "INTEGER");//主观题字数（支持后续数据分析）

            SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).CreateTable(STUDENT_ANSWER_TABLE_NAME, fieldMap);

            //需要再次判断索引是否创建成功,避免创建失败,报告查询数据错乱
            string sqlCheckIndex = "SELECT count(*) FROM sqlite_master WHERE type='index' AND name='HQS_index';";
            // The HQS_index check and creation run only on first creation. A failed query
            // throws from ExecuteQuery.
            SQLiteDataReader dr = SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).ExecuteQuery(sqlCheckIndex);
            // count(*) always returns one row, so Read succeeds and the count decides; a positive
            // count means the index exists.
            if (dr.Read() && int.Parse(dr[0].ToString()) > 0)
            {
                return;
            }
            // CREATE INDEX has no IF NOT EXISTS clause and would fail on an existing index, which
            // is why the count check comes first.
            string sqlCreateIndex = "CREATE INDEX HQS_index ON student_answer(HomeworkId,QuestionId,StudentId,Objective,IsSubmitted)";
            SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).ExecuteNoneQuery(sqlCreateIndex);

            int ms2 = Environment.TickCount;
            Console.WriteLine(string.Format("end create, timespan: {0}", ms2 - ms1));
        }

        /// <summary>
        /// 知识点统计
        /// </summary>
        private static void CreateStudentKnowledgePointReport()
        {
            // This table is never migrated: an existing table keeps whatever columns it has, and
            // the index check runs on every call.
            Dictionary<string, string> fieldMap = new Dictionary<string, string>();
            fieldMap.Add("Id", "TEXT PRIMARY KEY");//主键
            fieldMap.Add("HomeworkId", "TEXT");// 作业id（即课堂测试id）
            fieldMap.Add("KnowledgePointId", "INTEGER");//知识点ID
            fieldMap.Add("KnowledgePointName", "TEXT");//知识点名称
            fieldMap.Add("StudentId", "TEXT");
            fieldMap.Add("ObjectiveQuestionCount", "INTEGER");//客观题总数
            fieldMap.Add("CorrectObjectiveQuestionCount", "INTEGER");//客观题正确数
            fieldMap.Add("PartialCorrectObjectiveQuestionCount", "INTEGER");//客观题部分正确数
            fieldMap.Add("IsSubmitted", "TEXT");

            SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).CreateTable(STUDENT_KNOWLEDGE_POINT_TABLE_NAME, fieldMap);

            //需要再次判断索引是否创建成功,避免创建失败,报告查询数据错乱
            string sqlCheckIndex = "SELECT count(*) FROM sqlite_master WHERE type='index' AND name='HSK_index';";
            SQLiteDataReader dr = SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).ExecuteQuery(sqlCheckIndex);
            if (dr.Read() && int.Parse(dr[0].ToString()) > 0)
            {
                return;
            }
            string sqlCreateIndex = "CREATE INDEX HSK_index ON student_knowledge_point (HomeworkId,StudentId,KnowledgePointId)";
            SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).ExecuteNoneQuery(sqlCreateIndex);
        }

        /// <summary>
        /// 分析统计
        /// </summary>
        private static void CreateStudentAnswerStatistic()
        {
            // SId has no PRIMARY KEY constraint and the table has no index, so duplicate rows are
            // accepted.
            Dictionary<string, string> fieldMap = new Dictionary<string, string>();
            fieldMap.Add("SId", "TEXT");//通用主键
            fieldMap.Add("HomeworkId", "TEXT");// 作业id（即课堂测试id）
            fieldMap.Add("QuestionId", "TEXT");
            fieldMap.Add("QuestionNo", "INTEGER");
            fieldMap.Add("StudentId", "TEXT");
            fieldMap.Add("DimensionType", "TEXT");//A,B,C,D
            fieldMap.Add("DimensionScore", "NUMERIC");//维度分数

            SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).CreateTable(STUDENT_ANSWER_STATISTIC_TABLE_NAME, fieldMap);
        }

        /// <summary>
        /// 创建api统计表
        /// </summary>
        /// <param name="tableName"></param>
        private static void CreateApiLogTable(string tableName)
        {
            Dictionary<string, string> fieldMap = new Dictionary<string, string>();
            // The AUTOINCREMENT Id is why SqliteApiStatistics inserts through InsertValuesIdAuto,
            // whose leading null lets SQLite assign it.
            fieldMap.Add("Id", "INTEGER PRIMARY KEY AUTOINCREMENT");
            fieldMap.Add("MD5", "TEXT");//请求参数指纹
            fieldMap.Add("Url", "TEXT");
            fieldMap.Add("Spent", "INTEGER");//用时-ms
            fieldMap.Add("Status", "TEXT");//状态
            fieldMap.Add("Error", "TEXT");//错误原因

            SqlHelper.GetInstance(SqliteInstanceEnum.ApiStatistics).CreateTable(tableName, fieldMap);
        }

        /// <summary>
        /// 创建设置 （1.7.4.8开始）
        /// </summary>
        private static void CreateSettings()
        {
            Dictionary<string, string> fieldMap = new Dictionary<string, string>();
            // Key is the primary key, so the table holds at most one row per key.
            fieldMap.Add("Key", "TEXT PRIMARY KEY");
            fieldMap.Add("Value", "TEXT");

            SqlHelper.GetInstance(SqliteInstanceEnum.Classroom).CreateTable(SETTINGS_TABLE, fieldMap);
        }
    }
}
