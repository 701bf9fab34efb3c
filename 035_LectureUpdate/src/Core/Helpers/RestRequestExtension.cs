/*
 * Adds each dictionary entry to a request as a cookie, encoding commas in values as %2c; a null
 * dictionary throws.
 */
using RestSharp;
using System;
using System.Collections.Generic;

namespace Lecture.Update.Core.Helpers
{
    //RestSharp扩展方法
    public static class RestRequestExtension
    {
        public static void AddCookies(this RestRequest restRequest, Dictionary<string, string> cookies)
        {
            foreach (var item in cookies)
            {
                restRequest.AddCookie(item.Key, item.Value.Replace(",", "%2c"));
            }
        }
    }
}
