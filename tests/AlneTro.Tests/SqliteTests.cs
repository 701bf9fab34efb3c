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
    /// test.runsettings points HOME, and so the user's document folder, at a temp folder; the
    /// databases the program opens there are removed once per run, before the first class that
    /// uses them opens them, so that each run starts fresh.
    /// </summary>
    public class FreshUserDb
    {
        private static readonly Lazy<bool> deleted = new Lazy<bool>(() =>
        {
            var folder = FileUtil.PersonalDirectory;
            Assert.StartsWith(Path.GetTempPath(), folder + "/");
            File.Delete(folder + "\\mivevo\\db\\iclass_classroom.db");
            File.Delete(folder + "\\mivevo\\db\\iclass_statistics.db");
            return true;
        });

        public FreshUserDb()
        {
            Assert.True(deleted.Value);
        }
    }

    public class SqliteTests : IClassFixture<FreshUserDb>
    {
        [Fact]
        public void ReportTablesHoldStudentAnswersWrittenAndReadWithParameters()
        {
            SqliteTabelFactory.CreateTestingReportTables();
            var db = SqlHelper.GetInstance(SqliteInstanceEnum.Classroom);
            Assert.Subset(db.GetTableNames(), new HashSet<string> { "student_answer", "student_knowledge_point", "student_answer_statistic", "settings" });

            var answer = new string[25];
            answer[0] = "h1-q1-s1";
            answer[1] = "h1";
            answer[2] = "q1";
            answer[6] = "s1";
            answer[7] = "O'Neil";
            answer[8] = "it's B";
            db.InsertValues(SqliteTabelFactory.STUDENT_ANSWER_TABLE_NAME, answer);

            var parameters = new List<SQLiteParameter> { new SQLiteParameter("@h", "h1"), new SQLiteParameter("@s", "s1") };
            using (var reader = db.ExecuteQuery("SELECT StudentName, StudentAnswerText, AnswerStatus FROM student_answer WHERE HomeworkId = @h AND StudentId = @s", parameters))
            {
                Assert.True(reader.Read());
                Assert.Equal("O'Neil", reader.GetString(0));
                Assert.Equal("it's B", reader.GetString(1));
                Assert.Equal("", reader.GetString(2));
                Assert.False(reader.Read());
            }
        }

        [Fact]
        public void ApiLogRowGoesToTheTableOfTheDay()
        {
            SqliteApiStatistics.InvokeSaveApiLog()(new List<string> { "md5-1", "http://127.0.0.1/ibook/api/grade", "35", "OK", null });

            var db = SqlHelper.GetInstance(SqliteInstanceEnum.ApiStatistics);
            var parameters = new List<SQLiteParameter> { new SQLiteParameter("@md5", "md5-1") };
            using (var reader = db.ExecuteQuery($"SELECT Id, Url, Spent, Status FROM api_log_{DateTime.Now:yyyyMMdd} WHERE MD5 = @md5", parameters))
            {
                Assert.True(reader.Read());
                Assert.Equal(1L, reader.GetInt64(0));
                Assert.Equal("http://127.0.0.1/ibook/api/grade", reader.GetString(1));
                Assert.Equal(35L, reader.GetInt64(2));
                Assert.Equal("OK", reader.GetString(3));
            }
        }
    }
}
