/*
 * Fetches the latest client version record, either live from the server through RestSharpUtil or
 * from a JSON mock file via Mock. The live call logs any exception and returns null, so callers
 * must treat null as no version information.
 */
using JalleRen.ApiHub.Model;
using JalleRen.Core.Util;
using JalleRen.Logger;
using System;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    public class ClientVersionApi : ApiBase
    {
        public ClientVersionApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {

        }

        public async Task<ClientVersion> GetLatestVersionAsync()
        {
            try
            {
                const string url = "ibook/version";
                return await RestSharpUtil.GetAsync<ClientVersion>(url).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                JalleRenLogManager.DefaultLogger.Error("调用最新版本API出错，" + exception.Message, exception);
            }

            return null;
        }

        public async Task<ClientVersion> GetMockLatestVersionAsync()
        {
            // Reads Mock/ibook_version.json; unlike the live call, exceptions here are not caught.
            return await Mock.GetAsync<ClientVersion>("ibook_version").ConfigureAwait(false);
        }
    }
}
