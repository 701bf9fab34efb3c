/*
 * Persists and restores in-progress testing state. Testing operations are stored as settings
 * records: GetUnclosedTesting finds the first record for a curriculum that is not marked Closed,
 * and SaveTestingOperationAsync inserts or updates a record. Recovery deserializes saved JSON into
 * the local cache, either directly as a ClassQuestion or through CacheService.CacheTesting.
 * GetTestingMessengerDto then builds its notification data from that cache, so the matching
 * recovery or caching step must have run first.
 */
using JalleRen.Core.Extensions;
using JalleRen.Core.Util;
using JalleRen.Model;
using JalleRen.Model.Settings;
using JalleRen.Model.Testing;
using JalleRen.Model.Testing.Enum;
using JalleRen.Repository;
using JalleRen.Repository.Cache;
using JalleRen.Service.DAO;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Threading.Tasks;

namespace JalleRen.Service.Manager
{
    public class TestingRecoveryService
    {
        public static TestingOperateDto GetUnclosedTesting(int curriculumId)
        {
            var result = new TestingOperateDto(curriculumId);
            // The dto's query keywords select the settings for this curriculum; a null or empty
            // result falls back to the fresh dto.
            var setting = SettingsRepository.GetSettings(result.GetQueryKeywords())?.ToList();
            if (setting?.Count > 0)
            {
                foreach (var item in setting)
                {
                    // The first record whose value is not the Closed status name wins, in whatever
                    // order the repository returns the records.
                    if (!item.Value.Equals(TestingOperateStatus.Closed.ToString()))
                    {
                        return TestingOperateDto.GetTestingOperateDto(item);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 保存测验操作数据
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public static async Task SaveTestingOperationAsync(TestingOperateDto dto)
        {
            // Runs the repository calls on the thread pool so the caller is not blocked.
            await Task.Run(() =>
            {
                // The existing record is looked up with the translated setting. If one is found,
                // that same setting updates it; otherwise a newly translated copy is added.
                var testingStatus = dto.Translate2Setting();
                if (SettingsRepository.GetSetting(testingStatus) == null)
                {
                    SettingsRepository.AddSetting(dto.Translate2Setting());
                }
                else
                {
                    SettingsRepository.UpdateSetting(testingStatus);
                }
            });
        }

        /// <summary>
        /// 发起测验恢复请求
        /// </summary>
        /// <param name="jsonPath"></param>
        /// <param name="testingSource"></param>
        public static void RecoveryTesting(string jsonPath, TestingSource testingSource)
        {
            // Any source other than ClassQuestion or Classroom is ignored without error.
            if (testingSource == TestingSource.ClassQuestion)
            {
                RecoveryClassQuestion(jsonPath);
            }
            else if (testingSource == TestingSource.Classroom)
            {
                RecoveryTesting(jsonPath);
            }
        }

        private static void RecoveryClassQuestion(string jsonPath)
        {
            var classQuestion = JsonUtil.DeserializeObject<ClassQuestion>(jsonPath);
            LocalCacheHelper.SetCache(CacheKey.ClassQuestionCacheKey, classQuestion);
        }

        private static void RecoveryTesting(string jsonPath)
        {
            var obj = JsonUtil.DeserializeObject<JObject>(jsonPath);
            // CacheTesting stores both the testing summary and its questions, which
            // GetTestingMessengerDto reads for the Classroom source.
            CacheService.CacheTesting(obj);
        }

        /// <summary>
        /// 获取消息通知的数据
        /// </summary>
        /// <param name="testingSource"></param>
        /// <returns></returns>
        public static TestingMessengerDto GetTestingMessengerDto(TestingSource testingSource)
        {
            if (testingSource == TestingSource.Classroom)
            {
                var testing = CacheService.GetCacheTesting();
                // The first cached question supplies the question id; when the question list is
                // null or empty, the id is null.
                return new TestingMessengerDto(testing.Id, testing.PaperId.ToString(), CacheService.GetCacheQuestions()?.FirstOrDefault()?.questionId, testing.TestingType, testing.PaperType)
                {
                    TestingMode = testing.Model
                };
            }
            // Every source other than Classroom reads the cached class question, and its first
            // question's tag description and image URL fill the message.
            var classQuestion = CacheService.GetCacheClassQuestion();
            return new TestingMessengerDto(classQuestion.Id, classQuestion.AnswerMethod, classQuestion.Questions?.FirstOrDefault()?.QuestionTag.GetDescription(), classQuestion.Questions?.FirstOrDefault()?.ImageUrl);
        }
    }
}
