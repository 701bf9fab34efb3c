/*
 * Builds class-question reports from the cached class question, the cached groups and the answers
 * held by StudentAnswerRepository. GetReport checks the cache first, then returns either the older
 * flat UploadQuestionData list or the newer ClassQuestionBehavior object. Both paths call
 * GetQuestionStatistic once per question. In group answering mode each group appears under its own
 * id and name, standing in for one chosen member's answer or state. The per-question statistics
 * count answer statuses, average the correct rate over online answers, and list which students or
 * groups fall under each option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Teaching.Common.Utils;
using Teaching.Model;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Behavior;
using Teaching.Model.Testing.Enum;
using Teaching.Model.Testing.Report;
using Teaching.Service.DAO;
using Teaching.Service.Manager;
using Teaching.Testing.Manager.Factory;
using Teaching.Testing.Service;
using Teaching.Testing.Service.ClassQuestion;
using Teaching.Testing.Service.ReportService;

namespace Teaching.Testing.Manager.ClassQuestion
{
    using ClassQuestion = Teaching.Model.Testing.ClassQuestion;

    /// <summary>
    /// 班级提问习题单个报告
    /// </summary>
    public class ClassQuestionReport : IReport
    {
        /// <inheritdoc />
        public ComplexReport GetComplexReport(string testingId)
        {
            // Class questions have no combined report, so this always throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public PaperReport GetPaperReport(string testingId)
        {
            // Paper reports are not supported for class questions either, so this always throws.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public async Task<QuestionVo> GetQuestionReportAsync(string questionId, int questionNo = 0)
        {
            // The factory supplies the service registered for the ClassQuestion source. The call
            // is awaited with ConfigureAwait(false), so the continuation does not need the
            // caller's synchronization context.
            IQuestionReportService service =
                QuestionReportServiceFactory.BuildQuestionReportService(TestingSource.ClassQuestion);
            return await service.GetQuestionReportAsync(questionId, questionNo).ConfigureAwait(false);
        }

        /// <summary>
        /// 获取平均正确率
        /// </summary>
        /// <param name="questionId"></param>
        /// <param name="standardAnswer"></param>
        /// <returns></returns>
        public static double GetAvgCorrectRate(string questionId, string standardAnswer)
        {
            // ReposityClassQuestion runs on a new InitClassQuestionService before the repository
            // is queried for the average.
            InitClassQuestionService init = new InitClassQuestionService();
            init.ReposityClassQuestion();
            return StudentAnswerRepository.GetAvgCorrectRate(questionId, standardAnswer);
        }

        /// <summary>
        /// 获取满分学生
        /// </summary>
        /// <param name="questionId"></param>
        /// <returns></returns>
        public static List<StudentSimpleDto> GetPerfectStudents(string questionId)
        {
            // This is a direct pass-through to the repository, keyed only by question id.
            return StudentAnswerRepository.GetPerfectStudents(questionId);
        }

        /// <summary>
        /// 获取指定题目的学生作答数据
        /// </summary>
        /// <param name="homeworkId">课堂提问 ID</param>
        /// <param name="questionId">课堂提问中的题目 ID</param>
        /// <param name="questionNo"></param>
        /// <returns></returns>
        public static List<StudentAnswer> GetStudentAnswers(string homeworkId, string questionId, string questionNo = "")
        {
            // GetQuestionStatistic passes only the two ids, so its lookups use the empty-string
            // default for questionNo.
            return StudentAnswerRepository.GetStudentAnswers(homeworkId, questionId, questionNo);
        }

        /// <summary>
        /// 获取班级提问中学生的作答状态
        /// </summary>
        /// <returns></returns>
        public static List<ClassQuestionStatisticStudent> GetStudentReport()
        {
            // No class question id is passed in; the repository decides which state it reports.
            // GetReport(ClassQuestion) sorts and regroups this list.
            return StudentAnswerRepository.GetStudentReport();
        }

        /// <summary>
        /// 获取课堂提问数据
        /// 老师端Web3.1.6之前使用useOldVersion=true
        /// 其他使用新版即useOldVersion=false
        /// </summary>
        /// <param name="useOldVersion"></param>
        /// <param name="questionUrl">投屏题目地址</param>
        /// <returns></returns>
        public static object GetReport(bool useOldVersion, string questionUrl)
        {
            //获取缓存数据
            ClassQuestion classQuestion = CacheService.GetCacheClassQuestion();
            // Nothing can be reported when the cached question has no id or no questions, so
            // callers get null in both versions.
            if (string.IsNullOrEmpty(classQuestion.Id) || !classQuestion.Questions.Any())
            {
                return null;
            }

            // The flag alone chooses the output shape. The same flag is also passed down and
            // changes how multiple-choice options are labelled.
            if (useOldVersion)
            {
                return GetUploadQuestionDatas(useOldVersion, classQuestion, questionUrl);
            }

            return GetClassQuestionBehaviorData(useOldVersion, classQuestion, questionUrl);
        }

        /// <summary>
        /// 获取课堂提问作答数据
        /// <para>课堂提问作答结果完全按照课堂提问结果格式</para>
        /// </summary>
        /// <param name="useOldVersion"></param>
        /// <param name="classQuestion"></param>
        /// <param name="questionUrl"></param>
        public static List<UploadQuestionData> GetUploadQuestionDatas(bool useOldVersion, ClassQuestion classQuestion,
            string questionUrl)
        {
            // One UploadQuestionData is added per question, in the order of
            // classQuestion.Questions.
            List<UploadQuestionData> list = new List<UploadQuestionData>();
            classQuestion.Questions.ForEach(q =>
            {
                // CorrectAnswer is always sent as an empty string in this format. The class and
                // curriculum ids come from the cached question.
                UploadQuestionData uploadQuestionData = new UploadQuestionData
                {
                    ClassroomId = classQuestion?.ClassroomId,
                    CorrectAnswer = "",
                    ScreenQuestionUrl = questionUrl,
                    CurriculumId = classQuestion?.CurriculumId.ToString()
                };

                QuestionStatistic questionStatistic = new QuestionStatistic();
                ClassQuestionBehaviorStatistic classQuestionBehaviorStatistic =
                    GetQuestionStatistic(classQuestion, q, useOldVersion);
                // The upload statistic is converted from the same ClassQuestionBehaviorStatistic
                // that the newer format sends as is.
                uploadQuestionData.StatisticData = new QuestionStatistic(classQuestionBehaviorStatistic);
                // Students whose AnswerState is NotAnswer are dropped from this uploaded list
                // only. The statistic copied above was built before this filter.
                uploadQuestionData.StudentAnswers = classQuestionBehaviorStatistic.StudentAnswers
                    .Where(s => s.AnswerState != ClassQuestionAnswerStatus.NotAnswer)
                    .Select(s => new StudentAnswerStatus(s)).ToList<StudentAnswerStatus>();

                // The question tag is converted to its small question type, and the enum name is
                // sent as text.
                QuestionSmallType uploadType = TestingService.ConvertToQuestionType(q.QuestionTag);
                uploadQuestionData.ScreenQuestionType = uploadType.ToString();

                list.Add(uploadQuestionData);
            });

            return list;
        }

        /// <summary>
        /// 获取课堂提问作答数据
        /// <para>课堂提问作答结果按照最新的命名和语义优化</para>
        /// </summary>
        /// <param name="useOldVersion"></param>
        /// <param name="classQuestion"></param>
        /// <param name="questionUrl"></param>
        public static ClassQuestionBehavior GetClassQuestionBehaviorData(bool useOldVersion, ClassQuestion classQuestion,
            string questionUrl)
        {
            // One statistic is added per question, in question order, as in the old format.
            List<ClassQuestionBehaviorStatistic> classroomQuestions = new List<ClassQuestionBehaviorStatistic>();
            classQuestion.Questions.ForEach(q =>
            {
                ClassQuestionBehaviorStatistic questionData = GetQuestionStatistic(classQuestion, q, useOldVersion);
                classroomQuestions.Add(questionData);
            });


            // Students comes from the private GetReport overload, so in group mode it holds one
            // entry per group. IsGroup is true only for GroupAnswer.
            return new ClassQuestionBehavior(classQuestion.ClassroomId, classQuestion.CurriculumId.ToString(),
                classQuestion.Id)
            {
                ScreenQuestionUrl = questionUrl,
                Students = GetReport(classQuestion),
                ClassroomQuestions = classroomQuestions,
                IsGroup = classQuestion.AnswerMethod == AnswerType.GroupAnswer,
                ClassId = classQuestion.ClassId
            };
        }

        /// <summary>
        /// 获取课堂提问的题目统计数据
        /// </summary>
        /// <param name="classQuestion"></param>
        /// <param name="question"></param>
        /// <param name="useOldVersion"></param>
        private static ClassQuestionBehaviorStatistic GetQuestionStatistic(ClassQuestion classQuestion,
            Question question, bool useOldVersion)
        {
            // The list stays empty when AnswerMethod is neither StudentAnswer nor GroupAnswer,
            // which yields all-zero counts further on.
            List<StudentAnswer> studentAnswers = new List<StudentAnswer>();
            List<StudentAnswer> studentAnswerList = GetStudentAnswers(classQuestion.Id, question.Id);
            if (classQuestion.AnswerMethod == AnswerType.StudentAnswer)
            {
                // In individual mode the repository answers are used unchanged, one per student.
                studentAnswers = studentAnswerList;
            }
            else if (classQuestion.AnswerMethod == AnswerType.GroupAnswer)
            {
                // In group mode each cached group contributes at most one answer, taken from one
                // of its members.
                List<GroupSimpleDto> groups = CacheService.GetCacheGroups();
                foreach (GroupSimpleDto @group in groups)
                {
                    // Submitted answers sort first, because true sorts above false in descending
                    // order. Among those, the latest SubmitTime wins. For example, with member A
                    // unsubmitted, B submitted at 10:01 and C at 10:05, C's answer represents the
                    // group.
                    StudentAnswer answer = studentAnswerList
                        .Where(s => @group.Members.Any(o => o.StudentId == s.StudentId))
                        .OrderByDescending(s => s.IsSubmitted).ThenByDescending(s => s.SubmitTime).FirstOrDefault();
                    // A group with no answering member is skipped, so it is absent from both the
                    // counts and the option lists.
                    if (answer != null)
                    {
                        // A new record is built so that the group id and name can take the place
                        // of the student's while the chosen answer object itself is left as it
                        // was.
                        studentAnswers.Add(new StudentAnswer
                        {
                            AnswerStatus = answer.AnswerStatus,
                            StandardAnswerText = answer.StandardAnswerText,
                            StudentAnswerText = answer.StudentAnswerText,
                            SubjectiveAnswerType = answer.SubjectiveAnswerType,
                            Score = answer.Score,
                            Composite = answer.Composite,
                            CorrectItem = answer.CorrectItem,
                            FullScore = answer.FullScore,
                            HomeworkId = answer.HomeworkId,
                            Id = answer.Id,
                            Initial = answer.Initial,
                            IsSubmitted = answer.IsSubmitted,
                            IsSubmittedTesting = answer.IsSubmittedTesting,
                            Objective = answer.Objective,
                            Online = answer.Online,
                            QuestionId = answer.QuestionId,
                            QuestionNo = answer.QuestionNo,
                            QuestionTag = answer.QuestionTag,
                            StartTime = answer.StartTime,
                            StorageId = answer.StorageId,
                            StudentId = @group.GroupId.ToString(),
                            StudentName = @group.GroupName,
                            SubmitTime = answer.SubmitTime,
                            TotalItem = answer.TotalItem,
                            WordNum = answer.WordNum
                        });
                    }
                }
            }


            // Both modes meet here, so the statistic code cannot tell students from groups.
            return GetStudentOrGroupQuestionStatistic(question, studentAnswers, useOldVersion);
        }

        /// <summary>
        /// Turns one question's answer list into its statistic: status and submission counts, the
        /// rounded average correct rate, per-option lists and a slim copy of each answer.
        /// </summary>
        private static ClassQuestionBehaviorStatistic GetStudentOrGroupQuestionStatistic(Question question,
            List<StudentAnswer> studentAnswers, bool useOldVersion)
        {
            // Answers are grouped by QuestionId, but all of them belong to one question, so
            // FirstOrDefault takes the single group. With no answers an empty statistic is used.
            ClassQuestionBehaviorStatisticData statisticData = studentAnswers
                .GroupBy(s => s.QuestionId)
                .Select(g => new ClassQuestionBehaviorStatisticData
                {
                    PerfectStudentCount = g.Count(s => s.AnswerStatus == AnswerStatus.RightAnswer),
                    PartialStudentCount = g.Count(s => s.AnswerStatus == AnswerStatus.PartialRightAnswer),
                    FaultStudentCount = g.Count(s => s.AnswerStatus == AnswerStatus.WrongAnswer),
                    SubmittedCount = g.Count(s => s.IsSubmitted),
                    NotSubmittedCount = g.Count(s => !s.IsSubmitted),
                    CorrectRate = MathUtil.RoundToNegative(g.Where(s => s.Online).Select(
                        s => s.TotalItem == 0 ? 0d : s.CorrectItem * 100d / s.TotalItem).DefaultIfEmpty(0d).Average(), 1)
                }).FirstOrDefault() ?? new ClassQuestionBehaviorStatisticData();

            // The option lists use the same answers, so in group mode they name groups rather than
            // students.
            statisticData.OptionChosenStudents = GetOptionChosenStudents(studentAnswers, question, useOldVersion);

            // Each answer keeps its question id, student or group id, text, objective and online
            // flags and status for the report.
            List<ClassQuestionStudentAnswer> studentAnswerList = studentAnswers.Select(s => new ClassQuestionStudentAnswer(
                s.QuestionId,
                s.StudentId,
                s.StudentAnswerText,
                s.Objective,
                s.Online,
                s.AnswerStatus)).ToList();
            // ChoiceCount is passed on with the question type, and CorrectAnswer is taken from
            // AnswerStr.
            QuestionSmallType questionType = TestingService.ConvertToQuestionType(question.QuestionTag);
            ClassQuestionBehaviorStatistic classroomQuestion = new ClassQuestionBehaviorStatistic(
                question.Id,
                question.QuestionNo.ToString(),
                questionType,
                question.ChoiceCount
            )
            {
                CorrectAnswer = question.AnswerStr,
                StudentAnswers = studentAnswerList,
                StatisticData = statisticData
            };
            return classroomQuestion;
        }

        private static List<OptionChosenStudent> GetOptionChosenStudents(List<StudentAnswer> studentAnswers,
            Question question, bool useOldVersion)
        {
            List<OptionChosenStudent> optionStudents = new List<OptionChosenStudent>();
            // Option names come from the question tag and choice count. Every name later becomes
            // one OptionChosenStudent, even one that no student chose.
            List<string> optionNames = TestingService.GetOptionNames(false, question.QuestionTag.ToString(),
                null, question.ChoiceCount);
            // For old clients, multiple-choice questions are reported by result status instead of
            // by option letter.
            if (useOldVersion && question.QuestionTag == QuestionTag.MULTI_CHOICE)
            {
                optionNames = new List<string> { "正确", "部分正确", "错误", "未作答" };
            }

            // Every option list ends with an offline bucket.
            optionNames.Add("离线");

            // This is the same condition as the override above, checked through the enum's name.
            bool oldMultiChoice = useOldVersion && question.QuestionTag.ToString() == "MULTI_CHOICE";
            // Every branch below assigns this, so no filter carries over from the previous option.
            Func<StudentAnswer, bool> whereExpress = null;
            optionNames.ForEach(o =>
            {
                OptionChosenStudent studentModel = new OptionChosenStudent
                {
                    OptionName = o
                };

                // The old multiple-choice status checks come first, so their "正确" and "错误" labels
                // never reach the true/false text match below. "未作答" needs the student to be
                // online, so an offline student who has not answered lands only in the "离线"
                // bucket.
                if (oldMultiChoice && o == "正确") whereExpress = s => s.AnswerStatus == AnswerStatus.RightAnswer;
                else if (oldMultiChoice && o == "部分正确") whereExpress = s => s.AnswerStatus == AnswerStatus.PartialRightAnswer;
                else if (oldMultiChoice && o == "错误") whereExpress = s => s.AnswerStatus == AnswerStatus.WrongAnswer;
                else if (o == "未作答") whereExpress = s => !s.IsSubmitted && s.Online;
                else if (o == "已作答") whereExpress = s => s.IsSubmitted;
                else if (o == "正确" || o == "错误")
                {
                    // For true/false labels the stored answer text must equal "T" or "F" exactly.
                    // Any other name is matched by uppercase containment.
                    if (o == "正确") whereExpress = s => s.StudentAnswerText == "T";
                    else whereExpress = s => s.StudentAnswerText == "F";
                }
                else if (o == "离线") whereExpress = s => !s.Online;
                else whereExpress = s => s.StudentAnswerText.ToUpper().Contains(o);

                // A student can appear under several options. For example, answer "ac" is
                // uppercased to "AC" and so is listed under both A and C. The letter filters do
                // not check Online.
                studentModel.Students = studentAnswers.Where(whereExpress)
                    .Select(s => new StudentSimpleDto
                    {
                        Id = s.StudentId,
                        Name = s.StudentName
                    }).ToList();

                optionStudents.Add(studentModel);
            });


            return optionStudents;
        }

        /// <summary>
        /// 获取学生得分情况
        /// </summary>
        /// <returns></returns>
        private static List<ClassQuestionStatisticStudent> GetReport(ClassQuestion classQuestion)
        {
            // The list stays empty when AnswerMethod is neither StudentAnswer nor GroupAnswer.
            List<ClassQuestionStatisticStudent> list = new List<ClassQuestionStatisticStudent>();
            List<ClassQuestionStatisticStudent> studentReport = GetStudentReport();
            // Sorting happens before either branch, so individual mode returns students in the
            // comparer's order, and group mode picks from this same list.
            studentReport.Sort(new TestingService.ClassQuestionStatisticStudentCompare());

            if (classQuestion.AnswerMethod == AnswerType.StudentAnswer)
            {
                list = studentReport;
            }
            else if (classQuestion.AnswerMethod == AnswerType.GroupAnswer)
            {
                List<GroupSimpleDto> groups = CacheService.GetCacheGroups();
                foreach (GroupSimpleDto t in groups)
                {
                    // The member with the lowest AnswerState is chosen, and ties go to the latest
                    // AnswerEndStamp.
                    ClassQuestionStatisticStudent student = studentReport.Where(s =>
                            t.Members.Any(o => o.StudentId == s.Id))
                        .OrderBy(s => s.AnswerState).ThenByDescending(s => s.AnswerEndStamp)
                        .FirstOrDefault();

                    // Groups with no member in the report are left out.
                    if (student != null)
                    {
                        // The chosen member's counts and time stamps are copied under the group's
                        // id and name.
                        list.Add(new ClassQuestionStatisticStudent
                        {
                            AnswerCount = student.AnswerCount,
                            AnswerEndStamp = student.AnswerEndStamp,
                            AnswerStartStamp = student.AnswerStartStamp,
                            AnswerState = student.AnswerState,
                            FaultCount = student.FaultCount,
                            PartialCount = student.PartialCount,
                            PerfectCount = student.PerfectCount,
                            Id = t.GroupId.ToString(),
                            Name = t.GroupName
                        });
                    }
                }
            }

            return list;
        }
    }
}
