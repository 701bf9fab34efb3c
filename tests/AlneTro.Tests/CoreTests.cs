/*
 * Tests of the core HTTP client, token handling and remoting proxy. LoopbackApi is an HttpListener
 * on a free loopback port that answers every request with one fixed JSON body and records the last
 * request's headers and path. xUnit builds one LoopbackApi for the class and disposes it after the
 * last test. CoreTests joins the ApiFixture collection because TokenManager is one per process:
 * its fields capture the current token as each test instance is built, and Dispose puts it back
 * after that test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JalleRen.Core;
using JalleRen.Core.Configuration;
using JalleRen.Core.Managers;
using JalleRen.Core.Model.Account;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using Mivevo.Core.Aop;
using Mivevo.Core.Attributes.Caching;
using Xunit;

namespace AlneTro.Tests
{
    /// <summary>
    /// A loopback web API set up by the tests, called by its address (the program's setting MIVEVO_API points at
    /// the shared stand-in, ApiFixture: JalleRenUrl.ApiUrl is read once per process).
    /// </summary>
    public class LoopbackApi : IDisposable
    {
        /// <summary>
        /// Base address without a trailing slash. The prefix adds the slash, and the test asserts
        /// that logged URLs start with this value.
        /// </summary>
        public readonly string Url;
        public readonly HttpListener Listener = new HttpListener();
        /// <summary>
        /// LastHeaders and LastPath are written by the serve loop on a pool thread and hold only
        /// the latest request. The test reads them after its awaited call has returned.
        /// </summary>
        public WebHeaderCollection LastHeaders;
        public string LastPath;

        public LoopbackApi()
        {
            // Port 0 lets the system pick a free port. The socket is stopped at once so that
            // HttpListener can bind that port under its prefix.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            Url = $"http://127.0.0.1:{port}";
            Listener.Prefixes.Add(Url + "/");
            Listener.Start();
            // The loop runs in the background, so the constructor returns with the listener
            // already accepting requests.
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (Listener.IsListening)
            {
                HttpListenerContext context;
                // Dispose closes the listener, which makes the pending GetContextAsync throw.
                // Returning there is how the loop ends; IsListening covers the check between
                // requests.
                try { context = await Listener.GetContextAsync(); }
                catch (Exception) { return; }
                LastHeaders = (WebHeaderCollection)context.Request.Headers;
                LastPath = context.Request.Url.PathAndQuery;
                // The same body goes out for every path. Its code 0, success flag and body with
                // name "Grade 7" and count 3 are what the test reads back as ResponseResult<Item>.
                var body = Encoding.UTF8.GetBytes("{\"code\":0,\"success\":true,\"message\":\"ok\",\"body\":{\"name\":\"Grade 7\",\"count\":3}}");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => Listener.Close();
    }

    [Collection(ApiFixture.Name)]
    public class CoreTests : IClassFixture<LoopbackApi>, IDisposable
    {
        public class Item
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// Deriving from MarshalByRefObject is required for a remoting transparent proxy over this
        /// type.
        /// </summary>
        public class Target : MarshalByRefObject
        {
            public int Fail(int value) => throw new ArgumentOutOfRangeException(nameof(value));
        }

        private readonly LoopbackApi api;
        // TokenManager is the process's one: each test puts back the token it found.
        private readonly string accessToken = TokenManager.Inst.GetAccessToken();
        private readonly string refreshToken = TokenManager.Inst.GetRefreshToken();
        private readonly long expireTimeStamp = TokenManager.Inst.GetExpireTimeStamp();

        public CoreTests(LoopbackApi api)
        {
            this.api = api;
        }

        public void Dispose()
        {
            // The expiry is kept as an absolute second stamp, but Init takes the seconds left. For
            // example, a stamp of now + 7200 is passed back as 7200.
            TokenManager.Inst.Init(accessToken, refreshToken, (int)(expireTimeStamp - TimeUtil.GetNowTimeSecond()), null);
        }

        [Fact]
        public async Task RestSharpUtilGetsWithHeadersAndTokenAndReadsTheResult()
        {
            // With a refresh callback that returns null and 7200 seconds left, the request carries
            // "token-1" as its access-token header.
            TokenManager.Inst.Init("token-1", "refresh-1", 7200, _ => Task.FromResult<Token>(null));
            var rows = new List<List<string>>();
            var logged = new ManualResetEventSlim();
            var saveApiLog = ApiStatisticsHelper.Inst.InvokeAction;
            // The log sink is swapped to capture rows. The event is needed because a row may
            // arrive after the call returns, so the test waits up to 5 seconds. The finally block
            // restores the sink even when the wait fails.
            ApiStatisticsHelper.Inst.InvokeAction = row => { lock (rows) rows.Add(row); logged.Set(); };
            var util = new RestSharpUtil(api.Url);
            util.AddHeader(ClientType.Jalleren);

            ResponseResult<Item> result;
            try
            {
                // The anonymous object becomes the query string ?id=7, which LastPath shows.
                result = await util.GetAsync<ResponseResult<Item>>("/ibook/api/grade", new { id = 7 });
                Assert.True(logged.Wait(5000));
            }
            finally
            {
                ApiStatisticsHelper.Inst.InvokeAction = saveApiLog;
            }

            Assert.True(result.BizSuccess);
            Assert.Equal("Grade 7", result.Body.Name);
            Assert.Equal(3, result.Body.Count);
            Assert.Equal("/ibook/api/grade?id=7", api.LastPath);
            Assert.Equal("token-1", api.LastHeaders["access-token"]);
            Assert.Equal("JALLEREN", api.LastHeaders["client-type"]);
            Assert.Equal("APP_VERSION_JALLEREN_PC", api.LastHeaders["client-info"]);
            lock (rows)
            {
                // The lock matches the one the sink takes. Column 1 holds the URL without its
                // query, and column 3 holds "OK".
                Assert.StartsWith(api.Url, rows[0][1]);
                Assert.EndsWith("/ibook/api/grade", rows[0][1]);
                Assert.Equal("OK", rows[0][3]);
            }
        }

        [Fact]
        public void TokenNearExpiryIsRefreshedThroughTheCallbackAndRepublished()
        {
            // Seeds lecture 42's setting with the old token. After the refresh, it must be
            // rewritten with the new tokens and the new expiry stamp.
            JalleRenConfiguration.Base.SetValue("PrepareLesson\\SET", "42", "lectureId=42&access_token=old&refresh_token=r-old&expires_in=0");
            var asked = new List<string>();
            // Sixty seconds left counts as due for refresh. The callback records each refresh
            // token it is handed.
            TokenManager.Inst.Init("old", "r-old", 60, refreshToken =>
            {
                asked.Add(refreshToken);
                return Task.FromResult(new Token { AccessToken = "new", RefreshToken = "r-new", ExpiresIn = 7200 });
            });
            Assert.True(TokenManager.Inst.IsShouldRefresh());
            var before = TimeUtil.GetNowTimeSecond();

            Assert.Equal("new", TokenManager.Inst.GetAccessToken());
            // Two reads but only one entry in asked: the first read refreshes, and the second
            // finds the expiry 7200 seconds ahead.
            Assert.Equal("new", TokenManager.Inst.GetAccessToken());

            Assert.Equal(new[] { "r-old" }, asked);
            Assert.Equal("r-new", TokenManager.Inst.GetRefreshToken());
            Assert.False(TokenManager.Inst.IsShouldRefresh());
            // The new stamp is now + 7200 at the moment of refresh, so it lies between before +
            // 7200 and the current time + 7200.
            Assert.InRange(TokenManager.Inst.GetExpireTimeStamp(), before + 7200, TimeUtil.GetNowTimeSecond() + 7200);
            Assert.Equal($"lectureId=42&access_token=new&refresh_token=r-new&expires_in={TokenManager.Inst.GetExpireTimeStamp()}",
                JalleRenConfiguration.Base.GetStringValueFromSubKey("PrepareLesson\\SET", "42"));
        }

        [Fact]
        public void FailedRefreshKeepsTheCurrentToken()
        {
            // Only 10 seconds are left and the callback yields null. Both tokens stay as they
            // were.
            TokenManager.Inst.Init("kept", "r-kept", 10, _ => Task.FromResult<Token>(null));

            Assert.Equal("kept", TokenManager.Inst.GetAccessToken());
            Assert.Equal("r-kept", TokenManager.Inst.GetRefreshToken());
        }

        [Fact]
        public void AProxiedCallThrowsTheTargetsOwnException()
        {
            // Built as DatabaseTunnel.DataBaseInst is: a remoting proxy through the caching advice's interceptor.
            var proxy = (Target)new DynamicProxy<Target>(new Target(), new Interceptor(new CacheableAttributeAspectAdvice())).GetTransparentProxy();
            // Assert.Throws checks the exact type, so the proxy must rethrow the target's own
            // exception rather than a wrapper.
            Assert.Throws<ArgumentOutOfRangeException>(() => proxy.Fail(1));
        }
    }
}
