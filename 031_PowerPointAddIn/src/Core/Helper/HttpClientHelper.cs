/*
 * Sends this add-in's calls to the lecture service's REST API with RestSharp and turns each reply
 * into a ResultWrapper. Session state lives in ThreadCache. CurrToken is created or updated by
 * GetToken and read by every authenticated call. GetCurrUserInfo fills CurrUser, its authority
 * flag and OrganizatioPermission, in that order. Get, Post and Put first run VerificationToken,
 * which refreshes a token that is near expiry, and then hand the request to Execute. A failure
 * that carries the exact login-expired message triggers one refresh-token request and one retry.
 * Login must run VerificationToken with credentials before GetCurrUserInfo, and HandleMessage
 * resets the session and opens the login dialog when it sees that same message.
 */
using Lecture.Model;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PowerPointAddIn.Model;
using PowerPointAddIn.Model.Result;
using PowerPointAddIn.Properties;
using PowerPointAddIn.Windows;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using JalleRen.Core.Model.Authority;
using JalleRen.Core.Model;
using Lecture.Model.Lecture;

namespace PowerPointAddIn.Core.Helper
{
    /// <summary>
    /// Http请求
    /// </summary>
    public class HttpClientHelper
    {
        /// <summary>
        /// Passed to RestClient.Timeout for every client created here. RestSharp reads it in
        /// milliseconds, so each call waits up to 10 seconds.
        /// </summary>
        public const int DefultTimeout = 10000;
        /// <summary>
        /// Base address for every RestClient here except the permission query, which reads
        /// AppSetting.Lecture directly. It is set once by the static constructor.
        /// </summary>
        private static string LectureUri { get; set; }

