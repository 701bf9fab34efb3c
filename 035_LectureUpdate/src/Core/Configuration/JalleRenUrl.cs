/*
 * Resolves the lecture back-end address once per process. The first read of LectureUrl loads the
 * "Lecture" string from the AlneTro registry configuration, falls back to the built-in default
 * when that string is missing or blank, and caches the result.
 */
using JalleRen.Core.Configuration;

namespace Lecture.Update.Core.Configuration
{
    public class JalleRenUrl
    {
        /// <summary>
        /// 默认后台服务地址
        /// </summary>
        private const string DefaultLectureUrl = "https://lecture.example";
        /// <summary>
        /// Cached result; it stays null until the first read of LectureUrl.
        /// </summary>
        private static string lectureUrl;
        /// <summary>
        /// 获取后台服务地址
        /// </summary>
        public static string LectureUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(lectureUrl))
                {
                    lectureUrl = GetLectureUrl();
                }
                return lectureUrl;
            }
        }

        private static string GetLectureUrl()
        {
            var baseRegistry = new RegistryConfiguration(SubConfigurationType.AlneTro);
            var lectureUrl = baseRegistry.GetStringValue("Lecture");
            if (string.IsNullOrWhiteSpace(lectureUrl))
            {
                lectureUrl = DefaultLectureUrl;
            }
            return lectureUrl;
        }
    }
}
