using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using JalleRen.Core.Configuration;
using JalleRen.Core.Helpers;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Tools;
using PowerPointAddIn;
using PowerPointAddIn.Core;
using PowerPointAddIn.Core.Helper;
using PowerPointAddIn.Model;
using PowerPointAddIn.Model.Enum;
using PowerPointAddIn.ViewModel;
using RestSharp;
using Stubs.WebApi;
using Xunit;

namespace AlneTro.Tests
{
    /// <summary>
    /// The PowerPoint add-in's jobs, with PowerPoint's stand-in as its host (ThisAddIn loaded as PowerPoint loads it)
    /// and the API stand-in as its server. Under Mono the task pane (MainUC, whose MainUcWpf is a WPF control), the
    /// view models that hold WPF types (MainUCViewModel, PayUCViewModel) and the forms cannot load
    /// (TypeLoadException); each job is followed through the layer under them, called as they call it: HttpClientHelper,
    /// PayApiHelper, OssHelper, ThreadCache and UpdateViewModel.
    /// </summary>
    [Collection(ApiFixture.Name)]
    public class AddInTests
    {
        private const string Teacher = "teacher";
        private const string Password = "teacher123";
        private const int Maths = 27;

        private static readonly Lazy<Application> host = new Lazy<Application>(() =>
        {
            GC.KeepAlive(ApiFixture.Server);
            var application = new Application();
            new ThisAddIn(new Factory(), application).Load();
            return application;
        });

        private readonly ApiServer server = ApiFixture.Server;

        private static void SignIn()
        {
            if (ThreadCache.CurrUser == null)
            {
                Assert.True(HttpClientHelper.Login(Teacher, Password).Success);
            }
        }

        /// <summary>
        /// Opens a deck in PowerPoint's stand-in, whose window becomes the active one. The add-in's handler of that,
        /// ThisAddIn.Application_WindowActivate, makes the window's task pane MainUC, which cannot load under Mono
        /// (TypeLoadException: MainUC.mainUC_Wpf is a WPF UserControl); so the window's RunTimeInfo is put in as that
        /// handler does, without the pane, and made current.
        /// </summary>
        private static Presentation Open(string path)
        {
            Assert.Throws<TypeLoadException>(() => host.Value.Presentations.Open(path));
            var hwnd = host.Value.ActiveWindow.HWND;
            ThreadCache.CurActiveWindowHwnd = hwnd;
            ThreadCache.RunTimes[hwnd] = new RunTimeInfo();
            ThreadCache.ActiveRunTimeInfo(hwnd);
            return ThreadCache.ActivePresentation;
        }

        private static string NewDeck(string name, int slides)
        {
            var path = Path.Combine(Path.GetTempPath(), "AlneTro_" + Guid.NewGuid().ToString("N"), name + ".pptx");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            {
                for (var i = 1; i <= slides; i++)
                {
                    zip.CreateEntry($"ppt/slides/slide{i}.xml");
                }
            }
            return path;
        }

        /// <summary>MainUCViewModel.DownloadBkResources: the lesson's address, its file under Documents\BkResources\{id}\.</summary>
        private static string Download(long lessonId, string title)
        {
            var res = HttpClientHelper.Get<DownloadDto>("/ibook/bk/api/lecture/download-resource", new { id = lessonId }, needAuth: true);
            Assert.True(res.Success, res.Message);
            var path = Path.Combine(AppParameters.GetDocDirectory(), "BkResources", lessonId.ToString(), title + ".pptx");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new WebClient().DownloadFile(res.Body.Url, path);
            return path;
        }

        /// <summary>OssHelper's upload of the deck, and the uploadFile entry PreservationHelper and SavePrepareLessonUC send.</summary>
        private static UploadFileDto Upload(string path)
        {
            Assert.True(OssHelper.OssHelperInst.UploadFileToOSS(path, out var dir, out var error), error);
            return new UploadFileDto
            {
                extension = "pptx",
                name = Path.GetFileNameWithoutExtension(path),
                relativePath = dir,
                size = new FileInfo(path).Length,
                hash = HashHelper.MD5File(path),
                hashSha1 = HashHelper.SHA1File(path).ToLower()
            };
        }

