namespace JalleRen.Repository
{
    /// <summary>
    /// 缓存键
    /// </summary>
    public abstract class CacheKey
    {
        /// <summary>
        /// Abstract with a protected constructor, so the class only groups key names and is never
        /// created directly.
        /// </summary>
        protected CacheKey()
        {
        }

        /// <summary>
        /// 上课缓存
        /// </summary>
        public static readonly string TestingCacheKey = "Testing_SimpleTesting";

        /// <summary>
        /// 试题缓存
        /// </summary>
        public static readonly string QuestionsCacheKey = "Testing_Questions";

        /// <summary>
        /// 学生缓存
        /// </summary>
        public static readonly string StudentsCacheKey = "ClassStudent";

        /// <summary>
        /// 最新报表记录
        /// </summary>
        public static readonly string LatestReportCacheKey = "Testing_LatestReport";

        /// <summary>
        /// 班级相关
        /// </summary>
        public static readonly string GroupsCacheKey = "ClassGroups";

        /// <summary>
        /// 班级试题
        /// </summary>
        public static readonly string ClassQuestionCacheKey = "ClassQuestion";
    }
}
