/*
 * Static entry points for testing actions. Publishing goes to the classroom API client, while
 * answer submission, testing submission and ending are dispatched to services chosen by
 * SubmitServiceFactory. Other members read or write the local cache and the student answer
 * repository, build the label lists that report options are grouped under, and order students for
 * class question statistics. Several helpers depend on the cached testing, questions, class
 * question and students being set beforehand.
 */
using Newtonsoft.Json.Linq;
using Teaching.ApiHub;
using Teaching.Core.Helpers;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;
using Teaching.Model;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Behavior;
using Teaching.Model.Testing.Enum;
using Teaching.Repository;
using Teaching.Repository.Cache;
using Teaching.Service;
using Teaching.Service.DAO;
using Teaching.Service.Manager;
using Teaching.Testing.Service.SubmitService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Teaching.Testing.Service
{
    public class TestingService
    {
        /// <summary>
        /// 发布测验
        /// </summary>
        public static async Task<ResponseResult<JObject>> PublishTestingAsync(PublishTestingDto dto)
        {
            ApiClientManager manager = ApiClientFactory.BuildApiClient(ClientType.Classroom);
            // ConfigureAwait(false) lets the continuation resume without the captured
            // synchronization context.
            return await manager.Default.TestingApi.PublishTestingAsync(dto.PaperId, dto.TestingMode).ConfigureAwait(false);
        }
        /// <summary>
        /// 生成测验下学生的知识点唯一标识
        /// </summary>
        /// <param name="homeworkId"></param>
        /// <param name="knowledgePointId"></param>
        /// <param name="studentId"></param>
        /// <returns></returns>
        public static string GenerateStudentKnowledgeId(string homeworkId, string knowledgePointId, string studentId)
        {
            // The parts are joined with no separator, so ids "h1", "k2" and "s3" give "h1k2s3".
            return homeworkId + knowledgePointId + studentId;
        }
        public static void StudentSubmitAnswer(SubmitAnswerDto dto)
        {
            ISubmitAnswerService submitAnswerService = SubmitServiceFactory.BuildSubmitAnswerService(dto);
            submitAnswerService.StudentSubmitAnswer(dto);
        }
        public static void StudentSubmitTesting(string testingId, string studentId, TestingSource testingSource)
        {
            ISubmitTestingService submitTestingService = SubmitServiceFactory.BuildSubmitTestingService(testingSource);
            submitTestingService.StudentSubmitTesting(testingId, studentId);
        }
        public static void UpdateOnlineStudentStatus(List<string> studentIds)
        {
            // The testing id comes from the cached testing rather than a parameter, so the cache
            // must hold the current testing before this is called.
            StudentAnswerRepository.UpdateOnlineStudentStatus(CacheService.GetCacheTesting().Id, studentIds);
        }
        public static void EndTesting(string testingId, TestingSource testingSource)
        {
            IEndTestingService endTestingService = SubmitServiceFactory.BuildEndTestingService(testingSource);
            endTestingService.EndTesting(testingId);
        }
        /// <summary>
        /// 是否客观题 单选、多选、判断、自测
        /// </summary>
        /// <param name="question"></param>
        /// <returns></returns>
        public static bool IsObjective(JObject question)
        {
            // A missing or blank questionTag maps to Empty, which is not objective. Enum.Parse is
            // case-sensitive and throws ArgumentException for a name that QuestionTag does not
            // define.
            QuestionTag questionTag = string.IsNullOrWhiteSpace(question["questionTag"]?.ToString()) ? QuestionTag.Empty : (QuestionTag)System.Enum.Parse(typeof(QuestionTag), question["questionTag"]?.ToString());
            return questionTag == QuestionTag.SELF_VOTES || questionTag == QuestionTag.CHOICE || questionTag == QuestionTag.MULTI_CHOICE || questionTag == QuestionTag.JUDGE || questionTag == QuestionTag.COMPLETION;
        }
        /// <summary>
        /// 生成测验下学生答题的唯一标识
        /// </summary>
        /// <param name="homeworkId"></param>
        /// <param name="questionId"></param>
        /// <param name="questionNo"></param>
        /// <param name="studentId"></param>
        /// <returns></returns>
        public static string GenerateStudentAnswerId(string homeworkId, string questionId, string questionNo, string studentId)
        {
            // This uses the same scheme as the knowledge id: the four parts are concatenated
            // without separators.
            return homeworkId + questionId + questionNo + studentId;
        }
        /// <summary>
        /// 设置班级分组缓存
        /// </summary>
        /// <param name="groups"></param>
        public static void SetCacheClassGroups(List<GroupSimpleDto> groups)
        {
            LocalCacheHelper.SetCache(CacheKey.GroupsCacheKey, groups);
        }
        /// <summary>
        /// 设置班级教师提问缓存
        /// </summary>
        /// <param name="classQuestion"></param>
        public static void SetCacheClassQuestion(ClassQuestion classQuestion)
        {
            LocalCacheHelper.SetCache(CacheKey.ClassQuestionCacheKey, classQuestion);
        }
        /// <summary>
        /// 学生是否全部提交作答
        /// </summary>
        public static bool IsAllSubmit()
        {
            var classQuestion = CacheService.GetCacheClassQuestion().Id;

            // A null or empty class question id counts as all submitted, and the repository is not
            // queried.
            return string.IsNullOrEmpty(classQuestion) ? true : StudentAnswerRepository.IsAllSubmit(classQuestion);
        }
        public static List<StudentDto> GetNotSubmitButOnlineStudents(string testingId, string questionId)
        {
            return StudentAnswerRepository.GetNotSubmitButOnlineStudents(testingId, questionId);
        }
        public static bool NeedWaiting(string testingId)
        {
            // Waiting is needed only when the cached questions include a SELF_VOTES question and
            // some student has not submitted. The repository is queried only when the first part
            // holds.
            return CacheService.GetCacheQuestions().Count(q => q.questionTag == QuestionTag.SELF_VOTES) > 0 && StudentAnswerRepository.GetNotSubmitStudentCount(testingId) > 0;
        }
        public static List<string> GetOptionNames(bool composite, string questionTag, List<StandardAnswer> options = null, int choiceCount = 0)
        {
            // Composite questions are grouped into letter tiers A to D, plus E for the four
            // speaking tags, with offline always last. For example, SPEAKING_WORD yields six
            // labels.
            if (composite)
            {
                List<string> names = new List<string>(){"A档", "B档", "C档", "D档"};
                if (questionTag == "SPEAKING_DIALOG" || questionTag == "SPEAKING_WORD" || questionTag == "CLASS_SPEAKING_DIALOG" || questionTag == "CLASS_SPEAKING_PASSAGES")
                {
                    names.Add("E档");
                }
                names.Add("离线");
                return names;
            }
            switch (questionTag)
            {
                case "BLANK_FILL":
                    return new List<string>(){"正确", "部分正确", "错误", "离线"};
                case "JUDGE":
                    return new List<string>(){"正确", "错误", "未作答"};
                case "CHOICE":
                case "MULTI_CHOICE":
                case "SELF_VOTES":
                    return GetChoiceOptions(choiceCount, options);
                // These labels and their order match AIQuestion's, just as the BLANK_FILL labels
                // match BlankFillQuestion's.
                case "AIWriting":
                    return new List<string>(){"一档", "二档", "三档", "四档", "离线"};
                default:
                    return new List<string>(){"已作答", "未作答"};
            }
        }
        private static List<string> GetChoiceOptions(int choiceCount = 0, List<StandardAnswer> options = null)
        {
            List<string> optionNames = new List<string>();
            // A positive choiceCount yields letters from A, so 4 gives A, B, C and D. Otherwise
            // the names come from the options, or none if options is null. The no-answer label is
            // appended in every case.
            if (choiceCount > 0)
            {
                for (int i = 0; i < choiceCount; i++)
                {
                    optionNames.Add(((char)(65 + i)).ToString());
                }
            }
            else
            {
                options?.ForEach(o => optionNames.Add(o.name));
            }
            optionNames.Add("未作答");
            return optionNames;
        }
        public static StudentDto GetStudentDtoByStudentId(string studentId)
        {
            var students = LocalCacheHelper.GetCache<List<StudentDto>>(CacheKey.StudentsCacheKey);
            // Returns null when the students cache is empty or no student has the id.
            if (students == null) return null;
            return students.FirstOrDefault(s => s.Id == studentId);
        }
        public static QuestionSmallType ConvertToQuestionType(QuestionTag questionTag)
        {
            switch (questionTag)
            {
                // Empty maps to BlankFill, and every tag not listed, including SELF_VOTES and
                // COMPLETION, falls back to Choice.
                case QuestionTag.Empty:
                    return QuestionSmallType.BlankFill;
                case QuestionTag.JUDGE:
                    return QuestionSmallType.Judge;
                case QuestionTag.CHOICE:
                    return QuestionSmallType.Choice;
                case QuestionTag.MULTI_CHOICE:
                    return QuestionSmallType.MultiChoice;
                default:
                    return QuestionSmallType.Choice;
            }
        }
        
        /// <summary>
        /// Orders students for statistics: more perfect plus partial answers first, then submitted
        /// before NOTSUBMITED, then by the cached students' CapitalizeInitial. If x has 3 perfect
        /// and 1 partial and y has 2 in total, x sorts first.
        /// </summary>
        public class ClassQuestionStatisticStudentCompare : IComparer<ClassQuestionStatisticStudent>
        {
            #region IComparer<ClassQuestionStatisticStudent> 成员
            int IComparer<ClassQuestionStatisticStudent>.Compare(ClassQuestionStatisticStudent x, ClassQuestionStatisticStudent y)
            {
                if ((x.PerfectCount + x.PartialCount) > (y.PerfectCount + y.PartialCount))
                    return -1;
                else if ((x.PerfectCount + x.PartialCount) < (y.PerfectCount + y.PartialCount))
                    return 1;
                else
                {
                    if (x.AnswerState != ClassQuestionAnswerStatus.NOTSUBMITED && y.AnswerState == ClassQuestionAnswerStatus.NOTSUBMITED)
                        return -1;
                    else if (x.AnswerState == ClassQuestionAnswerStatus.NOTSUBMITED && y.AnswerState != ClassQuestionAnswerStatus.NOTSUBMITED)
                        return 1;
                    else
                    {
                        // Each tie on both counts triggers two cache lookups. A student missing
                        // from the cache gives null, which String.Compare places before any
                        // string.
                        string i = TestingService.GetStudentDtoByStudentId(x.Id)?.CapitalizeInitial;
                        string j = TestingService.GetStudentDtoByStudentId(y.Id)?.CapitalizeInitial;
                        return String.Compare(i, j);
                    }
                }
            }
            #endregion
        }
    }
}
