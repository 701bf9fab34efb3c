using JalleRen.Core.Attributes;

namespace JalleRen.Repository.SQLite
{
    /// <summary>
    /// 数据库分类
    /// </summary>
    public enum DbCategory
    {
        /// <summary>
        /// These names match the third MultiDescription argument of SqliteInstanceEnum, which
        /// refers to them as strings.
        /// </summary>
        UserDb,
        SystemDb
    }

    /// <summary>
    /// sqlite 数据库实例
    /// </summary>
    public enum SqliteInstanceEnum
    {
        /// <summary>
        /// 课堂库
        /// </summary>
        [MultiDescription("课堂库", "iclass_classroom.db", "UserDb")]
        Classroom,

        /// <summary>
        /// API统计库
        /// </summary>
        [MultiDescription("API统计库", "iclass_statistics.db", "UserDb")]
        ApiStatistics,
        
        /// <summary>
        /// 古诗词
        /// </summary>
        [MultiDescription("古诗词", "iclass_poetry.db", "SystemDb")]
        Poetry
    }
}
