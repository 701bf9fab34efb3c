using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AlneTro.Core;
using AlneTro.Core.Helpers;
using JalleRen.Check;
using JalleRen.Check.Attributes;
using JalleRen.Controls.Core;
using JalleRen.Core.Configuration;
using JalleRen.Core.Helpers;
using JalleRen.Core.Managers;
using JalleRen.Model.Curriculum;
using JalleRen.Model.Update;
using JalleRen.Repository.SQLite;
using Stubs.WebApi;
using Xunit;
using Account = AlneTro.Core.Account;

namespace AlneTro.Tests
{
    /// <summary>
    /// One start of AlneTro, the main program, in an AppDomain of its own: it keeps its App, account, token, API
    /// clients, curriculum and version in statics. Without WPF it does what App.OnStartup and the login window do
    /// before the main window opens, then a job's calls.
    /// </summary>
    public class AlneTroRun : MarshalByRefObject
    {
        private object app;

        /// <summary>
        /// App.OnStartup: the program folder as working folder, the App (Application.Current) with its start
        /// arguments, the API statistics into SQLite when asked; then LoginWebWindow: the login control's sign-in and
        /// Account.InitToken with the token it hands on. Returns the teacher's name.
        /// </summary>
        public string SignIn(string programFolder, bool saveApiLog, string[] args)
        {
            Environment.CurrentDirectory = programFolder;
            app = typeof(AppVersion).Assembly.CreateInstance("AlneTro.App");
            app.GetType().GetProperty("StartupArgs").SetValue(app, args);
            if (saveApiLog)
            {
                ApiStatisticsHelper.Inst.InvokeAction = SqliteApiStatistics.InvokeSaveApiLog();
            }
            var reply = JalleRen.Controls.Core.Account.Inst.LoginAsync("teacher", "teacher123", LoginType.Password, "", null, null).GetAwaiter().GetResult();
            Account.Inst.InitToken(reply.Body);
            return Account.Inst.TeacherName;
        }

        /// <summary>CreateCurriculumViewModel.CreateCurriculum's call, with the class chosen and the page's catalog.</summary>
        public int CreateCurriculum(int classId, int subjectId, string catalogName)
        {
            return CurriculumApi.Inst.CreateCurriculumAsync(new CurriculumDto(classId, subjectId, 11, 12, 13, "12/13", catalogName)).GetAwaiter().GetResult();
        }

        /// <summary>What Account keeps of the teacher's assets: "learnBean vipEndTime level".</summary>
        public string UserAsset => $"{Account.Inst.UserAsset.LearnBean} {Account.Inst.UserAsset.VipEndTime} {Account.Inst.UserAsset.UserLevelNew}";

        public int GetCourse() => CurriculumApi.Inst.GetCourseAsync().GetAwaiter().GetResult();

        public string CourseName => CurriculumApi.Inst.GetCourseName();

        public bool IsExistTeachingCourse => CurriculumApi.Inst.IsExistTeachingCourse;

        /// <summary>MarkerWindow.EndCurriculum_Click's call when the teaching client is not running.</summary>
        public void EndCurriculum() => CurriculumApi.Inst.EndCurriculumAsync().GetAwaiter().GetResult();

        /// <summary>The recovery's call when the teacher does not resume the course.</summary>
        public bool RemoveCurriculum() => CurriculumApi.Inst.RemoveCurriculumAsync().GetAwaiter().GetResult();

        /// <summary>App.OnStartup with UseUpdateClient true in App.config.</summary>
        public void UseUpdateClient() => app.GetType().GetProperty("UseUpdateClient").SetValue(app, true);

        public bool IsUpdate => (bool)app.GetType().GetField("IsUpdate").GetValue(app);

        /// <summary>
        /// LoginWebWindow's update check with the running version given, or, with null, the one the program reads
        /// itself (AlneTro.exe's product version against update.yaml's CurVersion). Returns the version offered
        /// ("code url force"), or null.
        /// </summary>
        public string CheckUpdate(string currentVersion)
        {
            AppVersion.CurrentVersion = currentVersion;
            AppVersion.GetNewVersionAsync().GetAwaiter().GetResult();
            var latest = AppVersion.LatestClientVersion;
            return latest == null ? null : $"{latest.Code} {latest.Url} {AppVersion.ForceUpdate}";
        }

        /// <summary>
        /// UpdateViewModel.BtnOkAction with UseUpdateClient, up to where it starts JalleRen.Update.exe (not started here).
        /// </summary>
        public void HandUpdateToUpdater()
        {
            AppUpgradeHelper.UpdateConfig.IsCheckUpdate = true;
            AppUpgradeHelper.UpdateYamlFile();
        }