        /// <summary>
        /// 客户端-服务平台通信类
        /// </summary>
        static HttpClientHelper()
        {
            // The exception is logged and rethrown, so a failure here makes the type initializer
            // fail and every later use of HttpClientHelper throws TypeInitializationException.
            try
            {
                LectureUri = AppSetting.Lecture;
            }
            catch (Exception ex)
            {
                ThreadCache.LogInfo.Error("获取API地址", ex);
                throw ex;
            }
        }
        /// <summary>
        /// Checks the credentials together with the ticket and captcha text against the validate
        /// endpoint, without reading or storing any token. It maps the reply to a ResultWrapper
        /// whose Body is the parsed CaptchaVerifyResult.
        /// </summary>
        public static async Task<ResultWrapper<CaptchaVerifyResult>> Login_Verification( string username,string password,string ticket,string type,string verificationCode)
        {
            // A fresh client is built per call, so the headers and timeout set here apply only to
            // this request.
            var loginClient = new RestClient(LectureUri);
            loginClient.AddDefaultHeader("client-type", "beike");
            loginClient.AddDefaultHeader("client-info", "APP_VERSION_PPTADDIN_PC");
            loginClient.Timeout = DefultTimeout;
            // No method is given, so RestSharp sends a GET and the five parameters below travel as
            // query-string values.
            var loginRequest = new RestRequest("/ibook/user/validate");
            loginRequest.AddParameter("username", username);
            loginRequest.AddParameter("password", password);
            loginRequest.AddParameter("ticket", ticket);
            loginRequest.AddParameter("captchaType", type);
            loginRequest.AddParameter("captchaText", verificationCode);
            try
            {
                var loginResponse = await loginClient.ExecuteAsync(loginRequest).ConfigureAwait(false);
                // A transport-level error (no HTTP reply) gets exactly one more attempt with the
                // same request. Whatever the second attempt returns falls through to the status
                // checks.
                if (loginResponse.ResponseStatus == ResponseStatus.Error)//timeout
                {
                    loginResponse = await loginClient.ExecuteAsync(loginRequest).ConfigureAwait(false);
                }
                // Only a 200 reply is read as the ResponseResult envelope; any other status goes
                // to the error branch below.
                if (loginResponse.StatusCode == HttpStatusCode.OK)
                {
                    var okContent = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseResult<CaptchaVerifyResult>>(loginResponse.Content);

                    // An empty body or a JSON null body deserializes to null here and is reported
                    // as a plain login failure.
                    if (okContent == null)
                    {
                        return new ResultWrapper<CaptchaVerifyResult>(false, "登录失败");
                    }
                    // Success and Message from the initializer replace the constructor arguments.
                    // The parsed body is copied into the result.
                    return new ResultWrapper<CaptchaVerifyResult>(false, @"抱歉,处理您的请求时出错。")
                    {
                        Success = okContent.Success,
                        Message = okContent.Success ? "成功" : (string.IsNullOrEmpty(okContent.Message) ? "登录失败" : okContent.Message),
                        Body = okContent.Body
                    };
                }
                // Non-200 replies are logged with the resource path and raw body before the body
                // is inspected for a server message.
                ThreadCache.LogInfo.Error($@"调用接口返回失败：{loginRequest.Resource }; 返回的Content：{loginResponse.Content }", loginResponse.ErrorException);
                if (string.IsNullOrEmpty(loginResponse.Content))
                {
                    return new ResultWrapper<CaptchaVerifyResult>(false, "登录失败");
                }
                // Error replies are parsed with the ResultWrapper shape rather than
                // ResponseResult. A body that is not JSON throws and lands in the catch, which
                // gives the generic login failure.
                var content = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultWrapper<CaptchaVerifyResult>>(loginResponse.Content);
                // The server's message is shown when present, otherwise the fixed login-failed
                // text.
                string errMsg =string.IsNullOrEmpty( content.Message) ? @"登录失败" : content.Message;
                return new ResultWrapper<CaptchaVerifyResult>(false, @"抱歉,处理您的请求时出错。")
                {
                    Success = false,
                    Message = errMsg,
                    Body = content.Body
                };
            }
            catch (Exception ex)
            {
                // Any exception ends here with the fixed login-failed message and no Body.
                ThreadCache.LogInfo.Error(@"Login", ex);
                return new ResultWrapper<CaptchaVerifyResult>(false, @"抱歉,处理您的请求时出错。")
                {
                    Success = false,
                    Message = @"登录失败"
                };
            }
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static ResultWrapper<CaptchaVerifyResult> Login(string username, string password)
        {
            // Runs two steps in order. VerificationToken with the credentials comes first: a
            // password grant when no token is cached, otherwise a refresh only if the cached token
            // is near expiry. GetCurrUserInfo follows and needs the token just stored in
            // ThreadCache.CurrToken.
            try
            {
                ResultWrapper cheackToken = VerificationToken(username, password);

                if (!cheackToken.Success)
                {
                    return new ResultWrapper<CaptchaVerifyResult>(false, @"抱歉,处理您的请求时出错。")
                    {
                        Success = false,
                        Message = cheackToken.Message
                    };
                }
                // Blocks on the async user lookup. That lookup also fills ThreadCache.CurrUser,
                // the authority flag and the organization permissions before this line returns.
                ResultWrapper currUser = GetCurrUserInfo().Result;
                if (!currUser.Success)
                {
                    return new ResultWrapper<CaptchaVerifyResult>(false, @"抱歉,处理您的请求时出错。")
                    {
                        Success = false,
                        Message = currUser.Message
                    };
                }
                // No Body is set on success; the loaded user is kept in ThreadCache.CurrUser, not
                // in this result.
                return new ResultWrapper<CaptchaVerifyResult>(false, @"抱歉,处理您的请求时出错。")
                {
                    Success = true,
                    Message = "获取用户成功"
                };
            }
            catch (Exception ex)
            {
                // Exceptions from either step, including ones rethrown out of the blocking
                // .Result, become the fixed login-failed message.
                ThreadCache.LogInfo.Error(@"VerificationCodeLogin", ex);
                return new ResultWrapper<CaptchaVerifyResult>(false, @"抱歉,处理您的请求时出错。")
                {
                    Success = false,
                    Message = @"登录失败"
                };
            }
        }

        /// <summary>
        /// 得到当前登录用户信息
        /// </summary>
        /// <param name="isFirst"></param>
        /// <returns></returns>
        public static async Task<ResultWrapper> GetCurrUserInfo(bool isFirst = true)
        {
            // The access token goes in the access-token header; the ?. keeps a missing cached
            // token from throwing at this point.
            RestRequest request = new RestRequest("/ibook/bk/api/user/current-user");
            request.AddHeader("access-token", ThreadCache.CurrToken?.AccessToken);
            RestClient client = new RestClient(LectureUri);
            client.AddDefaultHeader("client-type", "beike");
            client.Timeout = DefultTimeout;

            IRestResponse response = await client.ExecuteAsync(request).ConfigureAwait(false);

            // Any non-200 status is handled before the body is parsed, so the JSON below is read
            // only from successful replies.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                ThreadCache.LogInfo.Error($@"GetCurrUserInfo，调用接口返回失败：{request.Resource }; 返回的StatusCode{response.StatusCode.ToString() }; Content：{response.Content }", response.ErrorException);
                // A 401 on the first attempt triggers one refresh-token request and one retry. The
                // retry passes isFirst false, so a second 401 ends with the login-expired message
                // instead of looping.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    if (isFirst)
                    {
                        RestRequest req = new RestRequest("/ibook/oauth/token", Method.POST);
                        // FormatUri turns the anonymous object's properties into parameters of
                        // this POST. time is the current local time formatted to the second.
                        FormatUri(req, new
                        {
                            grant_type = @"refresh_token",
                            client_id = AppSetting.Client_Id,
                            client_secret = AppSetting.Client_Secret,
                            refreshToken = ThreadCache.CurrToken.RefreshToken,
                            time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                        });
                        ThreadCache.LogInfo.Info(@"GetCurrUserInfo，重新调用获取Token接口");
                        // The refresh result is not inspected: the retry runs whether or not it
                        // succeeded, and with isFirst false a further 401 yields the login-expired
                        // result.
                        GetToken(req, false);
                        return GetCurrUserInfo(false).Result;
                    }
                    else
                    {
                        ThreadCache.LogInfo.Error(@"GetCurrUserInfo，登录已失效，请重新登录");
                        return new ResultWrapper(false, "登录已失效，请重新登录");

                    }
                }
                else
                {
                    // Other non-200 statuses get a generic fetch failure with no retry.
                    return new ResultWrapper(false, "获取用户信息失败");
                }
            }

