/*
 * Lists the SQLite databases; each attribute carries a Chinese text, the database file name and a
 * DbCategory member name as strings.
 */
using Teaching.Common.Attributes;
using Teaching.Common.Helpers;

namespace Teaching.Repository.SQLite
{
    public enum SqliteInstanceEnum
    {
        [MultiDescription("课堂库", "iclass_classroom.db", "UserDb")]
        Classroom,

        [MultiDescription("API统计库", "iclass_statistics.db", "UserDb")]
        ApiStatistics,

        [MultiDescription("古诗词", "iclass_poetry.db", "SystemDb")]
        Poetry
    }
}
