/*
 * Holds one process-wide RestSharpUtil, created once by the static constructor, for shared HTTP
 * calls.
 */
namespace Lecture.Update.Core.Helpers
{
    public class ApiClientHelper
    {
        /// <summary>
        /// 默认Get，Post方式
        /// </summary>
        public static RestSharpUtil Default;

        static ApiClientHelper()
        {
            Default = new RestSharpUtil();
        }

    }
}