        /// <summary>A lesson of the teacher's put into the stand-in's store for the test that uses it.</summary>
        private Lesson NewLesson(int course, long folder, string title, string extension = "pptx", string modified = null)
        {
            lock (server.Gate)
            {
                var lesson = new Lesson
                {
                    Id = server.Data.Lessons.Max(l => l.Id) + 1,
                    UserId = server.Data.Users.Single(u => u.Username == Teacher).Id,
                    CourseId = course,
                    FolderId = folder,
                    Title = title,
                    Extension = extension,
                    MaterialId = server.Data.Lessons.Max(l => l.MaterialId) + 1,
                    Slides = 3,
                    CreateTime = modified ?? ApiServer.Now(),
                    ModifyTime = modified ?? ApiServer.Now()
                };
                server.Data.Lessons.Add(lesson);
                return lesson;
            }
        }

        private Archive ArchiveOf(int materialId)
        {
            lock (server.Gate)
            {
                return server.Data.Archives.Single(a => a.MaterialId == materialId.ToString());
            }
        }

        #region sign-in

        /// <summary>LoginUC.LoginImpl with a password, after Ribbon1.SignOut: the account check, then the token and the user.</summary>
        [Fact]
        public void SignInWithThePasswordGivesTheUserAndAWrongOneTheServersMessage()
        {
            ThreadCache.CurrUser = null;
            ThreadCache.CurrToken = null;

            var wrong = HttpClientHelper.Login_Verification(Teacher, "wrong", "", "", "").Result;
            Assert.False(wrong.Success);
            Assert.Equal("用户名或密码错误", wrong.Message);

            Assert.True(HttpClientHelper.Login_Verification(Teacher, Password, "", "", "").Result.Success);
            var login = HttpClientHelper.Login(Teacher, Password);
            Assert.True(login.Success, login.Message);
            Assert.Equal("王老师", ThreadCache.CurrUser.Name);
            Assert.False(ThreadCache.CurrUser.IsEKTAuthority);
            Assert.True(ThreadCache.OrganizatioPermission.IsResource && ThreadCache.OrganizatioPermission.IsQuestion);
        }

        /// <summary>
        /// LoginUC's SMS sign-in: the captcha typed (captcha/validate), the code sent to the phone, then the password grant
        /// with "phone,captcha,ticket,type,captcha text" and the code.
        /// </summary>
        [Fact]
        public void SignInWithTheSmsCodeSentToThePhone()
        {
            var captcha = HttpClientHelper.GetResultAsync("/ibook/user/captcha/refresh", null).Result.Body;
            string text;
            lock (server.Gate)
            {
                text = server.Captchas[captcha.Ticket];
            }
            Assert.False(HttpClientHelper.GetResultAsync("/ibook/user/captcha/validate", new { KaptchaText = "x", captcha.Type, captcha.Ticket }).Result.Success);
            Assert.True(HttpClientHelper.GetResultAsync("/ibook/user/captcha/validate", new { KaptchaText = text, captcha.Type, captcha.Ticket }).Result.Success);
            Assert.False(HttpClientHelper.SendVerificationCode("13900000000").Result.Success);
            Assert.True(HttpClientHelper.SendVerificationCode("13800000001").Result.Success);
            string code;
            lock (server.Gate)
            {
                code = server.SmsCodes["13800000001"];
            }

            ThreadCache.CurrUser = null;
            ThreadCache.CurrToken = null;
            var login = HttpClientHelper.Login($"13800000001,captcha,{captcha.Ticket},{captcha.Type},{text}", code);
            Assert.True(login.Success, login.Message);
            Assert.Equal("王老师", ThreadCache.CurrUser.Name);
        }

        #endregion

