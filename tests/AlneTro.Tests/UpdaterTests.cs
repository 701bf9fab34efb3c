/*
 * Runs the updater's MainViewModel in a new AppDomain for each test, against an application folder
 * under TEMP and the web API server shared from ApiFixture. Each test writes update.yaml with a
 * current version, an ignored version, the check flag and the version URL. It then calls
 * UpdaterRun.Start through InUpdater and polls update.yaml or DescMessage until the expected state
 * appears or the wait times out. Afterwards it checks the message, update.yaml, the folder's files
 * and the server's package download count. Server data is read or changed only under Gate, and a
 * version URL a test changes is put back in finally.
 */
using System;
using System.IO;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using Lecture.Repository.File;
using Lecture.Update.Core.Helpers;
using Lecture.Update.ViewModel;
using Stubs.WebApi;
using Xunit;

namespace AlneTro.Tests
{
    /// <summary>
    /// One start of the updater (JalleRen.Update), in an AppDomain of its own: it keeps update.yaml, the
    /// latest version and its message registrations in statics.
    /// </summary>
    public class UpdaterRun : MarshalByRefObject
    {
        /// <summary>
        /// Lives in the updater's domain. The test reaches it through the MarshalByRefObject proxy,
        /// so DescMessage is read across the domain boundary.
        /// </summary>
        private MainViewModel viewModel;

        public string DescMessage => viewModel.DescMessage;

        /// <summary>
        /// Reads update.yaml from the application folder (the updater's working folder), creates the main
        /// window's view model and, when the configuration is complete, goes on as once the running processes
        /// are ended. Returns whether the configuration is complete.
        /// </summary>
        public bool Start(string appFolder)
        {
            // CurrentDirectory is shared by the whole process, so it points at appFolder only
            // while IsExistConfig reads update.yaml, then goes back to what it was.
            var workingFolder = Environment.CurrentDirectory;
            Environment.CurrentDirectory = appFolder;
            var complete = UpdateConfigHelper.IsExistConfig;
            Environment.CurrentDirectory = workingFolder;
            // The view model is built even when the configuration is incomplete; DescMessage then
            // carries the missing-configuration message that the last theory expects.
            viewModel = new MainViewModel();
            if (complete)
            {
                // This message stands for the step after the running processes have been ended,
                // and it sets the update check going.
                Messenger.Default.Send(string.Empty, "KillProcessesEnd");
            }
            return complete;
        }
    }

    [Collection(ApiFixture.Name)]
    public class UpdaterTests : IDisposable
    {
        private readonly ApiServer server = ApiFixture.Server;
        /// <summary>
        /// A folder unique to this test instance, which Dispose deletes.
        /// </summary>
        private readonly string appFolder = Path.Combine(Path.GetTempPath(), "AlneTro_" + Guid.NewGuid().ToString("N"));

        public UpdaterTests()
        {
            // Windows always sets TEMP; the updater backs the application folder up under it.
            if (Environment.GetEnvironmentVariable("TEMP") == null)
            {
                Environment.SetEnvironmentVariable("TEMP", Path.GetTempPath());
            }
            Directory.CreateDirectory(Path.Combine(appFolder, "lang"));
            // The 1.0.0 contents that show whether an update was applied. JalleRen.Old.dll must
            // disappear when it is.
            File.WriteAllText(AppFile("AlneTro.exe"), "AlneTro 1.0.0\n");
            File.WriteAllText(AppFile("JalleRen.Old.dll"), "JalleRen.Old 1.0.0\n");
        }

        public void Dispose() => Directory.Delete(appFolder, true);

        private string AppFile(string name) => Path.Combine(appFolder, name);

