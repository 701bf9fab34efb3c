/*
 * Returns a JalleRenApiClientHelper whatever ClientType is passed in.
 */
using Teaching.ApiHub.Helper;
using Teaching.Core.Util;

namespace Teaching.ApiHub
{
    public class ApiClientFactory
    {
        public static ApiClientHelper BuildApiClient(ClientType clientType)
        {
            return new JalleRenApiClientHelper();
        }
    }
}
