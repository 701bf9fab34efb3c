/*
 * Wraps one RestSharp client behind verb-specific helpers for GET, POST, PUT, DELETE and download.
 * Each helper builds a RestRequest, adds parameters or a body, and hands it to one of four private
 * Execute methods. Those methods attach the access token from TokenManager when WithToken is set,
 * time the call, and start LogRequestAsync without awaiting it; LogRequestAsync reports to
 * ApiStatisticsHelper and logs failures. Default headers such as client-version, client-type,
 * client-info and access-token live on the shared Client and go out with every request. Generic
 * helpers hand back only the deserialized Data, while the non-generic ones return the whole
 * IRestResponse.
 */
using JalleRen.Core.Extensions;
using JalleRen.Core.Helpers;
using JalleRen.Core.Managers;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace JalleRen.Core.Util
{
    public class RestSharpUtil
    {
        /// <summary>
        /// All helpers send through this client. Assigning a new one discards every default header
        /// added to the old one.
        /// </summary>
        public RestClient Client { get; set; }
        /// <summary>
        /// 20000 ms, that is 20 seconds, applied to the client in CreateClient.
        /// </summary>
        private const int DefaultTimeout = 20000;
        /// <summary>
        /// Both callbacks are invoked with ?. and are set only by the four-argument constructor, so
        /// with the other constructors LogRequestAsync writes no logs and only records statistics.
        /// </summary>
        private readonly Action<object, Exception> LogErrorAction;
        private readonly Action<object> LogDebugAction;

        /// <summary>
        /// Jalleren and Launcher send the same client-info value but a different client-type; Beike
        /// differs in both.
        /// </summary>
        private readonly Dictionary<ClientType, (string clientInfo, string clientType)> ClientHeaderDic =
            new Dictionary<ClientType, (string, string)>
            {
                {ClientType.Jalleren, ("APP_VERSION_JALLEREN_PC", "JALLEREN")},
                {ClientType.Launcher, ("APP_VERSION_JALLEREN_PC", "LAUNCHER")},
                {ClientType.Beike, ("APP_PREPARE_LESSON_PC", "beike")},
            };

        /// <summary>
        /// When true, each execution reads the token at send time and adds it as a per-request
        /// header.
        /// </summary>
        private readonly bool WithToken = true;

        public RestSharpUtil(string baseUrl, bool withToken = true)
        {
            // The log callbacks stay null on this path.
            CreateClient(baseUrl);
            WithToken = withToken;
        }

        /// <summary>
        /// Which web API this client talks to.
        /// </summary>
        public ApiType ApiType { get; }

        /// <summary>
        /// Chains to the two-argument constructor and then records the API type. The other
        /// constructors leave ApiType at REST, the enum's first member.
        /// </summary>
        public RestSharpUtil(string baseUrl, bool withToken, ApiType apiType) : this(baseUrl, withToken)
        {
            ApiType = apiType;
        }

        public RestSharpUtil(string baseUrl, Action<object, Exception> logErrorAction, Action<object> logDebugAction, bool withToken = true)
        {
            CreateClient(baseUrl);
            LogErrorAction = logErrorAction;
            LogDebugAction = logDebugAction;
            WithToken = withToken;
        }

        private void CreateClient(string baseUrl)
        {
            // The timeout is per request, and every helper except DownloadAsync inherits it.
            Client = new RestClient(baseUrl)
            {
                Timeout = DefaultTimeout
            };
            // Every request is tagged with the host application's product version.
            Client.AddDefaultHeader("client-version", Application.ProductVersion);
            // Makes Json.NET handle both JSON request bodies and response deserialization.
            Client.UseNewtonsoftJson();
        }

        public void AddDefaultHeader(string name, string value)
        {
            Client.AddDefaultHeader(name, value);
        }

        public void AddOrUpdateDefaultHeader(string name, string value)
        {
            Client.AddDefaultHeaders(new Dictionary<string, string> { { name, value } });
        }

        /// <summary>
        /// 移除默认请求头
        /// </summary>
        public void RemoveDefaultHeader(string name)
        {
            // The predicate compares Name only, so a default parameter of any type with that name
            // matches.
            Client.DefaultParameters
                .RemoveWhen(x => x.Name == name);
        }
        /// <summary>
        /// 添加 client-type 和 client-info 
        /// </summary>
        public void AddHeader(ClientType clientType)
        {
            // An unknown ClientType throws before either header is touched, so the pair is never
            // half-set.
            if (ClientHeaderDic.TryGetValue(clientType, out var item))
            {
                AddOrUpdateDefaultHeader("client-info", item.clientInfo);
                AddOrUpdateDefaultHeader("client-type", item.clientType);
            }
            else
            {
                throw new ArgumentException($"不存在 {clientType} 的值");
            }
        }

        public void AddOrUpdateToken2Header()
        {
            string accessToken = TokenManager.Inst.GetAccessToken();
            // An empty token removes the default header, so a token from an earlier session does
            // not keep going out.
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                RemoveDefaultHeader("access-token");
            }
            else
            {
                AddOrUpdateDefaultHeader("access-token", accessToken);
            }
        }

        private void AddTokenToRequest(RestRequest request)
        {
            // Read on every call, so a token refreshed after this object was built is picked up;
            // nothing is added when it is blank.
            string accessToken = TokenManager.Inst.GetAccessToken();
            if (!string.IsNullOrWhiteSpace(accessToken))
            {
                request.AddHeader("access-token", accessToken);
            }
        }

        #region Post

        public async Task<T> PostAsFormDataAsync<T>(string url, object obj, CancellationToken cancellationToken = default)
        {
            var request = new RestRequest(url, Method.POST);
            // AddObject turns the object's properties into parameters, which a POST sends as form
            // fields.
            request.AddObject(obj);
            return await ExecuteAsync<T>(request, cancellationToken: cancellationToken).ConfigureAwait(false);
        }

        public T Post<T>(string url)
        {
            var request = new RestRequest(url, Method.POST);
            return Execute<T>(request);
        }

        public IRestResponse Post(string url)
        {
            var request = new RestRequest(url, Method.POST);
            return Execute(request);
        }

        public T PostAsFormData<T>(string url, object obj)
        {
            var request = new RestRequest(url, Method.POST);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return Execute<T>(request);
        }

        public async Task<T> PostAsFormDataAsync<T>(string url, Dictionary<string, string> dic, CancellationToken cancellationToken = default)
        {
            var request = new RestRequest(url, Method.POST);
            // The dictionary must not be null, since it is enumerated directly; each entry becomes
            // one form field.
            foreach (var item in dic)
            {
                request.AddParameter(item.Key, item.Value);
            }
            return await ExecuteAsync<T>(request, cancellationToken).ConfigureAwait(false);
        }

        public async Task<T> PostAsJsonAsync<T>(string url, object obj, CancellationToken cancellationToken = default)
        {
            var request = new RestRequest(url, Method.POST);
            if (obj != null)
            {
                request.AddJsonBody(obj);
            }
            return await ExecuteAsync<T>(request, cancellationToken).ConfigureAwait(false);
        }

        public async Task<T> PostAsTextAsync<T>(string url, string text, CancellationToken cancellationToken = default)
        {
            var request = new RestRequest(url, Method.POST);
            // With ParameterType.RequestBody the name is used as the content type, so the text is
            // sent as a raw text/plain body.
            request.AddParameter("text/plain", text, ParameterType.RequestBody);
            return await ExecuteAsync<T>(request, cancellationToken).ConfigureAwait(false);
        }

        public T PostAsJson<T>(string url, object obj)
        {
            var request = new RestRequest(url, Method.POST);
            request.AddJsonBody(obj);
            return Execute<T>(request);
        }

        public IRestResponse PostAsJson(string url, object obj)
        {
            var request = new RestRequest(url, Method.POST);
            request.AddJsonBody(obj);
            return Execute(request);
        }

        public T PostAsText<T>(string url, string text)
        {
            var request = new RestRequest(url, Method.POST);
            request.AddParameter("text/plain", text, ParameterType.RequestBody);
            return Execute<T>(request);
        }
        #endregion

        #region Get
        public async Task<T> GetAsync<T>(string url, object obj = null, CancellationToken cancellationToken = default)
        {
            // No method is given, so this is a GET and the object's properties become query-string
            // parameters.
            var request = new RestRequest(url);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return await ExecuteAsync<T>(request, cancellationToken).ConfigureAwait(false);
        }

        public async Task<T> GetAsync<T>(string url, Dictionary<string, string> dic, CancellationToken cancellationToken = default)
        {
            var request = new RestRequest(url);
            // The dictionary must not be null; each pair becomes a query parameter.
            foreach (var item in dic)
            {
                request.AddParameter(item.Key, item.Value);
            }
            return await ExecuteAsync<T>(request, cancellationToken).ConfigureAwait(false);
        }

        public T Get<T>(string url, object obj = null)
        {
            var request = new RestRequest(url);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return Execute<T>(request);
        }

        public IRestResponse Get(string url, object obj = null)
        {
            var request = new RestRequest(url);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return Execute(request);
        }

        public async Task<IRestResponse> GetAsync(string url, Dictionary<string, string> cookies, object obj = null, CancellationToken cancellationToken = default)
        {
            var request = new RestRequest(url);
            // Cookie values pass through AddCookies, which escapes commas.
            if (cookies != null)
            {
                request.AddCookies(cookies);
            }
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return await ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
        }
        #endregion

        #region Put
        public async Task<IRestResponse> PutAsync(string url, object obj = null, CancellationToken cancellationToken = default)
        {
            // For PUT, AddObject parameters are sent as form fields rather than in the query
            // string.
            var request = new RestRequest(url, Method.PUT);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return await ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
        }

        public async Task<T> PutAsync<T>(string url, object obj = null, CancellationToken cancellationToken = default)
        {
            var request = new RestRequest(url, Method.PUT);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return await ExecuteAsync<T>(request, cancellationToken).ConfigureAwait(false);
        }
        #endregion

        #region Delete
        public async Task<IRestResponse> DeleteAsync(string url, object obj = null, CancellationToken cancellationToken = default)
        {
            // The same pattern for DELETE; the non-generic version returns the raw response so
            // callers can inspect the status.
            var request = new RestRequest(url, Method.DELETE);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return await ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
        }
        public async Task<T> DeleteAsync<T>(string url, object obj = null, CancellationToken cancellationToken = default)
        {
            var request = new RestRequest(url, Method.DELETE);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return await ExecuteAsync<T>(request, cancellationToken).ConfigureAwait(false);
        }

        public T Delete<T>(string url, object obj = null)
        {
            var request = new RestRequest(url, Method.DELETE);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return Execute<T>(request);
        }
        #endregion

        #region Download
        /// <summary>
        /// Static and built on a fresh RestClient with no base URL, so url must be absolute. It
        /// sends no default headers and no token, has no timeout set, and is not logged.
        /// </summary>
        public static async Task<byte[]> DownloadAsync(string url, object obj = null)
        {
            var request = new RestRequest(url);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            // DownloadData is synchronous, so Task.Run moves it off the calling thread.
            var data = await Task.Run(() => new RestClient().DownloadData(request)).ConfigureAwait(false);
            return data;
        }
        #endregion

        private async Task<T> ExecuteAsync<T>(RestRequest request, CancellationToken cancellationToken = default)
        {
            if (WithToken)
            {
                // The token is added before timing starts, so the measured time covers only the
                // request.
                AddTokenToRequest(request);
            }

            var sw = Stopwatch.StartNew();

            // Data is deserialized by Json.NET into T as part of this call, so the elapsed time
            // includes deserialization.
            var response = await Client.ExecuteAsync<T>(request, cancellationToken).ConfigureAwait(false);

            sw.Stop();

            // The returned task is not awaited, so the caller gets its result without waiting for
            // logging or statistics.
            LogRequestAsync(Client, request, response, sw.ElapsedMilliseconds).ConfigureAwait(false);

            // Only the deserialized body is returned; the status code and error details reach the
            // logger but not the caller.
            return response.Data;
        }

        private async Task<IRestResponse> ExecuteAsync(RestRequest request, CancellationToken cancellationToken = default)
        {
            if (WithToken)
            {
                AddTokenToRequest(request);
            }

            var sw = Stopwatch.StartNew();

            var response = await Client.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);

            sw.Stop();

            // Same flow as the generic version, but the full response is returned so status and
            // content stay visible.
            LogRequestAsync(Client, request, response, sw.ElapsedMilliseconds).ConfigureAwait(false);

            return response;
        }

        private T Execute<T>(RestRequest request)
        {
            if (WithToken)
            {
                AddTokenToRequest(request);
            }

            var sw = Stopwatch.StartNew();

            // This blocks the calling thread for up to the 20-second timeout.
            var response = Client.Execute<T>(request);

            sw.Stop();

            LogRequestAsync(Client, request, response, sw.ElapsedMilliseconds).ConfigureAwait(false);

            return response.Data;
        }

        private IRestResponse Execute(RestRequest request)
        {
            if (WithToken)
            {
                AddTokenToRequest(request);
            }

            var sw = Stopwatch.StartNew();

            var response = Client.Execute(request);

            sw.Stop();

            LogRequestAsync(Client, request, response, sw.ElapsedMilliseconds).ConfigureAwait(false);

            return response;
        }

        /// <summary>
        /// Runs on the thread pool so that string building and serialization stay off the request
        /// path.
        /// </summary>
        private async Task LogRequestAsync(RestClient client, RestRequest request, IRestResponse response, long elapsedMilliseconds)
        {
            await Task.Run(() =>
            {
                LogDebugAction?.Invoke($"BaseUrl：{client.BaseUrl}， Resource：{request.Resource}，Spent（ms）：{elapsedMilliseconds}");
                var url = client.BaseUrl + request.Resource;
                // onSuccess is called for every response, failed ones included, before the failure
                // branch below runs.
                ApiStatisticsHelper.Inst.onSuccess(url, elapsedMilliseconds, response.StatusCode);

                if (!response.IsSuccessful)
                {
                    try
                    {
                        // The access-token parameter is filtered out before serialization, so the
                        // token is not written into the error log.
                        LogErrorAction?.Invoke($"请求出错。BaseUrl：{client.BaseUrl}, Resource：{request.Resource}，Method：{request.Method}，" +
                        $"Parameters：{JsonConvert.SerializeObject(request.Parameters.FindAll(p => p.Name != "access-token"))}，Body：{JsonConvert.SerializeObject(request.Body)}，Timeout：{request.Timeout}，" +
                        $"ResponseUri：{response.ResponseUri}，StatusCode：{response.StatusCode}，ErrorMessage：{response.ErrorMessage}，Content：{response.Content}",
                        response.ErrorException);
                        ApiStatisticsHelper.Inst.onError(url, response.ErrorException, response.StatusCode);
                    }
                    catch (Exception e)
                    {
                        // If building the message throws, that exception is logged and reported
                        // with HttpStatusCode.NotFound in place of the response status.
                        LogErrorAction?.Invoke($"{e.Message}", e);
                        ApiStatisticsHelper.Inst.onError(url, e, HttpStatusCode.NotFound);
                    }

                }
            });
        }
    }

    /// <summary>
    /// 接口类型：备课接口（REST）或教学接口（TEACHING）
    /// </summary>
    public enum ApiType
    {
        /// <summary>
        /// Default value 0, which RestSharpUtil.ApiType keeps unless the three-argument constructor
        /// sets it.
        /// </summary>
        REST,
        TEACHING
    }

    public static class RestRequestExtension
    {
        // REQ: CommonRequest [AddCookie]追加cookie时, 不能有特殊字符(尤其是逗号)(原理 => CommonRequest.AddCookie ⇒ ParametersBase.AddOrUpdateParameter)
        public static void AddCookies(this RestRequest restRequest, Dictionary<string, string> cookies)
        {
            foreach (var item in cookies)
            {
                // Only commas are replaced; for example, "a,b" is sent as "a%2cb".
                restRequest.AddCookie(item.Key, item.Value.Replace(",", "%2c"));
            }
        }
    }
}
