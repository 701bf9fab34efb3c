/*
 * Drives CurriculumService, FeedbackManager and the OSS and guide APIs of the ApiHub client
 * against the web API server that ApiFixture starts. Each test instance signs in while it is
 * built, so TokenManager holds that server's token before any call is made. The server keeps its
 * records for the whole run. The tests therefore check only what they created themselves, or
 * counts and key sets taken before and after the call. They read the server's collections under
 * its Gate lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using JalleRen.ApiHub;
using JalleRen.Core.Util;
using JalleRen.Model.Curriculum;
using JalleRen.Repository.File;
using JalleRen.Service.Manager;
using Xunit;

namespace AlneTro.Tests
{
    /// <summary>
    /// 026's services and 005's API client against the web API stand-in.
    /// </summary>
    [Collection(ApiFixture.Name)]
    public class ServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this initializer signs in once per test.
        /// The returned user's Id is the account the feedback is filed under.
        /// </summary>
        private readonly Stubs.WebApi.User user = ApiFixture.SignIn();

        private static ApiClient Client => ApiClientFactory.BuildApiClient(ClientType.Jalleren).Default;

        [Fact]
        public async Task CurriculumForAClassNotTaughtIsRefused()
        {
            var course = await CurriculumService.Inst.GetCourseAsync();

            // The signed-in user does not teach class 999. The service must answer -1, leave the
            // course read above unchanged and add no classroom with that class id to the server.
            var id = await CurriculumService.Inst.CreateCurriculumAsync(new CurriculumDto(999, 2, 11, 12, 13, "11/12/13", "第一章"));

            Assert.Equal(-1, id);
            Assert.Equal(course, await CurriculumService.Inst.GetCourseAsync());
            lock (ApiFixture.Server.Gate)
            {
                Assert.DoesNotContain(ApiFixture.Server.Classrooms, c => c.ClassId == 999);
            }
        }

        [Fact]
        public async Task GuideIsShownUntilItIsMarked()
        {
            var guide = Client.GuideApi;
            // A new id for each test, so no earlier test or run can already have marked this
            // guide.
            var guideId = Guid.NewGuid().ToString("N");

            // Queries with true leave the guide shown. The first query with false still reports it
            // shown and marks it, so the two queries after it report it hidden whatever their flag
            // is.
            Assert.True((await guide.QueryUserGuideAsync(guideId, true)).Body.Display);
            Assert.True((await guide.QueryUserGuideAsync(guideId, true)).Body.Display);
            Assert.True((await guide.QueryUserGuideAsync(guideId, false)).Body.Display);
            Assert.False((await guide.QueryUserGuideAsync(guideId, true)).Body.Display);
            Assert.False((await guide.QueryUserGuideAsync(guideId, false)).Body.Display);
            // With the same id and a third numeric argument, the guide is reported shown again.
            Assert.True((await guide.QueryUserGuideAsync(guideId, true, 1767225600000)).Body.Display);
        }

        /// <summary>
        /// The server log folder for the current day. Its name comes from DateTime.Now, so a run
        /// that crosses midnight between two uses of this property gets two different folders.
        /// </summary>
        private static string ServerLogFolder => Path.Combine(JalleRenPath.LogFileFolder, "JalleRenServer_logs", $"JalleRenServer_{DateTime.Now:yyyyMMdd}");

        [Fact]
        public async Task LogFeedbackUploadsTheZippedLogsAndPostsTheirAddress()
        {
            Directory.CreateDirectory(ServerLogFolder);
            File.WriteAllText(Path.Combine(ServerLogFolder, "server.log"), "server started");
            File.WriteAllText(Path.Combine(ServerLogFolder, "error.log"), "no error");
            // The launcher log named for the current day is the third file the zip must contain.
            Directory.CreateDirectory(Path.Combine(JalleRenPath.LogFileFolder, "AlneTro_logs"));
            File.WriteAllText(Path.Combine(JalleRenPath.LogFileFolder, "AlneTro_logs", $"AlneTro_{DateTime.Now:yyyyMMdd}.log"), "launcher");
            // Snapshots taken before the call, so that only the upload and the feedback this call
            // adds are asserted on.
            var uploadsBefore = ApiFixture.Server.Uploads.Keys.ToList();
            var feedbacksBefore = ApiFixture.Server.Feedbacks.Count;
            var statuses = new List<FeedbackStatus>();

            await FeedbackManager.InvokeLogFeedbackAsync(int.Parse(user.Id), (status, name, progress) => { lock (statuses) statuses.Add(status); });

            // Exactly one new upload key may appear. It must end in .zip, be listed as visible,
            // and its entries, sorted by name, must be the two server logs and the launcher log.
            var key = Assert.Single(ApiFixture.Server.Uploads.Keys.Except(uploadsBefore));
            Assert.EndsWith(".zip", key);
            Assert.Contains(key, ApiFixture.Server.VisibleUploads);
            using (var zip = new ZipFile(new MemoryStream(ApiFixture.Server.Uploads[key])))
            {
                var names = zip.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n);
                Assert.Equal(new[] { $"AlneTro_{DateTime.Now:yyyyMMdd}.log", "error.log", "server.log" }, names);
            }
            // The single new feedback belongs to this user, carries the uploaded key's address
            // under /ibook/ as its content, and has type 603.
            var feedback = Assert.Single(ApiFixture.Server.Feedbacks.Skip(feedbacksBefore));
            Assert.Equal(user.Id, feedback.AccountId);
            Assert.Equal(ApiFixture.Url + "/ibook/" + key, (string)feedback.Body["content"]);
            Assert.Equal(603, (int)feedback.Body["type"]);
            Assert.Equal(FeedbackStatus.Success, statuses.Last());
            Assert.Contains(FeedbackStatus.Packaging, statuses);
            Assert.Contains(FeedbackStatus.Uploading, statuses);
            // No dated zip may be left beside the server log folders once the feedback is done.
            Assert.False(File.Exists(Path.Combine(JalleRenPath.LogFileFolder, "JalleRenServer_logs", $"{DateTime.Now:yyyyMMdd}.zip")));

            // Without today's server log folder the feedback stops before packaging: no status,
            // nothing uploaded, no feedback.
            Directory.Delete(ServerLogFolder, true);
            var feedbackCount = ApiFixture.Server.Feedbacks.Count;
            var uploadCount = ApiFixture.Server.Uploads.Count;
            statuses.Clear();

            // With the day's folder removed, the call must throw DirectoryNotFoundException before
            // it reports any status. The counts taken just above show that nothing was uploaded or
            // posted.
            await Assert.ThrowsAsync<DirectoryNotFoundException>(() => FeedbackManager.InvokeLogFeedbackAsync(int.Parse(user.Id), (status, name, progress) => statuses.Add(status)));

            Assert.Empty(statuses);
            Assert.Equal(uploadCount, ApiFixture.Server.Uploads.Count);
            Assert.Equal(feedbackCount, ApiFixture.Server.Feedbacks.Count);
        }

        [Fact]
        public void AnUploadToAStorageHostThatDoesNotAnswerFailsWithItsError()
        {
            // A loopback port that nothing listens on.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Binding to port 0 makes the OS choose a free loopback port. Stopping the listener
            // right away leaves that port with nothing listening, so the upload's connection
            // fails.
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "log");

            using (var stream = File.OpenRead(file))
            {
                var oss = ApiClientFactory.BuildApiClient(ClientType.Jalleren).Default.OssApi;
                // UploadFile reports the failure through its false result and a non-empty error in
                // its out parameter; it does not throw.
                Assert.False(oss.UploadFile(stream, $"http://127.0.0.1:{port}/oss", "id", "signature", "policy", "logs/feedback.zip", progress => { }, out _, out var error));
                Assert.NotEmpty(error);
            }
        }
    }
}
