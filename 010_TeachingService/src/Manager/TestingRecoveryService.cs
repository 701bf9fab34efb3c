/*
 * Saves testing operation status as settings and reloads cached testing data from a saved JSON
 * file so a testing can be resumed. `GetUnclosedTesting` returns the first saved operation that is
 * not `Closed`, or a bare query object. `RecoveryTesting` refills the cache by source, and
 * `GetTestingMessengerDto` reads those cache entries back, so it needs them to have been filled
 * first.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Teaching.Common.Extensions;
using Teaching.Common.Utils;
using Teaching.Model.Settings;
using Teaching.Model.Testing;
using Teaching.Model.Testing.Enum;
using Teaching.Repository;
using Teaching.Repository.Cache;
using Teaching.Service.DAO;

namespace Teaching.Service.Manager
{
    public class TestingRecoveryService
    {
        public static TestingOperateDto GetUnclosedTesting(int curriculumId)
        {
            var querydto = new TestingOperateDto(curriculumId);
            // A null result from the repository leaves `operates` null, the count check fails, and
            // the bare query object is returned.
            List<Setting> operates = SettingsRepository.GetSettings(querydto.GetQueryKeywords())?.ToList();

            if (operates?.Count > 0)
            {
                foreach (var item in operates)
                {
                    // The setting value is compared with the enum name `"Closed"`; the first
                    // non-matching entry in the repository's order wins.
                    if (!item.Value.Equals(TestingOperateStatus.Closed.ToString()))
                    {
                        return TestingOperateDto.GetTestingOperateDto(item);
                    }
                }
            }
            return querydto;
        }

        public static async Task SaveTestingOperationAsync(TestingOperateDto dto)
        {
            // An upsert on a worker thread: the lookup uses `current`, and a new setting is added
            // only when no matching one exists.
            await Task.Run(() =>
            {
                var current = dto.Translate2Setting();
                var old = SettingsRepository.GetSetting(current);
                if (old == null)
                {
                    SettingsRepository.AddSetting(dto.Translate2Setting());
                }
                else
                {
                    SettingsRepository.UpdateSetting(current);
                }
            });
        }

        public static void RecoveryTesting(string jsonPath, TestingSource testingSource)
        {
            // Any source other than `CloudClass` or `Paper` restores nothing.
            if (testingSource == TestingSource.CloudClass)
            {
                RecoveryClassQuestion(jsonPath);
            }
            else if (testingSource == TestingSource.Paper)
            {
                RecoveryTesting(jsonPath);
            }
        }

        private static void RecoveryClassQuestion(string jsonPath)
        {
            var dto = JsonUtil.DeserializeObject<ClassQuestion>(jsonPath);
            LocalCacheHelper.SetCache(CacheKey.ClassQuestionCacheKey, dto);
        }

        private static void RecoveryTesting(string jsonPath)
        {
            JObject jObject = JsonUtil.DeserializeObject<JObject>(jsonPath);
            // The whole payload goes through `CacheService`, which caches both the testing summary
            // and its questions.
            CacheService.CacheTesting(jObject);
        }

        public static TestingMessengerDto GetTestingMessengerDto(TestingSource testingSource)
        {
            if (testingSource == TestingSource.Paper)
            {
                // The cached testing must be present, or reading `testing.Id` throws. Missing
                // questions only make the first question id null.
                var testing = CacheService.GetCacheTesting();
                var questions = CacheService.GetCacheQuestions();
                return new TestingMessengerDto(testing.Id, testing.PaperId.ToString(), questions?.FirstOrDefault()?.questionId,
                    testing.TestingType, testing.PaperType, true) { TestingMode = testing.Model };
            }

            // The cloud-class path uses the cached class question's first question for its tag
            // description and image, and a null cached question throws.
            ClassQuestion question = CacheService.GetCacheClassQuestion();
            return new TestingMessengerDto(question.Id, question.AnswerMethod, question.Questions?.
                FirstOrDefault()?.QuestionTag.GetDescription().ToString(), question.Questions?.FirstOrDefault()?.ImageUrl);
        }
    }
}
