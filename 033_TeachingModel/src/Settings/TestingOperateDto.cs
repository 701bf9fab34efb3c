/*
 * Converts a testing operation status to and from a key/value Setting. The key packs the fields as
 * Testing_{CurriculumId}_{TestingSource}_{TestingId}, and the value is the status name, such as
 * Received. Translate2Setting and GetTestingOperateDto therefore reverse each other while
 * TestingId holds no underscore.
 */
using System;
using Teaching.Common.Utils;
using Teaching.Model.Testing.Enum;

namespace Teaching.Model.Settings
{
    public class TestingOperateDto
    {
        private const string Prefix = "Testing";
        /// <summary>
        /// 课程ID
        /// </summary>
        public int CurriculumId { get; set; }
        /// <summary>
        /// 测试试题ID
        /// </summary>
        public string TestingId { get; set; }
        /// <summary>
        /// 来源
        /// </summary>
        public TestingSource TestingSource { get; set; }
        /// <summary>
        /// 测试试题操作状态
        /// </summary>
        public TestingOperateStatus Status { get; set; }

        public static TestingOperateDto GetTestingOperateDto(Setting setting)
        {
            TestingOperateDto entity = new TestingOperateDto();
            // In these cases the method returns a new default instance, not null: a null setting,
            // a key not starting with Testing, a value that fails to parse as a status, or a key
            // that splits into other than four parts. That instance has CurriculumId 0, TestingId
            // null and Status Submitting.
            if (setting?.Key?.StartsWith(Prefix) == true)
            {
                var values = setting.Key.Split('_');
                var status = EnumUtil.TryParseOrDefaultNull<TestingOperateStatus>(setting.Value);
                if (status.HasValue && values.Length == 4)
                {
                    entity.Status = status.Value;
                    int curriculumId;
                    // A non-numeric curriculum part or an unknown source leaves only that field at
                    // its default; the other fields are still filled.
                    if (int.TryParse(values[1], out curriculumId))
                    {
                        entity.CurriculumId = curriculumId;
                    }
                    var source = EnumUtil.TryParseOrDefaultNull<TestingSource>(values[2]);
                    if (source.HasValue)
                    {
                        entity.TestingSource = source.Value;
                    }

                    entity.TestingId = values[3];
                }
            }

            return entity;
        }

        public Setting Translate2Setting()
        {
            return new Setting(string.Format("{0}_{1}_{2}_{3}", Prefix, CurriculumId, TestingSource, TestingId), Status.ToString());
        }

        public TestingOperateDto()
        { }

        public TestingOperateDto(int curriculumId)
        {
            CurriculumId = curriculumId;
        }

        /// <summary>
        /// Returns the first two key parts with no trailing underscore; curriculum 12 gives
        /// Testing_12.
        /// </summary>
        public string GetQueryKeywords()
        {
            return Prefix + "_" + CurriculumId;
        }
    }
}
