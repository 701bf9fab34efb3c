/*
 * Grades a student's answers to one question and builds the per-option, per-student and
 * per-dimension statistics shown in question reports. Grading goes through CheckAnswer: blank-fill
 * questions set to automatic review are sent to a remote machine-check API, and every other
 * question type is graded by the subclass's CheckAnswerCorrect. Either way, each submitted answer
 * gets a status written onto it. The reporting methods filter StudentAnswer records to one
 * question and group them by student. The shared student, group and testing caches in
 * LocalCacheHelper supply names, groups and the current testing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teaching.ApiHub;
using Teaching.Model;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Repository;
using Teaching.Repository.Cache;
using Teaching.Service.DAO;
using Newtonsoft.Json;
using Teaching.Common.Utils;

namespace Teaching.Testing.Service.QuestionService
{
    abstract class AbstractQuestion
    {
        /// <summary>
        /// Checks for a blank submission before calling the subclass check, so CheckAnswerCorrect
        /// never sees a list with no filled value.
        /// </summary>
        public CheckResult CheckAnswer(List<StandardAnswer> standardAnswers,List<StandardAnswer> studentAnswers)
        {
            if (IsUnanswer(studentAnswers))
            {
                return CheckResult.Unanswer;
            }
            return CheckAnswerCorrect(standardAnswers, studentAnswers);

        }
        /// <summary>
        /// Counts entries whose value has text; a null list, an empty list or only whitespace
        /// values all give a count of zero and count as unanswered.
        /// </summary>
        private bool IsUnanswer(List<StandardAnswer> studentAnswers)
        {
            int ansCount = 0;
            studentAnswers?.ForEach(s=> {
                if (!string.IsNullOrWhiteSpace(s.value))
                {
                    ansCount++;
                }
               
            });
            if (ansCount==0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Turns machine-check results into a status and a correct count. With one result, the
        /// count is 1 for Right and 0 otherwise, except for Multiple questions. There PartRight
        /// gives 1 and Right gives 2. With several results, the status comes from how many are
        /// Right. For example, 2 Right out of 3 gives PartRight with count 2. Results must hold at
        /// least one entry, because the first one is read before the count is checked.
        /// </summary>
        private CheckResult GetCheckResult(MachineCheckResult machineResult, QuestionTag questionTag)
        {
            AnswerStatus status = machineResult.Results[0].Status;
            int correctCount = (status == AnswerStatus.Right) ? 1 : 0;
            if (machineResult.Results.Count==1)
            {
                if (questionTag==QuestionTag.Multiple)
                {
                    correctCount = (machineResult.Results[0].Status == AnswerStatus.PartRight) ? 1 : (machineResult.Results[0].Status==AnswerStatus.Right?2:0);
                }
               
            }
            else
            {
                correctCount = machineResult.Results.Count(r=>r.Status==AnswerStatus.Right);
                if (correctCount>0 && correctCount<machineResult.Results.Count)
                {
                    status = AnswerStatus.PartRight;
                }else if (correctCount== machineResult.Results.Count)
                {
                    status = AnswerStatus.Right;
                }
                else
                {
                    status = AnswerStatus.Wrong;
                }
                
            }
            return new CheckResult(status, correctCount);
        }
        /// <summary>
        /// Main grading entry point; a null question is reported as unanswered rather than failing.
        /// </summary>
        public CheckResult CheckAnswer(StudentAnswer studentAnswer,QuestionVo ques, List<StandardAnswer> studentAnswers)
        {
            if (ques==null)
            {
                return CheckResult.Unanswer;
            }
            if (!IsAutoCheckBlankFill(ques.questionTag,ques.reviewType))
            {
                // For any question except an auto-reviewed blank fill, the subclass grade is
                // computed first so that a blank submission can still come back as Unanswer.
                CheckResult checkResult= CheckAnswer(ques.answers, studentAnswers);
                // A blank fill that reaches here has a non-Auto review type, so any non-blank
                // result is replaced by Review with zero correct, leaving the grade to manual
                // review.
                if (ques.questionTag==QuestionTag.BlankFill)
                {
                    checkResult = new CheckResult(AnswerStatus.Review, 0);
                }
                // Copies the overall status onto every student answer entry, so all entries of one
                // submission share the same status.
                studentAnswers.ForEach(s=> { s.status = checkResult.Status; });
                return checkResult;
            }

            return MachineCheckBlankFill(ques, studentAnswers);

        }

        /// <summary>
        /// Auto-reviewed blank fills are graded remotely. A null API body becomes Unanswer.
        /// Otherwise each student entry takes the status from the result at the same index, so the
        /// service must return results in the same order as studentAnswers, and at least as many.
        /// </summary>
        private CheckResult MachineCheckBlankFill(QuestionVo ques,List<StandardAnswer> studentAnswers)
        {
            MachineCheckResult machineCheckResult = GetMachineCheckResult(ques, studentAnswers);

            if (machineCheckResult==null)
            {
                return CheckResult.Unanswer;
            }
            for (int i = 0; i < studentAnswers.Count; i++)
            {
                studentAnswers[i].status = machineCheckResult.Results[i].Status;
                // A blank entry is forced to Unanswer whatever the machine returned, so an empty
                // blank never counts as right or wrong.
                if (string.IsNullOrWhiteSpace(studentAnswers[i].value))
                {
                    studentAnswers[i].status = AnswerStatus.Unanswer;
                }
            }
            // If every entry ended up Unanswer, the whole question is unanswered, and
            // GetCheckResult is skipped.
            if (studentAnswers.Count(sa=>sa.status== AnswerStatus.Unanswer)== studentAnswers.Count)
            {
                return CheckResult.Unanswer;
            }
            return GetCheckResult(machineCheckResult, ques.questionTag);
        }

        /// <summary>
        /// Pairs each student entry with the standard answer of the same name and sends them in one
        /// DTO. Entries whose name has no standard answer go out with null standard value, desc and
        /// extra.
        /// </summary>
        private MachineCheckResult GetMachineCheckResult(QuestionVo ques, List<StandardAnswer> studentAnswers)
        {
            List<NameAndAnswer> answerDetails = (List<NameAndAnswer>)studentAnswers.Select(sa => {
                StandardAnswer standardAnswer = ques?.answers.FirstOrDefault(ss => ss.name == sa.name);
                NameAndAnswer nameAndAnswer = new NameAndAnswer() { Name = sa.name };
                nameAndAnswer.StandardAnswer = standardAnswer?.value;
                nameAndAnswer.Desc = standardAnswer?.desc;
                nameAndAnswer.Extra = standardAnswer?.extra;
                nameAndAnswer.StudentAnswer = ques.questionTag.Equals(QuestionTag.True_False.ToString()) ? sa.desc : sa.value;
                return nameAndAnswer;
            }).ToList();

            var checkAnswerDto = new CheckAnswerDto()
            {
                ChildrenQuestionNo = ques.childrenQuestionNo,
                GmtModified = ques.gmtModified,
                QuestionId = ques.questionId,
                QuestionTag = ques.questionTag.ToString(),
                StudentAnswers = answerDetails
            };

            // Blocks on the asynchronous API call and returns its Body, or null if the response is
            // null; the caller treats null as unanswered.
            return ApiClientFactory.BuildApiClient(Core.Util.ClientType.PC).Default.TestingApi.MachineCheckAnswer(checkAnswerDto).ConfigureAwait(false).GetAwaiter().GetResult()?.Body;
        }

        /// <summary>
        /// True only for the BlankFill tag combined with the Auto review type; this selects the
        /// remote grading path.
        /// </summary>
        private static bool IsAutoCheckBlankFill(QuestionTag questionTag,ReviewType reviewType)
        {
            return questionTag==QuestionTag.BlankFill && reviewType==ReviewType.Auto ;
        }
        public abstract CheckResult CheckAnswerCorrect(List<StandardAnswer> standardAnswers, List<StandardAnswer> studentAnswers);
        public abstract List<string> GetOptionNames(List<StandardAnswer> options = null);
        public abstract List<OptionStudent> GetOptionStudents(List<StudentAnswer> studentAnswers, string optionName);

        /// <summary>
        /// Builds one report per option name from the subclass, except the option "离线", which is
        /// removed. Each report records whether that option belongs to the correct answer and which
        /// students chose it.
        /// </summary>
        public List<OptionReport>GetOptionReports(QuestionVo question,List<StudentAnswer> studentAnswers)
        {
            List<OptionReport> optionReports = new List<OptionReport>();
            List<string> optionNames = GetOptionNames(question?.options);
            optionNames.Remove("离线");
            optionNames.ForEach(o=> {
                OptionReport optionReport = new OptionReport();
                optionReport.optionName = o;

                if (question != null && question.questionTag==QuestionTag.Single)
                {
                    // Single choice is correct only when the option name equals the whole stored
                    // answer value, so question.answers must hold at least one entry.
                    optionReport.correctAnswer = (o == question.answers[0].value);
                    
                }else if  (question != null && question.questionTag == QuestionTag.Multiple)
                {
                    // Multiple choice uses a substring test on the stored value. For example, with
                    // answer "A,C", the options "A" and "C" are marked correct and "B" is not.
                    optionReport.correctAnswer = question.answers[0].value.Contains(o);
                }else if (question != null && question.questionTag == QuestionTag.True_False)
                {
                    // For true/false, "正确" is correct when the answer desc is "T", and "错误" is
                    // correct when it is "F".
                    optionReport.correctAnswer = (o == "正确" && question.answers[0].desc == "T" || o == "错误" && question.answers[0].desc == "F");
                }else
                {
                    // Any other tag, including a null question, marks only "正确" as correct.
                    optionReport.correctAnswer = (o == "正确");
                }

                optionReport.optionStudents = GetOptionStudents(studentAnswers,o);
                optionReports.Add(optionReport);
                
            });
            return optionReports;
        }

        /// <summary>
        /// Returns a filter for students who picked optionName. "未作答" matches records whose status
        /// is Unanswer. Any other option parses the stored JSON answer list on each call.
        /// </summary>
        public Func<StudentAnswer, bool> GetChoiceCondition(string optionName)
        {
            Func<StudentAnswer, bool> GetCondition = null;
            if (optionName != "未作答")
            {
               
                // A comma-separated value is split and matched exactly, so "A,C" matches "A" but
                // not "AC". A value without a comma uses substring matching, so "AB" matches both
                // "A" and "B".
                GetCondition = s => !string.IsNullOrWhiteSpace(s.StudentAnswerText) && (JsonConvert.DeserializeObject<List<StandardAnswer>>(s.StudentAnswerText).Exists(a => { return a.value != null && (a.value.Contains(",") ? a.value.Split(',').Contains(optionName) : a.value.Contains(optionName)); }));
            }
            else
            {
                GetCondition = s => s.AnswerStatus == AnswerStatus.Unanswer;
            }
            return GetCondition;
            
        }

        /// <summary>
        /// Builds one entry per matching record, with no grouping by student. The correct rate is
        /// the share of parsed answer states that are Right. For example, 2 of 4 gives 50. When the
        /// record has a positive score, that score is used as the rate instead.
        /// </summary>
        public List<OptionStudent> GetSingleQuestionOptionStudents(List<StudentAnswer> studentAnswers, Func<StudentAnswer,bool> whereExpress)
        {
            return studentAnswers.Where(whereExpress).Select(s => {
                var answerStatus = GetStudentAnswerStates(s.StudentAnswerText, s);
                double rightRate = (answerStatus.Count == 0) ? 0 : answerStatus.Count(sa => sa.status == AnswerStatus.Right) * 100.0 / answerStatus.Count();
                return new OptionStudent()
                {
                    studentId = s.StudentId,

                    studentName = s.StudentName,

                    online = s.Online,

                    studentAnswers = answerStatus,

                    score = MathUtil.RoundToNegative(s.Score,1),

                    correctRate = MathUtil.RoundToNegative(s.Score > 0 ? s.Score : rightRate, 1),

                    answered = s.AnswerStatus != AnswerStatus.Unanswer
                };

            }).ToList();
        }

        /// <summary>
        /// Blank text gives an empty list, so the rate calculation above gets a count of zero and
        /// uses 0 instead of dividing.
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
        /// Groups submitted records by student and averages their item correct rate. For example,
        /// records at 3/4 and 1/4 give (75 + 25) / 2 = 50. Records with TotalItem zero add 0 to the
        /// average.
        /// </summary>
        public List<OptionStudent> GetSubmitOptionStudents(List<StudentAnswer> studentAnswers)
        {
            return studentAnswers.Where(s=>s.IsSubmittedTesting).GroupBy(s => s.StudentId).Select(g => {
                var  correctRate=MathUtil.RoundToNegative(g.Average(s => s.TotalItem == 0 ? 0 : (s.CorrectItem * 100 / s.TotalItem)),1);
                double score = MathUtil.RoundToNegative(g.Average(s => s.Score),1);
                int fullScore = g.FirstOrDefault().FullScore;
                // A positive average score overrides the item rate with score as a percent of the
                // first record's FullScore. For example, 8 out of 10 gives 80. With no full score,
                // the raw score is used.
                if (score > 0)
                {
                    correctRate = fullScore > 0 ? MathUtil.RoundToNegative((score * 100 / fullScore),1) : score;
                }
                return new OptionStudent()
                {
                    studentId = g.Key,

                    correctRate= correctRate,
                    studentName = g.FirstOrDefault().StudentName,
                    online = g.FirstOrDefault().Online,

                    studentAnswers = Translate2StudentAnswerState(g.FirstOrDefault()),

                    score = score,

                    storageId = g.FirstOrDefault()?.StorageId,
                    
                    answered = true
                }; 

            }).ToList();
        }

        /// <summary>
        /// Parses only the record passed in, which is the first record of each student's group in
        /// GetSubmitOptionStudents.
        /// </summary>
        private List<StudentAnswerState> Translate2StudentAnswerState(StudentAnswer sa)
        {
            return JsonConvert.DeserializeObject<List<StudentAnswerState>>(sa?.StudentAnswerText);
        }

       

        /// <summary>
        /// Lists each matching student once with no answer details, unanswered and zero score; the
        /// predicate picks the students.
        /// </summary>
        public List<OptionStudent> GetCompositeOptionStudentsByExpress(List<StudentAnswer> studentAnswers,Func<StudentAnswer,bool> predicate)
        {
            return studentAnswers.Where(predicate)
                   .GroupBy(s => s.StudentId)
                   .Select(group => new OptionStudent()
                   {
                       studentId = group.Key,

                       studentName = group.FirstOrDefault().StudentName,

                       online = group.FirstOrDefault().Online,

                       studentAnswers = new List<StudentAnswerState>(),

                       answered = false,

                       score = 0
                   }).ToList();
        }


        /// <summary>
        /// Fills the question's report fields. Records are matched by question id, and
        /// non-composite questions are also matched by question number. Only online records count
        /// as responded, for the option, dimension, average and submit-test figures. The submitted
        /// and total counts use every matching record.
        /// </summary>
        public void SetQuestionReport(QuestionVo question, List<StudentAnswer> allAnswers, TestingMode testintMode)
        {
            List<StudentAnswer> studentAnswers = allAnswers.Where(s => s.QuestionId.Equals(question.questionId)).ToList();
            if (!question.composite)
            {
                studentAnswers = studentAnswers.Where(s => s.QuestionId.Equals(question.questionId) && s.QuestionNo.Equals(question.questionNo.ToString())).ToList();
            }
            question.testingMode = testintMode.ToString();
            List<StudentAnswer> respondedAnswers = studentAnswers.Where(s => s.Online).ToList();
            question.optionReports = GetOptionReports(question, respondedAnswers);
            question.dimensionReports = GetDimensionReports(question.questionId, respondedAnswers);
            question.submitTestCount = respondedAnswers.GroupBy(s => s.StudentId).Count();
            question.submitStudentCount = studentAnswers.Where(s => s.IsSubmitted).GroupBy(s => s.StudentId).Count();
            question.totalStudentCount = studentAnswers.GroupBy(s => s.StudentId).Count();
            // Groups by question id, which is already fixed, so this yields one average item rate
            // over all responded records, or 0 when there are none.
            var avgCorrectRate = respondedAnswers.GroupBy(s => s.QuestionId).Select(g =>  g.Average(s => s.TotalItem == 0 ? 0 : (s.CorrectItem * 100 / s.TotalItem))).FirstOrDefault();
            question.avgCorrectRate = MathUtil.RoundToNegative(avgCorrectRate,1);
            question.avgScore = MathUtil.RoundToNegative(respondedAnswers.Select(s => s.Score).DefaultIfEmpty(0).Average(),1);
            // Takes the first positive FullScore among the matching records and falls back to 100
            // when none has one.
            question.fullScore = studentAnswers.FirstOrDefault(s => s.FullScore > 0)?.FullScore ?? 100;
        }
        /// <summary>
        /// Returns an empty list unless the testing cache holds a SimpleTesting. Otherwise it
        /// groups stored dimension scores by dimension type, one report per type.
        /// </summary>
        private List<DimensionReport> GetDimensionReports(string questionId, List<StudentAnswer> studentAnswers)
        {
            var dimensionReports = new List<DimensionReport>();
            var shareCache = LocalCacheHelper.GetCache(CacheKey.TestingCacheKey);
            var testingModel = shareCache as SimpleTesting;
            if (testingModel != null)
            {
                var testingMode = testingModel.Model;
                dimensionReports = GetEmptyDimensionReports(testingMode);
                var dimensions = StudentAnswerStatisticRepository.GetTestingDimensions(testingModel.Id, questionId);
                // Online unanswered students are appended to every dimension report with zero
                // score, so they appear in each dimension's list.
                var unanswerStudetns = GetUnanswerStudents(studentAnswers);
                dimensionReports = dimensions.GroupBy(d=>d.DimensionType).Select(g => {

                    var dimensionScore= g.Sum(s=>s.DimensionScore);

                    var reports = new DimensionReport()
                    {

                        dimensionType = g.Key.ToString(),


                        optionStudents = g.Select(s => new OptionStudent()
                        {
                            studentId = s.StudentId,

                            score = MathUtil.RoundToNegative(s.DimensionScore,1),

                            online=true,

                            studentName = GetStudentNameById(s.StudentId),
                            answered=true

                        }).ToList()
                    };
                    reports.optionStudents.AddRange(unanswerStudetns);
                    // The class average divides the dimension total by the number of students who
                    // received the testing, not by those who answered. For example, a total of 45
                    // over 10 students gives 4.5, and zero students gives 0.
                    var studentCount = StudentAnswerRepository.GetReceiveStudentCount(testingModel.Id);

                    reports.classAvgScore = studentCount == 0 ? 0 : MathUtil.RoundToNegative(dimensionScore * 1.0 / studentCount,1);
                    return reports;

                }).ToList();


                
            }

            return dimensionReports;
        }

        /// <summary>
        /// Only for the Pigai mode, creates an empty report for each dimension type whose numeric
        /// value is 20 or more; every other mode gets an empty list.
        /// </summary>
        private List<DimensionReport> GetEmptyDimensionReports(TestingMode testingMode)
        {
            var dimensionReports = new List<DimensionReport>();
            if (testingMode == TestingMode.Pigai)
            {
                foreach (TestingDimensionType dimension in Enum.GetValues(typeof(TestingDimensionType)))
                {
                    var dimensionType = Convert.ToInt32(dimension);
                    if (dimensionType >= 20)
                    {
                        dimensionReports.Add(new DimensionReport { dimensionType = dimension.ToString(), classAvgScore = 0, optionStudents = new List<OptionStudent>() });
                    }
                }
            }

            return dimensionReports;
        }

        /// <summary>
        /// Each online student with an Unanswer record appears once, even with several such
        /// records.
        /// </summary>
        private List<OptionStudent> GetUnanswerStudents(List<StudentAnswer> studentAnswers)
        {
            return studentAnswers.Where(s=>s.Online && s.AnswerStatus==AnswerStatus.Unanswer).GroupBy(s=>s.StudentId).Select(g =>  new OptionStudent
            {
                studentId = g.Key,
                online = true,
                score = 0,
                studentName = GetStudentNameById(g.Key),
                answered=false
            }).ToList<OptionStudent>();
              
        }

        /// <summary>
        /// Returns null when the student is not in the cached list, and an empty string when the
        /// student cache is missing.
        /// </summary>
        private string GetStudentNameById(string studentId)
        {
            var students = LocalCacheHelper.GetCache(CacheKey.StudentsCacheKey) as List<StudentDto>;
            if (students!=null)
            {
                return students.FirstOrDefault(s => s.Id == studentId)?.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Class-question variant: group answering delegates to the group report. Otherwise it
        /// needs the matching child question to find the choice count, and it returns without
        /// changes when that child is missing.
        /// </summary>
        public void SetClassQuestionReport(ClassQuestion classQuestion, QuestionVo question, List<StudentAnswer> allAnswers)
        {
            List<StudentAnswer> studentAnswers = allAnswers.Where(s => s.QuestionId.Equals(question.questionId)).ToList();
            if (!question.composite)
            {
                studentAnswers = studentAnswers.Where(s => s.QuestionId.Equals(question.questionId) && s.QuestionNo.Equals(question.questionNo.ToString())).ToList();
            }
            
            if (classQuestion.AnswerMethod==AnswerType.Group)
            {
                GetClassQuestionReport4Group(question, studentAnswers);
                return;
            }
            else
            {
                var classQuestionChild=classQuestion.Questions.FirstOrDefault(s => s.Id == question.questionId);
                if (classQuestionChild==null)
                {
                    return;
                }
                question.submitTestCount = studentAnswers.Where(s=>s.Online).GroupBy(s => s.StudentId).Count();
                question.submitStudentCount = studentAnswers.Where(s => s.IsSubmitted).GroupBy(s => s.StudentId).Count();
                // Option names come from TestingService rather than the subclass, so the child's
                // ChoiceCount limits the generated choices.
                List<string> optionNames = TestingService.GetOptionNames(question.composite, question.questionTag.ToString(), question.options, classQuestionChild.ChoiceCount);
                List<OptionReport> optionReports = new List<OptionReport>();
                Func<StudentAnswer, bool> whereExpress = null;
                optionNames.ForEach(o =>
                {
                    OptionReport optionReport = new OptionReport();
                    optionReport.optionName = o;
                    // Special names filter by submission flag. For true/false, the stored text
                    // must equal exactly "T" or "F". Other options use a substring test on the
                    // upper-cased text, so "A" matches a stored "ac".
                    if (o == "未作答")
                        whereExpress = s => !s.IsSubmitted;
                    else if (o == "已作答")
                        whereExpress = s => s.IsSubmitted;
                    else if (o == "正确" || o == "错误")
                    {
                        if (o == "正确")
                            whereExpress = s => s.StudentAnswerText == "T";
                        else
                            whereExpress = s => s.StudentAnswerText=="F";
                    }
                    else
                    {
                        whereExpress = s => s.StudentAnswerText.ToUpper().Contains(o);
                    }
                    // Each matching record becomes an entry holding the raw answer text under the
                    // name "1", with no grading or score.
                    optionReport.optionStudents = studentAnswers.Where(whereExpress).Select(s =>
                    {
                        return new OptionStudent
                        {
                            online = s.Online,
                            studentId = s.StudentId,
                            studentName = s.StudentName,
                            subjectiveAnswerType = s.SubjectiveAnswerType,
                            studentAnswers = new List<StudentAnswerState>() { new StudentAnswerState { name = "1", value = s.StudentAnswerText } }
                        };
                    }).ToList();
                    optionReports.Add(optionReport);
                });
                question.optionReports = optionReports;
            }
            
        }

        /// <summary>
        /// Reports per group instead of per student. Only groups with at least one submitting
        /// member are included, and each shows its most recent submission by SubmitTime under
        /// "已作答". The "未作答" report is added with no student list.
        /// </summary>
        private static void GetClassQuestionReport4Group(QuestionVo question, List<StudentAnswer> studentAnswers)
        {
            var newStudentAnswers = studentAnswers.Where(s => s.IsSubmitted).ToList();
            var groups = LocalCacheHelper.GetCache<List<GroupSimpleDto>>(CacheKey.GroupsCacheKey);
            if (groups == null)
                return;
            var newGroups = groups.Where(g => g.Members.Any(m => newStudentAnswers.Exists(s => s.StudentId == m.StudentId))).ToList();
            List<OptionReport> optionReports = new List<OptionReport>();
            List<OptionStudent> submitOptionStus = new List<OptionStudent>();
            var submitOptionReport = new OptionReport() { optionName = "已作答", optionStudents = submitOptionStus };
            optionReports.Add(submitOptionReport);
            optionReports.Add(new OptionReport() { optionName = "未作答" });
            newGroups.ForEach(g => {
                OptionStudent optionStudent = new OptionStudent();
                optionStudent.studentId = g.GroupId.ToString();
                optionStudent.studentName = g.GroupName;
                var targetStudentAnswer = newStudentAnswers.OrderByDescending(s => s.SubmitTime).First(s => g.Members.Exists(m => m.StudentId == s.StudentId));
                optionStudent.subjectiveAnswerType = targetStudentAnswer == null ? SubjectiveAnswerType.Word : targetStudentAnswer.SubjectiveAnswerType;
                optionStudent.studentAnswers = new List<StudentAnswerState>() { new StudentAnswerState { name = "1", value = targetStudentAnswer?.StudentAnswerText } };
                submitOptionStus.Add(optionStudent);
            });
            // The submitted count here is the number of groups, not students.
            question.submitStudentCount = newGroups.Count;
            question.optionReports = optionReports;
        }
    }
}
