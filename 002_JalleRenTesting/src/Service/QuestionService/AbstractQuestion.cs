/*
 * Grades a student's answer to one question and builds per-question statistics reports from stored
 * student answer rows. CheckAnswer first treats an answer with no non-blank value as unanswered.
 * It then either delegates to the subclass's CheckAnswerCorrect or, for fill-blank questions set
 * to question review, posts the answers to a remote machine-check API and folds the per-blank
 * statuses into one CheckResult. The report methods narrow the answer rows to one question and
 * then fill option reports, dimension reports, counts and averages on the QuestionVo in place,
 * with subclasses supplying option names and option students. Student names, groups and the
 * current testing are read from a local cache.
 */
using JalleRen.ApiHub;
using JalleRen.Core.Util;
using JalleRen.Model;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using JalleRen.Repository;
using JalleRen.Repository.Cache;
using JalleRen.Service.DAO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalleRen.Testing.Service.QuestionService
{
    /// <summary>
    /// Base for the question-type graders: subclasses decide correctness and option lists, while
    /// the grading flow and report building are shared here.
    /// </summary>
    internal abstract class AbstractQuestion
    {
        /// <summary>
        /// The unanswered check runs first, so CheckAnswerCorrect is never reached with a null list
        /// or a list whose values are all blank.
        /// </summary>
        public CheckResult CheckAnswer(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers)
        {
            if (IsUnanswer(studentAnswers))
            {
                return CheckResult.Unanswer;
            }

            return CheckAnswerCorrect(standardAnswers, studentAnswers);
        }

        /// <summary>
        /// Counts entries with a non-blank value, so a null list, an empty list or values like "",
        /// " " and null all count as unanswered.
        /// </summary>
        private bool IsUnanswer(List<StandardAnswer> studentAnswers)
        {
            var ansCount = 0;
            studentAnswers?.ForEach(s =>
            {
                if (!string.IsNullOrWhiteSpace(s.value))
                {
                    ansCount++;
                }
            });

            if (ansCount == 0)
            {
                return true;
            }

            return false;
        }

        public abstract CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers);

        /// <summary>
        /// Expects at least one machine result. With exactly one result the machine status is kept
        /// and the count is 1 for PERFECT, else 0; a multi-choice question instead scores PARTIAL
        /// as 1 and PERFECT as 2.
        /// </summary>
        private CheckResult GetCheckResult(MachineCheckResult machineResult, QuestionTag questionTag)
        {
            var status = machineResult.Results[0].Status;
            var correctCount = status == AnswerStatus.PERFECT ? 1 : 0;
            if (machineResult.Results.Count == 1)
            {
                if (questionTag == QuestionTag.MULTI_CHOICE)
                {
                    correctCount = machineResult.Results[0].Status == AnswerStatus.PARTIAL ? 1
                        : machineResult.Results[0].Status == AnswerStatus.PERFECT ? 2
                        : 0;
                }
            }
            else
            {
                // With several results, one per blank, the status is recomputed from the blanks.
                // For example, 2 correct out of 3 gives PARTIAL with count 2, 3 of 3 gives
                // PERFECT, and 0 of 3 gives FAULT.
                correctCount = machineResult.Results.Count(r => r.Status == AnswerStatus.PERFECT);
                status = correctCount > 0 && correctCount < machineResult.Results.Count ? AnswerStatus.PARTIAL
                    : correctCount == machineResult.Results.Count ? AnswerStatus.PERFECT : AnswerStatus.FAULT;
            }

            return new CheckResult(status, correctCount);
        }

        /// <summary>
        /// A null question returns Unanswer without touching the student answer entries.
        /// </summary>
        public CheckResult CheckAnswer(StudentAnswer studentAnswer, QuestionVo ques, List<StandardAnswer> studentAnswers)
        {
            if (ques == null)
            {
                return CheckResult.Unanswer;
            }

            // Every question other than an auto-checked fill-blank is graded locally through the
            // standard answers on the question.
            if (!IsAutoCheckBlankFill(ques.questionTag, ques.reviewType))
            {
                CheckResult notMachineCheckAnswer = CheckAnswer(ques.answers, studentAnswers);
                // A fill-blank question with a non-auto review type is marked UNMARK
                // with count 0, whatever the local check returned. It waits for manual review.
                if (ques.questionTag == QuestionTag.BLANK_FILL)
                {
                    notMachineCheckAnswer = new CheckResult(AnswerStatus.UNMARK, 0);
                }

                // Copies the overall status onto every entry, so the per-blank statuses match the
                // question result.
                studentAnswers.ForEach(s => s.status = notMachineCheckAnswer.Status);

                return notMachineCheckAnswer;
            }

            return MachineCheckBlankFill(ques, studentAnswers);
        }

        /// <summary>
        /// Pairs machine results with student entries by position, so the response must hold one
        /// result per entry in the same order.
        /// </summary>
        private CheckResult MachineCheckBlankFill(QuestionVo ques, List<StandardAnswer> studentAnswers)
        {
            MachineCheckResult machineResult = GetMachineCheckResult(ques, studentAnswers);
            // A missing response leaves the entry statuses unchanged and reports the question as
            // unanswered.
            if (machineResult == null)
            {
                return CheckResult.Unanswer;
            }

            for (int index = 0; index < studentAnswers.Count; index++)
            {
                studentAnswers[index].status = machineResult.Results[index].Status;
                //Machine returned Status is Error if answer text is empty, but it is ok for UNANSWER status in our case
                if (string.IsNullOrWhiteSpace(studentAnswers[index].value))
                {
                    studentAnswers[index].status = AnswerStatus.UNANSWER;
                }
            }

            // When every blank was empty the question is unanswered, whatever the machine
            // returned.
            if (studentAnswers.Count(sa => sa.status == AnswerStatus.UNANSWER) == studentAnswers.Count)
            {
                return CheckResult.Unanswer;
            }

            // The overall result comes from the raw machine results. A blank reset to UNANSWER
            // above still counts by its machine status here.
            return GetCheckResult(machineResult, ques.questionTag);
        }

        /// <summary>
        /// Each student entry is matched to the standard answer with the same name; an entry with
        /// no matching name sends null standard answer, desc and extra.
        /// </summary>
        private MachineCheckResult GetMachineCheckResult(QuestionVo ques, List<StandardAnswer> studentAnswers)
        {
            var studentAnswerList = studentAnswers.Select(sa => new NameAndAnswer
            {
                Name = sa.name,
                StandardAnswer = ques?.answers.FirstOrDefault(ss => ss.name == sa.name)?.value,
                Desc = ques?.answers.FirstOrDefault(ss => ss.name == sa.name)?.desc,
                Extra = ques?.answers.FirstOrDefault(ss => ss.name == sa.name)?.extra,
                StudentAnswer = ques.questionTag.Equals(QuestionTag.JUDGE.ToString()) ? sa.desc : sa.value
            }).ToList();
            var checkAnswerDto = new CheckAnswerDto()
            {
                ChildrenQuestionNo = ques.childrenQuestionNo,
                GmtModified = ques.gmtModified,
                QuestionId = ques.questionId,
                QuestionTag = ques.questionTag.ToString(),
                StudentAnswers = studentAnswerList
            };

            // Blocks on the asynchronous API call, and a null response gives a null result.
            return ApiClientFactory.BuildApiClient(ClientType.Jalleren).Default.TestingApi
                .MachineCheckAnswer(checkAnswerDto).ConfigureAwait(false).GetAwaiter().GetResult()?.Body;
        }

        /// <summary>
        /// Only BLANK_FILL questions whose review type is QUESTION_REVIEW go to the machine check.
        /// </summary>
        private static bool IsAutoCheckBlankFill(QuestionTag questionTag, ReviewType reviewType)
        {
            return questionTag == QuestionTag.BLANK_FILL && reviewType == ReviewType.QUESTION_REVIEW;
        }

        /// <summary>
        /// Builds one report per option name from the subclass and decides correctness from the
        /// first standard answer only. Tags other than CHOICE, MULTI_CHOICE and JUDGE, and a null
        /// question, mark only "正确" as correct.
        /// </summary>
        public List<OptionReport> GetOptionReports(QuestionVo question, List<StudentAnswer> studentAnswers)
        {
            var optionReports = new List<OptionReport>();
            var options = GetOptionNames(question?.options);
            // The "离线" option is dropped here, so it never gets a report.
            options.Remove("离线");
            foreach (var option in options)
            {
                var report = new OptionReport();
                report.optionName = option;
                if (question != null && question.questionTag == QuestionTag.CHOICE)
                {
                    report.correctAnswer = option == question.answers[0].value;
                }
                else if (question != null && question.questionTag == QuestionTag.MULTI_CHOICE)
                {
                    // Matches as a substring, so a stored value "ABD" makes options A, B and D
                    // correct.
                    report.correctAnswer = question.answers[0].value.Contains(option);
                }
                else if (question != null && question.questionTag == QuestionTag.JUDGE)
                {
                    // The judge answer is kept in desc: "T" makes "正确" correct and "F" makes "错误"
                    // correct.
                    report.correctAnswer = (option == "正确" && question.answers[0].desc == "T") ||
                                           (option == "错误" && question.answers[0].desc == "F");
                }
                else
                {
                    report.correctAnswer = option == "正确";
                }

                report.optionStudents = GetOptionStudents(studentAnswers, option);
                optionReports.Add(report);
            }

            return optionReports;
        }

        public abstract List<string> GetOptionNames(List<StandardAnswer> options = null);

        public abstract List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName);

        public Func<StudentAnswer, bool> GetChoiceCondition(string optionName)
        {
            Func<StudentAnswer, bool> filterExpress = null;
            // For example, a value "ABC" matches option B as a substring, while "AB,C" splits into
            // "AB" and "C", so option A does not match it.
            if (optionName != "未作答")
            {
                // A comma-separated value is split and matched exactly. A value without commas is
                // matched as a substring; a null value matches nothing. The answer text is
                // deserialized again for every student on every option.
                filterExpress = s => !string.IsNullOrWhiteSpace(s.StudentAnswerText) &&
                                     JsonConvert.DeserializeObject<List<StandardAnswer>>(s.StudentAnswerText)
                                         .Exists(a => a.value != null && (!a.value.Contains(",") ? a.value.Contains(optionName) :
                                             a.value.Split(',').Contains(optionName)));
            }
            else
            {
                filterExpress = s => s.AnswerStatus == AnswerStatus.UNANSWER;
            }

            return filterExpress;
        }

        /// <summary>
        /// Yields one entry per matching row without grouping, so a student with several matching
        /// rows appears more than once.
        /// </summary>
        public List<OptionStudent> GetSingleQuestionOptionStudents(List<StudentAnswer> studentAnswers,
            Func<StudentAnswer, bool> whereExpress)
        {
            var optionStudents = studentAnswers.Where(whereExpress).Select(s =>
            {
                var answerStates = GetStudentAnswerStates(s.StudentAnswerText, s);
                // The correct rate is the share of entries whose status is PERFECT, as a percent.
                // For example, 1 of 4 gives 25. An empty list gives 0 rather than dividing by
                // zero.
                var correctRate = answerStates.Count == 0 ? 0 : answerStates.Count(sa => sa.status == AnswerStatus.PERFECT) * 100.0 / answerStates.Count;
                // A positive Score replaces the computed rate as correctRate: Score 80 with 1 of 4
                // perfect gives 80, while Score 0 gives 25.
                return new OptionStudent
                {
                    studentId = s.StudentId,
                    studentName = s.StudentName,
                    online = s.Online,
                    studentAnswers = answerStates,
                    score = s.Score.RoundToNegative(),
                    correctRate = (s.Score > 0 ? s.Score : correctRate).RoundToNegative(),
                    answered = s.AnswerStatus != AnswerStatus.UNANSWER
                };
            }).ToList();

            return optionStudents;
        }

        /// <summary>
        /// Blank text gives an empty list; otherwise the text is read as a JSON array of answer
        /// states.
        /// </summary>
        private List<StudentAnswerState> GetStudentAnswerStates(string studentAnswerText, StudentAnswer studentAnswers)
        {
            if (string.IsNullOrWhiteSpace(studentAnswerText))
            {
                return new List<StudentAnswerState>();
            }

            return JsonConvert.DeserializeObject<List<StudentAnswerState>>(studentAnswerText);
        }

        /// <summary>
        /// Only rows with IsSubmittedTesting count, grouped so that each student gets one entry;
        /// name, online flag, answers and storage id come from the group's first row.
        /// </summary>
        public List<OptionStudent> GetSubmitOptionStudents(List<StudentAnswer> studentAnswers)
        {
            return studentAnswers.Where(s => s.IsSubmittedTesting).GroupBy(s => s.StudentId).Select(g =>
            {
                // Each row contributes CorrectItem * 100 / TotalItem, a row with zero items
                // contributes 0, and the rows are then averaged.
                var answerAvgRate = (g.Average(s => s.TotalItem == 0 ? 0 : s.CorrectItem * 100 / s.TotalItem)).RoundToNegative();
                var avgScore = g.Average(s => s.Score).RoundToNegative();
                var fullScore = g.FirstOrDefault()?.FullScore;
                // With an average score of 45 and a full score of 60, the rate is 75. A positive
                // score with no positive full score is used as it stands, and a zero score falls
                // back to the item rate.
                var correctRate = avgScore > 0
                    ? (fullScore > 0 ? (avgScore * 100.0 / fullScore.Value).RoundToNegative() : avgScore)
                    : answerAvgRate;
                return new OptionStudent
                {
                    studentId = g.Key,
                    correctRate = correctRate,
                    studentName = g.FirstOrDefault()?.StudentName,
                    online = g.FirstOrDefault().Online,
                    studentAnswers = Translate2StudentAnswerState(g.FirstOrDefault()),
                    score = avgScore,
                    storageId = g.FirstOrDefault()?.StorageId,
                    answered = true
                };
            }).ToList();
        }

        private List<StudentAnswerState> Translate2StudentAnswerState(StudentAnswer sa)
        {
            return JsonConvert.DeserializeObject<List<StudentAnswerState>>(sa?.StudentAnswerText);
        }

        /// <summary>
        /// One entry per distinct matching student, always marked unanswered with score 0 and no
        /// answers; name and online flag come from the first row.
        /// </summary>
        public List<OptionStudent> GetCompositeOptionStudentsByExpress(List<StudentAnswer> studentAnswers,
            Func<StudentAnswer, bool> predicate)
        {
            var optionStudents = studentAnswers.Where(predicate).GroupBy(s => s.StudentId).Select(group => new OptionStudent
            {
                studentId = group.Key,
                studentName = group.FirstOrDefault().StudentName,
                online = group.FirstOrDefault().Online,
                studentAnswers = new List<StudentAnswerState>(),
                answered = false,
                score = 0
            }).ToList();

            return optionStudents;
        }

        /// <summary>
        /// A composite question keeps every row with its question id; any other question also needs
        /// QuestionNo equal to its questionNo as a string. The option reports, dimension reports,
        /// test count and averages use only online rows, while the submit and total counts use all
        /// kept rows.
        /// </summary>
        public void SetQuestionReport(QuestionVo question, List<StudentAnswer> allAnswers, TestingMode testintMode)
        {
            var studentAnswers = allAnswers.Where(s => s.QuestionId.Equals(question.questionId)).ToList();
            if (!question.composite)
            {
                studentAnswers = studentAnswers.Where(s =>
                    s.QuestionId.Equals(question.questionId) && s.QuestionNo.Equals(question.questionNo.ToString()))
                    .ToList();
            }

            question.testingMode = testintMode.ToString();
            var onlineAnswers = studentAnswers.Where(s => s.Online).ToList();
            question.optionReports = GetOptionReports(question, onlineAnswers);
            question.dimensionReports = GetDimensionReports(question.questionId, onlineAnswers);
            question.submitTestCount = onlineAnswers.GroupBy(s => s.StudentId).Count();
            question.submitStudentCount = studentAnswers.Where(s => s.IsSubmitted).GroupBy(s => s.StudentId).Count();
            question.totalStudentCount = studentAnswers.GroupBy(s => s.StudentId).Count();
            // All kept rows share one question id, so there is at most one group; with no online
            // rows FirstOrDefault yields 0.
            var avgCorrectRate = onlineAnswers.GroupBy(s => s.QuestionId).Select(g => g.Average(s => s.TotalItem == 0 ? 0 : s.CorrectItem * 100 / s.TotalItem)).FirstOrDefault();
            question.avgCorrectRate = avgCorrectRate.RoundToNegative();
            // DefaultIfEmpty(0) makes the average score 0 when no online rows exist, instead of
            // Average throwing on an empty sequence.
            question.avgScore = onlineAnswers.Select(s => s.Score).DefaultIfEmpty(0).Average().RoundToNegative();
            // The first positive FullScore wins; with none, the full score is 100.
            question.fullScore = studentAnswers.FirstOrDefault(s => s.FullScore > 0)?.FullScore ?? 100;
        }

        /// <summary>
        /// Builds reports only when the testing cache holds a SimpleTesting; otherwise the result
        /// is empty.
        /// </summary>
        private List<DimensionReport> GetDimensionReports(string questionId, List<StudentAnswer> studentAnswers)
        {
            var dimensionReports = new List<DimensionReport>();
            var cache = LocalCacheHelper.GetCache(CacheKey.TestingCacheKey);
            if (cache is SimpleTesting testing)
            {
                var testingMode = testing.Model;
                dimensionReports = GetEmptyDimensionReports(testingMode);

                var dimensions = StudentAnswerStatisticRepository.GetTestingDimensions(testing.Id, questionId);
                var unanswerStudetns = GetUnanswerStudents(studentAnswers);

                // Each dimension type becomes one report, listing one student per dimension row,
                // followed by the same unanswered students appended to every report.
                dimensionReports =dimensions.GroupBy(d => d.DimensionType).Select(g =>
                {
                    var sum = g.Sum(s => s.DimensionScore);
                    var dimensionReport = new DimensionReport
                    {
                        optionStudents = g.Select(s => new OptionStudent
                        {
                            studentId = s.StudentId,
                            score = s.DimensionScore.RoundToNegative(),
                            online = true,
                            studentName = GetStudentNameById(s.StudentId),
                            answered = true
                        }).ToList()
                    };
                    dimensionReport.optionStudents.AddRange(unanswerStudetns);
                    // The received count is looked up again for each dimension type.
                    var receivedCount = StudentAnswerRepository.GetReceiveStudentCount(testing.Id);
                    dimensionReport.dimensionType = g.Key.ToString();
                    // The average divides the summed score by the received count, so a sum of 150
                    // over 5 received gives 30; a count of 0 gives 0.
                    dimensionReport.classAvgScore = receivedCount == 0 ? 0 : (sum * 1.0 / receivedCount).RoundToNegative();
                    return dimensionReport;
                }).ToList();

            }

            return dimensionReports;
        }

        /// <summary>
        /// Placeholders are made only in AI mode; every other mode gets an empty list.
        /// </summary>
        private List<DimensionReport> GetEmptyDimensionReports(TestingMode testingMode)
        {
            var dimensionReports = new List<DimensionReport>();
            if (testingMode == TestingMode.AI)
            {
                foreach (TestingDimensionType type in Enum.GetValues(typeof(TestingDimensionType)))
                {
                    // Only dimension types with an underlying value of 20 or more get a
                    // placeholder, and only in AI mode.
                    if (Convert.ToInt32(type) >= 20)
                    {
                        dimensionReports.Add(new DimensionReport
                        {
                            dimensionType = type.ToString(),
                            classAvgScore = 0,
                            optionStudents = new List<OptionStudent>()
                        });
                    }
                }
            }

            return dimensionReports;
        }

        /// <summary>
        /// Online rows with UNANSWER status, one entry per student, with names looked up in the
        /// student cache.
        /// </summary>
        private List<OptionStudent> GetUnanswerStudents(List<StudentAnswer> studentAnswers)
        {
            return studentAnswers.Where(s => s.Online && s.AnswerStatus == AnswerStatus.UNANSWER).GroupBy(s => s.StudentId)
                .Select(g => new OptionStudent
                {
                    studentId = g.Key,
                    online = true,
                    score = 0,
                    studentName = GetStudentNameById(g.Key),
                    answered = false
                }).ToList();
        }

        /// <summary>
        /// Gives null for an id missing from the cached list, and an empty string when the cache
        /// holds no student list.
        /// </summary>
        private string GetStudentNameById(string studentId)
        {
            var students = LocalCacheHelper.GetCache(CacheKey.StudentsCacheKey) as List<StudentDto>;
            if (students != null)
            {
                return students.FirstOrDefault(s => s.Id == studentId)?.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Narrows the rows the same way as SetQuestionReport. Group answering is handled
        /// separately, and a question missing from the class question leaves the report unchanged.
        /// </summary>
        public void SetClassQuestionReport(Model.Testing.ClassQuestion classQuestion, QuestionVo question, List<StudentAnswer> allAnswers)
        {
            var studentAnswers = allAnswers.Where(s => s.QuestionId.Equals(question.questionId)).ToList();
            if (!question.composite)
            {
                studentAnswers = studentAnswers.Where(s =>
                    s.QuestionId.Equals(question.questionId) && s.QuestionNo.Equals(question.questionNo.ToString()))
                    .ToList();
            }

            if (classQuestion.AnswerMethod == AnswerType.Group)
            {
                GetClassQuestionReport4Group(question, studentAnswers);
                return;
            }

            var q = classQuestion.Questions.FirstOrDefault(s => s.Id == question.questionId);
            if (q == null)
            {
                return;
            }

            // Both counts are distinct students: online rows for tests, submitted rows for
            // submissions.
            question.submitTestCount = studentAnswers.Where(s => s.Online).GroupBy(s => s.StudentId).Count();
            question.submitStudentCount = studentAnswers.Where(s => s.IsSubmitted).GroupBy(s => s.StudentId).Count();
            var optionNames = TestingService.GetOptionNames(question.composite, question.questionTag.ToString(), question.options, q.ChoiceCount);

            var optionReports = new List<OptionReport>();
            Func<StudentAnswer, bool> whereExpress = null;
            optionNames.ForEach(o =>
            {
                var report = new OptionReport();
                report.optionName = o;
                // "未作答" and "已作答" split the rows by submission, so every row falls under exactly
                // one of the two.
                if (o == "未作答")
                {
                    whereExpress = s => !s.IsSubmitted;
                }
                else if (o == "已作答")
                {
                    whereExpress = s => s.IsSubmitted;
                }
                else if (o == "正确" || o == "错误")
                {
                    if (o == "正确")
                    {
                        // The judge options compare the whole answer text with "T" or "F" exactly.
                        whereExpress = s => s.StudentAnswerText == "T";
                    }
                    else
                    {
                        whereExpress = s => s.StudentAnswerText == "F";
                    }
                }
                else
                {
                    // Any other option is matched in the uppercased text, so the text "abd"
                    // matches options A, B and D, and one row can appear under several options.
                    whereExpress = s => s.StudentAnswerText.ToUpper().Contains(o);
                }

                // ToList runs the query at once, while whereExpress still holds this option's
                // predicate; a deferred query would see the predicate of the last option instead.
                report.optionStudents = studentAnswers.Where(whereExpress).Select(s => new OptionStudent()
                {
                    online = s.Online,
                    studentId = s.StudentId,
                    studentName = s.StudentName,
                    subjectiveAnswerType = s.SubjectiveAnswerType,
                    studentAnswers = new List<StudentAnswerState>()
                    {
                        new StudentAnswerState
                        {
                            // The raw answer text is wrapped as a single answer state named "1".
                            name = "1",
                            value = s.StudentAnswerText
                        }
                    }
                }).ToList();
                optionReports.Add(report);
            });

            question.optionReports = optionReports;
        }

        /// <summary>
        /// Reports by group, not by student: only submitted rows count, and without a cached group
        /// list the question is left unchanged.
        /// </summary>
        private static void GetClassQuestionReport4Group(QuestionVo question, List<StudentAnswer> studentAnswers)
        {
            var students = studentAnswers.Where(s => s.IsSubmitted).ToList();
            var groups = LocalCacheHelper.GetCache<List<GroupSimpleDto>>(CacheKey.GroupsCacheKey);
            if (groups == null)
            {
                return;
            }

            // Keeps groups where at least one member has a submitted row.
            var groupStus = groups.Where(g => g.Members.Any(m => students.Exists(s => s.StudentId == m.StudentId))).ToList();
            var optionReports = new List<OptionReport>();
            var submitOptionStus = new List<OptionStudent>();
            var submitReport = new OptionReport()
            {
                optionName = "已作答",
                optionStudents = submitOptionStus
            };
            optionReports.Add(submitReport);
            // The "未作答" report is added without a student list.
            optionReports.Add(new OptionReport()
            {
                optionName = "未作答"
            });
            groupStus.ForEach(g =>
            {
                var optionStudent = new OptionStudent();
                // The group id and name fill the student fields, so each group appears as one
                // entry.
                optionStudent.studentId = g.GroupId.ToString();
                optionStudent.studentName = g.GroupName;
                // The group's answer is the latest submission, by SubmitTime, among its members.
                var lastSubmitStudentAns = students.OrderByDescending(s => s.SubmitTime)
                    .First(s => g.Members.Exists(m => m.StudentId == s.StudentId));
                optionStudent.subjectiveAnswerType = lastSubmitStudentAns == null ? SubjectiveAnswerType.Text : lastSubmitStudentAns.SubjectiveAnswerType;
                optionStudent.studentAnswers = new List<StudentAnswerState>()
                {
                    new StudentAnswerState()
                    {
                        name = "1",
                        value = lastSubmitStudentAns?.StudentAnswerText
                    }
                };
                submitOptionStus.Add(optionStudent);
            });
            // The submit count is the number of groups with a submission, not the number of
            // students.
            question.submitStudentCount = groupStus.Count;
            question.optionReports = optionReports;
        }
    }
}