        /// <summary>
        /// MainUCViewModel.GetFolderDirectory and GetFolderData: the teacher's folders of the subject, and their ppt
        /// lessons a page at a time, newest first, all of them at the root or those of one folder. The folders and
        /// lessons are the test's own, in a course of their own: lessons other tests add or save do not show.
        /// </summary>
        [Fact]
        public void TheFolderTreeAndThePagedLessonList()
        {
            SignIn();
            int course;
            long chapter, section, functions;
            lock (server.Gate)
            {
                course = server.Data.Lessons.Select(l => l.CourseId).Concat(server.Data.Folders.Select(f => f.CourseId)).Max() + 1;
                var folderId = server.Data.Folders.Max(f => f.Id);
                long Folder(long parent, string title)
                {
                    server.Data.Folders.Add(new LessonFolder { Id = ++folderId, ParentId = parent, UserId = server.Data.Users.Single(u => u.Username == Teacher).Id, CourseId = course, Title = title });
                    return folderId;
                }
                chapter = Folder(0, "第一章 集合");
                section = Folder(chapter, "1.1 集合的概念");
                functions = Folder(0, "第二章 函数");
            }
            var ids = new[] { (section, "pptx"), (section, "pptx"), (chapter, "pptx"), (functions, "pptx"), (functions, "docx") }
                .Select((l, i) => NewLesson(course, l.Item1, "课件" + i, l.Item2, $"2024-09-0{i + 1} 08:00:00").Id).ToList();

            var folders = HttpClientHelper.Get<List<FolderDto>>("/ibook/api/lecture/folders", new { courseId = course }, needAuth: true);
            Assert.True(folders.Success, folders.Message);
            Assert.Equal(new[] { "第一章 集合", "第二章 函数" }, folders.Body.Select(f => f.Title));
            Assert.Equal(section, folders.Body[0].Children.Single().Id);

            List<long> Page(int page, long folder)
            {
                object query = folder > 0
                    ? (object)new { courseId = course, curr = page, pageSize = 2, cateLog = folder, lectureType = "ppt", isAddOrg = false }
                    : new { courseId = course, curr = page, pageSize = 2, lectureType = "ppt", isAddOrg = false };
                var res = HttpClientHelper.Get<PageListWrapper<ResourcesDto>>("/ibook/api/prepareLessons/lecture-list", query, needAuth: true);
                Assert.True(res.Success, res.Message);
                Assert.Equal(folder > 0 ? 2 : 4, res.Body.TotalSize);
                return res.Body.Items.Select(i => i.Id).ToList();
            }

            Assert.Equal(new[] { ids[3], ids[2] }, Page(1, 0));
            Assert.Equal(new[] { ids[1], ids[0] }, Page(2, 0));
            Assert.Equal(new[] { ids[1], ids[0] }, Page(1, section));
        }

        /// <summary>MainUCViewModel.InsertPPT_ImplementIng: the downloaded deck after the slide shown, whole or one page.</summary>
        [Fact]
        public void ADownloadedDeckInsertedIntoTheActivePresentationAddsItsSlides()
        {
            SignIn();
            var presentation = Open(NewDeck("新课", 2));
            var path = Download(503, "集合间的基本关系");

            var slideIndex = ((Slide)host.Value.ActiveWindow.View.Slide).SlideIndex;
            ThreadCache.ActivePresentation.Slides.InsertFromFile(path, slideIndex);
            Assert.Equal(4, presentation.Slides.Count);
            ThreadCache.ActivePresentation.Slides.InsertFromFile(path, slideIndex, 2, 2);
            Assert.Equal(5, presentation.Slides.Count);
            Assert.Equal(MsoTriState.msoFalse, presentation.Saved);
        }

        #region saving a lesson

