/*
 * Serves as the static entry point for testing operations. It forwards submits and ending to
 * services from SubmitServiceFactory, publishes through the API client, builds answer ids, stores
 * and reads local caches, and gives option names for reports. Several methods take the current
 * testing, class question or questions from CacheService rather than from parameters, so those
 * caches must be filled before these methods are called. Student lookups read the list cached
 * under StudentsCacheKey, which the nested comparer uses when it sorts by name.
 */
using System;
using System.Collections.Generic;
using JalleRen.Core.Helpers;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using JalleRen.Model;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Behavior;
using JalleRen.Model.Testing.Enum;
using JalleRen.Repository;
using JalleRen.Repository.Cache;
using JalleRen.Service.DAO;
using JalleRen.Service.Manager;
using JalleRen.Testing.Service.SubmitService;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Threading.Tasks;
using JalleRen.ApiHub;

namespace JalleRen.Testing.Service
{
    public partial class TestingService
    {
        /// <summary>
        /// Publishes through a client built for the Jalleren client type; the result is passed back
        /// unchanged, so an API failure reaches the caller in the returned ResponseResult.
        /// </summary>
        public static async Task<ResponseResult<JObject>> PublishTestingAsync(PublishTestingDto dto)
        {
            var client = ApiClientFactory.BuildApiClient(ClientType.Jalleren);
            return await client.Default.TestingApi.PublishTestingAsync(dto.PaperId, dto.TestingMode).ConfigureAwait(false);
        }

        public static string GenerateStudentKnowledgeId(string homeworkId, string knowledgePointId,
            string studentId)
        {
            // The id is plain concatenation with no separator, so homework "12", point "3" and
            // student "45" give "12345".
            return homeworkId + knowledgePointId + studentId;
        }

        public static void StudentSubmitAnswer(SubmitAnswerDto dto)
        {
            // A new service is built per call and chosen from the DTO; SubmitServiceFactory sets
            // the order of checks.
            SubmitServiceFactory.BuildSubmitAnswerService(dto).StudentSubmitAnswer(dto);
        }

        public static void StudentSubmitTesting(string testingId, string studentId, TestingSource testingSource)
        {
            SubmitServiceFactory.BuildSubmitTestingService(testingSource).StudentSubmitTesting(testingId, studentId);
        }

        public static void UpdateOnlineStudentStatus(List<string> studentIds)
        {
            // The testing id comes from the cached testing, so this only updates statuses for
            // whichever testing is cached.
            StudentAnswerRepository.UpdateOnlineStudentStatus(CacheService.GetCacheTesting().Id, studentIds);
        }

        public static void EndTesting(string testingId, TestingSource testingSource)
        {
            SubmitServiceFactory.BuildEndTestingService(testingSource).EndTesting(testingId);
        }

        /// <summary>
        /// A missing or blank "questionTag" counts as UNDEFINE and is not objective. A tag text that is
        /// not a QuestionTag name makes Enum.Parse throw.
        /// </summary>
        public static bool IsObjective(JObject question)
        {
            QuestionTag questionTag = !string.IsNullOrWhiteSpace(question["questionTag"]?.ToString()) ? (QuestionTag)Enum.Parse(typeof(QuestionTag), question["questionTag"].ToString()) : QuestionTag.UNDEFINE;
            // Only these five tags are objective; every other tag is not.
            return questionTag == QuestionTag.JUDGE || questionTag == QuestionTag.MULTI_CHOICE || questionTag == QuestionTag.CHOICE || questionTag == QuestionTag.BLANK_FILL || questionTag == QuestionTag.SELF_VOTES;
        }

        public static string GenerateStudentAnswerId(string homeworkId, string questionId,
            string questionNo, string studentId)
        {
            // This uses the same separator-free concatenation, in homework, question, number,
            // student order.
            return homeworkId + questionId + questionNo + studentId;
        }

        public static void SetCacheClassGroups(List<GroupSimpleDto> groups)
        {
            LocalCacheHelper.SetCache(CacheKey.GroupsCacheKey, groups);
        }

        public static void SetCacheClassQuestion(JalleRen.Model.Testing.ClassQuestion classQuestion)
        {
            LocalCacheHelper.SetCache(CacheKey.ClassQuestionCacheKey, classQuestion);
        }

