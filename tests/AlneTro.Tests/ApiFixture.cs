using System;
using System.Collections.Generic;
using System.IO;
using JalleRen.Core;
using JalleRen.Core.Configuration;
using JalleRen.Core.Managers;
using JalleRen.Core.Model.Account;
using JalleRen.Core.Util;
using Stubs.WebApi;
using Xunit;

namespace AlneTro.Tests
{
    /// <summary>
    /// The web API stand-in that every test of this assembly shares: JalleRenUrl.ApiUrl is read
    /// once per process. Test classes that call it join this collection, so they do not run
    /// beside one another (they share TokenManager and the stand-in's records).
    /// How a test uses it (so that tests of other branches can be merged beside it):
    /// - Join [Collection(ApiFixture.Name)] when the class touches the stand-in, TokenManager, the
    ///   add-in's ThreadCache, the registry settings or the databases and files under HOME.
    /// - The stand-in's records are kept for the whole run, HOME and TEMP (the checkout's own, from
    ///   obj/test.runsettings) from run to run: work on data of the test's own (a lesson, order,
    ///   classroom, row or id made for it; add to Server.Data under Server.Gate) and assert on it or
    ///   on counts taken before and after, never on the totals of a shared store.
    /// - End or remove what the test opens, and put back what it changes: MIVEVO_API and Lecture,
    ///   TokenManager's token (SignIn gives the stand-in's), the add-in's signed-in user,
    ///   Environment.CurrentDirectory, ApiStatisticsHelper.Inst.InvokeAction.
    /// </summary>
    [CollectionDefinition(Name)]
    public class ApiFixture
    {
        public const string Name = "web API";

        private static readonly Lazy<ApiServer> server = new Lazy<ApiServer>(() =>
        {
            // data.json beside this assembly: the tests run in the test host's domain, whose base
            // folder is the host's.
            var data = ApiData.Load(Path.Combine(Path.GetDirectoryName(typeof(ApiFixture).Assembly.Location), "data.json"));
            var started = ApiServer.StartOnFreePort(data);
            JalleRenConfiguration.JalleRenServer.SetValue("MIVEVO_API", started.BaseUrl.TrimEnd('/'));
            JalleRenConfiguration.AlneTro.SetValue("Lecture", started.BaseUrl.TrimEnd('/'));
            // Read (and kept) at once: the setting is shared with other processes of this user.
            _ = JalleRenUrl.ApiUrl;
            return started;
        });

        /// <summary>Started on first use; the settings MIVEVO_API and Lecture (the add-in's) point at it.</summary>
        public static ApiServer Server => server.Value;

        public static string Url => Server.BaseUrl.TrimEnd('/');

        /// <summary>
        /// Signs in as the stand-in's first user, as the program does: TokenManager then holds
        /// its token.
        /// </summary>
        public static User SignIn()
        {
            var user = Server.Data.Users[0];
            var token = new RestSharpUtil(Url, false).PostAsFormDataAsync<Token>("/ibook/oauth/token", new Dictionary<string, string>
            {
                { "grant_type", "password" },
                { "username", user.Username },
                { "password", user.Password }
            }).GetAwaiter().GetResult();
            TokenManager.Inst.Init(token.AccessToken, token.RefreshToken, token.ExpiresIn, null);
            return user;
        }
    }
}
