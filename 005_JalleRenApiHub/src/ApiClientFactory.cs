using JalleRen.ApiHub.Helper;
using JalleRen.Core.Util;

namespace JalleRen.ApiHub
{
    public class ApiClientFactory
    {
        /// <summary>
        /// Launcher and Beike get their own helpers; every other client type falls back to
        /// the JalleRen helper.
        /// </summary>
        public static ApiClientHelper BuildApiClient(ClientType clientType)
        {
            switch (clientType)
            {
                case ClientType.Launcher:
                    return new LauncherApiClientHelper();

                case ClientType.Beike:
                    return new BeikeApiClientHelper();

                default:
                    return new JalleRenApiClientHelper();
            }
        }
    }
}