            // A 200 body is read as ResultWrapper<CurrUserDto>, and its Success flag is checked
            // separately from the HTTP status.
            ResultWrapper<CurrUserDto> currUser = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultWrapper<CurrUserDto>>(response.Content);
            if (!currUser.Success)
            {
                return new ResultWrapper(false, "获取用户信息失败");
            }
            // CurrUser must be set before GetUserAuthority runs, because that method writes
            // IsEKTAuthority onto this object.
            ThreadCache.CurrUser = currUser.Body;
            GetUserAuthority();

            // Permissions load last. Their HTTP and parse errors are absorbed inside that method
            // by storing a default permission object.
            await GetPermissionByOrganizationId();
            return new ResultWrapper(true, "获取用户成功");
        }

        /// <summary>
        /// 根据机构ID查询可配置权限
        /// </summary>
        /// <returns></returns>
        public static async Task GetPermissionByOrganizationId()
        {
            // Starts with default flags, and the same object is stored in
            // ThreadCache.OrganizatioPermission on the non-200 path, after parsing, and when
            // parsing throws. Flags not found in the reply therefore keep their default values.
            OrganizatioPermissionDto organizatioPermission = new OrganizatioPermissionDto();
            RestRequest request = new RestRequest("/ibook/api/prepareLessons/organization-permission-configuration");
            // Unlike the header used elsewhere, the token is sent here as an access_token
            // parameter, which for this GET becomes a query-string value.
            request.AddParameter("access_token", ThreadCache.CurrToken.AccessToken);
            RestClient client = new RestClient(AppSetting.Lecture);
            client.AddDefaultHeader("client-type", "beike");
            client.Timeout = DefultTimeout;
            IRestResponse response = await client.ExecuteAsync(request).ConfigureAwait(false);
            if (response.StatusCode != HttpStatusCode.OK)
            {
                ThreadCache.LogInfo.Error($@"GetPermissionByOrganizationId，调用接口返回失败：{ request.Resource}; 返回的StatusCode{ response.StatusCode.ToString()}; Content：{ response.Content}", response.ErrorException);
                ThreadCache.OrganizatioPermission = organizatioPermission;
                return;
            }
            try
            {
                ResultWrapper<object> result = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultWrapper<object>>(response.Content);
                // A false Success is only logged; the body is still scanned below.
                if (!result.Success)
                {
                    ThreadCache.LogInfo.Error(response.ErrorMessage);
                }
                object data = result.Body;
                // Only an array body is read, and each entry needs status and permissionId. For
                // example, [{"permissionId":"TEACHER_RESOURCE","status":"true"}] sets IsResource
                // to true.
                if (data is JArray)
                {
                    foreach (JToken jToken in data as JArray)
                    {
                        // bool.TryParse accepts true or false in any letter case, including the
                        // True that a JSON boolean prints as. An entry whose status parses neither
                        // way is skipped, while a missing status or permissionId key throws and
                        // ends the loop in the catch.
                        if (bool.TryParse(jToken["status"].ToString(), out bool bol))
                        {
                            // The two permission ids are checked independently, and ids other than
                            // these two are ignored.
                            if (jToken["permissionId"].ToString().Equals("TEACHER_RESOURCE"))//备课资源
                            {
                                organizatioPermission.IsResource = bol;
                            }
                            if (jToken["permissionId"].ToString().Equals("TEACHER_QUESTION"))//我的题库
                            {
                                organizatioPermission.IsQuestion = bol;
                            }
                        }
                    }
                }
                // Logs the body as received, whether or not it was an array.
                ThreadCache.LogInfo.Info($@"查询机构权限为：{ JsonConvert.SerializeObject(result.Body)}");
                ThreadCache.OrganizatioPermission = organizatioPermission;
            }
            catch (Exception ex)
            {
                // Flags set by entries processed before the exception are kept in the stored
                // object.
                ThreadCache.OrganizatioPermission = organizatioPermission;
                ThreadCache.LogInfo.Error($@"获取机构权限报错", ex);
            }
        }

        /// <summary>
        /// 发送验证码
        /// </summary>
        /// <param name="phone"></param>
        /// <returns></returns>
        public static async Task<ResultWrapper> SendVerificationCode(string phone)
        {
            // The phone number becomes the last path segment; for example, phone 12345 gives
            // /ibook/sms/12345.
            string uri = "/ibook/sms/" + phone;

            RestClient client = new RestClient(LectureUri);
            client.AddDefaultHeader("client-type", "beike");
            client.Timeout = DefultTimeout;

            ThreadCache.LogInfo.Info($@"发送短信验证码。URL：{uri}");

            // A POST with no body and no token; only the client-type header is sent.
            RestRequest request = new RestRequest(uri, Method.POST);
            try
            {
                IRestResponse response = await client.ExecuteAsync(request).ConfigureAwait(false);
                // The reply body itself is the outcome. Convert.ToBoolean accepts only true or
                // false text, and any other text throws FormatException, which the catch reports
                // as a failed send.
                if (!string.IsNullOrEmpty(response.Content))
                {
                    bool isSuccess = Convert.ToBoolean(response.Content);
                    string desc = "发送短信验证码" + (isSuccess ? "成功" : "失败");
                    ThreadCache.LogInfo.Info(desc);
                    return new ResultWrapper(isSuccess, desc);
                }
            }
            catch (Exception ex)
            {
                ThreadCache.LogInfo.Error("发送短信验证码失败", ex);
                return new ResultWrapper(false, "发送短信验证码失败");
            }
            // An empty body also counts as a failed send.
            return new ResultWrapper(false, "发送短信验证码失败");
        }
        /// <summary>
        /// 获取用户权限
        /// </summary>
        public static void GetUserAuthority()
        {
            // Goes through the synchronous Get, so it performs the token check and may refresh the
            // token before asking.
            string uri = "/ibook/bk/api/app-common/user-max-authority";
            ResultWrapper<UserAuthority> rst = Get<UserAuthority>(uri, null);
            ThreadCache.LogInfo.Info($"获取用户最大权限：{rst}");
            // A null authority clears the flag rather than leaving an earlier value in place.
            UserAuthority authority = rst.Body;
            if (authority != null)
            {
                // Authority types whose numeric value is 3 or higher set the flag.
                // ThreadCache.CurrUser must already be non-null, which GetCurrUserInfo ensures by
                // setting it first.
                ThreadCache.CurrUser.IsEKTAuthority = (int)authority.Type >= 3;
            }
            else
                ThreadCache.CurrUser.IsEKTAuthority = false;
        }

