/*
 * Wraps a single RestClient that has a 20-second timeout and Newtonsoft JSON serialization, and
 * exposes POST, GET, PUT and DELETE helpers. Each helper builds a RestRequest from the given URL
 * plus an optional object, dictionary, JSON or text payload. The request then goes to one of four
 * private executors, sync or async and typed or raw. These time the call, hand the request and
 * response to LogRequestAsync without awaiting it, and return either the deserialized body or the
 * whole IRestResponse. Default headers set through the header methods live on the shared client,
 * so they go out with every later request made through this instance. DownloadAsync is static and
 * uses a fresh client instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;

namespace Lecture.Update.Core.Helpers
{
    public class RestSharpUtil
    {
        /// <summary>
        /// The public setter lets callers replace the client; the header methods and executors use
        /// whatever instance is current.
        /// </summary>
        public RestClient Client { get; set; }
        /// <summary>
        /// Milliseconds: 20 * 1000 = 20000, i.e. 20 seconds per request.
        /// </summary>
        private const int DefaultTimeout = 20 * 1000;

        public RestSharpUtil()
        {
            CreateClient();
        }

        /// <summary>
        /// No BaseUrl is set here, so the url passed to each helper is the whole address unless a
        /// caller sets Client.BaseUrl.
        /// </summary>
        private void CreateClient()
        {
            Client = new RestClient
            {
                Timeout = DefaultTimeout
            };
            // Replaces RestSharp's built-in JSON serializer for both request bodies and response
            // deserialization.
            Client.UseNewtonsoftJson();//改变默认的序列化方式
        }

        public void AddDefaultHeader(string name, string value)
        {
            Client.AddDefaultHeader(name, value);
        }

        public void AddOrUpdateDefaultHeader(string name, string value)
        {
            Client.AddDefaultHeaders(new Dictionary<string, string> { [name] = value });
        }

        public void RemoveDefaultHeader(string name)
        {
            // Removes every default parameter with this name, whatever its type, not only headers,
            // by running RemoveWhen on the client's parameter list.
            Client.DefaultParameters.RemoveWhen(x => x.Name == name);
        }

        public void AddClientInfo(string clientInfo)
        {
            // An empty or null value leaves any existing client-info header untouched.
            if (!string.IsNullOrEmpty(clientInfo))
            {
                AddOrUpdateDefaultHeader("client-info", clientInfo);
            }
        }

        /// <summary>
        /// There is no empty-value check here, unlike AddClientInfo.
        /// </summary>
        public void AddClientVersionAndType(string clientType, string clientVersion)
        {
            AddOrUpdateDefaultHeader("client-version", clientVersion);
            AddOrUpdateDefaultHeader("client-type", clientType);
        }

        #region POST
        /// <summary>
        /// Post:异步非泛型访问API（使用FormData方式，url后带参数）
        /// </summary>
        /// <typeparam name="T">实体泛型</typeparam>
        /// <param name="url"></param>
        /// <param name="obj">object对象参数</param>
        /// <returns></returns>
        public async Task<T> PostAsFormDataAsync<T>(string url, object obj)
        {
            var request = new RestRequest(url, Method.POST);
            // AddObject turns each public property of obj into a GetOrPost parameter, which
            // RestSharp sends as form fields on a POST; e.g. new { a = 1, b = "x" } becomes
            // a=1&b=x.
            request.AddObject(obj); //自动转成k-v对
            return await ExecuteAsync<T>(request).ConfigureAwait(false);
        }


        /// <summary>
        /// Post:同步非泛型访问API（url后带参数）
        /// </summary>
        /// <typeparam name="T">实体泛型</typeparam>
        /// <param name="url"></param>
        /// <returns></returns>
        public T Post<T>(string url)
        {
            var request = new RestRequest(url, Method.POST);
            // There are no body or parameters, so the URL alone carries any arguments.
            return Execute<T>(request);
        }

        /// <summary>
        /// Post:同步非泛型访问API（url后带参数:IEnumerable）
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public IRestResponse Post(string url)
        {
            var request = new RestRequest(url, Method.POST);
            // Returns the raw response so the caller can inspect the status and content itself.
            return Execute(request);
        }

        /// <summary>
        /// Post:同步非泛型访问API（使用FormData方式，url后带参数）
        /// </summary>
        /// <typeparam name="T">实体泛型</typeparam>
        /// <param name="url"></param>
        /// <param name="obj">object对象参数</param>
        /// <returns></returns>
        public T PostAsFormData<T>(string url, object obj)
        {
            var request = new RestRequest(url, Method.POST);
            // A null obj posts no form fields instead of calling AddObject.
            if (obj != null)
            {
                request.AddObject(obj); //自动转成k-v对
            }
            return Execute<T>(request);
        }


        /// <summary>
        /// Post:异步非泛型访问API（使用FormData方式,url后带参数Dictionary）
        /// </summary>
        /// <typeparam name="T">实体泛型</typeparam>
        /// <param name="url"></param>
        /// <param name="dic">Dictionary参数</param>
        /// <returns></returns>
        public async Task<T> PostAsFormDataAsync<T>(string url, Dictionary<string, string> dic)
        {
            var request = new RestRequest(url, Method.POST);
            foreach (var item in dic)
            {
                // Each pair becomes a GetOrPost parameter, so an entry k = v is posted as the form
                // field k=v.
                request.AddParameter(item.Key, item.Value);
            }
            return await ExecuteAsync<T>(request).ConfigureAwait(false);
        }

        /// <summary>
        /// POST:访问API（使用Json方式,url不带参数）
        /// </summary>
        /// <typeparam name="T">实体泛型</typeparam>
        /// <param name="url"></param>
        /// <param name="obj">对象类型参数</param>
        /// <returns></returns>
        public async Task<T> PostAsJsonAsync<T>(string url, object obj)
        {
            var request = new RestRequest(url, Method.POST);
            if (obj != null)
            {
                // AddJsonBody serializes obj with the Newtonsoft serializer registered in
                // CreateClient; a null obj sends a POST with no body.
                request.AddJsonBody(obj);
            }
            return await ExecuteAsync<T>(request).ConfigureAwait(false);
        }

        /// <summary>
        /// Post:异步泛型访问API（带纯文本参数）
        /// </summary>
        /// <typeparam name="T">实体泛型</typeparam>
        /// <param name="url"></param>
        /// <param name="text">json结构的字符串参数</param>
        /// <returns></returns>
        public async Task<T> PostAsTextAsync<T>(string url, string text)
        {
            var request = new RestRequest(url, Method.POST);
            // With ParameterType.RequestBody the parameter name is used as the content type, so
            // the text goes out verbatim as a text/plain body rather than being serialized.
            request.AddParameter("text/plain", text, ParameterType.RequestBody);
            return await ExecuteAsync<T>(request).ConfigureAwait(false);
        }

        /// <summary>
        /// POST:访问API（使用Json方式,url不带参数）
        /// </summary>
        /// <typeparam name="T">实体泛型</typeparam>
        /// <param name="url"></param>
        /// <param name="obj">对象类型参数</param>
        /// <returns></returns>
        public T PostAsJson<T>(string url, object obj)
        {
            var request = new RestRequest(url, Method.POST);
            request.AddJsonBody(obj);
            return Execute<T>(request);
        }

        public IRestResponse PostAsJson(string url, object obj)
        {
            var request = new RestRequest(url, Method.POST);
            // Raw-response variant of PostAsJson<T>, for callers that need the status code.
            request.AddJsonBody(obj);
            return Execute(request);
        }

        /// <summary>
        /// Post:同步泛型访问API（带纯文本参数）
        /// </summary>
        /// <typeparam name="T">实体泛型</typeparam>
        /// <param name="url"></param>
        /// <param name="text">json结构的字符串参数</param>
        /// <returns></returns>
        public T PostAsText<T>(string url, string text)
        {
            var request = new RestRequest(url, Method.POST);
            request.AddParameter("text/plain", text, ParameterType.RequestBody);
            return Execute<T>(request);
        }
        #endregion


        #region GET
        /// <summary>
        /// GET：异步非泛型访问API（url后带参数object）
        /// </summary>
        /// <typeparam name="T">实体泛型</typeparam>
        /// <param name="url"></param>
        /// <param name="obj">object对象参数</param>
        /// <returns></returns>
        public async Task<T> GetAsync<T>(string url, object obj = null)
        {
            // When obj is omitted, the URL is sent exactly as given.
            var request = new RestRequest(url, Method.GET);
            if (obj != null)
            {
                // For GET, the parameters from AddObject go into the query string, e.g. new { id =
                // 5 } appends ?id=5.
                request.AddObject(obj); //自动转成k-v对
            }
            return await ExecuteAsync<T>(request).ConfigureAwait(false);
        }



        /// <summary>
        /// GET：异步非泛型访问API（url后带键值对参数）
        /// </summary>
        /// <typeparam name="T">实体泛型</typeparam>
        /// <param name="url"></param>
        /// <param name="dic">k-v对参数</param>
        /// <returns></returns>
        public async Task<T> GetAsync<T>(string url, Dictionary<string, string> dic)
        {
            var request = new RestRequest(url, Method.GET);
            foreach (var item in dic)
            {
                // Each pair is appended to the query string.
                request.AddParameter(item.Key, item.Value);
            }
            return await ExecuteAsync<T>(request).ConfigureAwait(false);
        }

        /// <summary>
        /// GET：同步非泛型访问API（url后带参数object）
        /// </summary>
        /// <typeparam name="T">实体泛型</typeparam>
        /// <param name="url"></param>
        /// <param name="obj">object对象参数</param>
        /// <returns></returns>
        public T Get<T>(string url, object obj = null)
        {
            // Synchronous counterpart of GetAsync<T>; the thread blocks until the response arrives
            // or the timeout expires.
            var request = new RestRequest(url, Method.GET);
            if (obj != null)
            {
                request.AddObject(obj); //自动转成k-v对
            }
            return Execute<T>(request);
        }

        public IRestResponse Get(string url, object obj = null)
        {
            var request = new RestRequest(url, Method.GET);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return Execute(request);
        }

        public async Task<IRestResponse> GetAsync(string url, Dictionary<string, string> cookies, object obj = null)
        {
            var request = new RestRequest(url, Method.GET);
            if (cookies != null)
            {
                // AddCookies encodes commas in cookie values; a null dictionary is skipped here
                // because AddCookies would throw on it.
                request.AddCookies(cookies);
            }
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return await ExecuteAsync(request).ConfigureAwait(false);
        }
        #endregion

        #region PUT
        /// <summary>
        /// Raw-response PUT; the properties of obj become GetOrPost parameters, as in the POST
        /// helpers.
        /// </summary>
        public async Task<IRestResponse> PutAsync(string url, object obj = null)
        {
            var request = new RestRequest(url, Method.PUT);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return await ExecuteAsync(request).ConfigureAwait(false);
        }

        /// <summary>
        /// Typed PUT; like the other async typed helpers, it yields default(T) unless the response
        /// is successful.
        /// </summary>
        public async Task<T> PutAsync<T>(string url, object obj = null)
        {
            var request = new RestRequest(url, Method.PUT);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return await ExecuteAsync<T>(request).ConfigureAwait(false);
        }
        #endregion

        #region DELETE
        public async Task<IRestResponse> DeleteAsync(string url, object obj = null)
        {
            var request = new RestRequest(url, Method.DELETE);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return await ExecuteAsync(request).ConfigureAwait(false);
        }


        public async Task<T> DeleteAsync<T>(string url, object obj = null)
        {
            var request = new RestRequest(url, Method.DELETE);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return await ExecuteAsync<T>(request).ConfigureAwait(false);
        }


        #endregion


        #region Download

        public static async Task<byte[]> DownloadAsync(string url, object obj = null)
        {
            // No Method is given, so RestRequest's default of GET is used.
            var request = new RestRequest(url);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            // DownloadData is synchronous, so it runs on a thread pool thread to keep the caller's
            // thread free.
            return await Task.Run(() =>
            {
                // A new client rather than Client: it has none of the default headers or the
                // 20-second timeout, and the call bypasses LogRequestAsync.
                var client = new RestClient();
                return client.DownloadData(request);
            }).ConfigureAwait(false);
        }
        #endregion




        #region Delete
        public T Delete<T>(string url, object obj = null)
        {
            // Synchronous typed DELETE; like the other callers of Execute<T>, it yields Data even
            // when the status is not a success.
            var request = new RestRequest(url, Method.DELETE);
            if (obj != null)
            {
                request.AddObject(obj);
            }
            return Execute<T>(request);
        }
        #endregion

        #region 执行方法
        /// <summary>
        /// 异步执行请求（返回实体）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="request"></param>
        /// <returns></returns>
        private async Task<T> ExecuteAsync<T>(RestRequest request)
        {
            // The stopwatch measures only the round trip, and its elapsed milliseconds go into the
            // debug log.
            var sw = Stopwatch.StartNew();
            var response = await Client.ExecuteAsync<T>(request).ConfigureAwait(false) ;
            sw.Stop();
            // Not awaited: logging runs on its own task, and the result is returned without
            // waiting for it.
            LogRequestAsync(Client, request, response, sw.ElapsedMilliseconds).ConfigureAwait(false);
            // An answer that is not a success (a 404 with a JSON body, say) is no T: the caller gets none.
            return response.IsSuccessful ? response.Data : default(T);
        }

        /// <summary>
        /// 异步执行请求（无返回）
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private async Task<IRestResponse> ExecuteAsync(RestRequest request)
        {
            var sw = Stopwatch.StartNew();
            var response = await Client.ExecuteAsync(request).ConfigureAwait(false);
            sw.Stop();
            LogRequestAsync(Client, request, response, sw.ElapsedMilliseconds).ConfigureAwait(false);
            // The raw response is returned whatever its status, so callers check IsSuccessful or
            // StatusCode themselves.
            return response;
        }

        /// <summary>
        /// 同步执行请求（泛型返回）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="request"></param>
        /// <returns></returns>
        private T Execute<T>(RestRequest request)
        {
            var sw = Stopwatch.StartNew();
            // Blocking call; the calling thread waits for up to the 20-second timeout.
            var response = Client.Execute<T>(request);
            sw.Stop();
            LogRequestAsync(Client, request, response, sw.ElapsedMilliseconds).ConfigureAwait(false);
            // Returns Data whether or not the call succeeded, unlike ExecuteAsync<T>, which gives
            // default(T) on failure.
            return response.Data;
        }

        /// <summary>
        /// 同步执行请求（无返回）
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private IRestResponse Execute(RestRequest request)
        {
            var sw = Stopwatch.StartNew();
            var response = Client.Execute(request);
            sw.Stop();
            LogRequestAsync(Client, request, response, sw.ElapsedMilliseconds).ConfigureAwait(false);
            return response;
        }

        /// <summary>
        /// 请求日志
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        /// <param name="response"></param>
        /// <param name="elapsedMilliseconds"></param>
        /// <returns></returns>
        private async Task LogRequestAsync(RestClient client, RestRequest request, IRestResponse response, long elapsedMilliseconds)
        {
            // Runs on the thread pool so that formatting and writing the log stays off the calling
            // thread.
            await Task.Run(() =>
            {
                App.Log.Debug(string.Format("BaseUrl：{0}， Resource：{1}，Spent（ms）：{2}", client.BaseUrl, request.Resource, elapsedMilliseconds));
                var httpUrl = client.BaseUrl?.ToString() + request.Resource;
                // Only failed requests, meaning a transport error or a non-success status, get the
                // full dump of parameters, body, status and content.
                if (!response.IsSuccessful)
                {
                    try
                    {
                        // Message layout: the request address and method, then the serialized
                        // parameters, body and timeout, then the response URI, status, error and
                        // content; ErrorException is attached when RestSharp caught one.
                        App.Log.Error(
                       string.Format("请求出错。BaseUrl：{0}, Resource：{1}，Method：{2}，", client.BaseUrl, request.Resource, request.Method) +
                       string.Format("Parameters：{0}，Body：{1}，Timeout：{2}，", JsonConvert.SerializeObject(request.Parameters), JsonConvert.SerializeObject(request.Body), request.Timeout) +
                       string.Format("ResponseUri：{0}，StatusCode：{1}，ErrorMessage：{2}，Content：{3}", response.ResponseUri, response.StatusCode, response.ErrorMessage, response.Content),
                       response.ErrorException);
                    }
                    catch (Exception ex)
                    {
                        // Serializing the request parameters or body can throw, and that failure
                        // is logged instead of escaping the task.
                        App.Log.Error(ex.Message ?? "", ex);
                    }
                }
            });
        }

        #endregion



    }
}
