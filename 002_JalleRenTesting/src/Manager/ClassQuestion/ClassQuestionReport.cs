/*
 * Builds class-question reports from stored student answers and the cached class question.
 * GetReport reads the cached class question and, depending on the version flag, returns either a
 * list of per-question upload records or one behavior object with per-question statistics and
 * per-student results. Both paths pass each question through GetQuestionStatistic. In group mode
 * it collapses each group's members into one representative answer labelled with the group id and
 * name. GetStudentOrGroupQuestionStatistic then counts the outcomes and calls
 * GetOptionChosenStudents to list who chose each option. The per-student list is built the same
 * way from the repository's student report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalleRen.Core.Util;
using JalleRen.Model;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Behavior;
using JalleRen.Model.Testing.Enum;
using JalleRen.Model.Testing.Report;
using JalleRen.Service.DAO;
using JalleRen.Service.Manager;
using JalleRen.Testing.Manager.Factory;
using JalleRen.Testing.Service;
using JalleRen.Testing.Service.ClassQuestion;
using JalleRen.Testing.Service.ReportService;

namespace JalleRen.Testing.Manager.ClassQuestion
{
   /// <summary>
   /// Implements IReport for class questions, where only the question report is available; the
   /// static helpers supply the class-question statistics.
   /// </summary>
   public class ClassQuestionReport : IReport
   {
        /// <summary>
        /// Complex reports are not offered for class questions, so callers always get
        /// NotSupportedException.
        /// </summary>
        public Model.Testing.Report.ComplexReport GetComplexReport(string testingId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Paper reports are not offered for class questions either, so this also always throws
        /// NotSupportedException.
        /// </summary>
        public Model.Testing.Report.PaperReport GetPaperReport(string testingId)
        {
            throw new NotSupportedException();
        }

        public Model.Testing.QuestionVo GetQuestionReport(string questionId, int questionNo = 0)
        {
            // Question reports come from the ClassQuestion-source report service, the same source
            // used when submitting and ending.
            return QuestionReportServiceFactory.BuildQuestionReportService(TestingSource.ClassQuestion).GetQuestionReport(questionId, questionNo);
        }

        /// <summary>
        /// Each call first runs ReposityClassQuestion on a new InitClassQuestionService, and only
        /// then asks the repository for the average rate against the given standard answer.
        /// </summary>
        public static double GetAvgCorrectRate(string questionId, string standardAnswer)
       {
           var testingInit = new InitClassQuestionService();
           testingInit.ReposityClassQuestion();

           return StudentAnswerRepository.GetAvgCorrectRate(questionId, standardAnswer);
         }

        public static List<StudentSimpleDto> GetPerfectStudents(string questionId)
        {
            return StudentAnswerRepository.GetPerfectStudents(questionId);
        }

        /// <summary>
        /// questionNo defaults to an empty string and is passed on unchanged; GetQuestionStatistic
        /// calls this with the class question's id as the homeworkId.
        /// </summary>
        public static List<StudentAnswer> GetStudentAnswers(string homeworkId, string questionId, string questionNo = "")
       {
           return StudentAnswerRepository.GetStudentAnswers(homeworkId, questionId, questionNo);
       }

       /// <summary>
       /// 获取学生表现数据
       /// </summary>
       /// <returns></returns>
       public static List<ClassQuestionStatisticStudent> GetStudentReport()
       {
           return StudentAnswerRepository.GetStudentReport();
       }

       /// <summary>
       /// Returns null when the cached class question has no id or no questions, so callers must
       /// check for null first. The return type is object because the shape depends on the flag:
       /// List&lt;UploadQuestionData&gt; for the old version, ClassQuestionBehavior otherwise.
       /// </summary>
       public static object GetReport(bool useOldVersion, string questionUrl)
       {
           var classQuestion = CacheService.GetCacheClassQuestion();
           if (string.IsNullOrEmpty(classQuestion.Id) || !classQuestion.Questions.Any())
           {
               return null;
           }

           if (useOldVersion)
           {
               return GetUploadQuestionDatas(useOldVersion, classQuestion, questionUrl);
           }
           return GetClassQuestionBehaviorData(useOldVersion, classQuestion, questionUrl);
       }

       public static List<UploadQuestionData> GetUploadQuestionDatas(bool useOldVersion, Model.Testing.ClassQuestion classQuestion, string questionUrl)
       {
           var list = new List<UploadQuestionData>();
           // Produces one UploadQuestionData per question, in question order; CorrectAnswer is
           // left empty and the same screen URL is copied onto every entry.
           classQuestion.Questions.ForEach(q =>
           {
                var uploadQuestionData = new UploadQuestionData
                {
                    ClassroomId = classQuestion?.ClassroomId,
                    CorrectAnswer = "",
                    ScreenQuestionUrl = questionUrl,
                    CurriculumId = classQuestion?.CurriculumId.ToString(),
                };
                var questionStatistic = new QuestionStatistic();
               var result = GetQuestionStatistic(classQuestion, q, useOldVersion);
                // The statistic is stored as a new QuestionStatistic built from the per-question
                // result.
                uploadQuestionData.StatisticData = new QuestionStatistic(result);

                // NOTSUBMITED answers are left out of the uploaded list, though they still count
                // in the statistic.
                uploadQuestionData.StudentAnswers = result.StudentAnswers
                    .Where(s => s.AnswerState != ClassQuestionAnswerStatus.NOTSUBMITED)
                    .Select(s => new StudentAnswerStatus(s)).ToList();
                // The question type is derived from the question tag and stored as its enum name.
                var questionType = TestingService.ConvertToQuestionType(q.QuestionTag);
                uploadQuestionData.ScreenQuestionType = questionType.ToString();
                list.Add(uploadQuestionData);
           });
           return list;
       }

       public static ClassQuestionBehavior GetClassQuestionBehaviorData(bool useOldVersion, Model.Testing.ClassQuestion classQuestion, string questionUrl)
       {
           var classroomQuestions = new List<ClassQuestionBehaviorStatistic>();
           // Collects one statistic per question, in question order.
           classQuestion.Questions.ForEach((Question q) =>
           {
               var result = GetQuestionStatistic(classQuestion, q, useOldVersion);
               classroomQuestions.Add(result);
           });
          
           // Students holds one entry per student in class mode or one per group in group mode,
           // taken from the private GetReport overload; IsGroup reflects the answer method.
           var behavior = new ClassQuestionBehavior(classQuestion.ClassroomId, classQuestion.CurriculumId.ToString(), classQuestion.Id)
           {
               ScreenQuestionUrl = questionUrl,
               Students = GetReport(classQuestion),
               ClassroomQuestions = classroomQuestions,
               IsGroup = classQuestion.AnswerMethod == AnswerType.Group,
               ClassId = classQuestion.ClassId
           };

           return behavior;
       }

       /// <summary>
       /// 获得每道题获得数据
       /// </summary>
       /// <param name="question"></param>
       /// <returns></returns>
       private static ClassQuestionBehaviorStatistic GetQuestionStatistic(
           Model.Testing.ClassQuestion classQuestion, Question question, bool useOldVersion)
       {
            // For any answer method other than Class or Group this list stays empty, which yields
            // an empty statistic.
            var studentAnswers = new List<StudentAnswer>();
           var questionAnswers = GetStudentAnswers(classQuestion.Id, question.Id);
            if (classQuestion.AnswerMethod == AnswerType.Class)
            {
                studentAnswers = questionAnswers;
            }
            else if (classQuestion.AnswerMethod == AnswerType.Group)
            {
                // Each cached group contributes at most one answer; a group with no answering
                // member is skipped.
                var cacheGroups = CacheService.GetCacheGroups();
                foreach (var item in cacheGroups)
                {
                    // Picks the group's representative: submitted answers come first, then the
                    // latest SubmitTime. Example: member A submitted with SubmitTime 5, B
                    // submitted with 2, C not submitted, so A is chosen.
                    var lastChoseStudent = questionAnswers.Where(s => item.Members.Any(o => o.StudentId == s.StudentId)).OrderByDescending(s => s.IsSubmitted).ThenByDescending(s => s.SubmitTime)
                        .FirstOrDefault();
                    if (lastChoseStudent != null)
                    {
                        // The copy keeps the chosen member's answer data but sets StudentId to the
                        // group id and StudentName to the group name, so the later counts and
                        // option lists show groups instead of students.
                        studentAnswers.Add(new StudentAnswer
                        {
                            AnswerStatus = lastChoseStudent.AnswerStatus,
                            StandardAnswerText = lastChoseStudent.StandardAnswerText,
                            StudentAnswerText = lastChoseStudent.StudentAnswerText,
                            SubjectiveAnswerType = lastChoseStudent.SubjectiveAnswerType,
                            Score = lastChoseStudent.Score,
                            Composite = lastChoseStudent.Composite,
                            CorrectItem = lastChoseStudent.CorrectItem,
                            FullScore = lastChoseStudent.FullScore,
                            HomeworkId = lastChoseStudent.HomeworkId,
                            Id = lastChoseStudent.Id,
                            Initial = lastChoseStudent.Initial,
                            IsSubmitted = lastChoseStudent.IsSubmitted,
                            IsSubmittedTesting = lastChoseStudent.IsSubmittedTesting,
                            Objective = lastChoseStudent.Objective,
                            Online = lastChoseStudent.Online,
                            QuestionId = lastChoseStudent.QuestionId,
                            QuestionNo = lastChoseStudent.QuestionNo,
                            QuestionTag = lastChoseStudent.QuestionTag,
                            StartTime = lastChoseStudent.StartTime,
                            StorageId = lastChoseStudent.StorageId,
                            StudentId = item.GroupId.ToString(),
                            StudentName = item.GroupName,
                            SubmitTime = lastChoseStudent.SubmitTime,
                            TotalItem = lastChoseStudent.TotalItem,
                            WordNum = lastChoseStudent.WordNum
                        });
                    }
                }
            }

           return GetStudentOrGroupQuestionStatistic(question, studentAnswers, useOldVersion);
       }

       /// <summary>
       /// PERFECT, PARTIAL and FAULT statuses and submitted versus not submitted are counted over
       /// all given answers. CorrectRate averages only online answers, each contributing
       /// CorrectItem*100/TotalItem, or 0 when TotalItem is 0. Example: online answers 3/4 and 1/2
       /// give 75 and 50, averaging 62.5 before RoundToNegative(1). With no online answers
       /// DefaultIfEmpty makes the average 0.
       /// </summary>
       private static ClassQuestionBehaviorStatistic GetStudentOrGroupQuestionStatistic(Question question,
           List<StudentAnswer> studentAnswers, bool useOldVersion)
        {
           // All answers here share one question id, so this produces one entry; with no answers
           // an empty statistic is used instead.
           var statisticData = studentAnswers.GroupBy(s => s.QuestionId).Select(g => new ClassQuestionBehaviorStatisticData
            {
                PerfectStudentCount = g.Count(s => s.AnswerStatus == AnswerStatus.PERFECT),
                PartialStudentCount = g.Count(s => s.AnswerStatus == AnswerStatus.PARTIAL),
                FaultStudentCount = g.Count(s => s.AnswerStatus == AnswerStatus.FAULT),
                SubmittedCount = g.Count(s => s.IsSubmitted),
                NotSubmittedCount = g.Count(s => !s.IsSubmitted),

                CorrectRate = g.Where(s => s.Online)
                    .Select(s => s.TotalItem == 0 ? 0 : ((s.CorrectItem * 100.0) / s.TotalItem)).DefaultIfEmpty().Average().RoundToNegative(1),
            }).FirstOrDefault() ?? new ClassQuestionBehaviorStatisticData();

            // Option lists are built from the same answer list, so in group mode they name groups.
            statisticData.OptionChosenStudents = GetOptionChosenStudents(studentAnswers, question, useOldVersion);

            // Each answer is converted in the same order, giving one entry per student or group.
            var classQuestionStudentAnswers = studentAnswers.Select(s => new ClassQuestionStudentAnswer(s.QuestionId, s.StudentId,
                s.StudentAnswerText, s.Objective, s.Online, s.AnswerStatus)).ToList();

            var questionType = TestingService.ConvertToQuestionType(question.QuestionTag);
            // QuestionNo is turned into a string, and the correct answer is taken from the
            // question's AnswerStr.
            return new ClassQuestionBehaviorStatistic(question.Id, question.QuestionNo.ToString(), questionType,
                question.ChoiceCount)
            {
                CorrectAnswer = question.AnswerStr,
                StudentAnswers = classQuestionStudentAnswers,
                StatisticData = statisticData
            };
         }

        /// <summary>
        /// For each option name, lists the students whose answer fits it, so the result has one
        /// entry per option plus the offline entry. A student can appear under several options:
        /// with options named A and C, an answer text "ac" is upper-cased and matches both.
        /// </summary>
        private static List<OptionChosenStudent> GetOptionChosenStudents(List<StudentAnswer> studentAnswers, Question question, bool useOldVersion)
        {
            var optionStudents = new List<OptionChosenStudent>();
            // Option names come from TestingService, based on the question tag and choice count.
            var options = TestingService.GetOptionNames(false, question.QuestionTag.ToString(), null, question.ChoiceCount);
            // In the old version, multi-choice questions use correct, partially correct, wrong and
            // unanswered buckets instead of the option letters.
            if (useOldVersion && question.QuestionTag == QuestionTag.MULTI_CHOICE)
            {
                options = new List<string>() { "正确", "部分正确", "错误", "未作答" };
            }
            // The offline bucket is appended last for every question type, including the
            // old-version multi-choice buckets.
            options.Add("离线");
            // The predicate is reassigned for each option and applied with ToList inside the same
            // iteration, so each option is filtered by its own condition.
            Func<StudentAnswer, bool> whereExpress = null;
            options.ForEach(o =>
            {
                var student = new OptionChosenStudent();
                student.OptionName = o;

                // In the old version, multi-choice options named correct, partial or wrong are
                // matched by answer status; any other name falls through to the matching below.
                if (useOldVersion && question.QuestionTag.ToString() == "MULTI_CHOICE" && (o == "正确" || o == "部分正确" || o == "错误"))
                {
                    if (o == "正确")
                    {
                        whereExpress = s => s.AnswerStatus == AnswerStatus.PERFECT;
                    }
                    else if (o == "部分正确")
                    {
                        whereExpress = s => s.AnswerStatus == AnswerStatus.PARTIAL;
                    }
                    else if (o == "错误")
                    {
                        whereExpress = s => s.AnswerStatus == AnswerStatus.FAULT;
                    }
                }
                else if (o == "未作答")
                {
                    // Unanswered means online and not submitted; offline students are left out
                    // here and counted under offline instead.
                    whereExpress = s => !s.IsSubmitted && s.Online;
                }
                else if (o == "已作答")
                {
                    // Answered covers every submitted answer, whatever its status.
                    whereExpress = s => s.IsSubmitted;
                }
                else if (o == "正确" || o == "错误")
                {
                    if (o == "正确")
                    {
                        // Outside old-version multi-choice, options named correct and wrong match
                        // the literal answer texts "T" and "F".
                        whereExpress = s => s.StudentAnswerText == "T";
                    }
                    else
                    {
                        whereExpress = s => s.StudentAnswerText == "F";
                    }
                }
                else if (o == "离线")
                {
                    whereExpress = s => !s.Online;
                }
                else
                {
                    // Any other option name matches when the upper-cased answer text contains it.
                    whereExpress =s => s.StudentAnswerText.ToUpper().Contains(o);  
                }

                // Each match is listed by its StudentId and StudentName, which are the group id
                // and name in group mode.
                student.Students = studentAnswers.Where(whereExpress).Select(s => new StudentSimpleDto
                {
                    Id = s.StudentId,
                    Name = s.StudentName
                }).ToList();

                optionStudents.Add(student);
            });
            return optionStudents;
        }

        /// <summary>
        /// 获取学生表现数据
        /// </summary>
        /// <returns></returns>
        private static List<ClassQuestionStatisticStudent> GetReport(Model.Testing.ClassQuestion classQuestion)
        {
            var list = new List<ClassQuestionStatisticStudent>();

            var students = GetStudentReport();
            // The repository result is sorted with ClassQuestionStatisticStudentCompare, and in
            // class mode that sorted list is returned as it is.
            students.Sort(new TestingService.ClassQuestionStatisticStudentCompare());
            if (classQuestion.AnswerMethod == AnswerType.Class)
            {
                list = students;
            }
            else if (classQuestion.AnswerMethod == AnswerType.Group)
            {
                // Any answer method other than Class or Group leaves the list empty.
                var cacheGroups = CacheService.GetCacheGroups();
                foreach (var item in cacheGroups)
                {
                    // Picks one member per group: lowest AnswerState first, then latest
                    // AnswerEndStamp. The member's counts and times are kept, while the id and
                    // name become the group's.
                    var lastChoseStudent = students.Where(s => item.Members.Any(o => o.StudentId == s.Id))
                        .OrderBy(s => s.AnswerState).ThenByDescending(s => s.AnswerEndStamp)
                        .FirstOrDefault();
                    if (lastChoseStudent != null)
                    {
                        list.Add(new ClassQuestionStatisticStudent
                        {
                            AnswerCount = lastChoseStudent.AnswerCount,
                            AnswerEndStamp = lastChoseStudent.AnswerEndStamp,
                            AnswerStartStamp = lastChoseStudent.AnswerStartStamp,
                            AnswerState = lastChoseStudent.AnswerState,
                            FaultCount = lastChoseStudent.FaultCount,
                            PartialCount = lastChoseStudent.PartialCount,
                            PerfectCount = lastChoseStudent.PerfectCount,
                            Id = item.GroupId.ToString(),
                            Name = item.GroupName
                        });
                    }
                }
            }
            return list;
        }
    }
}