        /// <summary>
        /// 格式化Url
        /// </summary>
        /// <param name="restRequest"></param>
        /// <param name="param"></param>
        private static void FormatUri(RestRequest restRequest, object param)
        {
            // Each public property of param becomes one request parameter named after the
            // property; for example, new { lectureId = 7 } adds lectureId=7. A null param adds
            // nothing. RestSharp places these in the query string for GET and in the form body for
            // POST and PUT.
            if (param != null)
            {
                Type type = param.GetType();
                foreach (PropertyInfo pi in type.GetProperties())
                {
                    restRequest.AddParameter(pi.Name, pi.GetValue(param));
                }
            }
        }

        /// <summary>
        ///  Get请求
        /// </summary>
        public static ResultWrapper<TResult> Get<TResult>(string uri, object param, bool isFirst = true, bool needAuth = true) where TResult : new()
        {
            // 验证Token
            ResultWrapper cheackToken = needAuth ? VerificationToken() : new ResultWrapper(true, "成功");
            // A failed token check returns its message without sending the request.
            if (!cheackToken.Success)
            {
                return new ResultWrapper<TResult>(false, "抱歉,处理您的请求时出错。")
                {
                    Success = false,
                    Message = cheackToken.Message
                };
            }
            RestRequest request = new RestRequest(uri);
            // The header value is read directly from ThreadCache.CurrToken, so a token must exist
            // even when needAuth is false.
            request.AddHeader("access-token", ThreadCache.CurrToken.AccessToken);
            FormatUri(request, param);
            // queryUri exists only for the log line. request.Parameters also holds the
            // access-token header, hence the filter that keeps token entries out of the logged
            // address.
            string queryUri = uri;
            foreach (Parameter queryParameter in request.Parameters.Where(s => s.Name != "access_token" && s.Name != "access-token"))
            {
                // The first parameter is joined with ? unless the uri already contains one, and
                // later ones use &. For example, /ibook/bk/api/lecture/info with lectureId 7 logs
                // /ibook/bk/api/lecture/info?lectureId=7.
                string Placeholder = queryUri.Contains("?") ? "&" : "?";
                queryUri = queryUri + Placeholder + queryParameter.Name + "=" + queryParameter.Value;
            }
            ThreadCache.LogInfo.Info($@"请求方式：Get，请求地址：{queryUri}");
            // Blocks on the async Execute, which itself produces the login-expired message when
            // the server answers 401.
            ResultWrapper<TResult> result = Execute<TResult>(request).Result;
            // Equivalent to "the call failed and its message is exactly the login-expired text".
            // Any other failure is returned as is, without a refresh.
            if (!(result.Success == true || result.Message != "登录已失效，请重新登录"))
            {
                // Only one refresh-and-retry happens: the recursive call passes isFirst false, so
                // a second expiry returns that result.
                if (isFirst)
                {
                    RestRequest req = new RestRequest("/ibook/oauth/token", Method.POST);
                    FormatUri(req, new
                    {
                        grant_type = @"refresh_token",
                        client_id = AppSetting.Client_Id,
                        client_secret = AppSetting.Client_Secret,
                        refreshToken = ThreadCache.CurrToken.RefreshToken,
                        time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    });
                    ThreadCache.LogInfo.Info(@"Get，重新调用获取Token接口");
                    GetToken(req, false);
                    return Get<TResult>(uri, param, false);
                }
                else
                {

                    return result;
                }
            }
            return result;

        }
        /// <summary>
        /// Get请求
        /// </summary>
        public static async Task<ResultWrapper<CaptchaVerifyResult>> GetResultAsync(string url,object param)
        {
            // An anonymous request with no token check and no access-token header; only
            // client-type is sent.
            var resultClient = new RestClient(LectureUri);
            resultClient.AddDefaultHeader("client-type", "beike");
            resultClient.Timeout = DefultTimeout;
            var restRequest = new RestRequest(url);
            FormatUri(restRequest, param);
           
            try
            {
                var resultResponse = await resultClient.ExecuteAsync(restRequest).ConfigureAwait(false);
                // The same single retry on a transport-level error as in Login_Verification.
                if (resultResponse.ResponseStatus == ResponseStatus.Error)//timeout
                {
                    resultResponse = await resultClient.ExecuteAsync(restRequest).ConfigureAwait(false);
                }
                if (resultResponse.StatusCode == HttpStatusCode.OK)
                {
                    if (string.IsNullOrEmpty(resultResponse.Content))
                    {
                        return new ResultWrapper<CaptchaVerifyResult>(false, "抱歉,处理您的请求时出错。");
                    }
                    // The JSON is parsed twice: first for the body shortcut, then as a typed
                    // ResultWrapper.
                    JObject jo = JObject.Parse(resultResponse.Content);
                    // A body field whose text is true in any case, such as {"body":true}, means
                    // success with no Body. Anything else must parse as a ResultWrapper with
                    // Success true and a non-null Body to be returned.
                    if (jo["body"] != null && jo["body"].ToString().ToLower().Equals("true"))
                    {
                        return new ResultWrapper<CaptchaVerifyResult>(true, "成功");
                    }
                    else
                    {
                        var re = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultWrapper<CaptchaVerifyResult>>(resultResponse.Content);
                        if (!re.Success || re.Body == null)
                        {
                            return new ResultWrapper<CaptchaVerifyResult>(false, "抱歉,处理您的请求时出错。");
                        }
                        else
                        {
                            return re;
                        }
                    }
                }
                // Non-200 replies are parsed as ResponseResult so the server's message reaches the
                // result; a non-JSON body throws into the catch below.
                ThreadCache.LogInfo.Error($@"调用失败：{restRequest.Resource}; 返回的Content：{resultResponse.Content}", resultResponse.ErrorException);
                if (string.IsNullOrEmpty(resultResponse.Content))
                {
                    return new ResultWrapper<CaptchaVerifyResult>(false, "抱歉,处理您的请求时出错。");
                }
                var content = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseResult<CaptchaVerifyResult>>(resultResponse.Content);
                return new ResultWrapper<CaptchaVerifyResult>(false, @"抱歉,处理您的请求时出错。")
                {
                    Success = false,
                    Message = content.Message
                };
            }
            catch (Exception ex)
            {
                ThreadCache.LogInfo.Error("GetResultAsync", ex);
                return new ResultWrapper<CaptchaVerifyResult>(false, @"抱歉,处理您的请求时出错。")
                {
                    Success = false
                };
            }
        }
        /// <summary>
        /// Post请求
        /// </summary>
        public static ResultWrapper<TResult> Post<TResult>(string uri, object param, DataFormat dataFormat,
            bool isFirst = true, bool isVerification = true) where TResult : new()
        {
            // With isVerification false the expiry check is skipped, so the request can go out
            // with no cached token at all.
            if (isVerification)
            {
                ResultWrapper cheackToken = VerificationToken();
                if (!cheackToken.Success)
                {
                    return new ResultWrapper<TResult>(false, @"抱歉,处理您的请求时出错。")
                    {
                        Success = false,
                        Message = cheackToken.Message
                    };
                }
            }
            RestRequest request = new RestRequest(uri, Method.POST);
            var token = ThreadCache.CurrToken;
            // The header is added only when a token is cached.
            if (token != null)
            {
                request.AddHeader("access-token", token.AccessToken);
            }
            // DataFormat.Json passes param, serialized to a JSON string, to AddJsonBody. Any other
            // format sends its properties as form parameters through FormatUri.
            if (dataFormat == DataFormat.Json)
            {
                var strjson = JsonConvert.SerializeObject(param);
                request.AddJsonBody(strjson);
                ThreadCache.LogInfo.Info($@"请求方式：Post，参数类型：{dataFormat.ToString()}请求地址：{uri},参数：{JsonConvert.SerializeObject(param)}");
            }
            else
            {

                FormatUri(request, param);
                // A log-only address in which every parameter is appended with &; for example, /x
                // with a=1 logs /x&a=1.
                string queryUri = uri;
                foreach (Parameter queryParameter in request.Parameters.Where(s => s.Name != "access_token" && s.Name != "access-token"))
                {
                    queryUri = queryUri + "&" + queryParameter.Name + "=" + queryParameter.Value;
                }
                ThreadCache.LogInfo.Info($@"请求方式：Post，参数类型：{dataFormat.ToString()}请求地址：{queryUri}");
            }
            ResultWrapper<TResult> result = Execute<TResult>(request).Result;

            // Same rule as in Get: only a failure carrying the exact login-expired message
            // triggers the single refresh and retry.
            if (!(result.Success == true || result.Message != "登录已失效，请重新登录"))
            {
                if (isFirst)
                {
                    RestRequest req = new RestRequest("/ibook/oauth/token", Method.POST);
                    // The refresh token comes from the token object captured before the request
                    // was sent.
                    FormatUri(req, new
                    {
                        grant_type = @"refresh_token",
                        client_id = AppSetting.Client_Id,
                        client_secret = AppSetting.Client_Secret,
                        refreshToken = token.RefreshToken,
                        time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    });
                    ThreadCache.LogInfo.Info(@"Post，重新调用获取Token接口");
                    GetToken(req, false);
                    return Post<TResult>(uri, param, dataFormat, false);
                }
                else
                {

                    return result;
                }
            }
            return result;

        }

