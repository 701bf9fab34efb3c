/*
 * Fetches the user's maximum authority configuration with a GET and unwraps the ResponseResult
 * envelope, turning any exception into a logged null.
 */
using JalleRen.Core.Model.Result;
using JalleRen.Core.Model.Authority;
using JalleRen.Logger;
using RestSharp;
using System;
using System.Threading.Tasks;

namespace Lecture.ApiHub {
    public class AuthorityApi : ApiBase {
        public AuthorityApi(JalleRen.Core.Util.RestSharpUtil restSharpUtil) : base(restSharpUtil) {

        }
        /// <summary>
        /// 获取最大权限配置信息
        /// </summary>
        /// <returns></returns>
        public async Task<UserAuthority> GetMaxUserAuthorityAsync() {
            try {
                var url = "ibook/api/app-common/user-max-authority";
                var response = await RestSharpUtil.GetAsync<ResponseResult<UserAuthority>>(url).ConfigureAwait(false);
                // Body is returned without checking BizSuccess; a null response or a logged
                // exception gives null.
                if (response != null) {
                    return response.Body;
                }
            } catch (Exception e) {
                JalleRenLogManager.DefaultLogger.Error(e.Message, e);
            }
            return null;
        }
    }
}
