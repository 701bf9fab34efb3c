/*
 * Fetches the user's highest authority from the server and unwraps the response body.
 */
using System;
using System.Threading.Tasks;
using Teaching.Core.Model.Authority;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;
using Teaching.Logger;

namespace Teaching.ApiHub
{
    public class AuthorityApi : ApiBase
    {
        public AuthorityApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }


        public async Task<UserAuthority> GetMaxUserAuthorityAsync()
        {
            // Yields null when the response or its Body is null and also when the request throws.
            // The exception is logged rather than rethrown, so callers must check for null.
            try
            {
                var url = "ibook/api/app-common/user-max-authority";
                return (await RestSharpUtil.GetAsync<ResponseResult<UserAuthority>>(url)
                    .ConfigureAwait(false))?.Body;
            }
            catch (Exception ex)
            {
                JalleRenLogManager.DefaultLogger.Error(ex.Message, ex);
            }
            return null;
        }
    }
}