        /// <summary>
        /// 上传
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="uri"></param>
        /// <param name="param"></param>
        /// <param name="dataFormat"></param>
        /// <param name="isFirst"></param>
        /// <returns></returns>
        public static ResultWrapper<TResult> Put<TResult>(string uri, object param, DataFormat dataFormat,
            bool isFirst = true, bool isVerification = true) where TResult : new()
        {
            if (isVerification)
            {
                ResultWrapper cheackToken = VerificationToken();
                if (!cheackToken.Success)
                {
                    return new ResultWrapper<TResult>(false, @"抱歉,处理您的请求时出错。")
                    {
                        Success = false,
                        Message = cheackToken.Message
                    };
                }
            }
            // plainUri keeps the address without the token, for logging and for the retry. The
            // retry then appends its own token to a clean address instead of after an earlier one.
            string plainUri = uri;
            var token = ThreadCache.CurrToken;
            if (token != null)
            {
                // For PUT the token travels as an access_token query value inside the resource,
                // not as a header; for example, /a/b becomes /a/b?access_token=<token>.
                uri = $"{uri}?access_token={token.AccessToken}";
            }

            RestRequest request = new RestRequest(uri, Method.PUT);

            if (dataFormat == DataFormat.Json)
            {
                var strjson = JsonConvert.SerializeObject(param);
                request.AddJsonBody(strjson);
                ThreadCache.LogInfo.Info($@"请求方式：Post，参数类型：{dataFormat.ToString()}请求地址：{plainUri},参数：{JsonConvert.SerializeObject(param)}");
            }
            else
            {
                FormatUri(request, param);
                string queryUri = plainUri;
                // Parameters added by FormatUri are appended to plainUri with & for the log line
                // only.
                foreach (Parameter queryParameter in request.Parameters.Where(s => s.Name != "access_token"))
                {
                    queryUri = queryUri + "&" + queryParameter.Name + "=" + queryParameter.Value;
                }
                ThreadCache.LogInfo.Info($@"请求方式：Post，参数类型：{dataFormat.ToString()}请求地址：{queryUri}");
            }
            ResultWrapper<TResult> result = Execute<TResult>(request).Result;

            // Same single refresh-and-retry rule as in Get and Post.
            if (!(result.Success == true || result.Message != "登录已失效，请重新登录"))
            {
                if (isFirst)
                {
                    RestRequest req = new RestRequest("/ibook/oauth/token", Method.POST);
                    FormatUri(req, new
                    {
                        grant_type = @"refresh_token",
                        client_id = AppSetting.Client_Id,
                        client_secret = AppSetting.Client_Secret,
                        refreshToken = token.RefreshToken,
                        time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    });
                    ThreadCache.LogInfo.Info(@"Post，重新调用获取Token接口");
                    GetToken(req, false);
                    // The retry passes plainUri and isVerification through, so the token appended
                    // above is not doubled.
                    return Put<TResult>(plainUri, param, dataFormat, false, isVerification);
                }
                else
                {

                    return result;
                }
            }
            return result;

        }