        /// <summary>
        /// Url and Status of the rows of today's api_log for the stand-in at baseUrl written after the row afterId,
        /// read through the program's own connection. The file outlives a run, and a stand-in of an earlier run may
        /// have had the same port.
        /// </summary>
        public List<string[]> ApiLogRows(string baseUrl, long afterId)
        {
            var rows = new List<string[]>();
            var db = SqlHelper.GetInstance(SqliteInstanceEnum.ApiStatistics);
            if (!db.ExistTable(SqliteTabelFactory.GetApiStatisticsTableName()))
            {
                return rows;
            }
            var parameters = new List<SQLiteParameter> { new SQLiteParameter("@url", baseUrl + "%"), new SQLiteParameter("@id", afterId) };
            using (var reader = db.ExecuteQuery($"SELECT Url, Status FROM {SqliteTabelFactory.GetApiStatisticsTableName()} WHERE Url LIKE @url AND Id > @id", parameters))
            {
                while (reader.Read())
                {
                    rows.Add(new[] { reader.GetString(0), reader.GetString(1) });
                }
            }
            return rows;
        }
    }

    [CollectionDefinition("AlneTro", DisableParallelization = true)]
    public class AlneTroCollection
    {
    }

    /// <summary>
    /// The main program's jobs against the API stand-in; run alone, after the other tests, since it points
    /// MIVEVO_API at the stand-in again and writes the day's api_log.
    /// </summary>
    [Collection("AlneTro")]
    public class AlneTroTests : IDisposable
    {
        private readonly ApiServer server = ApiFixture.Server;
        private readonly string programFolder = Path.Combine(Path.GetTempPath(), "AlneTro_" + Guid.NewGuid().ToString("N"));
        private readonly string workingFolder = Environment.CurrentDirectory;

        public AlneTroTests()
        {
            JalleRenConfiguration.JalleRenServer.SetValue("MIVEVO_API", server.BaseUrl.TrimEnd('/'));
            Directory.CreateDirectory(programFolder);
        }

        public void Dispose()
        {
            // The run's working folder is the process's.
            Environment.CurrentDirectory = workingFolder;
            Directory.Delete(programFolder, true);
        }

        private AlneTroRun Start(bool saveApiLog = false, params string[] args)
        {
            var domain = AppDomain.CreateDomain("AlneTro", null, AppDomain.CurrentDomain.SetupInformation);
            // Not unloaded: Mono crashes unloading a domain whose threads are still about; it ends with the run.
            var run = (AlneTroRun)domain.CreateInstanceAndUnwrap(typeof(AlneTroRun).Assembly.FullName, typeof(AlneTroRun).FullName);
            Assert.Equal("王老师", run.SignIn(programFolder, saveApiLog, args));
            return run;
        }

        private ClassroomRecord Classroom(int curriculumId)
        {
            lock (server.Gate)
            {
                return server.Classrooms.SingleOrDefault(c => c.Curriculum.Id == curriculumId);
            }
        }

        [Fact]
        public void CurriculumIsCreatedGotEndedAndRemoved()
        {
            var run = Start();

            var id = run.CreateCurriculum(302, 5, "第一章 运动的描述");
            Assert.True(id > 0);
            Assert.Equal("OPENING", Classroom(id).Status);
            Assert.Equal("物理", Classroom(id).Curriculum.SubjectName);
            Assert.Equal(JalleRenConfiguration.GetDeviceGUID(), Classroom(id).Curriculum.ClientId);
            Assert.True(run.IsExistTeachingCourse);
            Assert.Equal("（高一）2班  第一章 运动的描述", run.CourseName);
            Assert.Equal(id, run.GetCourse());

            run.EndCurriculum();
            Assert.Equal("FINISHED", Classroom(id).Status);
            Assert.False(run.IsExistTeachingCourse);
            Assert.Equal(-1, run.GetCourse());

            Assert.True(run.RemoveCurriculum());
            Assert.Null(Classroom(id));
            Assert.Throws<Exception>(() => run.RemoveCurriculum());
        }

        [Fact]
        public void LessonModeSignInKeepsTheTeachersLearnBeansAndClientBenefit()
        {
            var teacher = server.Data.Users[0];

            var run = Start(false, "-lecture");

            // Without a paid service (no VIP end), the client benefit makes the teacher a personal user until it ends.
            Assert.Empty(teacher.Products);
            Assert.Equal($"{teacher.LearnBeans}.00 {teacher.ClientBenefitEndDate} Personal", run.UserAsset);
        }