        /// <summary>
        /// A lesson opened from Documents\BkResources\{id}\ is known (ThreadCache.ActiveRunTimeInfo); once changed and
        /// saved, PreservationHelper.SavePrepareLesson uploads it and the stand-in holds the file with its hash. The
        /// lesson is the test's own, since saving changes it.
        /// </summary>
        [Fact]
        public void ASavedLessonIsHeldWithTheFilesHash()
        {
            SignIn();
            var lesson = NewLesson(Maths, 12, "集合的概念");
            var path = Download(lesson.Id, lesson.Title);
            var presentation = Open(path);
            var runTime = ThreadCache.CurrRunTime;
            Assert.Equal(lesson.Id, runTime.CurrLectureId);
            Assert.Equal(HashHelper.MD5File(path), runTime.CurrArchive.Hash);

            presentation.Slides.Add(2, PpSlideLayout.ppLayoutBlank);
            presentation.Save();
            Assert.NotEqual(runTime.CurrArchive.Hash, HashHelper.MD5File(path));

            var uploadFile = Upload(path);
            var res = HttpClientHelper.Post<bool>("/ibook/upload/update-lecture", new
            {
                courseId = Maths,
                type = "LECTURE_PPT",
                resources = new List<UpdatePrepareLessonDto> { new UpdatePrepareLessonDto { id = runTime.CurrLectureId, uploadFile = uploadFile } }
            }, DataFormat.Json, true, true);
            Assert.True(res.Success && res.Body, res.Message);
            Assert.Equal(HashHelper.MD5File(path), ArchiveOf(lesson.MaterialId).Hash);
            lock (server.Gate)
            {
                Assert.Equal(File.ReadAllBytes(path), server.Uploads[lesson.FileKey]);
            }
        }

        #endregion

        /// <summary>
        /// MainUCViewModel.DownloadMivevoResources and PayUCNew: a priced resource gets an order and its QR code text; the
        /// order is unpaid, and the resource not to be downloaded (nor its file fetched at its address), until the test (the
        /// payment service) marks it paid.
        /// </summary>
        [Fact]
        public void AnOrderStaysUnpaidUntilTheTestMarksItPaid()
        {
            SignIn();
            const string title = "集合的概念（精品课件）";
            ResultWrapper<LecturePayResponseDto> Deduct() => PayApiHelper.GetPayInfo(new
            {
                subjectId = Maths,
                resources = new List<UpdatePrepareLessonDto> { new UpdatePrepareLessonDto { type = null, title = title, id = 7002 } }
            });
#pragma warning disable CS0618 // the [Obsolete] call DownloadMivevoResources makes
            ResultWrapper<DownloadDto> DownloadInfo() => PayApiHelper.GetDownloadInfo(new PreviewViewDto { Id = 7002, Title = title, Category = EnumResourceType.COURSE_WARE_V4 });
#pragma warning restore CS0618

            var pay = Deduct();
            Assert.True(pay.Success, pay.Message);
            Assert.Equal(0, pay.Body.LectureId);
            Assert.Equal(500, pay.Body.Amount);
            Assert.EndsWith(pay.Body.OrderNo, pay.Body.QrCodeText);
            Assert.Equal(EnumPaymentStatus.ORDER_CREATED, PayApiHelper.GetPaymentStatus(pay.Body.OrderNo, false).Body.Status);
            Assert.False(DownloadInfo().Success);
            Assert.Throws<WebException>(() => new WebClient().DownloadData(server.BaseUrl + "files/resource/7002"));

            server.MarkPaid(pay.Body.OrderNo);
            Assert.Equal(EnumPaymentStatus.FINISHED, PayApiHelper.GetPaymentStatus(pay.Body.OrderNo, false).Body.Status);
            Assert.Equal(7002, Deduct().Body.LectureId);
            Assert.True(DownloadInfo().Success);
            Assert.NotEmpty(new WebClient().DownloadData(DownloadInfo().Body.Url));
        }