        /// <summary>
        /// 验证Token
        /// </summary>
        public static ResultWrapper VerificationToken(string username = "", string password = "")
        {
            // One request object is filled for either grant type; when no grant is needed it is
            // never sent.
            RestRequest request = new RestRequest("/ibook/oauth/token", Method.POST);
            // With no cached token only a password grant is possible, so both credentials are
            // required. Get, Post and Put call this with no arguments and therefore fail here
            // until a login has stored a token.
            if (ThreadCache.CurrToken == null)
            {
                if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                {
                    return new ResultWrapper(false, "获取Token失败");
                }
                FormatUri(request, new
                {
                    grant_type = @"password",
                    client_id = AppSetting.Client_Id,
                    client_secret = AppSetting.Client_Secret,
                    username = username,
                    password = password,
                    time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                });
            }
            else
            {
                // Adding 500 to the current value makes a token count as expired that much before
                // its real end, in the units returned by DateTimeHelper.GetNowTimeSecond. Example:
                // Time 1000 plus Expires 3600 gives 4600. At now 4200 the test 4600 <= 4700
                // refreshes; at now 4000 the test 4600 <= 4500 keeps the token.
                long nowTimestampSecond = DateTimeHelper.GetNowTimeSecond() + 500;//防止token已过期
                long oldTimestampSecond = ThreadCache.CurrToken.Time + ThreadCache.CurrToken.Expires;
                if (oldTimestampSecond <= nowTimestampSecond)
                {
                    // The refresh grant also carries username and password, which are empty
                    // strings when called without arguments.
                    FormatUri(request, new
                    {
                        grant_type = @"refresh_token",
                        client_id = AppSetting.Client_Id,
                        client_secret = AppSetting.Client_Secret,
                        username = username,
                        password = password,
                        refreshToken = ThreadCache.CurrToken.RefreshToken,
                        time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    });
                    ThreadCache.LogInfo.Warn(@"Token过期，重新调用获取Token接口");
                }
                else
                {
                    return new ResultWrapper(true, "成功");
                }
            }

            // byPassword is true only on the password-grant branch, because that is the branch
            // where CurrToken is null.
            return GetToken(request, ThreadCache.CurrToken == null);
        }

