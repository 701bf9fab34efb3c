/*
 * Hands out a net-pad code and caches the last fetched one in a static field shared by every
 * instance. A new one is requested only when none is held or the held one nears expiry.
 */
using System.Threading.Tasks;
using Teaching.ApiHub.Model;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;

namespace Teaching.ApiHub
{
    /// <summary>
    ///     网板相关API
    /// </summary>
    public class NetPadApi : ApiBase
    {
        private static NetPadCode netPadCode;
        
        /// <inheritdoc />
        public NetPadApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }
        
        public async Task<string> GetCodeAsync()
        {
            // A code counts as expired 300000 units before ValidTime, so it is replaced early. A
            // failed request stores null, which forces a retry on the next call.
            if (netPadCode == null || IsExpired(netPadCode))
            {
                netPadCode = await RequestCodeAsync().ConfigureAwait(false);
            }

            return netPadCode?.Code;
        }

        private async Task<NetPadCode> RequestCodeAsync()
        {
            var path = "/ibook/api/classroom/net-pad";
            var response = await RestSharpUtil.GetAsync<ResponseResult<NetPadCode>>(path).ConfigureAwait(false);
            return response?.Body;
        }

        private bool IsExpired(NetPadCode netPadCode)
        {
            //300000 = 5分钟
            return TimeUtil.GetNowTimeStamp() >= netPadCode.ValidTime - 300000;
        }
    }
}