        /// <summary>
        /// MainUCViewModel.GetQuestions with a chapter, type and difficulty; then InsertQuestion_Implement (free, so no
        /// order) and InsertQuestionToPPT: the question's pictures stacked on a new blank slide after the one shown.
        /// </summary>
        [Fact]
        public void AQuestionFoundByChapterTypeAndDifficultyIsInsertedAsPictures()
        {
            SignIn();
            var found = HttpClientHelper.Get<PageListWrapper<QuestionDto>>("/ibook/bk/api/lecture-question-client/questions/search", new QuestionQueryParameter
            {
                courseId = Maths, editionId = 1, materialId = 101, pageIndex = 1, pageSize = 5, chapterId = 1001, orderBy = "LATEST", questionType = "2701", difficultyEnum = "EASY"
            }, needAuth: true);
            Assert.True(found.Success, found.Message);
            Assert.Equal(new long[] { 3003, 3001 }, found.Body.Items.Select(q => (long)q.Data["id"]));

            var pay = PayApiHelper.GetPayInfo(new { subjectId = Maths, resources = new List<UpdatePrepareLessonDto> { new UpdatePrepareLessonDto { title = "1.1 集合的概念-试题", id = 3001, type = "ZUJUAN_QUESTION" } } });
            Assert.True(pay.Body.LectureId > 0);
            var images = HttpClientHelper.Get<QuestionImageDto>("/gw/question/api/training/question/image",
                new { id = 3001L, size = 1000, imageTypes = "STEM,ANSWER,EXPLAIN", includeZoomOutImages = false, isSimple = false }, needAuth: true);
            Assert.True(images.Success && images.Body.ShowImg, images.Message);

            var presentation = Open(NewDeck("练习", 1));
            var slide = presentation.Slides.Add(((Slide)host.Value.ActiveWindow.View.Slide).SlideIndex + 1, PpSlideLayout.ppLayoutBlank);
            float lastBottom = 0;
            var dir = Path.GetDirectoryName(presentation.FullName);
            foreach (var url in new[] { images.Body.StemHtml, images.Body.AnswerHtml, images.Body.ExplanationHtml })
            {
                var path = Path.Combine(dir, Path.GetFileName(new Uri(url).LocalPath));
                new WebClient().DownloadFile(url, path);
                lastBottom += slide.Shapes.AddPicture(path, MsoTriState.msoFalse, MsoTriState.msoTrue, 0, lastBottom + 10).Height + 10;
            }
            Assert.Equal(2, presentation.Slides.Count);
            Assert.InRange(lastBottom, 60, presentation.PageSetup.SlideHeight);

            Assert.False(HttpClientHelper.Get<QuestionImageDto>("/gw/question/api/training/question/image", new { id = 3003L, size = 1000, imageTypes = "STEM" }, needAuth: true).Success);
            Assert.False(HttpClientHelper.Get<QuestionAnswerDto>("/ibook/bk/api/lecture-question-client/question/answer", new { questionId = 3003L, courseId = Maths }, needAuth: true).Success);
        }

        /// <summary>MainUCViewModel's save of the last-used subject (a PUT) after the session ended on the server: sent again with the new token.</summary>
        [Fact]
        public void ThePutOfTheLastUsedSubjectIsSentAgainWhenTheSessionEnded()
        {
            SignIn();
            string userId;
            lock (server.Gate)
            {
                server.AccessTokens.Remove(ThreadCache.CurrToken.AccessToken);
                userId = server.Data.Users.Single(u => u.Username == Teacher).Id;
                server.LastCourses.Remove(userId);
            }

            var res = HttpClientHelper.Put<object>("/ibook/api/user-textbook/update-last-used", new { userId = Convert.ToInt64(userId), courseId = 28 }, DataFormat.Json, true, true);

            Assert.True(res.Success, res.Message);
            lock (server.Gate)
            {
                Assert.Equal(28, server.LastCourses[userId]);
            }
        }

        /// <summary>UpdateUtil.CheckUpdate's check: the server's add-in version against the installed one (Addin_Version).</summary>
        [Fact]
        public void AnUpdateIsOfferedOnlyWhenTheServersVersionIsNewer()
        {
            GC.KeepAlive(server);
            var installed = JalleRenConfiguration.AddIn.GetStringValue("Addin_Version");
            try
            {
                JalleRenConfiguration.AddIn.SetValue("Addin_Version", "1.3.0");
                var update = new UpdateViewModel();
                Assert.True(update.CheckSoftUpgrade());
                Assert.Equal("1.3.1", update.Version);

                JalleRenConfiguration.AddIn.SetValue("Addin_Version", "1.3.1");
                Assert.False(new UpdateViewModel().CheckSoftUpgrade());
            }
            finally
            {
                if (installed == null)
                {
                    JalleRenConfiguration.AddIn.DeleteValue("Addin_Version");
                }
                else
                {
                    JalleRenConfiguration.AddIn.SetValue("Addin_Version", installed);
                }
            }
        }
    }
}
