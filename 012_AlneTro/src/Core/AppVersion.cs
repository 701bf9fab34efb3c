/*
 * Tracks the running version and the server's latest client version as shared static state.
 * CurrentVersion is computed lazily as the larger of the product version and the update config's
 * version. GetNewVersionAsync fetches the latest version and then either turns updating off for an
 * ignored version or sets LatestClientVersion (only when it is newer) and ForceUpdate (when the
 * running version is below the minimum).
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using JalleRen.ApiHub.Model;
using JalleRen.Core.Helpers;
using AlneTro.Core.Helpers;
using Version = System.Version;

namespace AlneTro.Core
{
    public static class AppVersion
    {
        private static string currentVersion;
        public static bool ForceUpdate;

        public static ClientVersion LatestClientVersion;

        public static string CurrentVersion
        {
            get
            {
                // Computed on first read and then cached; an empty result is computed again on
                // each read.
                if (string.IsNullOrEmpty(currentVersion)) CurrentVersion = GetCurrentVersion();
                return currentVersion;
            }
            set => currentVersion = value;
        }

        /// <summary>
        /// 返回较大的版本号
        /// 例：
        /// 1. ProductVersion 4.5.4
        /// 2. Update.config 4.5.5
        /// 返回：4.5.5
        /// 或者
        /// 1. ProductVersion 4.5.4
        /// 2. Update.config 4.5.3
        /// 返回：4.5.4
        /// </summary>
        /// <returns></returns>
        private static string GetCurrentVersion()
        {
            var productVersion = System.Windows.Forms.Application.ProductVersion;
            if (AppUpgradeHelper.IsExistConfig)
            {
                var config = AppUpgradeHelper.UpdateConfig.CurVersion;
                if (!string.IsNullOrEmpty(config))
                {
                    // Falls back to the product version if either string is not a valid version.
                    if (Version.TryParse(productVersion, out var productTemp) && Version.TryParse(config, out var configTemp))
                        return productTemp > configTemp ? productVersion : config;
                }
            }

            return productVersion;
        }

        public static async Task GetNewVersionAsync()
        {
            var version = await GetLatestVersionAsync().ConfigureAwait(false);
            if (version == null) return;
            // These early returns leave LatestClientVersion and ForceUpdate at their previous
            // values.
            if (string.IsNullOrWhiteSpace(version.Code) || string.IsNullOrWhiteSpace(CurrentVersion)) return;
            try
            {
                var currentVersion = new Version(CurrentVersion);
                var latestVersion = new Version(version.Code);
                // A null or malformed MinVersion throws here and lands in the catch below, which
                // only logs.
                var minVersion = new Version(version.MinVersion);
                if (App.GetCurrentApp().UseUpdateClient && AppUpgradeHelper.IsExistConfig)
                {
                    var ignoreVersion = AppUpgradeHelper.UpdateConfig.IgnoredVersion;
                    // A version the user chose to ignore turns the update prompt off, unless the
                    // running version is below the minimum and must be updated.
                    if (!string.IsNullOrEmpty(ignoreVersion) && ignoreVersion.Equals(latestVersion.ToString()) && currentVersion >= minVersion)
                    {
                        // 此处是我们版本判断逻辑出现了分叉
                        // 方案1：我们的客户端更新方案
                        // 方案2：咱们的软件服务客户端更新方案
                        App.GetCurrentApp().IsUpdate = false;
                        return;
                    }
                }

                // Example: current 4.5.4 with latest 4.5.5 stores the response, while latest 4.5.4
                // stores null; Version also counts 4.5 as lower than 4.5.0.
                LatestClientVersion = latestVersion > currentVersion ? version : null;
                // Example: current 4.5.3 with a minimum of 4.5.4 sets ForceUpdate to true.
                ForceUpdate = currentVersion < minVersion;
            }
            catch (Exception e)
            {
                App.Log.Error($"对比版本失败，{e.Message}", e);
            }
        }

        private static async Task<ClientVersion> GetLatestVersionAsync()
        {
            return await ApiClientHelper.Default.ClientVersionApi.GetLatestVersionAsync().ConfigureAwait(false);
        }
    }
}
