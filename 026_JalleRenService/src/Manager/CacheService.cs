/*
 * Takes a testing payload (a JObject with a required "testing" node and an optional "paper" node)
 * and splits it into two local cache entries: a SimpleTesting summary under TestingCacheKey and
 * the paper's question list under QuestionsCacheKey. The Get methods read entries back by key and
 * return whatever the cache helper holds for it, including a class question and a group list that
 * are stored elsewhere.
 */
using JalleRen.Core.Helpers;
using JalleRen.Model;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using JalleRen.Repository;
using JalleRen.Repository.Cache;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace JalleRen.Service.Manager
{
    public class CacheService
    {
        public static void CacheTesting(JObject obj)
        {
            CacheTestingData(obj);
            // Questions are cached after the testing record; if the paper has no "questions" node
            // an empty question list is cached.
            CacheTestingQuestions(obj);
        }

        private static void CacheTestingData(JObject obj)
        {
            // Every field under "testing" is read with plain indexers, so a missing testing node
            // or field throws here, before either cache entry is written.
            var cacheTesting = BuildClassroomTesting(obj);
            LocalCacheHelper.SetCache(CacheKey.TestingCacheKey, cacheTesting);
        }

        private static void CacheTestingQuestions(JObject obj)
        {
            // Newtonsoft rebuilds the questions node from its JSON text into QuestionVo objects.
            var cacheTestingQuestions = JsonConvert.DeserializeObject<List<QuestionVo>>(obj["paper"]?["questions"]?.ToString() ?? "[]");
            LocalCacheHelper.SetCache(CacheKey.QuestionsCacheKey, cacheTestingQuestions);
        }

        private static SimpleTesting BuildClassroomTesting(JObject obj)
        {
            var questionArray = obj["paper"]?["questions"]?.ToObject<JArray>();
            // Exactly one question marks a single-point quiz; zero, several, or a missing question
            // array all count as ComplexTesting.
            var testingType = questionArray?.Count == 1 ? TestingType.SingleTesting : TestingType.ComplexTesting;
            // Enum.Parse for Model and PaperType accepts a member name or a numeric string and
            // throws on anything else. PaperSource stays null when the paper node or its field is
            // missing, while the testing fields get no null checks.
            var classroomTesting = new SimpleTesting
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
            return classroomTesting;
        }

        public static SimpleTesting GetCacheTesting()
        {
            // Returns the summary that BuildClassroomTesting produced during the last CacheTesting
            // call.
            return LocalCacheHelper.GetCache<SimpleTesting>(CacheKey.TestingCacheKey);
        }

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
