using System;
using System.Collections.Generic;
using System.Net;
using JalleRen.Core.Helpers;

namespace JalleRen.Core.Managers
{
    /// <summary>
    /// api统计：每次请求的一行（MD5, Url, Spent, Status, Error）交给 InvokeAction 保存
    /// </summary>
    public class ApiStatisticsHelper
    {
        public static ApiStatisticsHelper Inst { get; } = new ApiStatisticsHelper();

        /// <summary>
        /// 保存一行统计，未设置时不统计
        /// </summary>
        public Action<List<string>> InvokeAction { get; set; }

        public void onSuccess(string url, long elapsedMilliseconds, HttpStatusCode statusCode)
        {
            // A success row has Spent in milliseconds and a null Error.
            Save(url, elapsedMilliseconds.ToString(), statusCode, null);
        }

        public void onError(string url, Exception exception, HttpStatusCode statusCode)
        {
            // An error row has a null Spent; a null exception also leaves Error null.
            Save(url, null, statusCode, exception?.Message);
        }

        private void Save(string url, string spent, HttpStatusCode statusCode, string error)
        {
            // Column order is fixed. The status is the enum name, e.g. "NotFound", or a number for
            // codes without a name.
            InvokeAction?.Invoke(new List<string> { HashHelper.MD5String(url), url, spent, statusCode.ToString(), error });
        }
    }
}
