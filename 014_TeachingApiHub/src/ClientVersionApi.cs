/*
 * Fetches the latest client version record from the server, and logs and swallows any exception so
 * the caller gets null. A mock variant reads the same type from a local JSON file through Mock.
 */
using System.Threading.Tasks;
using Teaching.ApiHub.Model;
using Teaching.Core.Util;
using Teaching.Logger;

namespace Teaching.ApiHub
{
    /// <summary>
    ///     Ibook版本相关API
    /// </summary>
    public class ClientVersionApi : ApiBase
    {
        /// <inheritdoc />
        public ClientVersionApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }
        /// <summary>
        /// The result is null either after an exception or when the helper itself returns nothing,
        /// so callers must null-check it.
        /// </summary>
        public async Task<ClientVersion> GetLatestVersionAsync()
        {
            try
            {
                var path = "ibook/version";
                return await RestSharpUtil.GetAsync<ClientVersion>(path).ConfigureAwait(false);
            }
            catch (System.Exception ex)
            {
                JalleRenLogManager.DefaultLogger.Error("调用最新版本API出错，" + ex.Message, ex);
            }

            return null;
        }
        public async Task<ClientVersion> GetMockLatestVersionAsync()
        {
            return await Mock.GetAsync<ClientVersion>("ibook_version").ConfigureAwait(false);
        }
    }
}
