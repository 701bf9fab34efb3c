/*
 * Stores and reads per-student, per-question answer rows in the SQLite table student_answer
 * through the shared SqlHelper instance, and turns those rows into class reports.
 * InitStudentAnswers creates the rows for one homework, test or class question, keyed by
 * HomeworkId. The update methods then record answers, grading, online state and submission. The
 * query methods group the same rows by student or by question to build rates, counts and score
 * bands. Flags are stored as the text "True" or "False" and statuses as enum names, so every WHERE
 * clause compares against those strings. The student list and the current ClassQuestion come from
 * LocalCacheHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Teaching.Core.Helpers;
using Teaching.Core.Util;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Behavior;
using Teaching.Model.Testing.Enum;
using Teaching.Model.Testing.Report;
using Teaching.Model;
using Teaching.Repository.SQLite;
using System.Data.SQLite;
using Teaching.Common.Utils;
using Teaching.Repository;
using Teaching.Repository.Cache;

namespace Teaching.Service.DAO
{
    /// <summary>
    /// Holds no instance state: every member is static, and each call opens its own query through
    /// SqlHelper.GetInstance().
    /// </summary>
    public class StudentAnswerRepository
    {
        /// <summary>
        /// Builds one column-to-text dictionary per answer and inserts them all in a single batch,
        /// so every row starts from the same baseline no matter what the incoming object holds.
        /// </summary>
        public static void InitStudentAnswers(List<StudentAnswer> studentAnswers)
        {
            var rowsData = new List<Dictionary<string, string>>();
            foreach (var s in studentAnswers)
            {
                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                keyValues.Add("Id", s.Id);
                keyValues.Add("HomeworkId", s.HomeworkId);
                keyValues.Add("QuestionId", s.QuestionId);
                keyValues.Add("QuestionNo", s.QuestionNo);
                // Flags go through bool.ToString(), which gives "True"/"False", the exact strings
                // every later query compares with.
                keyValues.Add("Objective", s.Objective.ToString());
                keyValues.Add("Composite", s.Composite.ToString());
                keyValues.Add("StudentId", s.StudentId);
                keyValues.Add("StudentName", s.StudentName);
                // The answer text starts empty and the status starts as UNANSWER whatever the
                // object holds; GetAvgCorrectRate treats blank text as unanswered.
                keyValues.Add("StudentAnswerText", "");
                keyValues.Add("StandardAnswerText", s.StandardAnswerText);
                keyValues.Add("IsSubmitted", s.IsSubmitted.ToString());
                keyValues.Add("AnswerStatus", AnswerStatus.UNANSWER.ToString());
                // An empty SubmiteTime marks a row not yet closed; UpdateSubmitTimeForUnanswer
                // later fills only rows whose SubmiteTime is still ''.
                keyValues.Add("SubmiteTime", "");
                keyValues.Add("IsSubmittedTesting", s.IsSubmittedTesting.ToString());
                keyValues.Add("CorrectItem", s.CorrectItem.ToString());
                keyValues.Add("TotalItem", s.TotalItem.ToString());
                keyValues.Add("QuestionTag", s.QuestionTag.ToString());
                keyValues.Add("Online", s.Online.ToString());
                keyValues.Add("StartTime", s.StartTime);
                // SpendTime starts at 0, and UpdateUnanswerStudentSpendTime only touches rows
                // whose SpendTime is still 0, so each row gets its time at most once there.
                keyValues.Add("SpendTime", "0");
                keyValues.Add("SubjectiveAnswerType", s.SubjectiveAnswerType.ToString());
                keyValues.Add("Score", "0");
                rowsData.Add(keyValues);
            }
            // FullScore, StorageId and WordNum are not part of the insert;
            // UpdateStudentSpecialAnswer is the method that writes them.
            SqlHelper.GetInstance().BatchInsertValues("student_answer", rowsData);
        }

        /// <summary>
        /// Writes one row, found by its Id: the answer text, the submitted flag, the status name
        /// and the number of correct items.
        /// </summary>
        public static void UpdateStudentNormalAnswer(string id, string answer, string status, int correctItem, bool isSubmit)
        {
            string sql = @"UPDATE student_answer 
                              SET StudentAnswerText=@studentAnswerText,IsSubmitted = @isSubmitted,AnswerStatus =@answerStatus,CorrectItem=@correctItem
                              WHERE Id=@id;";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("studentAnswerText", answer));
            parameters.Add(new SQLiteParameter("answerStatus", status));
            parameters.Add(new SQLiteParameter("correctItem", correctItem));
            parameters.Add(new SQLiteParameter("id", id));
            // The bool is turned into "True"/"False" by hand so it matches the text the other
            // queries filter on.
            parameters.Add(new SQLiteParameter("isSubmitted", isSubmit ? "True" : "False"));
            SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
        }

        /// <summary>
        /// Records a scored answer (score, full score, storage id, word count) on the row named by
        /// dto.Id.
        /// </summary>
        public static void UpdateStudentSpecialAnswer(SubmitSpecialAnswerDto dto)
        {
            string sql = @"UPDATE student_answer 
                            SET StudentAnswerText=@stuAnswer, IsSubmitted=@isSubmit ,Score=@score,FullScore=@fullScore,AnswerStatus=@status,StorageId=@storageId,WordNum=@wordNum
                            WHERE id=@id";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("@stuAnswer", dto.StudentAnswerText));
            // A row counts as submitted for any status except UNANSWER.
            parameters.Add(new SQLiteParameter("@isSubmit", dto.Status == AnswerStatus.UNANSWER ? "False" : "True"));
            parameters.Add(new SQLiteParameter("@score", dto.Score));
            // A non-positive full score is stored as 100, the same value GetAIQuestionFullScore
            // falls back to.
            parameters.Add(new SQLiteParameter("@fullScore", dto.FullScore > 0 ? dto.FullScore : 100));
            parameters.Add(new SQLiteParameter("@status", dto.Status.ToString()));
            parameters.Add(new SQLiteParameter("@id", dto.Id));
            parameters.Add(new SQLiteParameter("@storageId", dto.StorageId));
            parameters.Add(new SQLiteParameter("@wordNum", dto.WordNum));
            SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
        }

        /// <summary>
        /// Returns the mapped row when one exists; when no row has that Id the caller gets a new,
        /// empty StudentAnswer rather than null.
        /// </summary>
        public static StudentAnswer GetStudentAnswerById(string studentAnswerId)
        {
            StudentAnswer stuAnswer = new StudentAnswer();
            string sql = @"SELECT * FROM student_answer WHERE Id=@id";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("id", studentAnswerId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            if (dr.Read())
            {
                stuAnswer = ToStudentAnswer(dr);
            }
            return stuAnswer;
        }

        /// <summary>
        /// With forceSubmit, closes all of the student's rows for the test: it stamps the current
        /// time and the seconds elapsed since startTime. Either way it then fills in spend time for
        /// rows still open.
        /// </summary>
        public static void UpdateStudentTestingSubmittedState(string testingId, string studentId, bool forceSubmit, DateTime startTime)
        {
            if (forceSubmit)
            {
                // The seconds are cut to an int by the cast; for example, a start 95.7 s ago
                // stores 95.
                int spendTime =(int) DateTime.Now.Subtract(startTime).TotalSeconds;
                // The values are built into the SQL text; ids go through ToSqlText, and the time
                // is formatted as yyyy/MM/dd HH:mm:ss.
                var sql = $@"UPDATE student_answer 
                                                SET IsSubmittedTesting='True',SubmiteTime='{DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")}',SpendTime={spendTime}
                                                WHERE HomeworkId={ToSqlText(testingId)} AND StudentId={ToSqlText(studentId)};";
                SqlHelper.GetInstance().ExecuteNoneQuery(sql);
            }

            // Runs after the forced update, which has already set IsSubmittedTesting='True', so it
            // only reaches rows that the forced path did not close.
            UpdateUnanswerStudentSpendTime(testingId, studentId);
        }

        /// <summary>
        /// Gives a spend time to the student's rows that are online, not yet submitted and still at
        /// 0. The time is measured from the StartTime of the first row in the sorted list of the
        /// student's answers.
        /// </summary>
        private static void UpdateUnanswerStudentSpendTime(string testingId, string studentId)
        {
            List<StudentAnswer> studentAnswerList = GetStudentAnswersByStuId(testingId, studentId);
            // With no rows the start is now, so the spend time is 0. DateTime.Parse throws
            // FormatException when the stored StartTime is not a parsable date.
            DateTime startTime =studentAnswerList.Count==0?DateTime.Now:DateTime.Parse(studentAnswerList[0].StartTime);
            int spendTime = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
            var sql = $@"UPDATE student_answer 
            SET SpendTime={spendTime}
            WHERE StudentId = {ToSqlText(studentId)} AND HomeworkId={ToSqlText(testingId)} AND Online='True' AND IsSubmittedTesting='False' AND SpendTime=0;";
            SqlHelper.GetInstance().ExecuteNoneQuery(sql);
        }

        /// <summary>
        /// Marks the given students as online for one test. Each id is quoted by ToSqlText and the
        /// ids are joined with commas into the IN list.
        /// </summary>
        public static void UpdateOnlineStudentStatus(string testingId, List<string> studentIds)
        {
            string stuIds = string.Join(",", studentIds.Select(ToSqlText));
            string sql = $@"UPDATE student_answer SET Online='True' WHERE HomeworkId={ToSqlText(testingId)} AND StudentId in ({stuIds});";
            SqlHelper.GetInstance().ExecuteNoneQuery(sql);
        }

        /// <summary>
        /// Loads every row of the test and keeps this student's rows in memory, so the result keeps
        /// the order set by StudentAnswerCompare.
        /// </summary>
        public static List<StudentAnswer> GetStudentAnswersByStuId(string testingId, string studentId)
        {
           return GetStudentAnswersByHomeworkId(testingId).Where(s => s.StudentId.Equals(studentId)).ToList();
        }

        /// <summary>
        /// Reports whether the student has at least one question submitted while the test itself is
        /// still unsubmitted, and if so returns the stored start time.
        /// </summary>
        public static (bool, DateTime) ExistNotSubmitedTesting(string testingId, string studentId)
        {
            // The query aggregates without GROUP BY, so SQLite returns one row even when nothing
            // matches; StartTime then comes from one of the matched rows.
            string sql = $@"SELECT 
            StartTime,
            sum(case when IsSubmitted='True' then 1 else 0 end) as SubmitCount
            from student_answer 
            WHERE HomeworkId=@homeworkId AND StudentId=@studentId AND IsSubmittedTesting='False'";

            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            parameters.Add(new SQLiteParameter("studentId", studentId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                bool exist = dr["SubmitCount"].ToString().ToInt() > 0;
                DateTime startTime = DateTime.Now;
                if (exist)
                {
                    // If the stored text does not parse, TryParse sets startTime to
                    // DateTime.MinValue rather than leaving it at now.
                    DateTime.TryParse(dr["StartTime"].ToString(), out startTime);
                }
               return ( exist, startTime);
            }
            return (false, DateTime.Now);
        }

        /// <summary>
        /// Maps the current reader row to a StudentAnswer and adds the student's initial from the
        /// cached student list.
        /// </summary>
        private static StudentAnswer ToStudentAnswer(SQLiteDataReader dr)
        {
            var studentAnswer = new StudentAnswer
            {
                Id = dr["Id"].ToString(),
                HomeworkId = dr["HomeworkId"].ToString(),
                QuestionId = dr["QuestionId"].ToString(),
                QuestionNo = dr["QuestionNo"].ToString(),
                StandardAnswerText = dr["StandardAnswerText"]?.ToString(),
                StudentAnswerText = dr["StudentAnswerText"]?.ToString(),
                StudentId = dr["StudentId"].ToString(),
                StudentName = dr["StudentName"].ToString(),
                SubmitTime = dr["SubmiteTime"]?.ToString(),
                Composite = dr["Composite"] != null && dr["Composite"].ToString() == bool.TrueString,
                Objective = dr["Objective"] != null && dr["Objective"].ToString() == bool.TrueString,
                IsSubmitted = dr["IsSubmitted"] != null && dr["IsSubmitted"].ToString() == bool.TrueString,
                IsSubmittedTesting = dr["IsSubmittedTesting"] != null && dr["IsSubmittedTesting"].ToString() == bool.TrueString,
                AnswerStatus = (AnswerStatus)(Enum.Parse(typeof(AnswerStatus), dr["AnswerStatus"].ToString())),
                QuestionTag = (QuestionTag)(Enum.Parse(typeof(Model.Testing.Enum.QuestionTag), dr["QuestionTag"].ToString())),
                StartTime = dr["StartTime"].ToString(),
                CorrectItem = dr["CorrectItem"] == null ? 0 : dr["CorrectItem"].ToString().ToInt(),
                TotalItem = dr["TotalItem"] == null ? 0 : dr["TotalItem"].ToString().ToInt(),
                Online=dr["Online"] != null && dr["Online"].ToString() == bool.TrueString,
                SubjectiveAnswerType = (SubjectiveAnswerType)(Enum.Parse(typeof(SubjectiveAnswerType), dr["SubjectiveAnswerType"].ToString())),
                Score = dr["Score"] == null ? 0 : dr["Score"].ToString().ToDoublue().RoundToNegative(),
                FullScore = dr["FullScore"] == null ? 0 : dr["FullScore"].ToString().ToInt(),
                StorageId = dr["StorageId"].ToString(),
                WordNum = dr["WordNum"] == null ? 0 : dr["WordNum"].ToString().ToInt(),
            };
            var students = LocalCacheHelper.GetCache<List<StudentDto>>(CacheKey.StudentsCacheKey);
            // A student missing from the cached list leaves Initial null.
            studentAnswer.Initial = students.FirstOrDefault(s => s.Id == studentAnswer.StudentId)?.CapitalizeInitial;
            return studentAnswer;
        }

        /// <summary>
        /// Builds one report line per student for a test. Each line has the average per-row correct
        /// rate, counts of objective, correct-objective, subjective and submitted rows, and the
        /// submit/start times in milliseconds.
        /// </summary>
        public static List<ClassStudentAnswerReportVo> GetClassStudentAnswerReport(string testingId)
        {
            List<ClassStudentAnswerReportVo> result = new List<ClassStudentAnswerReportVo>();
            // The rate is averaged per row: a student with rows at 1 of 2 and 2 of 2 items gets
            // (50 + 100) / 2 = 75. A row with TotalItem 0 gives NULL in SQLite, and avg skips it.
            // SubmiteTime, StartTime, IsSubmittedTesting and Online are not aggregated, so SQLite
            // takes each from one row of the group. Sorting is by rate, then submitted ('True'
            // sorts after 'False', so DESC puts it first), then earliest submit time, then online.
            string sql = @"SELECT 
                            StudentId,
                            StudentName,
                            count(QuestionId) as totalCount,
                            sum (CASE Objective WHEN 'True' THEN 1 ELSE 0 END) as objCount,
                            avg(correctItem*100/totalItem) as correctRate,
                            sum (CASE WHEN Objective='True' AND StudentAnswerText=StandardAnswerText THEN 1 ELSE 0 END) as corObjCount,
                            sum (CASE Objective WHEN 'False' THEN 1 ELSE 0 END) as subCount,
                            sum (CASE WHEN Objective='False' AND IsSubmitted='True' THEN 1 ELSE 0 END) as submitedSubectiveCount,
                            sum (CASE WHEN IsSubmitted='True' THEN 1 ELSE 0 END) as submitedQuestionCount,
                            SubmiteTime,
                            StartTime,
                            IsSubmittedTesting,
                            Online
                            FROM student_answer 
                            WHERE HomeworkId = @homeworkId 
                            GROUP BY StudentId
                            ORDER BY correctRate DESC,IsSubmittedTesting DESC,SubmiteTime ASC,Online DESC;";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                ClassStudentAnswerReportVo report = new ClassStudentAnswerReportVo
                {
                    studentId = dr["StudentId"].ToString(),
                    studentName = dr["StudentName"].ToString(),
                    submitTime = TimeUtil.TranslateDateTimeToMillseconds(dr["SubmiteTime"].ToString()).ToString(),
                    correctRate = (dr["correctRate"]?.ToString().ToDoublue()??0).RoundToNegative(),
                    objectiveTotalCount = dr["objCount"].ToString().ToInt(),
                    correctObjectiveCount = dr["corObjCount"].ToString().ToInt(),
                    subjectiveTotalCount = dr["subCount"].ToString().ToInt(),
                    submitSubjectiveCount = dr["submitedSubectiveCount"].ToString().ToInt(),
                    submitQuestionCount = dr["submitedQuestionCount"].ToString().ToInt(),
                    online = bool.Parse(dr["Online"].ToString()),
                    startTime = TimeUtil.TranslateDateTimeToMillseconds(dr["StartTime"].ToString()).ToString()
                };
                result.Add(report);
            }
            return result;
        }

        /// <summary>
        /// Sorts online students into rate bands using only choice, multi-choice, judge and
        /// blank-fill rows. A student averaging 85 or more is excellent, 70 up to 85 is good, 60 up
        /// to 70 is general; below 60 falls in no band.
        /// </summary>
        public static ClassSubmitReport GetClassSubmittedReport(string testingId)
        {
            // Example: a student with rows at 80 and 90 averages 85 and is counted as excellent;
            // at 84.5 the student would be good.
            string sql = @"SELECT 
                            count(*) as SubmittedStudentCount,
                            sum(case when correctRate>=85 then 1 else 0 end) as ExcellentStudentCount,
                            sum(case when correctRate>=70 AND correctRate<85 then 1 else 0 end) as GoodStudentCount,
                            sum(case when correctRate>=60 AND correctRate<70 then 1 else 0 end) as GeneralStudentCount
                            FROM
                            (
                            SELECT 
                            StudentId,
                            avg(correctItem*100/totalItem) as correctRate
                            FROM student_answer
                            WHERE HomeworkId=@homeworkId AND Online='True' AND (QuestionTag='CHOICE' Or QuestionTag='MULTI_CHOICE' or QuestionTag='JUDGE' or QuestionTag='BLANK_FILL')
                            GROUP by StudentId
                            )";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            ClassSubmitReport report = new ClassSubmitReport();
            // The outer query is an aggregate, so it yields one row and the loop body runs once.
            while (dr.Read())
            {
                report.excellentStudentCount = dr["ExcellentStudentCount"].ToString().ToInt();
                report.goodStudentCount = dr["GoodStudentCount"].ToString().ToInt();
                report.generalStudentCount = dr["GeneralStudentCount"].ToString().ToInt();
            }
            return report;
        }

        /// <summary>
        /// Returns one entry per (question, number) pair for online rows, holding that pair's mean
        /// rate. Each entry then also receives the mean of those rates across all numbers of the
        /// same question.
        /// </summary>
        public static List<SimpleQuestionReport> GetSimpleQuestionReports(string testingId)
        {
            List<SimpleQuestionReport> result = new List<SimpleQuestionReport>();
            // The group key joins QuestionId and QuestionNo as text with a separator. The inner
            // rate uses integer division.
            string sql = @"SELECT 
                        QuestionId,
                        QuestionNo,
                        Objective,
                        avg(correctRate) as AvgCorrectRate
                        FROM
                        (
                        SELECT 
                        QuestionId||','||QuestionNo as id,
                        QuestionId,
                        QuestionNo,
                        Objective,
                        CorrectItem*100/TotalItem as CorrectRate
                        FROM student_answer
                        WHERE HomeworkId=@homeworkId AND Online='True'
                        )
                        GROUP by id Order By QuestionNo";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);

            while (dr.Read())
            {
                var s = new SimpleQuestionReport
                {
                    questionId = dr["QuestionId"].ToString(),
                    questionNo = dr["QuestionNo"].ToString().ToInt(),
                    objective = bool.Parse(dr["Objective"].ToString()),
                    correctRate = dr["AvgCorrectRate"].ToString().ToDoublue()
                };
                result.Add(s);
            }

            // Example: question Q seen as number 1 at 60 and number 2 at 80 gives Q a rate of 70,
            // which both entries then carry in avgCorrectRate.
            var temp = result
                .GroupBy(g => g.questionId)
                .Select(s => new SimpleQuestionReport { questionId = s.Key, avgCorrectRate = s.Average(g => g.correctRate) })
                .ToList();
            result.ForEach(v =>
            {
                // FirstOrDefault always finds a match here, because temp is grouped from the same
                // result list.
                v.avgCorrectRate = temp.FirstOrDefault(t => t.questionId == v.questionId).avgCorrectRate.RoundToNegative();
            });
            return result;
        }

        /// <summary>
        /// Loads every row of one homework or test and sorts it with StudentAnswerCompare;
        /// GetStudentAnswersByStuId and UpdateUnanswerStudentSpendTime depend on that order.
        /// </summary>
        public static List<StudentAnswer> GetStudentAnswersByHomeworkId(string testingId)
        {
            List<StudentAnswer> result = new List<StudentAnswer>();
            string sql = @"SELECT * FROM student_answer WHERE homeworkId=@homeworkId";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                var stuAns = ToStudentAnswer(dr);
                result.Add(stuAns);
            }
            result.Sort(new StudentAnswerCompare());
            return result;
        }

        /// <summary>
        /// Counts distinct online students for a test; the inner GROUP BY makes a student with many
        /// rows count once.
        /// </summary>
        public static int GetReceiveStudentCount(string testingId)
        {
            int count = 0;
            string sql = @"SELECT
                                count(*) as stuCount
                                FROM
                                (
                                SELECT
                                StudentId
                                FROM student_answer
                                where HomeworkId = @homeworkId AND Online = 'True'
                                GROUP by StudentId
                                ); ";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                count = dr["stuCount"].ToString().ToInt();
            }
            return count;
        }

        /// <summary>
        /// Records a class-question answer on one row. The submitted flag is derived from the text
        /// itself, so a blank or whitespace-only answer stores IsSubmitted as "False".
        /// </summary>
        public static void UpdateStudentClassQuestionAnswer(string studentAnswer, string studentAnswerId,SubjectiveAnswerType subjectiveAnswerType,AnswerStatus answerStatus)
        {
            string sql = @"UPDATE student_answer 
                              SET StudentAnswerText=@studentAnswerText,
                                  IsSubmitted = @isSubmitted,
                                  SubjectiveAnswerType=@subjectiveAnswerType,
                                  AnswerStatus =@AnswerStatus
                              WHERE Id=@id;";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("studentAnswerText", studentAnswer));
            parameters.Add(new SQLiteParameter("id", studentAnswerId));

            parameters.Add(new SQLiteParameter("subjectiveAnswerType", subjectiveAnswerType.ToString()));
            parameters.Add(new SQLiteParameter("AnswerStatus", answerStatus.ToString()));
            // bool.ToString() produces "True"/"False", the same strings the other queries compare.
            parameters.Add(new SQLiteParameter("isSubmitted", (!string.IsNullOrWhiteSpace(studentAnswer)).ToString()));
            SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
        }

        /// <summary>
        /// Closes all of one student's rows for a class question with the current time, whether or
        /// not each question was answered.
        /// </summary>
        public static void SubmitClassQuestion(string classQuestionId, string studentId)
        {
            string sql = $@"UPDATE student_answer 
                            SET IsSubmittedTesting='True',SubmiteTime='{DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")}'
                            WHERE HomeworkId={ToSqlText(classQuestionId)} AND StudentId={ToSqlText(studentId)};";
            SqlHelper.GetInstance().ExecuteNoneQuery(sql);
        }

        /// <summary>
        /// Ends a class question in two steps. First it closes only the online rows that were
        /// answered and not yet closed. Then it gives a submit time to every row whose SubmiteTime
        /// is still empty.
        /// </summary>
        public static void EndClassQuestion(string id)
        {
            string sql = $@"UPDATE student_answer 
                            SET IsSubmittedTesting='True',SubmiteTime='{DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")}'
                            WHERE HomeworkId={ToSqlText(id)} AND IsSubmitted='True' AND Online='True' AND IsSubmittedTesting='False';";
            SqlHelper.GetInstance().ExecuteNoneQuery(sql);
            // Has to run after the first update, which has already set a time on the answered
            // rows. Each step reads DateTime.Now itself, so the two timestamps can differ by the
            // time between the statements.
            UpdateSubmitTimeForUnanswer(id);
        }

        /// <summary>
        /// Fills SubmiteTime only where it is still the empty string written by InitStudentAnswers;
        /// this leaves IsSubmittedTesting untouched.
        /// </summary>
        private static void UpdateSubmitTimeForUnanswer(string id)
        {
            string sql = $@"UPDATE student_answer 
                            SET SubmiteTime='{DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")}'
                            WHERE HomeworkId={ToSqlText(id)} AND SubmiteTime='';";
            SqlHelper.GetInstance().ExecuteNoneQuery(sql);
        }

        /// <summary>
        /// True when no online student has a row still open. This is the same count as
        /// GetNotSubmitStudentCount, compared with zero.
        /// </summary>
        public static bool IsAllSubmit(string classQuestionId)
        {
            int count = 0;
            string sql = @"SELECT 
                                count(DISTINCT StudentId) as notSubmitCount
                                from student_answer 
                                WHERE HomeworkId=@homeworkId AND IsSubmittedTesting='False' AND online='True';";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", classQuestionId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                count = dr["notSubmitCount"].ToString().ToInt();
            }
            return count == 0;
        }

        /// <summary>
        /// Lists online students whose row for the question is not yet closed. With no questionNo
        /// filter, a student with two numbers of the same question can appear twice.
        /// </summary>
        public static List<StudentDto> GetNotSubmitButOnlineStudents(string testingId, string questionId)
        {
            return GetStudentAnswers(testingId, questionId).Where(s => s.Online && !s.IsSubmittedTesting)
                .Select(s => new StudentDto() { Id = s.StudentId, Name = s.StudentName }).ToList();
        }

        /// <summary>
        /// Loads the rows of one question in a homework. A non-blank questionNo narrows the query
        /// to that number; empty or whitespace means all numbers.
        /// </summary>
        public static List<StudentAnswer> GetStudentAnswers(string homeworkId, string questionId, string questionNo = "")
        {
            List<StudentAnswer> list = new List<StudentAnswer>();
            string sql = "SELECT * FROM student_answer WHERE homeworkId=@homeworkId AND questionId=@questionId";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", homeworkId));
            parameters.Add(new SQLiteParameter("questionId", questionId));
            if (!string.IsNullOrWhiteSpace(questionNo))
            {
                sql = "SELECT * FROM student_answer WHERE homeworkId=@homeworkId AND questionId=@questionId AND QuestionNo=@questionNo";
                parameters.Add(new SQLiteParameter("questionNo", questionNo));
            }

            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                var stuAns = ToStudentAnswer(dr);
                list.Add(stuAns);
            }
            return list;
        }

        /// <summary>
        /// Grades every row of a question in the cached class question against standardAnswer,
        /// ignoring case, and writes the grades back in the background. It returns the class rate
        /// for online students as a percentage.
        /// </summary>
        public static double GetAvgCorrectRate(string questionId, string standardAnswer)
        {
            // Stays 0 on the early exits: no cached class question, no questions in it, an unknown
            // question id, or no online rows.
            int correctRate = 0;
            var cq = GetCacheClassQuestion();
            if (cq == null || !cq.Questions.Any())
            {
                return correctRate;
            }
            var question = cq.Questions.FirstOrDefault(s => s.Id == questionId);
            if (question == null)
            {
                return correctRate;
            }
            var studentAnswers = GetStudentAnswers(cq.Id, question.Id);
            var onlineCount = studentAnswers.Where(s => s.Online).Count();
            if (onlineCount == 0)
            {
                return 0;
            }

            double correctItem = 0;
            StringBuilder sql = new StringBuilder();
            // Every row is graded, online or not, but only online rows add to the rate. Example
            // with standard "ABD": "abd" is PERFECT, "AB" or "DBA" is PARTIAL, and "AC" is FAULT
            // because C is not in the standard answer.
            studentAnswers.ForEach(s =>
            {
                string stuAns = s.StudentAnswerText.ToUpper();
                if (string.IsNullOrWhiteSpace(stuAns))
                {
                    s.AnswerStatus = AnswerStatus.UNANSWER;
                    s.CorrectItem = 0;
                }
                else if (standardAnswer.ToUpper().Equals(stuAns))
                {
                    s.AnswerStatus = AnswerStatus.PERFECT;
                    s.CorrectItem = s.TotalItem;
                    if (s.Online) correctItem++;
                }
                else if (stuAns.ToUpper().ToCharArray().Except(standardAnswer.ToUpper().ToCharArray()).Count() > 0)
                {
                    s.AnswerStatus = AnswerStatus.FAULT;
                    s.CorrectItem = 0;
                }
                else
                {
                    s.AnswerStatus = AnswerStatus.PARTIAL;
                    s.CorrectItem = 1;
                    s.TotalItem = 2;
                    // Only online rows add to correctItem, matching the online count the total is
                    // divided by.
                    if (s.Online) correctItem = correctItem + 0.5;
                }
                // This statement writes AnswerStatus, CorrectItem and TotalItem (2 for a partial
                // answer). The WHERE clause includes HomeworkId, so only this test's rows change.
                var sqlStr = $@"UPDATE student_answer SET StandardAnswerText={ToSqlText(standardAnswer)},AnswerStatus='{s.AnswerStatus.ToString()}',CorrectItem={s.CorrectItem},TotalItem={s.TotalItem} 
                                    WHERE QuestionId={ToSqlText(s.QuestionId)} AND StudentId={ToSqlText(s.StudentId)} AND HomeworkId={ToSqlText(s.HomeworkId)};";
                sql.Append(sqlStr);
            });
            // The writes run on a thread-pool task and the method returns without waiting, so a
            // read made right after may still see the earlier status.
            Task.Run(() =>
            {
                SqlHelper.GetInstance().ExecuteNoneQuery(sql.ToString());
            });
            // Example: 4 online rows with 2 perfect and 1 partial give 2.5 × 100 / 4 = 62.5 before
            // rounding.
            return ((correctItem * 100 / onlineCount)).RoundToNegative();
        }

        /// <summary>
        /// Counts distinct online students with at least one row whose test is not yet submitted; a
        /// student with several open rows counts once.
        /// </summary>
        public static int GetNotSubmitStudentCount(string testingId)
        {
            int count = 0;
            string sql = @"SELECT 
                        count(DISTINCT StudentId) as notSubmitCount
                        from student_answer
                        WHERE HomeworkId = @homeworkId AND IsSubmittedTesting = 'False' AND online = 'True';";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                count = dr["notSubmitCount"].ToString().ToInt();
            }
            return count;
        }

        /// <summary>
        /// Returns the top three students by average score. Ties are broken by earlier SubmiteTime
        /// and then by online first, and both come from a single row of each group. A photo URL is
        /// attached from the cached student list.
        /// </summary>
        public static List<ExcellentStudent> GetExcellentStudents(string testingId)
        {
            List<ExcellentStudent> list = new List<ExcellentStudent>();
            string sql = @"SELECT
                                StudentId,
                                StudentName,
                                avg(score) as avgScore
                                FROM student_answer
                                WHERE HomeworkId=@homeworkId
                                GROUP by StudentId
                                ORDER by avgScore DESC,SubmiteTime ASC,Online DESC LIMIT 0,3;";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            var students = LocalCacheHelper.GetCache<List<StudentDto>>(CacheKey.StudentsCacheKey);
            while (dr.Read())
            {
                string stuId = dr["StudentId"].ToString();
                string stuName = dr["StudentName"].ToString();
                double score = dr["avgScore"].ToString().ToDoublue();
                // A student missing from the cache gets a null URL.
                string url = students.FirstOrDefault(s => s.Id == stuId)?.PhotoUrl;
                ExcellentStudent stu = new ExcellentStudent(stuId, stuName, score, url);
                list.Add(stu);
            }
            return list;
        }

        /// <summary>
        /// Puts each student's average score into four bands scaled by the full score: at least
        /// 80%, 60–80%, 30–60%, and below 30%. The band for below 30% also takes online students
        /// with an average of 0. Offline students are counted separately.
        /// </summary>
        public static List<ScoreDistribute> GetClassAIScoreDistribution(string testingId)
        {
            List<ScoreDistribute> list = new List<ScoreDistribute>();
            // The band conditions do not test Online, so an offline student counts in Offline and
            // also in whichever band the average falls into. FullScore in the inner query comes
            // from one row per student, and the outer max picks the largest.
            string sql = @"SELECT 
                                            sum(case when avgScore >=0.8*FullScore then 1 else 0 END) as A,
                                            sum(case when avgScore >=0.6*FullScore AND avgScore<0.8*FullScore then 1 else 0 END) as B,
                                            sum(case when avgScore >=0.3*FullScore AND avgScore<0.6*FullScore then 1 else 0 END) as C,
                                            sum(case when (Online='True' AND avgScore =0) OR avgScore <0.3*FullScore then 1 else 0 END) as D,
                                            sum(case when Online='False' then 1 else 0 end) as Offline,
                                            max(FullScore) as FullScore
                                            FROM
                                            (
                                            SELECT
                                            StudentId,
                                            IsSubmittedTesting,
                                            FullScore,
                                            Online,
                                            avg(score) as avgScore
                                            FROM student_answer
                                            WHERE HomeworkId=@homeworkId
                                            GROUP by StudentId
                                            );";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                // The full score feeds the range labels; with 100 the labels read 100≥/≥80,
                // 80＞/≥60, 60＞/≥30 and 30＞/≥0, each bound cut to an int.
                int? full = dr["FullScore"].ToString()?.ToInt();
                list.Add(new ScoreDistribute("一", dr["A"].ToString().ToInt(), "", $"{full}≥", $"≥{ (int)(0.8 * full)}"));
                list.Add(new ScoreDistribute("二", dr["B"].ToString().ToInt(), "", $"{(int)(0.8 * full)}＞", $"≥{ (int)(0.6 * full)}"));
                list.Add(new ScoreDistribute("三", dr["C"].ToString().ToInt(), "", $"{(int)(0.6 * full)}＞", $"≥{ (int)(0.3 * full)}"));
                list.Add(new ScoreDistribute("四", dr["D"].ToString().ToInt(), "", $"{(int)(0.3 * full)}＞", $"≥0"));
                list.Add(new ScoreDistribute("Unanswer", dr["Offline"].ToString().ToInt()));
            }
            return list;
        }

        /// <summary>
        /// Sorts each student's average score into fixed bands: 90 and up, 75–90, 60–75, 40–60, and
        /// below 40. The last band holds only online students. A separate count holds offline
        /// students.
        /// </summary>
        public static List<ScoreDistribute> GetClassScoreDistribution(string testingId)
        {
            List<ScoreDistribute> list = new List<ScoreDistribute>();
            // Unlike the AI distribution, these bands assume a 100-point scale regardless of
            // FullScore. Bands A–D do not test Online, so an offline student with an average of 50
            // counts in D and in Offline.
            string sql = @"SELECT 
                                            sum(case when avgScore >=90 then 1 else 0 END) as A,
                                            sum(case when avgScore >=75 AND avgScore<90 then 1 else 0 END) as B,
                                            sum(case when avgScore >=60 AND avgScore<75 then 1 else 0 END) as C,
                                            sum(case when avgScore >=40 AND avgScore<60 then 1 else 0 END) as D,
                                            sum(case when Online='True' AND avgScore <40 then 1 else 0 END) as E,
                                            sum(case when Online='False' then 1 else 0 end) as Offline
                                            FROM
                                            (
                                            SELECT
                                            StudentId,
                                            IsSubmittedTesting,
                                            Online,
                                            avg(score) as avgScore
                                            FROM student_answer
                                            WHERE HomeworkId=@homeworkId
                                            GROUP by StudentId
                                            );";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                list.Add(new ScoreDistribute("A", dr["A"].ToString().ToInt(), "90≤得分≤100", "100≥", "≥90"));
                list.Add(new ScoreDistribute("B", dr["B"].ToString().ToInt(), "75≤得分<90", "90＞", "≥75"));
                list.Add(new ScoreDistribute("C", dr["C"].ToString().ToInt(), "60≤得分<75", "75＞", "≥60"));
                list.Add(new ScoreDistribute("D", dr["D"].ToString().ToInt(), "40≤得分<60", "60＞", "≥40"));
                list.Add(new ScoreDistribute("E", dr["E"].ToString().ToInt(), "0≤得分<40", "40＞", "≥0"));
                list.Add(new ScoreDistribute("Unanswer", dr["Offline"].ToString().ToInt()));
            }
            return list;
        }

        /// <summary>
        /// Returns the student's spend time together with the average correct rate over objective
        /// rows as a rounded string; a student with rows at 100 and 50 gets "75" before rounding.
        /// </summary>
        public static (int, string) GetStudentAvgRate(string testingId, string studentId)
        {
            string sql = @"SELECT 
                avg(correctItem*100/TotalItem) as correctRate
                FROM student_answer 
                WHERE HomeworkId=@homeworkId AND Objective='True' and StudentId=@studentId;";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            parameters.Add(new SQLiteParameter("studentId", studentId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                double correctRate = dr["correctRate"].ToString().ToDoublue();
                return (GetStudentAvgSpendTime(testingId, studentId), correctRate.RoundToNegative().ToString());
            }
            return (0, "0.0");
        }

        /// <summary>
        /// Despite the name, this returns the SpendTime of the first row the query yields, not an
        /// average; the cast drops any fraction.
        /// </summary>
        public static int GetStudentAvgSpendTime(string testingId, string studentId)
        {
            string sql = @"SELECT 
                SpendTime
                FROM student_answer 
                WHERE HomeworkId=@homeworkId AND StudentId=@studentId;";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            parameters.Add(new SQLiteParameter("studentId", studentId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                return (int)dr["SpendTime"].ToString().ToDoublue();
            }
            return 0;
        }

        /// <summary>
        /// Averages per-student averages over objective rows of online students, so each student
        /// weighs the same whatever their row count. Example: one student at 100 and 50 (average
        /// 75) and another at 100 give 87.5.
        /// </summary>
        public static (int, string) GetClassAvgRate(string testingId)
        {
            string sql = @"SELECT 
                avg(correctRate) as classAvgCorrectRate
                FROM
                (
                SELECT
                avg(correctItem*100/TotalItem) as correctRate
                FROM student_answer
                WHERE HomeworkId=@homeworkId AND Objective='True' AND Online='True'
                GROUP by StudentId
                );";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                // The spend time is computed inside the loop, so it is only queried when the rate
                // row is read.
                int classAvgSpendTime = GetClassAvgSpendTime(testingId);
                double classAvgCorrectRate = dr["classAvgCorrectRate"].ToString().ToDoublue();
                return (classAvgSpendTime, classAvgCorrectRate.RoundToNegative().ToString());
            }
            return (0, "0.0");
        }

        /// <summary>
        /// Averages each online student's mean SpendTime and then averages across students; the
        /// cast truncates, so 42.9 becomes 42.
        /// </summary>
        public static int GetClassAvgSpendTime(string testingId)
        {
            string sql = @"SELECT 
                avg(avgSpendTime) as classAvgSpendTime
                FROM
                (
                SELECT
                avg(spendTime) as avgSpendTime
                FROM student_answer
                WHERE HomeworkId=@homeworkId AND Online='True'
                GROUP by StudentId
                );";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                return (int)dr["classAvgSpendTime"].ToString().ToDoublue();
            }
            return 0;
        }

        /// <summary>
        /// Averages per-student average scores and keeps only online students. Online comes from
        /// one row of each student's group, since it is not aggregated.
        /// </summary>
        public static double GetClassSpeakingAvgScore(string testingId)
        {
            double classAvgScore = 0d;
            string sql = @"SELECT
                                avg(avgScore) as classAvgScore
                                FROM
                                (
                                SELECT 
                                HomeworkId,
                                StudentId,
                                avg(score) as avgScore,
                                Online
                                FROM student_answer 
                                WHERE HomeworkId=@homeworkId
                                GROUP by StudentId
                                ) 
                                WHERE Online = 'True';";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                classAvgScore = dr["classAvgScore"].ToString().ToDoublue().RoundToNegative();
            }
            return classAvgScore;
        }

        /// <summary>
        /// Fallback full score used when no row of the test has a positive FullScore; it matches
        /// the 100 written by UpdateStudentSpecialAnswer.
        /// </summary>
        private static readonly int AIQuestionDefaultFullScore = 100;

        /// <summary>
        /// Returns the first positive FullScore found for the test, or the default of 100 when none
        /// exists.
        /// </summary>
        public static int GetAIQuestionFullScore(string testingId)
        {
            int fullScore = 0;
            string sql = @"SELECT FullScore FROM student_answer WHERE HomeworkId = @homeworkId AND FullScore>0 LIMIT 0,1;";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                fullScore = dr["FullScore"]?.ToString()?.ToInt() ?? 0;
            }
            if (fullScore <= 0)
            {
                return AIQuestionDefaultFullScore;
            }
            return fullScore;
        }

        /// <summary>
        /// Builds one entry per (question, number) for online rows. Each entry counts rows, perfect
        /// answers, unanswered rows, closed tests and submitted questions, and sums correct and
        /// total items.
        /// </summary>
        public static List<BaseReport4Remote> GetBaseReports(string testingId)
        {
            List<BaseReport4Remote> list = new List<BaseReport4Remote>();
            // The incorrect count is rows minus UNANSWER minus PERFECT, so PARTIAL and FAULT both
            // count as incorrect: 10 rows with 2 unanswered and 5 perfect give 3.
            string sql = @"SELECT
            QuestionId,
            QuestionNo,
            TotalCount, -- （已收取人数）在线人数
            submittedTestingCount,-- 测验提交人数
            submitQuestionCount,-- 试题提交人数
            correctCount, -- 答对的人数
            TotalCount-notSubmitCount-correctCount as incorrectCount, -- 答错的人数
            CorrectItem,-- 答对的总空数
            TotalItem -- 试题总空数
            FROM
            (
            SELECT 
            QuestionId,
            QuestionNo,
            count(*) as TotalCount, 
            sum(case AnswerStatus WHEN 'PERFECT' Then 1 Else 0 END) as correctCount,
            sum(CASE AnswerStatus WHEN 'UNANSWER' THEN 1 ELSE 0 END) as notSubmitCount,
            sum(CASE IsSubmittedTesting WHEN 'True' THEN 1 ELSE 0 END) as submittedTestingCount, 
            sum(Case IsSubmitted when 'True' then 1 else 0 end) as submitQuestionCount, 
            sum(correctItem) as CorrectItem,  
            sum(TotalItem) as TotalItem 
            FROM student_answer
            WHERE HomeworkId = @homeworkId AND Online = 'True'
            GROUP BY QuestionId,QuestionNo
            );";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                var report = new BaseReport4Remote();
                // markedCount holds the closed-test count and publishCount the online row count,
                // which the SQL calls TotalCount.
                report.markedCount = dr["submittedTestingCount"].ToString().ToInt();
                report.submitCount = dr["submitQuestionCount"].ToString().ToInt();
                report.questionId = dr["QuestionId"].ToString();
                report.questionNo = dr["QuestionNo"].ToString().ToInt();
                report.correctCount = dr["correctCount"].ToString().ToInt();
                report.incorrectCount = dr["incorrectCount"].ToString().ToInt();
                report.publishCount = dr["TotalCount"].ToString().ToInt();
                report.correctItem = dr["CorrectItem"].ToString().ToInt();
                report.totalItem = dr["TotalItem"].ToString().ToInt();
                list.Add(report);
            }
            return list;
        }

        /// <summary>
        /// Loads the rows of one question number that were submitted; rows still unsubmitted are
        /// left out.
        /// </summary>
        public static List<StudentAnswer> GetQuestionStudentAnswers(string testingId, string questionId, string questionNo)
        {
            var list = new List<StudentAnswer>();
            // string.Format gets no arguments here, so the text is used as it stands; the values
            // go in through parameters.
            string sql = string.Format(@"SELECT *
            FROM student_answer
            WHERE HomeworkId=@homeworkId AND QuestionId=@questionId AND QuestionNo=@questionNo AND IsSubmitted = 'True'");
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", testingId));
            parameters.Add(new SQLiteParameter("questionId", questionId));
            parameters.Add(new SQLiteParameter("questionNo", questionNo));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                var item = ToStudentAnswer(dr);
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Lists students whose row for the question in the cached class question is PERFECT;
        /// without a cached class question or question list it returns an empty list.
        /// </summary>
        public static List<StudentSimpleDto> GetPerfectStudents(string questionId)
        {
            List<StudentSimpleDto> list = new List<StudentSimpleDto>();
            var cq = GetCacheClassQuestion();
            if (cq == null || cq.Questions == null)
            {
                return list;
            }
            list = GetStudentAnswers(cq.Id, questionId).Where(s => s.AnswerStatus == AnswerStatus.PERFECT)
                .Select(s => new StudentSimpleDto() { Id = s.StudentId, Name = s.StudentName }).ToList();
            return list;
        }

        /// <summary>
        /// Builds a per-student summary of the cached class question: submitted, perfect, partial
        /// and fault counts, an answer state, and start/end times in milliseconds.
        /// </summary>
        public static List<ClassQuestionStatisticStudent> GetStudentReport()
        {
            var list = new List<ClassQuestionStatisticStudent>();
            var cq = GetCacheClassQuestion();
            if (cq == null || !cq.Questions.Any())
            {
                return list;
            }

            // StartTime, SubmiteTime and Online are not aggregated, so each comes from one row of
            // the student's group.
            var sql = @"SELECT 
                              StudentId,
                              StudentName,
                              StartTime,
                              SubmiteTime,
                              Online,
                              sum(case when issubmitted='True' then 1 else 0 end) as subCount,
                              sum(case when answerstatus='PARTIAL' then 1 else 0 end) as partialCount,
                              sum(case when answerstatus='PERFECT' then 1 else 0 end) as perfectCount,
                              sum(case when answerstatus='FAULT' then 1 else 0 end) as faultCount
                              FROM student_answer
                              WHERE HomeworkId = @homeworkId
                              GROUP BY StudentId;";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            parameters.Add(new SQLiteParameter("homeworkId", cq.Id));
            var dr = SqlHelper.GetInstance().ExecuteQuery(sql, parameters);
            while (dr.Read())
            {
                ClassQuestionStatisticStudent item = new ClassQuestionStatisticStudent();
                item.Id = dr["StudentId"]?.ToString();
                item.Name = dr["StudentName"]?.ToString();
                item.AnswerCount = dr["subCount"] == null ? 0 : dr["subCount"].ToString().ToInt();
                item.PerfectCount = dr["perfectCount"] == null ? 0 : dr["perfectCount"].ToString().ToInt();
                item.PartialCount = dr["partialCount"] == null ? 0 : dr["partialCount"].ToString().ToInt();
                item.FaultCount = dr["faultCount"] == null ? 0 : dr["faultCount"].ToString().ToInt();

                bool online = dr["Online"] != null && dr["Online"].ToString() == bool.TrueString;
                // Offline wins over everything else: an offline student is Quited even with
                // answers. Otherwise zero submitted rows means NotSubmit, and any other count
                // means Submited.
                item.AnswerState = online == false ? ClassQuestionAnswerStatus.Quited :
                        item.AnswerCount == 0 ? ClassQuestionAnswerStatus.NotSubmit : ClassQuestionAnswerStatus.Submited;
                item.AnswerStartStamp = CommonUtils.TranslateDateTimeToMillseconds(dr["StartTime"].ToString());
                item.AnswerEndStamp = CommonUtils.TranslateDateTimeToMillseconds(dr["SubmiteTime"].ToString());
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Reads the current class question from the local cache; GetAvgCorrectRate,
        /// GetPerfectStudents and GetStudentReport all take the homework id from it, and it may be
        /// null.
        /// </summary>
        private static ClassQuestion GetCacheClassQuestion()
        {
            return LocalCacheHelper.GetCache<ClassQuestion>(CacheKey.ClassQuestionCacheKey);
        }

        /// <summary>
        /// Builds a quoted SQL literal by doubling every single quote, so it's becomes 'it''s';
        /// null becomes the empty literal ''.
        /// </summary>
        private static string ToSqlText(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }
    }
}
