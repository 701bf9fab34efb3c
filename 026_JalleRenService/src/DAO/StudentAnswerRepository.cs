/*
 * Stores and reads one row per student and question in the SQLite table student_answer, and turns
 * those rows into answer entities and classroom reports. InitStudentAnswers creates the rows with
 * blank answer text, status UNANSWER, SpendTime 0 and an empty SubmiteTime. The update methods
 * then record answers, grading, online flags and submission times, and the read methods aggregate
 * the rows per student or per question, mostly counting only rows with Online='True'. Booleans are
 * stored as the text "True"/"False" and enums as their names, and every SQL filter and
 * ToStudentAnswer depend on that. Two local caches are read as well: the student list, for
 * initials and photos, and the current class question, whose Id serves as the HomeworkId.
 */
using JalleRen.Core.Helpers;
using JalleRen.Core.Util;
using JalleRen.Model;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Behavior;
using JalleRen.Model.Testing.Enum;
using JalleRen.Model.Testing.Report;
using JalleRen.Repository;
using JalleRen.Repository.Cache;
using JalleRen.Repository.SQLite;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace JalleRen.Service.DAO
{
    /// <summary>
    /// Every member is static and all state lives in the database or the local cache, so callers
    /// can use any method at any time without an instance. The only field is the default full
    /// score.
    /// </summary>
    public class StudentAnswerRepository
    {

        /// <summary>
        /// 初始化学生答题记录
        /// </summary>
        /// <param name="studentAnswers"></param>
        public static void InitStudentAnswers(List<StudentAnswer> studentAnswers)
        {
            // Each dictionary maps a student_answer column name to its text value, and the whole
            // list goes to one batch insert.
            List<Dictionary<string, string>> dicList = new List<Dictionary<string, string>>();
            foreach (var answer in studentAnswers)
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("Id", answer.Id);
                dict.Add("HomeworkId", answer.HomeworkId);
                dict.Add("QuestionId", answer.QuestionId);
                dict.Add("QuestionNo", answer.QuestionNo);
                // bool.ToString() yields "True" or "False", which is exactly the text every query
                // here compares against, such as Objective='True'.
                dict.Add("Objective", answer.Objective.ToString());
                dict.Add("Composite", answer.Composite.ToString());
                dict.Add("StudentId", answer.StudentId);
                dict.Add("StudentName", answer.StudentName);
                // Answer text, status, submit time, spend time and score are always reset here,
                // whatever the incoming entity holds, so a freshly initialised row always looks
                // unanswered.
                dict.Add("StudentAnswerText", "");
                dict.Add("StandardAnswerText", answer.StandardAnswerText);
                dict.Add("IsSubmitted", answer.IsSubmitted.ToString());
                // Enum names are stored as text so that ToStudentAnswer can read them back with
                // Enum.Parse.
                dict.Add("AnswerStatus", AnswerStatus.UNANSWER.ToString());
                // The empty SubmiteTime is the marker that UpdateSubmitTimeForUnanswer later looks
                // for (SubmiteTime='') to stamp rows that were never submitted.
                dict.Add("SubmiteTime", "");
                dict.Add("IsSubmittedTesting", answer.IsSubmittedTesting.ToString());
                dict.Add("CorrectItem", answer.CorrectItem.ToString());
                dict.Add("TotalItem", answer.TotalItem.ToString());
                dict.Add("QuestionTag",answer.QuestionTag.ToString());
                dict.Add("Online", answer.Online.ToString());
                dict.Add("StartTime", answer.StartTime);
                // A SpendTime of 0 is the marker UpdateUnanswerStudentSpendTime uses to pick rows
                // whose time has not been recorded yet.
                dict.Add("SpendTime","0");

                dict.Add("SubjectiveAnswerType", answer.SubjectiveAnswerType.ToString());                
                dict.Add("Score", "0");

                dicList.Add(dict);
            }
            // All rows are written by one BatchInsertValues call on the shared SqlHelper instance.
            // An empty input list simply produces an empty dicList.
            SqlHelper.GetInstance().BatchInsertValues("student_answer", dicList);
        }

        /// <summary>
        /// 修改答案
        /// </summary>
        /// <param name="id"></param>
        /// <param name="answer"></param>
        public static void UpdateStudentNormalAnswer(string id, string answer, string status, int correctItem, bool isSubmit)
        {
            // Writes the answer text, the submitted flag, the status and the number of correct
            // items of one row, matched by its Id. TotalItem is left untouched, so CorrectItem
            // must stay within the TotalItem already stored for the row.
            string updateStuAnswerSql = @"UPDATE student_answer 
                              SET StudentAnswerText=@studentAnswerText,IsSubmitted = @isSubmitted,AnswerStatus =@answerStatus,CorrectItem=@correctItem
                              WHERE Id=@id;";

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("studentAnswerText", answer));
            dbParams.Add(new SQLiteParameter("answerStatus", status));
            dbParams.Add(new SQLiteParameter("correctItem", correctItem));
            dbParams.Add(new SQLiteParameter("id", id));
            // The flag is written as the text "True"/"False" rather than as a boolean, to match
            // the string comparisons used by the report queries.
            dbParams.Add(new SQLiteParameter("isSubmitted", (isSubmit ? "True" : "False")));

            SqlHelper.GetInstance().ExecuteQuery(updateStuAnswerSql, dbParams);
        }

        /// <summary>
        /// 更新学生自评答案
        /// </summary>
        /// <param name="dto"></param>
        public static void UpdateStudentSpecialAnswer(SubmitSpecialAnswerDto dto)
        {
            // Updates a scored answer row: text, score, full score, status, storage id and word
            // count are all replaced together, matched by Id.
            string updateStuAnswerSql = @"UPDATE student_answer 
                            SET StudentAnswerText=@stuAnswer, IsSubmitted=@isSubmit ,Score=@score,FullScore=@fullScore,AnswerStatus=@status,StorageId=@storageId,WordNum=@wordNum
                            WHERE id=@id";
            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("@stuAnswer", dto.StudentAnswerText));
            // A row counts as submitted unless its status is UNANSWER. So FAULT, PARTIAL and
            // PERFECT all set IsSubmitted to "True".
            dbParams.Add(new SQLiteParameter("@isSubmit", dto.Status == AnswerStatus.UNANSWER ? "False" : "True"));
            dbParams.Add(new SQLiteParameter("@score", dto.Score));
            // A full score of 0 or less falls back to AIQuestionDefaultFullScore (100). A dto with
            // FullScore 20 stores 20, and one with FullScore 0 stores 100.
            dbParams.Add(new SQLiteParameter("@fullScore", dto.FullScore > 0 ? dto.FullScore : AIQuestionDefaultFullScore));
            dbParams.Add(new SQLiteParameter("@status", dto.Status.ToString()));
            dbParams.Add(new SQLiteParameter("@id", dto.Id));
            dbParams.Add(new SQLiteParameter("@storageId", dto.StorageId));
            dbParams.Add(new SQLiteParameter("@wordNum", dto.WordNum));
            SqlHelper.GetInstance().ExecuteQuery(updateStuAnswerSql, dbParams);
        }

        /// <summary>
        /// 获取单个学生答题记录详情
        /// </summary>
        /// <param name="studentAnswerId"></param>
        /// <returns></returns>
        public static StudentAnswer GetStudentAnswerById(string studentAnswerId)
        {
            // When no row has this Id, the method returns this empty StudentAnswer rather than
            // null, so callers must check its fields to detect a miss.
            StudentAnswer stuAnswer = new StudentAnswer();
            string sql = "SELECT * FROM student_answer WHERE Id=@id";

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("id", studentAnswerId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            // Id is the row key, so at most one row is read.
            if (dr.Read())
            {
                stuAnswer = ToStudentAnswer(dr);
            }
            return stuAnswer;
        }


        /// <summary>
        /// 更新学生测验提交状态
        /// </summary>
        /// <param name="testingId"></param>
        /// <param name="studentId"></param>
        /// <param name="forceSubmit"></param>
        public static void UpdateStudentTestingSubmittedState(string testingId, string studentId, bool forceSubmit,DateTime startTime)
        {
            // Only a forced submit stamps the submission. The spend-time update below runs in both
            // cases.
            if (forceSubmit)
            {
                // The whole seconds elapsed since the caller's start time. A start at 10:00:00 and
                // a submit at 10:05:30 give 330.
                int spend = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
                // Marks every row of this student in this testing as submitted, writing the same
                // submit time and spend time to each of them.
                string updateStateSql = @"UPDATE student_answer 
                                                SET IsSubmittedTesting='True',SubmiteTime=@submitTime,SpendTime=@spendTime
                                                WHERE HomeworkId=@homeworkId AND StudentId=@studentId;";
                List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
                dbParams.Add(new SQLiteParameter("submitTime", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")));
                dbParams.Add(new SQLiteParameter("spendTime", spend));
                dbParams.Add(new SQLiteParameter("homeworkId", testingId));
                dbParams.Add(new SQLiteParameter("studentId", studentId));
                SqlHelper.GetInstance().ExecuteQuery(updateStateSql, dbParams);
            }
            // After a forced submit the student's rows already have IsSubmittedTesting='True', so
            // the filter in UpdateUnanswerStudentSpendTime matches none of them. It only takes
            // effect on the non-forced path.
            UpdateUnanswerStudentSpendTime(testingId, studentId);
        }

        /// <summary>
        /// Gives a spend time to online, unsubmitted rows of the student that still have SpendTime
        /// 0, measured from the StartTime stored on the student's first row.
        /// </summary>
        private static void UpdateUnanswerStudentSpendTime(string testingId,string studentId)
        {
            List<StudentAnswer> stuAnswers = GetStudentAnswersByStuId(testingId, studentId);
            // With no rows the start is now, giving a spend of 0. Otherwise the first row's
            // StartTime must be text that DateTime.Parse accepts, or an exception is thrown.
            DateTime startTime = stuAnswers.Count == 0 ? DateTime.Now :DateTime.Parse( stuAnswers[0].StartTime);
            int spend =(int) DateTime.Now.Subtract(startTime).TotalSeconds;
            // The SpendTime=0 condition keeps values that were already recorded, so calling this
            // again does not overwrite an earlier time.
            string sql = @"UPDATE student_answer 
            SET SpendTime=@spendTime
            WHERE StudentId = @studentId AND HomeworkId=@homeworkId AND Online='True' AND IsSubmittedTesting='False' AND SpendTime=0;";
            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("spendTime", spend));
            dbParams.Add(new SQLiteParameter("studentId", studentId));
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));
            SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
        }


        /// <summary>
        /// 更新学生在线状态
        /// </summary>
        /// <param name="testingId"></param>
        /// <param name="studentIds"></param>
        public static void UpdateOnlineStudentStatus(string testingId, List<string> studentIds)
        {
            // Builds one named parameter per student so the IN list stays parameterised. For three
            // ids the list becomes "@studentId0,@studentId1,@studentId2".
            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));
            List<string> idParamNames = new List<string>();
            for (int i = 0; i < studentIds.Count; i++)
            {
                idParamNames.Add("@studentId" + i);
                dbParams.Add(new SQLiteParameter("studentId" + i, studentIds[i]));
            }
            string a_studentIds = string.Join(",", idParamNames);
            // Only the parameter names are concatenated into the SQL text. The student id values
            // themselves travel as parameters.
            string sql = "UPDATE student_answer SET Online='True' WHERE HomeworkId=@homeworkId AND StudentId in (" + a_studentIds + ");";
            SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
        }


        /// <summary>
        /// 根据试卷Id以及学生Id查询试卷数据（练习模式下）
        /// </summary>
        /// <param name="testingId"></param>
        /// <param name="studentId"></param>
        /// <returns></returns>
        public static List<StudentAnswer> GetStudentAnswersByStuId(string testingId, string studentId)
        {
            // Loads every row of the testing and filters in memory, so the result keeps the order
            // that GetStudentAnswersByHomeworkId gives after its StudentAnswerCompare sort.
            return GetStudentAnswersByHomeworkId(testingId).Where((s) => { return s.StudentId.Equals(studentId); }).ToList();
        }


        /// <summary>
        /// 查询学生是否有未提交的测验
        /// </summary>
        /// <param name="testingId"></param>
        /// <param name="studentId"></param>
        /// <returns></returns>
        public static (bool existNotSubmited, DateTime startTime) ExistNotSubmitedTesting(string testingId, string studentId)
        {
            // An aggregate without GROUP BY, so SQLite returns one row. SubmitCount counts
            // answered questions among the rows whose testing is not yet submitted, and StartTime
            // comes from one of those rows.
            string notSubmitExistSql = @"SELECT 
            StartTime,
            sum(case when IsSubmitted='True' then 1 else 0 end) as SubmitCount
            from student_answer 
            WHERE HomeworkId=@homeworkId AND StudentId=@studentId AND IsSubmittedTesting='False'";

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId",testingId));
            dbParams.Add(new SQLiteParameter("studentId",studentId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(notSubmitExistSql,dbParams);

            while (dr.Read())
            {
                // True means the student has answered at least one question of a testing that is
                // still open. A student with no answered question, or with the testing already
                // submitted, gives false.
                bool existNotSubmited = dr["SubmitCount"].ToString().ToInt() > 0;
                // When nothing is pending, the start time returned is the current time.
                DateTime startTime = DateTime.Now;
                if (existNotSubmited)
                {
                    // If the stored StartTime cannot be parsed, TryParse sets startTime to
                    // DateTime.MinValue rather than keeping the current time.
                    DateTime.TryParse(dr["StartTime"].ToString(), out startTime);
                }
                   

                // Only the first row is read, and that row decides the result.
                return (existNotSubmited, startTime);
            }
            return (false, DateTime.Now);
        }

        /// <summary>
        /// 将数据库记录转化为实体
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private static StudentAnswer ToStudentAnswer(SQLiteDataReader dr)
        {
            // Maps one reader row to a StudentAnswer. Every column of student_answer listed here
            // must exist in the reader, so callers must select * from that table.
            StudentAnswer studentAnswer = new StudentAnswer();
            studentAnswer.Id = dr["Id"].ToString();
            studentAnswer.HomeworkId = dr["HomeworkId"].ToString();
            studentAnswer.QuestionId = dr["QuestionId"].ToString();
            studentAnswer.QuestionNo = dr["QuestionNo"].ToString();

            // A SQL NULL is read as DBNull, not null, so the ?. never triggers for it, and
            // DBNull.ToString() yields an empty string.
            studentAnswer.StandardAnswerText = dr["StandardAnswerText"]?.ToString();
            studentAnswer.StudentAnswerText = dr["StudentAnswerText"]?.ToString();
            studentAnswer.StudentId = dr["StudentId"].ToString();
            studentAnswer.StudentName = dr["StudentName"].ToString();
            studentAnswer.SubmitTime = dr["SubmiteTime"]?.ToString();

            // Only the exact text "True" maps to true. A NULL column, which reads as DBNull, and
            // any other text such as "1" map to false.
            studentAnswer.Composite = dr["Composite"] != null && dr["Composite"].ToString() == "True";
            studentAnswer.Objective = dr["Objective"] != null && dr["Objective"].ToString() == "True";
            studentAnswer.IsSubmitted = dr["IsSubmitted"] != null && dr["IsSubmitted"].ToString() == "True";
            studentAnswer.IsSubmittedTesting = dr["IsSubmittedTesting"] != null && dr["IsSubmittedTesting"].ToString() == "True";
            // The stored text must be an AnswerStatus name, as written by the insert and update
            // methods here. Anything else makes Enum.Parse throw and aborts the whole read.
            studentAnswer.AnswerStatus = (AnswerStatus)Enum.Parse(typeof(AnswerStatus), dr["AnswerStatus"].ToString());
            studentAnswer.QuestionTag = (QuestionTag)Enum.Parse(typeof(QuestionTag), dr["QuestionTag"].ToString());
            studentAnswer.StartTime = dr["StartTime"].ToString();
            // Counts are parsed from their text form with the ToInt extension, and the null check
            // falls back to 0.
            studentAnswer.CorrectItem = dr["CorrectItem"] == null? 0: dr["CorrectItem"].ToString().ToInt();
            studentAnswer.TotalItem = dr["TotalItem"] == null ? 0 : dr["TotalItem"].ToString().ToInt();
            studentAnswer.Online = dr["Online"] != null && dr["Online"].ToString() == "True";
            studentAnswer.SubjectiveAnswerType = (SubjectiveAnswerType)Enum.Parse(typeof(SubjectiveAnswerType), dr["SubjectiveAnswerType"].ToString());
            studentAnswer.Score = dr["Score"] == null ? 0 : MathUtil.RoundToNegative(dr["Score"].ToString().ToDoublue(), 1);
            studentAnswer.FullScore = dr["FullScore"] == null ? 0 : dr["FullScore"].ToString().ToInt();
            studentAnswer.StorageId = dr["StorageId"].ToString();
            studentAnswer.WordNum =  dr["WordNum"] == null ? 0 : dr["WordNum"].ToString().ToInt();

            // The initial is not a column. It comes from the cached student list, matched by
            // StudentId, and stays null when no cached student has that Id.
            List<StudentDto> suduentList = LocalCacheHelper.GetCache<List<StudentDto>>(CacheKey.StudentsCacheKey);
            studentAnswer.Initial = suduentList.FirstOrDefault((s)=> { return s.Id == studentAnswer.StudentId; })?.CapitalizeInitial;
            return studentAnswer;
        }

        /// <summary>
        /// 获取学生个人答题统计表
        /// </summary>
        /// <returns></returns>
        public static List<ClassStudentAnswerReportVo> GetClassStudentAnswerReport(string testingId)
        {
            List<ClassStudentAnswerReportVo> answerReports = new List<ClassStudentAnswerReportVo>();
            // One result row per student. correctRate averages each row's
            // correctItem*100/totalItem, so rows scoring 2 of 4 and 1 of 1 give (50 + 100) / 2 =
            // 75. SQLite returns NULL when dividing by zero, and avg skips NULL values.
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

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);

            

            while (dr.Read())
            {
                ClassStudentAnswerReportVo answerReport = new ClassStudentAnswerReportVo
                {
                    studentId = dr["StudentId"].ToString(),
                    studentName = dr["StudentName"].ToString(),
                    submitTime = TimeUtil.TranslateDateTimeToMillseconds( dr["SubmiteTime"].ToString()).ToString(),
                    correctRate = MathUtil.RoundToNegative(dr["correctRate"] == null ? 0: dr["correctRate"].ToString().ToDoublue(),1),
                    objectiveTotalCount = dr["objCount"].ToString().ToInt(),
                    correctObjectiveCount = dr["corObjCount"].ToString().ToInt(),
                    subjectiveTotalCount = dr["subCount"].ToString().ToInt(),
                    submitSubjectiveCount = dr["submitedSubectiveCount"].ToString().ToInt(),
                    submitQuestionCount = dr["submitedQuestionCount"].ToString().ToInt(),
                    online = Boolean.Parse(dr["Online"].ToString()),
                    startTime = TimeUtil.TranslateDateTimeToMillseconds(dr["StartTime"].ToString()).ToString()
                };

                

                answerReports.Add(answerReport);
            }
            return answerReports;
        }


        /// <summary>
        /// Groups online students by their average rate over choice, multiple-choice, judge and
        /// blank-fill rows only, then counts them in three bands.
        /// </summary>
        public static ClassSubmitReport GetClassSubmittedReport(string testingId)
        {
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

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);

            ClassSubmitReport classAnswerReport = new ClassSubmitReport();

            // The aggregate yields one row, so the loop runs once and fills the three counts.
            while (dr.Read())
            {
                classAnswerReport.excellentStudentCount = dr["ExcellentStudentCount"].ToString().ToInt();
                classAnswerReport.goodStudentCount = dr["GoodStudentCount"].ToString().ToInt();
                classAnswerReport.generalStudentCount = dr["GeneralStudentCount"].ToString().ToInt();                
            }
            return classAnswerReport;
        }

        /// <summary>
        /// Returns one report per question number, each holding its own correct rate plus the
        /// average rate of all numbers that share the same QuestionId.
        /// </summary>
        public static List<SimpleQuestionReport> GetSimpleQuestionReports(string testingId)
        {
            List<SimpleQuestionReport> reports = new List<SimpleQuestionReport>();

            // The inner query tags each row with QuestionId-QuestionNo, so the same question used
            // under two numbers, such as q-3 and q-5, is averaged separately per number. The
            // result is ordered by number.
            string sql = @"SELECT 
                        QuestionId,
                        QuestionNo,
                        Objective,
                        avg(correctRate) as AvgCorrectRate
                        FROM
                        (
                        SELECT 
                        QuestionId||'-'||QuestionNo as id,
                        QuestionId,
                        QuestionNo,
                        Objective,
                        CorrectItem*100/TotalItem as CorrectRate
                        FROM student_answer
                        WHERE HomeworkId=@homeworkId AND Online='True'
                        )
                        GROUP by id Order By QuestionNo";

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                SimpleQuestionReport report = new SimpleQuestionReport
                {
                    questionId = dr["QuestionId"].ToString(),
                    questionNo = dr["QuestionNo"].ToString().ToInt(),
                    objective = Boolean.Parse(dr["Objective"].ToString()),
                    correctRate = dr["AvgCorrectRate"].ToString().ToDoublue(),
                };

                reports.Add(report);
            }

            // Regroups the per-number rates by QuestionId. If q-3 has a rate of 80 and q-5 a rate
            // of 60, both reports for q get an avgCorrectRate of 70.
            List<SimpleQuestionReport> temp = reports.GroupBy((g) => { return g.questionId; }).Select((s) =>
            {
                return new SimpleQuestionReport
                {
                    questionId = s.Key,
                    avgCorrectRate = s.Average((g) => { return g.correctRate; })
                };
            }).ToList();

            reports.ForEach((v) =>
            {
                // temp is built from reports itself, so FirstOrDefault always finds the matching
                // question here. The average is then rounded with RoundToNegative(…, 1).
                v.avgCorrectRate = MathUtil.RoundToNegative(temp.FirstOrDefault((t)=> { return t.questionId == v.questionId; }).avgCorrectRate,1);
            });
            return reports;
        }

        /// <summary>
        /// 根据作业Id查询答题记录
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        public static List<StudentAnswer> GetStudentAnswersByHomeworkId(string testingId)
        {
            // Returns every row of the homework, sorted with StudentAnswerCompare after loading.
            // An unknown homework gives an empty list.
            List<StudentAnswer> stuAnswers = new List<StudentAnswer>();
            string sql = "SELECT * FROM student_answer WHERE homeworkId=@homeworkId";

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                StudentAnswer studentAnswer = ToStudentAnswer(dr);
                
                stuAnswers.Add(studentAnswer);
            }
            stuAnswers.Sort(new StudentAnswerCompare());
            return stuAnswers;
        }

        public static int GetReceiveStudentCount(string testingId)
        {
            int count = 0;
            // Counts distinct students who have at least one online row, by grouping on StudentId
            // in the subquery and counting the groups.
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
            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));
            var reader=  SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);

            // The count query yields one row. When nothing is read, the count stays 0.
            while (reader.Read())
            {
                count = reader["stuCount"].ToString().ToInt();
            }
            return count;
        }

        /// <summary>
        /// 当学生提交附件题时自动提交不能算学生操作完毕
        /// </summary>
        /// <param name="studentAnswer"></param>
        /// <param name="studentAnswerId"></param>
        public static void UpdateStudentClassQuestionAnswer( string studentAnswer, string studentAnswerId,SubjectiveAnswerType subjectiveAnswerType,AnswerStatus answerStatus)
        {
            // Replaces the answer text, the answer type and the status of one row, matched by Id.
            // Unlike UpdateStudentNormalAnswer, CorrectItem is left as it is.
            string sql = @"UPDATE student_answer 
                              SET StudentAnswerText=@studentAnswerText,
                                  IsSubmitted = @isSubmitted,
                                  SubjectiveAnswerType=@subjectiveAnswerType,
                                  AnswerStatus =@AnswerStatus
                              WHERE Id=@id;";

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("studentAnswerText", studentAnswer));
            dbParams.Add(new SQLiteParameter("id", studentAnswerId));
            dbParams.Add(new SQLiteParameter("subjectiveAnswerType", subjectiveAnswerType.ToString()));
            dbParams.Add(new SQLiteParameter("AnswerStatus", answerStatus.ToString()));
            // The submitted flag follows the text rather than the caller: null, empty or
            // whitespace-only text writes "False", and anything else writes "True".
            dbParams.Add(new SQLiteParameter("isSubmitted", !string.IsNullOrWhiteSpace(studentAnswer) ? "True" : "False"));

            SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);

            
        }

        /// <summary>
        /// 学生提交课堂练习
        /// </summary>
        /// <param name="classQuestionId"></param>
        /// <param name="studentId"></param>
        public static void SubmitClassQuestion(string classQuestionId, string studentId)
        {
            // Marks every row of this student in this class question as submitted and stamps them
            // all with the same time, whether or not each question was answered.
            string sql = @"UPDATE student_answer 
                            SET IsSubmittedTesting='True',SubmiteTime=@submitTime
                            WHERE HomeworkId=@homeworkId AND StudentId=@studentId;";

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("submitTime", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")));
            dbParams.Add(new SQLiteParameter("homeworkId", classQuestionId));
            dbParams.Add(new SQLiteParameter("studentId", studentId));

            SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
        }

        /// <summary>
        /// 更新课堂练习学生记录状态
        /// </summary>
        /// <param name="id"></param>
        public static void EndClassQuestion(string id)
        {
            // Closes the class question: only online rows that have an answer and are still open
            // are marked submitted and stamped. Rows that were never answered keep
            // IsSubmittedTesting='False'.
            string sql = @"UPDATE student_answer 
                            SET IsSubmittedTesting='True',SubmiteTime=@submitTime
                            WHERE HomeworkId=@homeworkId AND IsSubmitted='True' AND Online='True' AND IsSubmittedTesting='False';";
            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("submitTime", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")));
            dbParams.Add(new SQLiteParameter("homeworkId", id));
            SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            // This must run after the update above. By then the answered rows already carry a
            // time, so only rows still holding the initial empty SubmiteTime are stamped.
            UpdateSubmitTimeForUnanswer(id);
        }

        /// <summary>
        /// Stamps the current time on every row of the homework whose SubmiteTime is still the
        /// empty string set by InitStudentAnswers, without touching any submit flags.
        /// </summary>
        private static void UpdateSubmitTimeForUnanswer(string id)
        {
            string sql = @"UPDATE student_answer 
                            SET SubmiteTime=@submitTime
                            WHERE HomeworkId=@homeworkId AND SubmiteTime='';";
            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            // DateTime.Now is read again here, so these rows may get a time slightly later than
            // the rows stamped in EndClassQuestion.
            dbParams.Add(new SQLiteParameter("submitTime", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")));
            dbParams.Add(new SQLiteParameter("homeworkId", id));
            SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
        }


        /// <summary>
        /// 是否所有学生均提交了答案
        /// </summary>
        /// <param name="classQuestionId"></param>
        /// <returns></returns>
        public static bool IsAllSubmit(string classQuestionId)
        {
            int notSubmitCount = 0;
            // Counts online students who still have at least one row with
            // IsSubmittedTesting='False'. Offline students never block the result.
            string sql = @"SELECT 
                                count(DISTINCT StudentId) as notSubmitCount
                                from student_answer 
                                WHERE HomeworkId=@homeworkId AND IsSubmittedTesting='False' AND online='True';";

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", classQuestionId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                notSubmitCount = dr["notSubmitCount"].ToString().ToInt();
            }
            // True when that count is 0. This includes a homework with no online rows at all.
            return notSubmitCount == 0;
        }

        /// <summary>
        /// 获取未提交但是在线的学生
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        public static List<StudentDto> GetNotSubmitButOnlineStudents(string testingId,string questionId)
        {
            // Produces one entry per matching answer row, not per student. A student with several
            // rows for this question id, for example under different question numbers, appears
            // more than once.
            return GetStudentAnswers(testingId,questionId).Where((s) => { return s.Online && !s.IsSubmittedTesting; })
                .Select((s)=> { return new StudentDto {
                    Id = s.StudentId,
                    Name = s.StudentName
                }; }).ToList();
        }

        public static List<StudentAnswer> GetStudentAnswers(string homeworkId,string questionId,string questionNo="")
        {
            List<StudentAnswer> stuAnswers = new List<StudentAnswer>();

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", homeworkId));
            dbParams.Add(new SQLiteParameter("questionId", questionId));

            // Without a question number, every number of the question is returned. A null, empty
            // or whitespace questionNo means no filter on QuestionNo.
            string sql = "SELECT * FROM student_answer WHERE homeworkId=@homeworkId AND questionId=@questionId";
            if (!string.IsNullOrWhiteSpace(questionNo))
            {
                sql = "SELECT * FROM student_answer WHERE homeworkId=@homeworkId AND questionId=@questionId AND QuestionNo=@questionNo";
                dbParams.Add(new SQLiteParameter("questionNo", questionNo));
            };

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                StudentAnswer studentAnswer = ToStudentAnswer(dr);

                stuAnswers.Add(studentAnswer);
            }
      
            return stuAnswers;
        }

        /// <summary>
        /// 获取客观题平均正确率
        /// </summary>
        /// <param name="questionId"></param>
        /// <returns></returns>
        public static double GetAvgCorrectRate(string questionId,string standardAnswer)
        {
            // Used as the early return value 0 when the cached class question is missing, has no
            // questions, or lacks questionId.
            int questionNo = 0;
            ClassQuestion question = GetCacheClassQuestion();
            if (question==null || !question.Questions.Any())
            {
                return questionNo;
            }
            Question singleQuestion= question.Questions.FirstOrDefault((s) => { return s.Id == questionId; });
            if (singleQuestion==null)
            {
                return questionNo;
            }
            // The homework id comes from the cached class question rather than from a parameter,
            // so this works only for the class question currently cached.
            List<StudentAnswer> answers = GetStudentAnswers(question.Id, singleQuestion.Id);
            // Only online students count, in the divisor and in the total, while every row returned
            // by GetStudentAnswers is graded below. With 4 online students scoring 1, 1, 0.5 and 0,
            // the result is 2.5 * 100 / 4 = 62.5.
            int stuCount = answers.Where((s) => { return s.Online; }).Count();
            
            if (stuCount == 0)
            {
                return 0;
            }

            double correctItem = 0;

            // Collects one UPDATE statement per answer row, each with its own index-suffixed
            // parameters, so that all grades are written in a single batch.
            StringBuilder sql = new StringBuilder();
            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("standardAnswer", standardAnswer));
            dbParams.Add(new SQLiteParameter("homeworkId", question.Id));
            int index = 0;
            answers.ForEach((s) =>
            {
              
                // Grading ignores case. An empty answer is UNANSWER, an answer equal to the
                // standard is PERFECT, an answer holding any letter missing from the standard is
                // FAULT, and the rest, a subset of the standard's letters, is PARTIAL.
                string answer = s.StudentAnswerText.ToUpper();

                if (string.IsNullOrWhiteSpace(answer))
                {
                    s.AnswerStatus = AnswerStatus.UNANSWER;
                    s.CorrectItem = 0;
                }
                else if (standardAnswer.ToUpper().Equals(answer))
                {
                    s.AnswerStatus = AnswerStatus.PERFECT;
                    s.CorrectItem = s.TotalItem;
                    // Rows are graded and written even for offline students, but only online
                    // students add to the total.
                    if (s.Online) correctItem++;
                }
                else if (answer.ToUpper().ToCharArray().Except(standardAnswer.ToUpper().ToCharArray()).Count() > 0)
                {
                    s.AnswerStatus = AnswerStatus.FAULT;
                    s.CorrectItem = 0;
                }
                else
                {
                    // A partial answer is always stored as 1 of 2 items and adds half a point to
                    // the total, whatever the original TotalItem was.
                    s.AnswerStatus = AnswerStatus.PARTIAL;
                    s.CorrectItem = 1;
                    s.TotalItem = 2;
                    if (s.Online) correctItem +=0.5;
                }

                // The row is matched by homework, question and student instead of by Id, and
                // StandardAnswerText is overwritten with the standard answer passed in.
                string sql_i = $@"UPDATE student_answer SET StandardAnswerText=@standardAnswer,AnswerStatus=@answerStatus{index},CorrectItem=@correctItem{index},TotalItem=@totalItem{index} 
                                    WHERE HomeworkId=@homeworkId AND QuestionId=@questionId{index} AND StudentId=@studentId{index};";
                dbParams.Add(new SQLiteParameter("answerStatus" + index, s.AnswerStatus.ToString()));
                dbParams.Add(new SQLiteParameter("correctItem" + index, s.CorrectItem));
                dbParams.Add(new SQLiteParameter("totalItem" + index, s.TotalItem));
                dbParams.Add(new SQLiteParameter("questionId" + index, s.QuestionId));
                dbParams.Add(new SQLiteParameter("studentId" + index, s.StudentId));
                index++;
                sql.Append(sql_i);

            });

            //批量更新
            Task.Run(() =>
            {
                // Runs on a thread-pool task that is not awaited. The method returns the rate
                // before the grades are stored, and any exception from the write is not seen by
                // this caller.
                SqlHelper.GetInstance().ExecuteQuery(sql.ToString(), dbParams);
            });
            
            // The percentage is rounded with RoundToNegative(…, 1) before it is returned.
            return MathUtil.RoundToNegative(correctItem * 100 / stuCount,1);
        }


        /// <summary>
        /// 获取未提交的学生人数
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        public static int  GetNotSubmitStudentCount(string testingId)
        {
            int count = 0;

            // Same counting rule as IsAllSubmit, but it returns the number of online students who
            // still have at least one open row.
            string sql = @"SELECT 
                        count(DISTINCT StudentId) as notSubmitCount
                        from student_answer
                        WHERE HomeworkId = @homeworkId AND IsSubmittedTesting = 'False' AND online = 'True';";
            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));
            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                count = dr["notSubmitCount"].ToString().ToInt();
            }
            return count;
        }

        /// <summary>
        /// 获取附件题优秀学生
        /// </summary>
        /// <returns></returns>
        public static List<ExcellentStudent> GetExcellentStudents(string testingId)
        {
            List<ExcellentStudent> excellentStudents = new List<ExcellentStudent>();

            // Takes the top three students by average score over all their rows. Ties go to the
            // earlier SubmiteTime and then to online students. All of a student's rows count,
            // online or not.
            string sql = @"SELECT
                                StudentId,
                                StudentName,
                                avg(score) as avgScore
                                FROM student_answer
                                WHERE HomeworkId=@homeworkId
                                GROUP by StudentId
                                ORDER by avgScore DESC,SubmiteTime ASC,Online DESC LIMIT 0,3;";

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            // Photos come from the cached student list. A student who is not in the cache gets a
            // null photo URL.
            List<StudentDto> allStudents = LocalCacheHelper.GetCache<List<StudentDto>>(CacheKey.StudentsCacheKey);
            while (dr.Read())
            {
                string studentId = dr["StudentId"].ToString();
                string studentName = dr["StudentName"].ToString();
                double score = dr["avgScore"].ToString().ToDoublue();
                string photoUrl = allStudents.FirstOrDefault((s)=> { return s.Id == studentId; })?.PhotoUrl;
                ExcellentStudent excellentStudent = new ExcellentStudent(studentId,studentName,score, photoUrl);
                excellentStudents.Add(excellentStudent);
            }
            return excellentStudents;
        }


        /// <summary>
        /// 获取附件题班级分布
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        public static List<ScoreDistribute> GetClassAIScoreDistribution(string testingId)
        {
            List<ScoreDistribute> scoreDistributes = new List<ScoreDistribute>();
            // Bands each student's average score against a FullScore taken from one of that
            // student's rows: A is 80% or more, B is 60–80%, C is 30–60%, and D is below 30% or an
            // online student at 0. Offline students are also counted separately.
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

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                // The nullable value comes from ToInt on the column text, and every band label
                // below derives its bounds from this single FullScore.
                int? fullScore = dr["FullScore"]?.ToString().ToInt();
                // Bounds are cut to whole numbers. With a FullScore of 15 the labels read 15≥/≥12,
                // 12＞/≥9, 9＞/≥4 and 4＞/≥0, because 0.3*15 = 4.5 becomes 4.
                scoreDistributes.Add(new ScoreDistribute("一",dr["A"].ToString().ToInt(),"", $"{fullScore}≥", $"≥{(int)(0.8*(double)fullScore)}"));
                scoreDistributes.Add(new ScoreDistribute("二", dr["B"].ToString().ToInt(), "", $"{(int)(0.8 * (double)fullScore)}＞", $"≥{(int)(0.6 * (double)fullScore)}"));
                scoreDistributes.Add(new ScoreDistribute("三", dr["C"].ToString().ToInt(), "", $"{(int)(0.6 * (double)fullScore)}＞", $"≥{(int)(0.3*(double)fullScore)}"));
                scoreDistributes.Add(new ScoreDistribute("四", dr["D"].ToString().ToInt(), "", $"{(int)(0.3 * (double)fullScore)}＞", "≥0"));
                // Students whose grouped Online value is 'False' are reported as Unanswer.
                scoreDistributes.Add(new ScoreDistribute("Unanswer", dr["Offline"].ToString().ToInt()));
            }

            return scoreDistributes;
        }

        /// <summary>
        /// 获取班级成绩分布
        /// </summary>
        /// <returns></returns>
        public static List<ScoreDistribute> GetClassScoreDistribution(string testingId)
        {
            List<ScoreDistribute> scoreDistributes = new List<ScoreDistribute>();
            // Uses fixed bands on a 0–100 scale instead of FullScore: A is 90 or more, B 75–90, C
            // 60–75, D 40–60, and E is below 40 for online students only. Offline students are
            // counted separately.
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

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                // The labels match the SQL bounds. An average of exactly 90 falls in A, and one of
                // 89.9 in B.
                scoreDistributes.Add(new ScoreDistribute("A", dr["A"].ToString().ToInt(), "90≤得分≤100","100≥","≥90"));
                scoreDistributes.Add(new ScoreDistribute("B", dr["B"].ToString().ToInt(), "75≤得分<90", "90＞", "≥75"));
                scoreDistributes.Add(new ScoreDistribute("C", dr["C"].ToString().ToInt(), "60≤得分<75", "75＞","≥60"));
                scoreDistributes.Add(new ScoreDistribute("D", dr["D"].ToString().ToInt(), "40≤得分<60", "60＞","≥40"));
                scoreDistributes.Add(new ScoreDistribute("E", dr["E"].ToString().ToInt(), "0≤得分<40", "40＞","≥0"));
                scoreDistributes.Add(new ScoreDistribute("Unanswer", dr["Offline"].ToString().ToInt()));
            }

            return scoreDistributes;
        }
        /// <summary>
        /// 获取学生客观题效率信息
        /// </summary>
        /// <returns></returns>
        public static (int avgSpendTime,string avgCorrectRate) GetStudentAvgRate(string testingId, string studentId)
        {
            // Averages the per-row percentage over the student's objective rows only. Rows scoring
            // 1 of 1 and 1 of 2 give (100 + 50) / 2 = 75.
            string sql = @"SELECT 
                avg(correctItem*100/TotalItem) as correctRate
                FROM student_answer 
                WHERE HomeworkId=@homeworkId AND Objective='True' and StudentId=@studentId;";

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));
            dbParams.Add(new SQLiteParameter("studentId", studentId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                double correctRate = dr["correctRate"].ToString().ToDoublue();
                

                // Returns the spend time together with the rate, rounded with RoundToNegative(…,
                // 1) and turned into text.
                return (GetStudentAvgSpendTime(testingId, studentId), MathUtil.RoundToNegative(correctRate,1).ToString());
            }
            return (0, "0.0");
        }

        /// <summary>
        /// Despite the name, this returns the SpendTime of the first row read for the student.
        /// UpdateStudentTestingSubmittedState writes one shared value to all of the student's rows.
        /// A value of 12.7 is cut to 12.
        /// </summary>
        public static  int GetStudentAvgSpendTime(string testingId, string studentId)
        {
            string sql = @"SELECT 
                SpendTime
                FROM student_answer 
                WHERE HomeworkId=@homeworkId AND StudentId=@studentId;";

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));
            dbParams.Add(new SQLiteParameter("studentId", studentId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                return (int)dr["SpendTime"].ToString().ToDoublue();
                
            }
            return 0;
        }



        /// <summary>
        /// 获取班级客观题平均正确率
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        public static (int avgSpendTime,string avgCorrectRate) GetClassAvgRate(string testingId)
        {
            // A mean of per-student means over online objective rows, so each student weighs the
            // same. Rates of 100 and 50 for one student and 100 for another give (75 + 100) / 2 =
            // 87.5.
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

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                // The class spend time is computed by a separate query on the same homework.
                int avgSpendTime = GetClassAvgSpendTime(testingId);
                double correctRate = dr["classAvgCorrectRate"].ToString().ToDoublue();
                return (avgSpendTime, MathUtil.RoundToNegative(correctRate,1).ToString());
            }
            return (0, "0.0");
        }

        /// <summary>
        /// 读取班级平均答题时长
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        public static  int GetClassAvgSpendTime(string testingId)
        {
            // The same mean-of-means rule for spend time, counting online rows only. The result is
            // cut to whole seconds.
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

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                return (int)dr["classAvgSpendTime"].ToString().ToDoublue();
            }
            return 0;
        }

        /// <summary>
        /// 读取附件题班级平均得分
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        public static double GetClassSpeakingAvgScore(string testingId)
        {
            double avgScore = 0;

            // Averages each student's average score. The Online filter is applied after grouping,
            // to the Online value SQLite picks from one row of each student's group.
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
            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));
            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                // Rounded with RoundToNegative(…, 1). When nothing is read, the result stays 0.
                avgScore = MathUtil.RoundToNegative(dr["classAvgScore"].ToString().ToDoublue(),1);
            }
            return avgScore;

        }

        /// <summary>
        /// 读取AI题满分
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        public static int GetAIQuestionFullScore(string testingId)
        {
            int fullScore = 0;
            // Takes the FullScore of any one row of the homework with a positive value. Without
            // ORDER BY, which row it comes from is not defined.
            string sql = "SELECT FullScore FROM student_answer WHERE HomeworkId = @homeworkId AND FullScore>0 LIMIT 0,1;";
            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));
            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                fullScore = dr["FullScore"]?.ToString().ToInt() ?? 0;
            }
            // No positive value stored gives the default of 100.
            if (fullScore<=0)
            {
                return AIQuestionDefaultFullScore;
            }
            return fullScore;
        }

        /// <summary>
        /// 读取基本数据
        /// </summary>
        /// <param name="testingId"></param>
        /// <returns></returns>
        public static List<BaseReport4Remote> GetBaseReports(string testingId)
        {
            List<BaseReport4Remote> baseReports = new List<BaseReport4Remote>();

            // One row per question and number, over online rows. incorrectCount is the total minus
            // the unanswered and perfect counts, so PARTIAL and FAULT rows both count as
            // incorrect: with 30 online, 5 UNANSWER and 18 PERFECT, 7 are incorrect.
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

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                BaseReport4Remote baseReport = new BaseReport4Remote();
                // markedCount holds the students whose whole testing is submitted, while
                // submitCount holds those who submitted this question.
                baseReport.markedCount = dr["submittedTestingCount"].ToString().ToInt();
                baseReport.submitCount = dr["submitQuestionCount"].ToString().ToInt();
                baseReport.questionId = dr["QuestionId"].ToString();
                baseReport.questionNo = dr["QuestionNo"].ToString().ToInt();
                baseReport.correctCount = dr["correctCount"].ToString().ToInt();
                baseReport.incorrectCount = dr["incorrectCount"].ToString().ToInt();
                baseReport.publishCount = dr["TotalCount"].ToString().ToInt();
                baseReport.correctItem = dr["CorrectItem"].ToString().ToInt();
                baseReport.totalItem = dr["TotalItem"].ToString().ToInt();

                baseReports.Add(baseReport);
            }
            return baseReports;
        }

        /// <summary>
        /// 获取试题的作答情况
        /// </summary>
        /// <param name="testingId"></param>
        /// <param name="questionId"></param>
        public static List<StudentAnswer> GetQuestionStudentAnswers(string testingId,string questionId,string questionNo)
        {
            List<StudentAnswer> studentAnswers = new List<StudentAnswer>();
            // Returns only rows already submitted for this exact question and number. Unanswered
            // rows are left out.
            string sql = $@"SELECT *
            FROM student_answer
            WHERE HomeworkId=@homeworkId AND QuestionId=@questionId AND QuestionNo=@questionNo AND IsSubmitted = 'True'";

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", testingId));
            dbParams.Add(new SQLiteParameter("questionId", questionId));
            dbParams.Add(new SQLiteParameter("questionNo", questionNo));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql,dbParams);
            while (dr.Read())
            {
                StudentAnswer studentAnswer = ToStudentAnswer(dr);

                studentAnswers.Add(studentAnswer);
            }

            return studentAnswers;
        }

        /// <summary>
        /// 获取满分学生
        /// </summary>
        /// <param name="questionId"></param>
        /// <returns></returns>
        public static List<StudentSimpleDto> GetPerfectStudents(string questionId)
        {
            List<StudentSimpleDto> students = new List<StudentSimpleDto>();
            // Without a cached class question, or with a null question list, an empty list is
            // returned. The cached question's Id is used as the homework id.
            ClassQuestion question = GetCacheClassQuestion();
            if (question ==null || question.Questions==null)
            {
                return students;
            }

            // Only rows graded PERFECT, as set by GetAvgCorrectRate, are returned. Offline
            // students are not filtered out.
            students = GetStudentAnswers(question.Id, questionId).Where((s) => { return s.AnswerStatus == AnswerStatus.PERFECT; })
                .Select((s) => { return new StudentSimpleDto { Id = s.StudentId, Name = s.StudentName }; }).ToList();
            return students;
        }

        /// <summary>
        /// 读取学生做题统计列表
        /// </summary>
        /// <returns></returns>
        public static List<ClassQuestionStatisticStudent> GetStudentReport()
        {
            List<ClassQuestionStatisticStudent> results = new List<ClassQuestionStatisticStudent>();

            // The report always covers the class question currently in the cache. A missing cache
            // or an empty question list returns an empty list.
            ClassQuestion question = GetCacheClassQuestion();
            if (question == null || !question.Questions.Any())
            {
                return results;
            }
            // One row per student with counts of submitted, partial, perfect and faulty answers.
            // StartTime, SubmiteTime and Online are bare columns that SQLite takes from one row of
            // the group.
            string sql = @"SELECT 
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

            List<SQLiteParameter> dbParams = new List<SQLiteParameter>();
            dbParams.Add(new SQLiteParameter("homeworkId", question.Id));

            SQLiteDataReader dr = SqlHelper.GetInstance().ExecuteQuery(sql, dbParams);
            while (dr.Read())
            {
                ClassQuestionStatisticStudent result = new ClassQuestionStatisticStudent();

                result.Id = dr["StudentId"]?.ToString();
                result.Name = dr["StudentName"]?.ToString();
                result.AnswerCount = dr["subCount"] == null ? 0 : dr["subCount"].ToString().ToInt();
                result.PerfectCount = dr["perfectCount"] == null ? 0 : dr["perfectCount"].ToString().ToInt();
                result.PartialCount = dr["partialCount"] == null ? 0 : dr["partialCount"].ToString().ToInt();
                result.FaultCount = dr["faultCount"] == null ? 0 : dr["faultCount"].ToString().ToInt();
                bool online = dr["Online"] != null && dr["Online"].ToString() == "True";
                // Offline takes precedence. An online student with no submitted answer is
                // NOTSUBMITED, and any submitted answer makes it CORRECT.
                result.AnswerState = !online ? ClassQuestionAnswerStatus.OFFLINE : (result.AnswerCount == 0 ? ClassQuestionAnswerStatus.NOTSUBMITED : ClassQuestionAnswerStatus.CORRECT);
                // Both times are converted to milliseconds with CommonUtils, which the other
                // methods here do not use.
                result.AnswerStartStamp = CommonUtils.TranslateDateTimeToMillseconds( dr["StartTime"].ToString());
                result.AnswerEndStamp = CommonUtils.TranslateDateTimeToMillseconds(dr["SubmiteTime"].ToString());
                results.Add(result);
            }

            return results;
        }

        /// <summary>
        /// The cached ClassQuestion supplies the HomeworkId for class-question methods. It may be
        /// null when nothing is cached, and each caller checks for that.
        /// </summary>
        private static ClassQuestion GetCacheClassQuestion()
        {
            return LocalCacheHelper.GetCache<ClassQuestion>(CacheKey.ClassQuestionCacheKey);
        }

        /// <summary>
        /// A fallback full score of 100, used when a dto carries no positive FullScore and when no
        /// stored row has one.
        /// </summary>
        private static readonly int AIQuestionDefaultFullScore = 100;  

        
    }
}
