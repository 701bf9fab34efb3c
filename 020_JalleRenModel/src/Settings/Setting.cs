/*
 * Stores settings as key/value string pairs and lets TestingOperateDto round-trip through one.
 * Translate2Setting writes the key as Testing_{CurriculumId}_{TestingSource}_{TestingId}, with the
 * status name as the value. GetTestingOperateDto splits such a key on underscores to rebuild the
 * fields. GetQueryKeywords gives the Testing_{CurriculumId} prefix that starts every key for that
 * curriculum.
 */
using JalleRen.Core.Util;
using JalleRen.Model.Testing.Enum;

namespace JalleRen.Model.Settings
{
    public class Setting
    {
        public string Key { set; get; }
        public string Value { set; get; }

        public Setting()
        {
        }

        public Setting(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }

    public class TestingOperateDto
    {
        private const string Prefix = "Testing";
        public int CurriculumId { set; get; }
        public string TestingId { set; get; }
        public TestingSource TestingSource { set; get; }
        public TestingOperateStatus Status { set; get; }

        /// <summary>
        /// 转换为TestingOperateDto，转换失败时返回一个空对象
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        public static TestingOperateDto GetTestingOperateDto(Setting setting)
        {
            var dto = new TestingOperateDto();
            // A null setting, a null key, or a key that does not start with Testing skips all
            // parsing and returns the empty dto.
            if (setting?.Key?.StartsWith(Prefix) is true)
            {
                var keyParam = setting.Key.Split('_');
                var status = EnumUtil.TryParseOrDefaultNull<TestingOperateStatus>(setting.Value);
                // An unparsable status, or a key that does not split into exactly four parts, also
                // returns the empty dto. For example, Testing_12_Homework_a_b splits into five
                // parts.
                if (status.HasValue && keyParam.Length == 4)
                {
                    dto.Status = status.Value;
                    // A non-numeric curriculum part leaves CurriculumId at 0, while Status and
                    // TestingId are still set.
                    if (int.TryParse(keyParam[1], out int curriculumId))
                    {
                        dto.CurriculumId = curriculumId;
                    }
                    var source = EnumUtil.TryParseOrDefaultNull<TestingSource>(keyParam[2]);
                    if (source.HasValue)
                    {
                        dto.TestingSource = source.Value;
                    }

                    dto.TestingId = keyParam[3];
                }
            }
            return dto;
        }

        public Setting Translate2Setting()
        {
            return new Setting($"{Prefix}_{CurriculumId}_{TestingSource}_{TestingId}", Status.ToString());
        }

        public TestingOperateDto()
        {
        }

        public TestingOperateDto(int curriculumId)
        {
            CurriculumId = curriculumId;
        }

        public string GetQueryKeywords()
        {
            return $"{Prefix}_{CurriculumId}";
        }
    }
}
