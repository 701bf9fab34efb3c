/*
 * Turns a JSON payload that describes a testing and its paper into two local cache entries: a
 * `SimpleTesting` summary and the paper's question list. It also reads those entries back, along
 * with the class-question and group entries stored under their own keys. `CacheTesting` is the one
 * write path here, and each getter returns whatever `LocalCacheHelper` last stored under its
 * `CacheKey`.
 */
namespace Teaching.Service.Manager
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;
    using Teaching.Core.Helpers;
    using Teaching.Model;
    using Teaching.Model.Testing;
    using Teaching.Model.Testing.Enum;
    using Teaching.Repository;
    using Teaching.Repository.Cache;

    public class CacheService
    {
        public static void CacheTesting(JObject obj)
        {
            // The summary is built and cached first, so if a required "testing" field is missing
            // and `BuildClassroomTesting` throws, the question list is not cached either.
            CacheTestingData(obj);
            CacheTestingQuestions(obj);
        }

        private static void CacheTestingData(JObject obj)
        {
            var value = BuildClassroomTesting(obj);
            LocalCacheHelper.SetCache(CacheKey.TestingCacheKey, value);
        }

        private static void CacheTestingQuestions(JObject obj)
        {
            // A missing "paper.questions" is cached as an empty list.
            var value = JsonConvert.DeserializeObject<List<QuestionVo>>(obj["paper"]?["questions"]?.ToString() ?? "[]");
            LocalCacheHelper.SetCache(CacheKey.QuestionsCacheKey, value);
        }

        private static SimpleTesting BuildClassroomTesting(JObject obj)
        {
            // `questionTotal` is null when "paper" or "questions" is absent, and null is not equal
            // to 1, so that case becomes `Normal`. For example, one question gives `Fast`, while
            // zero or three give `Normal`.
            var questionTotal = obj["paper"]?["questions"]?.ToObject<JArray>()?.Count;
            var testingType = questionTotal == 1 ? TestingType.Fast : TestingType.Normal;

            // The "testing" fields are indexed without null checks, so a missing key throws;
            // `Enum.Parse` throws on an unknown name. `QuestionTotal` is read from
            // "testing.questionTotal", not from the array count, so the two can differ. Only
            // `PaperSource` may be null.
            return new SimpleTesting
            {
                Id = obj["testing"]["id"].ToString(),
                Tilte = obj["testing"]["title"].ToString(),
                QuestionTotal = obj["testing"]["questionTotal"].ToString().ToInt(),
                ClassId = obj["testing"]["clasz"].ToString().ToInt(),
                GradeId = obj["testing"]["gradeId"].ToString().ToInt(),
                SubjectId = obj["testing"]["subjectId"].ToString().ToInt(),
                Model = (TestingMode)System.Enum.Parse(typeof(TestingMode), obj["testing"]["model"].ToString()),
                PaperId = obj["testing"]["paperId"].ToString().ToInt(),
                PaperSource = obj["paper"]?["paperSource"]?.ToString(),
                TestingType = testingType,
                PaperType = (PaperType)System.Enum.Parse(typeof(PaperType), obj["testing"]["paperType"].ToString())
            };
        }

        public static SimpleTesting GetCacheTesting()
        {
            return LocalCacheHelper.GetCache<SimpleTesting>(CacheKey.TestingCacheKey);
        }

        /// <summary>
        /// This entry is written by `TestingRecoveryService.RecoveryClassQuestion`, not by
        /// `CacheTesting`.
        /// </summary>
        public static ClassQuestion GetCacheClassQuestion()
        {
            return LocalCacheHelper.GetCache<ClassQuestion>(CacheKey.ClassQuestionCacheKey);
        }

        public static List<GroupSimpleDto> GetCacheGroups()
        {
            return LocalCacheHelper.GetCache<List<GroupSimpleDto>>(CacheKey.GroupsCacheKey);
        }

        public static List<QuestionVo> GetCacheQuestions()
        {
            return LocalCacheHelper.GetCache<List<QuestionVo>>(CacheKey.QuestionsCacheKey);
        }
    }
}
