/*
 * Hands out a web drawing-board invitation code. The last NetPadCode is cached in a static field
 * shared by every NetPadApi instance, and a new one is requested only when none is cached or the
 * cached one is near expiry.
 */
using JalleRen.ApiHub.Model;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using System;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    public class NetPadApi : ApiBase
    {
        private static NetPadCode netPadCode;

        public NetPadApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// 获取网页画板邀请码
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetCodeAsync()
        {
            if (netPadCode == null || IsExpired(netPadCode))
            {
                // A null result is cached as well, so the next call requests a code again.
                netPadCode = await RequestCodeAsync().ConfigureAwait(false);
            }
            return netPadCode?.Code;
        }

        /// <summary>
        /// 请求
        /// </summary>
        /// <returns></returns>
        private async Task<NetPadCode> RequestCodeAsync()
        {
            string url = "/ibook/api/classroom/net-pad";
            var result = await RestSharpUtil.GetAsync<ResponseResult<NetPadCode>>(url).ConfigureAwait(false);
            return result?.Body;
        }

        private bool IsExpired(NetPadCode netPadCode)
        {
            // ValidTime and this timestamp must use the same units. Example: with ValidTime
            // 1,000,000 the code counts as expired once the timestamp reaches 700,000.
            var now = TimeUtil.GetNowTimeStamp();
            //提前5分钟单则刷新
            return now >= (netPadCode.ValidTime - 300000);
        }
    }
}
