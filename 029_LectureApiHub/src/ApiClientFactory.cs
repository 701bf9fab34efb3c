using Lecture.ApiHub.Helper;
using JalleRen.Core.Util;

namespace Lecture.ApiHub {
    public class ApiClientFactory {
        /// <summary>
        /// 提供不同的API客户端
        /// 根据
        /// <see cref="ClientType.BEIKE"/> 返回 BeikeApiClientHelper
        /// <see cref="ClientType.LAUNCHER"/> 返回 LauncherApiClientHelper
        /// <see cref="ClientType.JALLEREN"/> 及其他 返回 JalleRenApiClientHelper
        /// </summary>
        /// <returns></returns>
        public static ApiClientHelper BuildApiClient(ClientType clientType) {
            // Any value other than BEIKE or LAUNCHER falls through to the JalleRen helper,
            // including values added to the enum later.
            switch (clientType) {
                case ClientType.BEIKE:
                    return new BeikeApiClientHelper();
                case ClientType.LAUNCHER:
                    return new LauncherApiClientHelper();
                case ClientType.JALLEREN:
                default:
                    return new JalleRenApiClientHelper();
            }
        }
    }
}
