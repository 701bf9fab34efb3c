/*
 * Holds the signed-in teacher's session as a singleton that can be replaced. InitToken gives the
 * OAuth token to the shared token manager, then loads the user's details and their service
 * entitlements into the profile properties, Teacher and UserAsset. App.IsLecture chooses how
 * entitlements are loaded: the lecture path reads the asset overview, the learn beans and the
 * client benefit end time, while the other path derives an authority level from the product list.
 * TeacherId and TeacherName raise PropertyChanged when their value changes. Sign-out replaces Inst
 * with a blank instance and clears browser cookies, and LogoutAsync also calls the logout
 * endpoint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CefSharp;
using JalleRen.Core;
using JalleRen.Core.Enums;
using JalleRen.Core.Exceptions;
using JalleRen.Core.Helpers;
using JalleRen.Core.Managers;
using JalleRen.Core.Model.Account;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using AlneTro.Core.Helpers;
using AlneTro.Model.Account;
using AlneTro.Model.CreateCurricum;
using Newtonsoft.Json;
using RestSharp;

namespace AlneTro.Core
{
    public class Account
    {
        private const string LogoutUrl = "https://sso.example/logout";
        /// <summary>
        /// Sent as the OAuth client credentials with every refresh request.
        /// </summary>
        private const string ClientId = "YOUR_CLIENT_ID";
        private const string ClientSecret = "YOUR_CLIENT_SECRET";

        /// <summary>
        /// AccessToken reads from this manager, and InitToken registers the refresh callback on it.
        /// </summary>
        private readonly TokenManager tokenManager = TokenManager.Inst;

        /// <summary>
        /// Cache for GetUserServiceAsync; null means it has not loaded yet or the last load failed.
        /// </summary>
        private List<JalleRen.Core.Model.UserService.UserService> userServices;

        private string _teacherId;
        private string _teacherName;

        public string MivevoUsername { get; set; }

        public string MivevoPassword { get; set; }

        /// <summary>
        /// Replaced by UserSignOut, so code that holds an earlier reference keeps the old user's
        /// data.
        /// </summary>
        public static Account Inst { get; private set; } = new Account();

        public string TeacherId
        {
            get => _teacherId;
            set
            {
                if (_teacherId != value)
                {
                    _teacherId = value;
                    // PropertyChanged starts as an empty delegate, so it can be raised without a
                    // null check.
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(TeacherId)));
                }
            }
        }

        public string TeacherName
        {
            get => _teacherName;
            set
            {
                if (_teacherName != value)
                {
                    _teacherName = value;
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(TeacherName)));
                }
            }
        }

        public string UserMivevoId { get; set; }

        public string OrganizationName { get; set; }

        public string Phone { get; set; }

        public string PhotoUrl { get; set; }

        public TeacherDetail Teacher { get; set; }

        public UserAssetOverview UserAsset { get; set; }

        /// <summary>
        /// Needs Teacher to be set by GetCurrentUser first; reading it before then throws.
        /// </summary>
        public List<TeachingClass> TeachingClasses => Teacher.TeachingClasses;

        /// <summary>
        /// 当前科目和学段下的授课班级
        /// </summary>
        public List<TeachingClass> CurrTeachingClasses
        {
            get
            {
                // Keeps classes whose StageId equals the input's and that list at least one
                // subject with the input's SubjectId; a class at the right stage that teaches only
                // other subjects is dropped.
                var input = ModelDataCache.Inst.CreateCurricumInput;
                if (TeachingClasses != null && TeachingClasses.Any())
                    return TeachingClasses.Where(s => s.Subjects.Any(o => o.SubjectId == input.SubjectId) &&
                                                      s.StageId.Equals(input.StageId)).ToList();
                return new List<TeachingClass>();
            }
        }

        public List<GradeAdminInfo> GradeAdminInfos => Teacher.GradeAdminInfos;

        public string AccessToken => tokenManager.GetAccessToken();

        /// <summary>
        /// Order matters: UserAsset must exist before GetCurrentUserServices writes authority
        /// fields into it, the token manager must be initialised before those requests read
        /// AccessToken, and GetCurrentUser must run first so the final UserName can use
        /// TeacherName.
        /// </summary>
        public void InitToken(Token token)
        {
            App.Log.Info($"初始化Token，有效期：{token.ExpiresIn}");
            UserAsset = new UserAssetOverview();
            // RefreshOauthTokenAsync is passed as the callback the token manager uses to renew the
            // token.
            tokenManager.Init(token.AccessToken, token.RefreshToken, token.ExpiresIn, RefreshOauthTokenAsync);
            GetCurrentUser();
            GetCurrentUserServices();
        }

        /// <summary>
        /// Posts a refresh_token grant as form data through the client built without a token, and
        /// returns the parsed Token.
        /// </summary>
        private async Task<Token> RefreshOauthTokenAsync(string refreshToken)
        {
            var body = new Dictionary<string, string>
            {
                { "grant_type", "refresh_token" },
                { "client_id", ClientId },
                { "client_secret", ClientSecret },
                { "refresh_token", refreshToken }
            };
            try
            {
                var token = await ApiClientHelper.DefaultRestSharpUtilWithoutToken
                    .PostAsFormDataAsync<Token>("/ibook/oauth/token", body).ConfigureAwait(false);
                App.Log.Debug($"刷新token，有效期：{token?.ExpiresIn}");
                return token;
            }
            catch (Exception e)
            {
                App.Log.Debug($"刷新token失败，{e.Message}", e);
                // Any exception is logged at debug level and turned into a null result instead of
                // being rethrown.
                return null;
            }
        }

        /// <summary>
        /// Synchronous call; it throws when there is no response or the body is unsuccessful or
        /// empty, and every assignment comes after those checks, so a failure leaves the earlier
        /// profile values unchanged.
        /// </summary>
        private void GetCurrentUser()
        {
            var result = ApiClientHelper.DefaultRestSharpUtil
                .Get<ResponseResult<TeacherDetail>>("ibook/api/user/current-user/details");
            if (result == null) throw new Exception("获取用户信息异常");
            if (!result.BizSuccess || result.Body == null)
                throw new Exception(StringSplicing(new List<string>
                    { "获取用户信息异常", result.Message }));
            MivevoUsername = result.Body.Username;
            MivevoPassword = result.Body.InitPassword;
            TeacherId = result.Body.Id;
            TeacherName = result.Body.Name;
            UserMivevoId = result.Body.MivevoId;
            OrganizationName = result.Body.OrganizationName;
            Phone = result.Body.Phone;
            PhotoUrl = result.Body.AvatarUrl;
            // Teacher must be set before SetTeachingGrades, which changes its classes in place.
            Teacher = result.Body;
            SetTeachingGrades(Teacher);
        }

        public void GetCurrentUserServices()
        {
            // Both branches send the current access token as the access_token parameter.
            var requestParams = new { access_token = AccessToken }; // app/客户端登录
            if (App.IsLecture)
            {
                // 通过资产详情接口获取用户信息
                var userAssetResult = ApiClientHelper.LectureRestSharpUtil
                    .Get<ResponseResult<UserAssetOverview>>("ibook/api/vip/member/uc/asset-overview", requestParams);
                if (userAssetResult == null) throw new Exception("获取用户资产异常");
                if (!userAssetResult.BizSuccess || userAssetResult.Body == null)
                    throw new Exception(StringSplicing(new List<string>
                        { "获取用户资产异常", userAssetResult.Message }));
                // Lecture mode replaces the UserAsset created in InitToken with the server's
                // object.
                UserAsset = userAssetResult.Body;

                // 通过学豆查询接口获取学豆
                var learnBeanResult = ApiClientHelper.LectureRestSharpUtil
                    .Get<ResponseResult<string>>("ibook/api/activity/reward/my-learn-bean", requestParams);
                if (learnBeanResult == null) throw new Exception("获取用户学豆异常");
                if (!learnBeanResult.BizSuccess)
                    throw new Exception(StringSplicing(new List<string>
                        { "获取用户学豆异常", learnBeanResult.Message }));
                // An empty learn-bean body keeps whatever value came with the asset overview.
                if (!string.IsNullOrEmpty(learnBeanResult.Body)) UserAsset.LearnBean = learnBeanResult.Body;

                // Runs last in this branch, so it compares against the VipEndTime that the asset
                // overview supplied.
                GetClientServices();
            }
            else
            {
                // 通过用户授权查询个人/机构产品列表 接口获取用户信息
                var userAuthoritiesResult = ApiClientHelper.DefaultRestSharpUtil
                    .Get<ResponseResult<List<JalleRen.Core.Model.UserService.UserService>>>("ibook/api/personal/product-details", requestParams);
                if (userAuthoritiesResult == null) throw new Exception("获取用户权限异常");
                if (!userAuthoritiesResult.BizSuccess || userAuthoritiesResult.Body == null)
                    throw new Exception(StringSplicing(new List<string>
                        { "获取用户权限异常", userAuthoritiesResult.Message }));
                // Reset first so a user with neither product ends up NoPermission rather than keeping
                // an old value.
                UserAsset.UserAuthorityType = AuthorityType.NoPermission;
                // EKT_HDB is checked before EKT_CXB, so a user holding both gets Senior.
                var userAuthority = userAuthoritiesResult.Body.FirstOrDefault(u =>
                    u?.EktProductEnum is not null && u.EktProductEnum.Equals("EKT_HDB"));
                if (userAuthority is not null)
                {
                    UserAsset.UserAuthorityType = AuthorityType.Senior;
                    UserAsset.VipEndTime = userAuthority.EndDate;
                }
                else
                {
                    userAuthority = userAuthoritiesResult.Body.FirstOrDefault(u =>
                    {
                        return u?.EktProductEnum is not null && u.EktProductEnum.Equals("EKT_CXB");
                    });
                    if (userAuthority is not null)
                    {
                        UserAsset.UserAuthorityType = AuthorityType.Normal;
                        UserAsset.VipEndTime = userAuthority.EndDate;
                    }
                }
            }

            // The display name falls back to the login username, so an empty TeacherName with
            // MivevoUsername set shows the username.
            UserAsset.UserName = string.IsNullOrEmpty(TeacherName) ? MivevoUsername : TeacherName;
        }

        /// <summary>
        /// 获取用户客户端服务
        /// </summary>
        public void GetClientServices()
        {
            // Reads the client benefit end time as a nullable number, which can raise the user
            // level and extend VipEndTime; a null response changes nothing.
            const string baseUrl = "/ibook/api/activity/client-benefit-expire";
            var requestParams = new { access_token = AccessToken };
            var clientBenefitResult =
                ApiClientHelper.LectureRestSharpUtil.Get<ResponseResult<double?>>(baseUrl, requestParams);
            if (clientBenefitResult != null)
            {
                if (clientBenefitResult == null) throw new Exception("获取用户客户端服务异常");
                if (!clientBenefitResult.BizSuccess)
                    throw new Exception(StringSplicing(new List<string>
                        { "获取用户客户端服务异常", clientBenefitResult.Message }));

                // Example: if the benefit ends at 2000 and VipEndTime is 1500, the level rises to
                // at least Personal and the end time becomes 2000. The cast drops any fractional part.
                if (clientBenefitResult.Body.HasValue && UserAsset.VipEndTime.HasValue &&
                    clientBenefitResult.Body.Value >
                    UserAsset.VipEndTime.Value) // 客户端特权的时间以服务的时间为准
                {
                    if (UserAsset.UserLevelNew < UserLevelType.Personal)
                        UserAsset.UserLevelNew = UserLevelType.Personal;
                    UserAsset.VipEndTime = (long)clientBenefitResult.Body.Value;
                }
                else if (clientBenefitResult.Body.HasValue && !UserAsset.VipEndTime.HasValue)
                {
                    // When there is no VipEndTime, any benefit value sets the level to Personal
                    // and becomes the end time; a benefit at or below an existing end time leaves
                    // both unchanged.
                    UserAsset.UserLevelNew = UserLevelType.Personal;
                    UserAsset.VipEndTime = (long)clientBenefitResult.Body.Value;
                }
            }
        }

        public void UserSignOut()
        {
            // The new instance has no profile, Teacher or UserAsset; the token manager is not
            // touched here.
            Inst = new Account();
            // DeleteCookies with no arguments clears every cookie in the global store.
            Cef.GetGlobalCookieManager().DeleteCookies();
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        /// <returns></returns>
        public async Task LogoutAsync()
        {
            // Cookies for the logout URL, including HttpOnly ones, are read before any deletion
            // starts so they can be sent with the logout call.
            var cookies = await Cef.GetGlobalCookieManager().VisitUrlCookiesAsync(LogoutUrl, true).ConfigureAwait(false);
            var cookiesDic = new Dictionary<string, string>();
            // Two cookies with the same name make Add throw.
            foreach (var cookie in cookies) cookiesDic.Add(cookie.Name, cookie.Value);
            var logoutRequestTask =
                ApiClientHelper.DefaultRestSharpUtil.GetAsync(LogoutUrl, cookiesDic); // 调用cas登出接口
            // Started without awaiting, so it runs while the logout request is still pending.
            var deleteCookiesTask = DeleteLoginCookiesAsync(JalleRenUrl.ApiUrl + "/ibook/"); // 清除接口域下cookie
            // Logout-domain cookies are removed only when the logout request fails, and UT1 and
            // SESSION are kept.
            if (!(await logoutRequestTask.ConfigureAwait(false)).IsSuccessful)
                await DeleteLoginCookiesAsync(LogoutUrl, new[] { "UT1", "SESSION" })
                    .ConfigureAwait(false); // 清除登出域下cookie
            // Awaited last, so the method completes only after both cleanups have finished.
            await deleteCookiesTask.ConfigureAwait(false);
        }

        private async Task DeleteLoginCookiesAsync(string url, string[] excludeCookieNames = null)
        {
            var cookieManager = Cef.GetGlobalCookieManager();
            var loginCookies = await cookieManager.VisitUrlCookiesAsync(url, true).ConfigureAwait(false);
            // Deletes cookies one at a time; a null exclude list deletes every cookie for the URL.
            foreach (var cookie in loginCookies)
                if (excludeCookieNames == null || !excludeCookieNames.Contains(cookie.Name))
                    await cookieManager.DeleteCookiesAsync(url, cookie.Name).ConfigureAwait(false);
        }

        /// <summary>
        /// 为班级、班级下的课程设置延续初始化班级名称
        /// </summary>
        /// <param name="teacher"></param>
        private void SetTeachingGrades(TeacherDetail teacher)
        {
            teacher.TeachingClasses?.ForEach(teachClass =>
            {
                // Example: grade name "（高一）" plus class name "1班" gives "（高一）1班".
                teachClass.ClassFullName = teachClass.GradeName +
                                           teachClass
                                               .ClassName; //班级名称等于年级名称+班级名，如“（高一）1班”，故面向客户端的班级名称：“（高一）1班”

                teachClass.Subjects.ForEach(subject =>
                {
                    // Each subject gets its class's id and is unchecked, so later selection starts
                    // from nothing.
                    subject.ClassId = teachClass.ClassId;
                    subject.IsChecked = false;
                });
            });
        }

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #region 获取课程

        public async Task<List<JalleRen.Core.Model.UserService.UserService>> GetUserServiceAsync(
            bool isReload = false)
        {
            // A failed load stores null, so the next call retries even without isReload.
            if (isReload || userServices == null) userServices = await LoadUserServiceAsync();
            return userServices;
        }

        private async Task<List<JalleRen.Core.Model.UserService.UserService>> LoadUserServiceAsync()
        {
            var result = await ApiClientHelper.DefaultRestSharpUtil
                .GetAsync<ResponseResult<List<JalleRen.Core.Model.UserService.UserService>>>
                    ("ibook/api/personal/product-details").ConfigureAwait(false);
            // On any failure it logs and returns null: it logs the whole response as JSON when one
            // arrived, and a fixed message otherwise.
            if (result == null || !result.BizSuccess || result.Body == null)
            {
                if (result != null)
                    App.Log.Error(JsonConvert.SerializeObject(result));
                else
                    App.Log.Error("获取用户服务失败");
                return null;
            }

            return result.Body;
        }

        #endregion
        #region Tool Method

        /// <summary>
        /// 拼接返回结果的信息内容
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private string StringSplicing(List<string> list)
        {
            // Example: a message prefix with a null Message joins to "prefix,", and TrimEnd
            // removes the trailing comma, leaving "prefix".
            return string.Join(",", list)?.TrimEnd(',');
        }

        #endregion
    }
}
