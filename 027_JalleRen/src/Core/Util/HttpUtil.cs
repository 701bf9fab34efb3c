/*
 * Joins a dictionary into one URL-encoded string of key=value pairs separated by "&", in the form
 * used for form request bodies.
 */
using JalleRen.Core.Extensions;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace JalleRen.Core.Util
{
    public static class HttpUtil
    {
        /// <summary>
        /// 构造请求体
        /// </summary>
        /// <param name="formData"></param>
        /// <returns></returns>
        public static string GetWebStyleFormData(Dictionary<string, string> formData)
        {
            var formDataString = new StringBuilder();
            var first = true;
            foreach (var kp in formData)
            {
                if (first)
                {
                    first = false;
                    // Only values are encoded; keys go in as they are. For example, {a:"1 2",
                    // b:"x"} becomes "a=1+2&b=x", and an empty dictionary gives "".
                    formDataString.AppendFormat("{0}={1}", kp.Key, WebUtility.UrlEncode(kp.Value));
                }
                else
                {
                    formDataString.AppendFormat("&{0}={1}", kp.Key, WebUtility.UrlEncode(kp.Value));
                }
            }
            return formDataString.ToString();
        }
    }
}