        public static bool IsAllSubmit()
        {
            var homeworkId = CacheService.GetCacheClassQuestion().Id;
            // An empty or null class-question id counts as all submitted, and the repository is
            // not queried.
            return string.IsNullOrEmpty(homeworkId) || StudentAnswerRepository.IsAllSubmit(homeworkId);
        }

        public static List<StudentDto> GetNotSubmitButOnlineStudents(string testingId, string questionId)
        {
            return StudentAnswerRepository.GetNotSubmitButOnlineStudents(testingId, questionId);
        }

        public static bool NeedWaiting(string testingId)
        {
            // Waiting is needed only when at least one cached question is JUDGE and at least one
            // student has not submitted. The repository is queried only if the first part holds.
            return CacheService.GetCacheQuestions().Count(q => q.questionTag == QuestionTag.JUDGE) > 0 &&
                   StudentAnswerRepository.GetNotSubmitStudentCount(testingId) > 0;
        }

        public static List<string> GetOptionNames(bool composite, string questionTag, List<StandardAnswer> options = null,
            int choiceCount = 0)
        {
            // Composite questions get tier names instead. A composite SPEAKING_WORD question
            // yields five tiers and then the offline name, six in all, while other composite tags
            // yield five.
            if (composite)
            {
                var optionNames = new List<string> { "A档", "B档", "C档", "D档" };
                if (questionTag == "SPEAKING_DIALOG" || questionTag == "SPEAKING_WORD" ||
                    questionTag == "CLASS_SPEAKING_DIALOG" || questionTag == "CLASS_SPEAKING_PASSAGES")
                {
                    optionNames.Add("E档");
                }

                optionNames.Add("离线");
                return optionNames;
            }

            // Tags are compared as strings, so text matching no case, including a case that
            // differs only in letter case, gets the default two-name list.
            switch (questionTag)
            {
                case "BLANK_FILL":
                    return new List<string> { "正确", "部分正确", "错误", "离线" };
                case "JUDGE":
                    return new List<string> { "正确", "错误", "未作答" };
                case "CHOICE":
                case "MULTI_CHOICE":
                case "SELF_VOTES":
                    return GetChoiceOptions(choiceCount, options);
                case "AIWriting":
                    return new List<string> { "一档", "二档", "三档", "四档", "离线" };
                default:
                    return new List<string> { "已作答", "未作答" };
            }
        }

        private static List<string> GetChoiceOptions(int choiceCount = 0, List<StandardAnswer> options = null)
        {
            var optionNames = new List<string>();
            // With a positive choiceCount, letters start at A, so 4 gives A, B, C, D. Otherwise
            // each option's name is used, and null options leave only the fixed last entry.
            if (choiceCount > 0)
            {
                for (var i = 0; i < choiceCount; i++)
                {
                    optionNames.Add(((char)('A' + i)).ToString());
                }
            }
            else
            {
                options?.ForEach(o => { optionNames.Add(o.name); });
            }

            optionNames.Add("未作答");
            return optionNames;
        }

        public static StudentDto GetStudentDtoByStudentId(string studentId)
        {
            // Returns null when the student list is not cached or holds no matching Id. The
            // comparer then compares a null name, which string.Compare orders before any non-null
            // name.
            var studentDtos = LocalCacheHelper.GetCache<List<StudentDto>>(CacheKey.StudentsCacheKey);
            return studentDtos?.FirstOrDefault(s => s.Id == studentId);
        }

        /// <summary>
        /// Any tag without its own case, including SELF_VOTES, is treated as single select; a
        /// missing tag (UNDEFINE) is subjective.
        /// </summary>
        public static QuestionSmallType ConvertToQuestionType(QuestionTag questionTag)
        {
            switch (questionTag)
            {
                case QuestionTag.UNDEFINE:
                    return QuestionSmallType.SUBJECTIVE;
                case QuestionTag.CHOICE:
                    return QuestionSmallType.SINGLE;
                case QuestionTag.MULTI_CHOICE:
                    return QuestionSmallType.MULTIPLE;
                case QuestionTag.JUDGE:
                    return QuestionSmallType.JUDGEMENT;
                default:
                    return QuestionSmallType.SINGLE;
            }
        }
    }
}
