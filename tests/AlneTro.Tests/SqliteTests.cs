using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using JalleRen.Core.Util;
using JalleRen.Repository.SQLite;
using Xunit;

namespace AlneTro.Tests
{
    /// <summary>
    /// The databases the program keeps in the user's document folder, which test.runsettings points at a temp
    /// folder. They outlive a run and other tests write them too: each test reads back only the rows it wrote.
    /// </summary>
    [Collection(ApiFixture.Name)]
    public class SqliteTests
    {
        public SqliteTests()
        {
            Assert.StartsWith(Path.GetTempPath(), FileUtil.PersonalDirectory + "/");
        }

        [Fact]
        public void ReportTablesHoldStudentAnswersWrittenAndReadWithParameters()
        {
            SqliteTabelFactory.CreateTestingReportTables();
            var db = SqlHelper.GetInstance(SqliteInstanceEnum.Classroom);
            Assert.Subset(db.GetTableNames(), new HashSet<string> { "student_answer", "student_knowledge_point", "student_answer_statistic", "settings" });

            var homework = Guid.NewGuid().ToString("N");
            var answer = new string[25];
            answer[0] = homework + "-q1-s1";
            answer[1] = homework;
            answer[2] = "q1";
            answer[6] = "s1";
            answer[7] = "O'Neil";
            answer[8] = "it's B";
            db.InsertValues(SqliteTabelFactory.STUDENT_ANSWER_TABLE_NAME, answer);

            var parameters = new List<SQLiteParameter> { new SQLiteParameter("@h", homework), new SQLiteParameter("@s", "s1") };
            using (var reader = db.ExecuteQuery("SELECT StudentName, StudentAnswerText, AnswerStatus FROM student_answer WHERE HomeworkId = @h AND StudentId = @s", parameters))
            {
                Assert.True(reader.Read());
                Assert.Equal("O'Neil", reader.GetString(0));
                Assert.Equal("it's B", reader.GetString(1));
                Assert.Equal("", reader.GetString(2));
                Assert.False(reader.Read());
            }
        }

        /// <summary>The Id of the last row of today's api_log, 0 if there is none.</summary>
        public static long LastApiLogId()
        {
            var db = SqlHelper.GetInstance(SqliteInstanceEnum.ApiStatistics);
            if (!db.ExistTable(SqliteTabelFactory.GetApiStatisticsTableName()))
            {
                return 0;
            }
            using (var reader = db.ExecuteQuery($"SELECT IFNULL(MAX(Id), 0) FROM {SqliteTabelFactory.GetApiStatisticsTableName()}"))
            {
                reader.Read();
                return reader.GetInt64(0);
            }
        }
    }
}
