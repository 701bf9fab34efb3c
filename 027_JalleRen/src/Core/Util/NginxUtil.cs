/*
 * Supplies the web and cache port numbers. Each is read once from the common configuration and
 * cached in a nullable static field, with a fixed default when the setting is missing or not an
 * integer.
 */
namespace JalleRen.Core.Util;

public class NginxUtil
{
    public const int DefaultWebPort = 27888;
    public const int DefaultCachePort = 27272;
    /// <summary>
    /// 获取WEB端口
    /// </summary>
    public static int WebPort
    {
        get
        {
            // After the first read the cached value is returned, so later configuration changes
            // are not seen while the process runs.
            if (!webPort.HasValue)
            {
                var webPortStr = Configuration.JalleRenConfiguration.Common.GetStringValue(nameof(WebPort));
                // For example, "8080" gives 8080, while null or "abc" gives DefaultWebPort.
                if (webPortStr != null && int.TryParse(webPortStr, out var port))
                {
                    webPort = port;
                }
                else
                {
                    webPort = DefaultWebPort;
                }
            }
            return webPort.Value;
        }
    }

    //仅用于系统后台定义默认cache access url
    public static int CachePort
    {
        get
        {
            if (!cachePort.HasValue)
            {
                var cachePortStr = Configuration.JalleRenConfiguration.Common.GetStringValue(nameof(CachePort));
                if (cachePortStr != null && int.TryParse(cachePortStr, out var port))
                {
                    cachePort = port;
                }
                else
                {
                    cachePort = DefaultCachePort;
                }
            }

            return cachePort.Value;
        }
    }

    #region Fields

    private static int? webPort;
    private static int? cachePort;

    #endregion
}
