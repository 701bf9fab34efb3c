using Lecture.ApiHub.Helper;
using JalleRen.Core.Util;

namespace Lecture.ApiHub {
    public class ApiClientFactory {
        /// <summary>
        /// 提供不同的API客户端
        /// 根据
        /// <see cref="ClientType.Beike"/> 返回 BeikeApiClientHelper
        /// <see cref="ClientType.Launcher"/> 返回 LauncherApiClientHelper
        /// <see cref="ClientType.Jalleren"/> 及其他 返回 JalleRenApiClientHelper
        /// </summary>
        /// <returns></returns>
        public static ApiClientHelper BuildApiClient(ClientType clientType) {
            // Any value other than Beike or Launcher falls through to the JalleRen helper,
            // including values added to the enum later.
            switch (clientType) {
                case ClientType.Beike:
                    return new BeikeApiClientHelper();
                case ClientType.Launcher:
                    return new LauncherApiClientHelper();
                case ClientType.Jalleren:
                default:
                    return new JalleRenApiClientHelper();
            }
        }
    }
}
