/*
 * Fetches class information together with its students from one GET endpoint and returns the
 * deserialized ResponseResult as it is.
 */
using JalleRen.ApiHub.Model;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    public class ClassApi : ApiBase
    {
        public ClassApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        public async Task<ResponseResult<ClassWithStudent>> GetClassWithStudentsAsync()
        {
            return await RestSharpUtil.GetAsync<ResponseResult<ClassWithStudent>>("/ibook/api/classroom/class/info").ConfigureAwait(false);
        }
    }
}