        /// <summary>
        /// 得到Token
        /// </summary>
        /// <returns></returns>
        public static ResultWrapper GetToken(RestRequest request, bool byPassword)
        {
            try
            {
                // A refresh needs a stored refresh token; an empty one yields the login-expired
                // message without contacting the server.
                if (!byPassword && string.IsNullOrEmpty(ThreadCache.CurrToken.RefreshToken))
                {
                    ThreadCache.LogInfo.Error(@"GetToken，登录已失效，请重新登录");
                    return new ResultWrapper(false, "登录已失效，请重新登录");
                }
                RestClient client = new RestClient(LectureUri);
                client.AddDefaultHeader("client-type", "beike");
                client.Timeout = DefultTimeout;
                ThreadCache.LogInfo.Info("开始调用获取Token接口，byPassword：" + byPassword.ToString() + "");
                // Runs synchronously, unlike the other calls here.
                IRestResponse response = client.Execute(request);
                ThreadCache.LogInfo.Info($@"结束调用获取Token接口：{response.StatusCode}");
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // A 200 body must be a JSON object with access_token, refresh_token and
                    // expires_in. A missing key throws and is caught below as a generic token
                    // failure.
                    var jsonContent = JsonConvert.DeserializeObject(response.Content);
                    if (jsonContent == null)
                    {
                        ThreadCache.LogInfo.Warn($@"获取Token失败:{response.Content}");
                        return new ResultWrapper(false, "获取Token失败");
                    }
                    // Re-parsing the deserialized value as a JObject means a non-object body, such
                    // as an array, throws into the catch.
                    JObject jo = JObject.Parse(jsonContent.ToString());
                    string accessToken = jo["access_token"].ToString();
                    string refreshToken = jo["refresh_token"].ToString();
                    int expires = jo["expires_in"].ToObject<int>();
                    // A first login creates the token holder, and a refresh updates the existing
                    // one in place, so later requests read the new values from
                    // ThreadCache.CurrToken.
                    if (ThreadCache.CurrToken == null)
                    {
                        ThreadCache.CurrToken = new CurrTokenDto();
                    }
                    // The issue time passed here is what VerificationToken later adds expires to
                    // when it decides whether to refresh.
                    ThreadCache.CurrToken.SetAccessToken(accessToken, refreshToken, expires, DateTimeHelper.GetNowTimeSecond().ToString());
                    return new ResultWrapper(true, "获取Token成功");
                }
                ThreadCache.LogInfo.Error($@"调用接口返回失败：{request.Resource }; 返回的Content：{response.Content }", response.ErrorException);

                var failJson = JsonConvert.DeserializeObject(response.Content);
                if (failJson == null)
                {
                    return new ResultWrapper(false, "获取Token失败");
                }
                JObject failJo = JObject.Parse(failJson.ToString());
                string failMsg = string.Empty;
                // error_description, when present, overrides message. With neither key, the
                // failure message is an empty string.
                if (failJo != null && failJo.ContainsKey("message"))
                {
                    failMsg = failJo["message"].ToString();
                }
                if (failJo != null)
                {
                    if (failJo.ContainsKey("error_description"))
                    {
                        failMsg = failJo["error_description"].ToString();
                    }
                    return new ResultWrapper(false, failMsg);

                }
                return new ResultWrapper(false, "获取Token失败");
            }
            catch (Exception ex)
            {
                ThreadCache.LogInfo.Error("GetToken出现异常", ex);
                return new ResultWrapper(false, "获取Token失败");
            }
        }

        /// <summary>
        /// 调用API接口，得到API返回实体类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="request"></param>
        /// <returns></returns>
        public async static Task<ResultWrapper<T>> Execute<T>(RestRequest request) where T : new()
        {
            // Shared by Get, Post and Put. It sends the prepared request and turns each outcome
            // into ResultWrapper<T>; exceptions become a failure whose message is the exception
            // text.
            RestClient client = new RestClient(LectureUri);
            client.AddDefaultHeader("client-type", "beike");
            client.Timeout = DefultTimeout;
            try
            {
                IRestResponse<T> response = await client.ExecuteAsync<T>(request).ConfigureAwait(false);
                // An empty body deserializes to null and gives the request-failed result before
                // the status is looked at. Even a 401 with an empty body therefore does not
                // produce the login-expired message.
                var jsonContent = JsonConvert.DeserializeObject(response?.Content);
                if (jsonContent == null)
                {
                    return  new ResultWrapper<T>(false, "请求失败");
                }
                // The body must be a JSON object here; an array or scalar makes Parse throw into
                // the catch.
                JObject jo = JObject.Parse(jsonContent.ToString());
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    ThreadCache.LogInfo.Error($@"调用接口返回失败：{ request.Resource}; 返回的Content：{ response.Content}", response.ErrorException);
                    // Get, Post and Put compare against the login-expired text produced here to
                    // decide on a refresh, and HandleMessage checks it too, so the strings must
                    // stay identical.
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        ThreadCache.LogInfo.Warn("Execute，登录已失效，请重新登录");
                        return new ResultWrapper<T>(false, "登录已失效，请重新登录");
                    }
                    else
                    {
                        // Other error statuses pass on the server's message field when present.
                        return new ResultWrapper<T>(false, jo != null && jo.ContainsKey("message") ? jo["message"].ToString() : "请求失败");
                    }
                }
                else
                {
                    // A 200 body with both success and body keys is read as the envelope, as in
                    // {"success":true,"body":{...}}. Any other object, such as {"id":1}, is read
                    // as T itself and reported as a success.
                    if (jo.ContainsKey("success") && jo.ContainsKey("body"))
                    {
                        return JsonConvert.DeserializeObject<ResultWrapper<T>>(response.Content);
                    }
                    else
                    {
                        return new ResultWrapper<T>(false, "抱歉,处理您的请求时出错。")
                        {
                            Success = true,
                            Body = JsonConvert.DeserializeObject<T>(response.Content)
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                ThreadCache.LogInfo.Error($@"调用接口异常：{ request.Resource}", ex);
                return  new ResultWrapper<T>(false, ex.ToString());
            }
        }

        /// <summary>
        /// 得到服务器版本
        /// </summary>
        /// <returns></returns>
        public static Tuple<string, string> GetServerVersion()
        {
            // No query parameters are sent. The empty dictionary and the 3000 argument go to
            // ValvoroUtil.GetFromUrlAsync as they stand.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            try
            {
                string json = ValvoroUtil.GetFromUrlAsync(LectureUri + "/ibook/app-version", parameters, null, 3000);
                // The reply must be a JSON object with code and url, and the tuple is (code, url).
                // A missing key or a non-JSON reply throws and returns two empty strings instead.
                JObject obj = JObject.Parse(json);

                return new Tuple<string, string>(obj["code"].ToObject<string>(), obj["url"].ToObject<string>());
            }
            catch (Exception ex)
            {
                ThreadCache.LogInfo.Error("调用最新版本API出错", ex);
                return new Tuple<string, string>(string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// 处理API错误提示
        /// </summary>
        /// <param name="rstState"></param>
        /// <param name="desc"></param>
        /// <returns></returns>
        public static bool HandleMessage(bool rstState, string desc)
        {
            // Returns false for a success, and for a login expiry whose reset and login dialog
            // completed. Returns true for every other failure and when the reset itself throws.
            if (rstState)
            {
                return false;
            }

            // An exact text match with the message that Execute, GetToken and GetCurrUserInfo
            // produce for an expired login.
            if (desc == "登录已失效，请重新登录")
            {
                try
                {
                    // Puts the ribbon back into its logged-out state before the session is
                    // cleared.
                    ThreadCache.Ribbon1.loginToggleButton.Label = "登录";
                    ThreadCache.Ribbon1.loginToggleButton.Image = Resources.notlogin;
                    ThreadCache.Ribbon1.saveButton.Visible = false;
                    ThreadCache.Ribbon1.button1.Visible = false;
                    ThreadCache.Ribbon1.button2.Visible = false;
                    ThreadCache.Ribbon1.button4.Visible = false;

                    ThreadCache.CurrUser = null;
                    ThreadCache.CurrSubject = null;
                    // With CurrToken cleared, the next VerificationToken call without credentials
                    // fails until the dialog logs in again.
                    ThreadCache.CurrToken = null;
                    RunTimeInfo info = ThreadCache.CurrRunTime;
                    if (info != null)
                    {
                        info.CurrLectureId = 0;
                        info.IsInitMain = false;
                    }
                    ThreadCache.DelRunTime();

                    // ShowDialog blocks until the login window closes, and the method returns
                    // false whatever that dialog's outcome.
                    LoginForm login = new LoginForm();
                    login.ShowDialog();
                    return false;
                }
                catch
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 根据备课Id得到备课信息
        /// </summary>
        /// <param name="lectureId"></param>
        /// <returns></returns>
        public static ResultWrapper<LectureInfo> GetLectureInfoById(long lectureId)
        {
            // Uses the authenticated Get, so lectureId becomes a query-string value and an expired
            // session is refreshed once.
            ResultWrapper<LectureInfo> rst = Get<LectureInfo>("/ibook/bk/api/lecture/info", new
            {
                lectureId = lectureId
            });
            // A successful reply with a null Body is also treated as a failure and keeps the
            // server's message.
            if (!rst.Success || rst.Body == null)
            {
                return new ResultWrapper<LectureInfo>(false, @"抱歉,处理您的请求时出错。")
                {
                    Success = false,
                    Message = rst.Message
                };
            }

            // Rebuilt with a fixed success message and the same Body.
            return new ResultWrapper<LectureInfo>(false, @"抱歉,处理您的请求时出错。")
            {
                Success = true,
                Message = "获取成功",
                Body = rst.Body
            };
        }

        /// <summary>
        /// 获取归档文件
        /// </summary>
        /// <param name="materialId"></param>
        /// <returns></returns>
        public static ResultWrapper<ArchiveDto> GetArchiveByMaterialId(int materialId)
        {
            // materialId is placed in the path rather than the query; for example, 42 gives
            // /ibook/resource/local-archive/42.
            var rst = Get<ArchiveDto>(string.Format("/ibook/resource/local-archive/{0}", materialId), null);
            // As in GetLectureInfoById, a null Body counts as a failure even when Success is true.
            if (!rst.Success  || rst.Body == null)
            {
                return new ResultWrapper<ArchiveDto>(false, @"抱歉,处理您的请求时出错。")
                {
                    Success = false,
                    Message = rst.Message
                };
            }
            // On success the Get result is returned unchanged, message included.
            return rst;
        }
    }
}