        /// <summary>update.yaml, read so that the updater can still write it meanwhile.</summary>
        private string UpdateYaml()
        {
            // FileShare.ReadWrite lets this read succeed while the updater, in the other domain,
            // may have the file open for writing.
            using (var reader = new StreamReader(new FileStream(AppFile("update.yaml"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }

        private void WriteUpdateYaml(string curVersion, string ignoredVersion, bool isCheckUpdate, string url)
        {
            // The flag is lower-cased, so true rather than True is written. An empty url writes an
            // empty RequestInfo.Url, which the updater treats as an incomplete configuration.
            File.WriteAllText(AppFile("update.yaml"),
                $"CurVersion: {curVersion}\nIgnoredVersion: {ignoredVersion}\nIsCheckUpdate: {isCheckUpdate.ToString().ToLower()}\n" +
                $"ApplicationRootDirectory: {appFolder}\nLocalizationRootDirectory: {AppFile("lang")}\n" +
                "MainApp:\n  AppName: AlneTro\n  Path: AlneTro.exe\n  StartupParmas: ''\n" +
                "Process:\n- ProcessName: AlneTro.exe\n  Path: AlneTro.exe\n" +
                $"RequestInfo:\n  Url: '{url}'\n  Parmas: ''\n  ClientInfo: APP_VERSION_JALLEREN_PC\n  Method: GET\n");
        }

        private static T InUpdater<T>(Func<UpdaterRun, T> job)
        {
            // A new domain with this domain's setup, so the updater's statics (update.yaml, the
            // latest version, Messenger registrations) start empty for every test.
            var domain = AppDomain.CreateDomain("JalleRen.Update", null, AppDomain.CurrentDomain.SetupInformation);
            // Not unloaded: Mono crashes unloading a domain whose threads are still about; it ends with the run.
            return job((UpdaterRun)domain.CreateInstanceAndUnwrap(typeof(UpdaterRun).Assembly.FullName, typeof(UpdaterRun).FullName));
        }

        /// <summary>
        /// The number of package downloads the server has served. Tests compare it before and after
        /// a run to tell whether a package was fetched.
        /// </summary>
        private int PackageDownloads()
        {
            lock (server.Gate)
            {
                return server.PackageDownloads.Count;
            }
        }

        [Fact]
        public void AnOlderVersionIsDownloadedBackedUpUnzippedAndApplied()
        {
            // Check flag true with current version 1.0.0: the server offers 1.0.1, which is
            // downloaded, backed up, unzipped and applied.
            WriteUpdateYaml("1.0.0", "", true, server.BaseUrl + "ibook/version");
            // A package left from an earlier run is deleted, so File.Exists below proves this
            // run's download.
            var package = Path.Combine(JalleRenPath.HistoryInstallationPackageDirectory, "AlneTro_1.0.1.zip");
            if (File.Exists(package))
            {
                // Kept from an earlier run.
                File.Delete(package);
            }

            var message = InUpdater(run =>
            {
                Assert.True(run.Start(appFolder));
                // The job runs in the test domain and the update runs in the updater's domain.
                // SpinUntil waits up to 30 s for 1.0.1 to appear in update.yaml and does not fail
                // on timeout, so the asserts below decide the result.
                SpinWait.SpinUntil(() => UpdateYaml().Contains("CurVersion: 1.0.1"), 30000);
                return run.DescMessage;
            });

            Assert.Equal("更新完成", message);
            Assert.Contains("CurVersion: 1.0.1", UpdateYaml());
            Assert.True(File.Exists(package));
            // The backup holds the folder as it was before the update: the 1.0.0 exe and
            // JalleRen.Old.dll.
            var backup = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "ApplicationRoot");
            Assert.Equal("AlneTro 1.0.0\n", File.ReadAllText(Path.Combine(backup, "AlneTro.exe")));
            Assert.True(File.Exists(Path.Combine(backup, "JalleRen.Old.dll")));
            Assert.Equal("AlneTro 1.0.1\n", File.ReadAllText(AppFile("AlneTro.exe")));
            Assert.Equal("JalleRen.Help 1.0.1\n", File.ReadAllText(AppFile("JalleRen.Help.dll")));
            // After the update the folder matches the package. A file the package lacks is gone,
            // and lang has gained zh-CN.json.
            Assert.False(File.Exists(AppFile("JalleRen.Old.dll")));
            Assert.True(File.Exists(Path.Combine(appFolder, "lang", "zh-CN.json")));
        }

        [Theory]
        [InlineData("1.0.1", "", "此次版本无更新！")]
        [InlineData("1.0.0", "1.0.1", "已选择跳过此版本，当前版本不会再次更新！")]
        public void ACurrentOrIgnoredVersionIsNotDownloaded(string curVersion, string ignoredVersion, string expected)
        {
            // Either the current version is already 1.0.1 or 1.0.1 is ignored, so the updater
            // reports this and stops without downloading.
            WriteUpdateYaml(curVersion, ignoredVersion, false, server.BaseUrl + "ibook/version");
            var downloads = PackageDownloads();

            var message = InUpdater(run =>
            {
                Assert.True(run.Start(appFolder));
                SpinWait.SpinUntil(() => run.DescMessage == expected, 10000);
                return run.DescMessage;
            });

            Assert.Equal(expected, message);
            // No new package request reached the server, and update.yaml and AlneTro.exe still
            // hold the versions they started with.
            Assert.Equal(downloads, PackageDownloads());
            Assert.Contains($"CurVersion: {curVersion}\n", UpdateYaml());
            Assert.Equal("AlneTro 1.0.0\n", File.ReadAllText(AppFile("AlneTro.exe")));
        }

        [Fact]
        public void AVersionBelowTheMinimumIsUpdatedThoughTheUserIgnoredTheLatest()
        {
            // 0.9.0 is below the server's minimum, so 1.0.1 is installed although it is ignored,
            // and exactly one more download is counted.
            WriteUpdateYaml("0.9.0", "1.0.1", false, server.BaseUrl + "ibook/version");
            var downloads = PackageDownloads();

            var message = InUpdater(run =>
            {
                Assert.True(run.Start(appFolder));
                SpinWait.SpinUntil(() => UpdateYaml().Contains("CurVersion: 1.0.1"), 30000);
                return run.DescMessage;
            });

            Assert.Equal("更新完成", message);
            Assert.Equal(downloads + 1, PackageDownloads());
        }

        [Theory]
        [InlineData("ibook/update/package/AlneTro_9.9.9.zip", "下载安装包失败，请联系系统管理员")]
        // A file that is no zip archive, under a zip name.
        [InlineData("preview/lecture/1/AlneTro_1.0.2.zip", "解压文件失败")]
        public void APackageThatCannotBeDownloadedOrUnzippedIsReportedAndNothingIsApplied(string packageUrl, string expected)
        {
            WriteUpdateYaml("1.0.0", "", true, server.BaseUrl + "ibook/version");
            string url;
            // The version record's Url is changed under Gate to a missing package or to a file
            // that is not a zip. The finally block restores it, because the server's data outlasts
            // this test.
            lock (server.Gate)
            {
                url = server.Data.Version.Url;
                server.Data.Version.Url = packageUrl;
            }
            try
            {
                var message = InUpdater(run =>
                {
                    Assert.True(run.Start(appFolder));
                    // Wait for the failure message, then one second more, so that any later
                    // message overwriting it would be caught by the assert.
                    SpinWait.SpinUntil(() => run.DescMessage == expected, 10000);
                    // Nothing may follow the failure.
                    Thread.Sleep(1000);
                    return run.DescMessage;
                });

                Assert.Equal(expected, message);
                // A failed download or unzip leaves update.yaml at 1.0.0 and AlneTro.exe
                // untouched.
                Assert.Contains("CurVersion: 1.0.0\n", UpdateYaml());
                Assert.Equal("AlneTro 1.0.0\n", File.ReadAllText(AppFile("AlneTro.exe")));
            }
            finally
            {
                lock (server.Gate)
                {
                    server.Data.Version.Url = url;
                }
            }
        }

        [Theory]
        [InlineData("", true, false, "未能获取到相关更新配置信息！")]
        // A mistyped RequestInfo.Url: the server answers 404 with a body, which is no version.
        [InlineData("ibook/versoin", true, true, "未能查询到更新版本信息，请退出后再次尝试！")]
        [InlineData("ibook/versoin", false, true, "未能查询到更新版本信息，请退出后再次尝试！")]
        public void AnIncompleteOrWrongUpdateYamlIsReported(string path, bool isCheckUpdate, bool complete, string expected)
        {
            // An empty path writes an empty URL, so Start reports the configuration incomplete. A
            // mistyped path keeps the configuration complete, but the 404 body holds no version,
            // and that happens whatever the check flag is.
            WriteUpdateYaml("1.0.0", "", isCheckUpdate, path == "" ? "" : server.BaseUrl + path);

            var message = InUpdater(run =>
            {
                // Start's result must match the complete flag, and the message is awaited in both
                // cases.
                Assert.Equal(complete, run.Start(appFolder));
                SpinWait.SpinUntil(() => run.DescMessage == expected, 10000);
                return run.DescMessage;
            });

            Assert.Equal(expected, message);
        }
    }
}
