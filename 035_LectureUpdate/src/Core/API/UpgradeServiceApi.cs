/*
 * Asks the update server for the latest client version, using the request settings from
 * UpdateConfigHelper, and stores the answer in App.UpdateInfo.
 */
using Lecture.Update.Core.Helpers;
using Lecture.Update.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lecture.Update.Core.API
{
    /// <summary>
    /// 版本接口
    /// </summary>
    public class UpgradeServiceApi
    {
        /// <summary>
        /// 按 update.yaml 的 RequestInfo（Url，Method GET/POST，Parmas 为 json 对象，ClientInfo）查询最新版本，
        /// 结果存入 App.UpdateInfo；失败时 App.UpdateInfo 保持为空。
        /// </summary>
        public static async Task GetLatestVersionAsync()
        {
            try
            {
                var requestInfo = UpdateConfigHelper.UpdateConfig.RequestInfo;
                // A blank Parmas means no parameters; otherwise it must deserialize as a flat JSON
                // object of string values, such as {"a":"1"} giving one parameter named a.
                var parmas = string.IsNullOrWhiteSpace(requestInfo.Parmas)
                    ? new Dictionary<string, string>()
                    : JsonConvert.DeserializeObject<Dictionary<string, string>>(requestInfo.Parmas);
                ApiClientHelper.Default.AddClientInfo(requestInfo.ClientInfo);
                // Any method other than POST, including a missing one, sends GET. Because of
                // ConfigureAwait(false), the assignment may run off the caller's context.
                App.UpdateInfo = "POST".Equals(requestInfo.Method, StringComparison.OrdinalIgnoreCase)
                    ? await ApiClientHelper.Default.PostAsFormDataAsync<ClientVersion>(requestInfo.Url, parmas).ConfigureAwait(false)
                    : await ApiClientHelper.Default.GetAsync<ClientVersion>(requestInfo.Url, parmas).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Every failure, from malformed Parmas to a failed request, is logged and
                // swallowed here, so callers learn of it only through App.UpdateInfo.
                App.Log.Error("获取最新版本信息失败，" + e.Message, e);
            }
        }
    }
}
