// Stand-in for the product's web API: sign-in (account check, OAuth token, login record), the user's
// details, services, learn beans and client benefit, guides and the client version.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stubs.WebApi
{
    public partial class ApiServer
    {
        private void MapAccount()
        {
            Map("POST", "ibook/user/validate", ValidateAccount, anonymous: true);
            Map("POST", "ibook/oauth/token", Token, anonymous: true);
            Map("POST", "ibook/api/user/login-record", call => { LoginRecords.Add(call.User.Id); return Ok(); });
            Map("GET", "ibook/api/user/current-user/details", CurrentUser);
            Map("GET", "ibook/api/personal/product-details", call => Ok(call.User.Products));
            Map("GET", "ibook/api/vip/member/uc/asset-overview", AssetOverview);
            Map("GET", "ibook/api/activity/reward/my-learn-bean", call => Ok(call.User.LearnBeans.ToString()));
            Map("GET", "ibook/api/activity/client-benefit-expire", call => Ok(call.User.ClientBenefitEndDate));
            Map("GET", "ibook/api/guide/show", GuideShow);
            Map("GET", "ibook/version", LatestVersion, anonymous: true);
        }

        /// <summary>user id of each login recorded by the client (a sign-in with a saved refresh token)</summary>
        public List<string> LoginRecords { get; } = new List<string>();

        /// <summary>
        /// The account check before a password sign-in (username, password). This stand-in asks for no
        /// captcha, so a refusal carries none.
        /// </summary>
        private Reply ValidateAccount(Call call)
        {
            return Data.Users.Any(u => u.Username == call.Param("username") && u.Password == call.Param("password"))
                ? Ok()
                : Fail(1, "用户名或密码错误");
        }

        /// <summary>
        /// grant_type password (username, password; or the add-in's SMS sign-in, see SmsUser) or refresh_token (refresh_token, or refreshToken as the
        /// add-in sends it). A refresh token is good once.
        /// </summary>
        private Reply Token(Call call)
        {
            User user;
            switch (call.Param("grant_type"))
            {
                case "password":
                    user = Data.Users.FirstOrDefault(u => u.Username == call.Param("username") && u.Password == call.Param("password"))
                           ?? SmsUser(call.Param("username"), call.Param("password"));
                    if (user == null)
                    {
                        return OAuthError("invalid_grant", "Bad username or password");
                    }
                    break;
                case "refresh_token":
                    var refreshToken = call.Param("refresh_token") ?? call.Param("refreshToken");
                    if (refreshToken == null || !RefreshTokens.TryGetValue(refreshToken, out var userId))
                    {
                        return OAuthError("invalid_grant", "Invalid refresh token");
                    }
                    RefreshTokens.Remove(refreshToken);
                    user = Data.Users.First(u => u.Id == userId);
                    break;
                default:
                    return OAuthError("unsupported_grant_type", "Unsupported grant type: " + call.Param("grant_type"));
            }

            var token = new
            {
                access_token = Guid.NewGuid().ToString("N"),
                token_type = "bearer",
                refresh_token = Guid.NewGuid().ToString("N"),
                expires_in = Data.TokenLifetimeSeconds,
                scope = "all"
            };
            AccessTokens[token.access_token] = new Session { UserId = user.Id, ExpiresAt = DateTime.UtcNow.AddSeconds(Data.TokenLifetimeSeconds) };
            RefreshTokens[token.refresh_token] = user.Id;
            return new Reply(200, token);
        }

        private static Reply OAuthError(string error, string description)
        {
            return new Reply(400, new { error, error_description = description });
        }

        /// <summary>
        /// The teacher and the classes they teach (teachClass), each with the subjects they teach there.
        /// </summary>
        private Reply CurrentUser(Call call)
        {
            var user = call.User;
            return Ok(new
            {
                user.Id,
                user.Name,
                user.MivevoId,
                user.Username,
                user.InitPassword,
                user.OrganizationName,
                user.Phone,
                user.AvatarUrl,
                teachClass = ClassesOf(user).Select(c => new
                {
                    c.StageId,
                    c.GradeId,
                    c.GradeName,
                    classId = c.Id,
                    className = c.Name,
                    subjects = c.Teachers.Where(t => t.UserId == user.Id).SelectMany(t => t.Subjects)
                })
            });
        }

        /// <summary>
        /// vipEndTime is the latest end date of the user's services, null without any.
        /// </summary>
        private Reply AssetOverview(Call call)
        {
            var products = call.User.Products;
            return Ok(new
            {
                userName = call.User.Name,
                vipEndTime = products.Count == 0 ? (long?)null : products.Max(p => p.EndDate)
            });
        }

        /// <summary>
        /// A guide is displayed once per user (and expiry date, when given); only_query asks without
        /// marking it shown.
        /// </summary>
        private Reply GuideShow(Call call)
        {
            var guideId = call.Param("guide_id");
            if (string.IsNullOrEmpty(guideId))
            {
                return Fail(400, "guide_id is missing");
            }
            bool.TryParse(call.Param("only_query"), out var onlyQuery);
            var key = $"{call.User.Id}|{guideId}|{call.Param("expired_date")}";
            var display = !ShownGuides.Contains(key);
            if (!onlyQuery)
            {
                ShownGuides.Add(key);
            }
            return Ok(new { display });
        }
    }
}
