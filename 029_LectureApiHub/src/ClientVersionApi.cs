/*
 * Gets the latest client version, either from the server or, for local debugging, from a JSON
 * file.
 */
using Lecture.ApiHub.Model;
using JalleRen.Logger;
using System;
using System.Threading.Tasks;

namespace Lecture.ApiHub {
    public class ClientVersionApi : ApiBase {
        public ClientVersionApi(JalleRen.Core.Util.RestSharpUtil restSharpUtil) : base(restSharpUtil) {

        }

        public async Task<ClientVersion> GetLatestVersionAsync(string url = "ibook/version") {
            try {
                // The response is read straight into ClientVersion with no ResponseResult
                // envelope; any exception is logged and becomes null.
                return await RestSharpUtil.GetAsync<ClientVersion>(url).ConfigureAwait(false);
            } catch (Exception e) {
                JalleRenLogManager.DefaultLogger.Error("调用最新版本API出错，" + e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// 获取Mock接口数据，用于本地调试
        /// </summary>
        /// <returns></returns>
        public async Task<ClientVersion> GetMockLatestVersionAsync() {
            // Reads Mock/ibook_version.json through Mock, which does not catch exceptions.
            return await Mock.GetAsync<ClientVersion>("ibook_version").ConfigureAwait(false);
        }
    }
}