        [Fact]
        public void UpdateCheckOffersTheNewerVersionAndHandsItToTheUpdater()
        {
            File.WriteAllText(Path.Combine(programFolder, "update.yaml"),
                "CurVersion: 1.0.0\nIgnoredVersion: ''\nIsCheckUpdate: false\n" +
                $"ApplicationRootDirectory: {programFolder}\nLocalizationRootDirectory: {programFolder}\n" +
                "MainApp:\n  AppName: AlneTro\n  Path: AlneTro.exe\n  StartupParmas: ''\n" +
                "Process:\n- ProcessName: AlneTro.exe\n  Path: AlneTro.exe\n" +
                $"RequestInfo:\n  Url: {server.BaseUrl}ibook/version\n  Parmas: ''\n  ClientInfo: ''\n  Method: GET\n");
            var run = Start();
            run.UseUpdateClient();

            var package = server.BaseUrl + "ibook/update/package/AlneTro_1.0.1.zip";
            Assert.Equal($"1.0.1 {package} False", run.CheckUpdate(null));
            Assert.Equal($"1.0.1 {package} True", run.CheckUpdate("0.9.9"));
            Assert.Null(run.CheckUpdate("1.0.1"));
            Assert.Null(run.CheckUpdate("1.0.2"));
            Assert.True(run.IsUpdate);

            run.CheckUpdate("1.0.0");
            run.HandUpdateToUpdater();
            var config = YamlFileHelper.ReadYamlFile<UpdateConfigDto>(Path.Combine(programFolder, "update.yaml"));
            Assert.True(config.IsCheckUpdate);
            Assert.Equal("1.0.0", config.CurVersion);
            Assert.Equal("AlneTro.exe", config.MainApp.Path);
            Assert.Equal("AlneTro.exe", config.Process.Single().ProcessName);
            Assert.Equal(server.BaseUrl + "ibook/version", config.RequestInfo.Url);
        }

        [Fact]
        public void UpdateCheckStillOffersTheNewerVersionWhenTheSavedVersionIsNoVersionNumber()
        {
            File.WriteAllText(Path.Combine(programFolder, "update.yaml"), "CurVersion: 1.0.0-beta\nIgnoredVersion: ''\nIsCheckUpdate: false\n");
            var run = Start();

            Assert.Equal($"1.0.1 {server.BaseUrl}ibook/update/package/AlneTro_1.0.1.zip False", run.CheckUpdate(null));
        }

        [Fact]
        public void UpdateCheckOffersNothingForTheVersionTheUserIgnored()
        {
            File.WriteAllText(Path.Combine(programFolder, "update.yaml"), "CurVersion: 1.0.0\nIgnoredVersion: 1.0.1\nIsCheckUpdate: false\n");
            var run = Start();
            run.UseUpdateClient();

            Assert.Null(run.CheckUpdate("1.0.0"));
            Assert.False(run.IsUpdate);
            // Below the minimum, the ignored version is still forced.
            Assert.Equal($"1.0.1 {server.BaseUrl}ibook/update/package/AlneTro_1.0.1.zip True", run.CheckUpdate("0.9.9"));
        }

        [Fact]
        public async Task SelfCheckRunsTheProgramsCheckItems()
        {
            // CreateAlneTroChecker scans AlneTro with GetTypes; under Mono that throws for the WPF windows, so the
            // check items are taken, as the factory takes them, from the types that load.
            Type[] types;
            try
            {
                types = typeof(AppVersion).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            var items = types.Where(t => t.GetCustomAttribute<AlneTroCheckItemAttribute>() != null)
                .Select(t => (ICheckable)t.Assembly.CreateInstance(t.FullName)).ToList();
            var testFolder = AppParameters.GetDocDirectory() + "\\Test";

            var result = (await new Checker(items).CheckAsync()).Single();
            Assert.Equal("文件目录", result.CheckItem.Name);
            Assert.True(result.IsSuccess, result.CheckItem.Message);
            Assert.True(File.Exists(testFolder + "\\Test.txt"));

            // A document folder that cannot be written fails the check.
            Directory.Delete(testFolder, true);
            File.WriteAllText(testFolder, "");
            try
            {
                result = (await new Checker(items).CheckAsync()).Single();
                Assert.False(result.IsSuccess);
                Assert.Equal(Level.Error, result.CheckItem.Level);
                Assert.Equal("文件目录不可用，请在设置中更改", result.CheckItem.Message);
            }
            finally
            {
                File.Delete(testFolder);
            }
        }

        [Fact]
        public void EveryRequestLeavesARowInTheDaysApiLog()
        {
            var requests = new List<string>();
            var lastId = SqliteTests.LastApiLogId();
            server.Log = line => requests.Add(line);
            AlneTroRun run;
            try
            {
                run = Start(saveApiLog: true);
                run.CheckUpdate("1.0.0");
            }
            finally
            {
                server.Log = null;
            }
            Assert.Equal(5, requests.Count);

            // Each row is written after its response, on a thread of its own.
            List<string[]> rows = null;
            for (var i = 0; i < 100 && rows?.Count != requests.Count; i++)
            {
                Thread.Sleep(100);
                rows = run.ApiLogRows(server.BaseUrl, lastId);
            }
            Assert.Equal(requests.Count, rows.Count);
            Assert.All(rows, row => Assert.Equal("OK", row[1]));
            Assert.Contains(rows, row => row[0] == server.BaseUrl + "ibook/oauth/token");
            Assert.Contains(rows, row => row[0] == server.BaseUrl + "ibook/version");
        }
    }
}
