/*
 * Fetches the current user's class together with its students.
 */
using System.Threading.Tasks;
using Teaching.ApiHub.Model;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;

namespace Teaching.ApiHub
{
    public class ClassApi : ApiBase
    {
        public ClassApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// 获取班级学生列表
        /// </summary>
        /// <returns></returns>
        public async Task<ResponseResult<ClassWithStudent>> GetClassWithStudentsAsync()
        {
            // Returns the wrapped response as it comes, with no null check or error handling, so a
            // null response or an exception reaches the caller.
            return await RestSharpUtil.GetAsync<ResponseResult<ClassWithStudent>>($"/ibook/api/classroom/class/info")
                .ConfigureAwait(false);

        }
    }
}
