// Stand-in for the product's web API as the PowerPoint add-in calls it (the "bk" client): sign-in with
// captcha or SMS code, the teacher and their permissions, the add-in's latest version, the lesson store
// (subjects, folders, lessons, preview, download, save), textbooks and chapters, the platform's resources and
// question bank, and payment. Billing is a service that is not rebuilt: an order stays unpaid until a test
// calls MarkPaid.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Stubs.WebApi
{
    public partial class ApiServer
    {
        public const string QuestionItem = "ZUJUAN_QUESTION";

        private static readonly string[] Authorities = { "BK_COMMON", "BK_PERSONAL", "BK_ENTERPRISE", "EKT_CXB_CHILD", "EKT_CXB", "EKT_HDB" };

        private readonly Random random = new Random();
        private readonly Dictionary<string, int> failedSignIns = new Dictionary<string, int>();

        /// <summary>captcha ticket → its text</summary>
        public Dictionary<string, string> Captchas { get; } = new Dictionary<string, string>();
        /// <summary>phone → the SMS code last sent to it</summary>
        public Dictionary<string, string> SmsCodes { get; } = new Dictionary<string, string>();
        /// <summary>user id → the course last used</summary>
        public Dictionary<string, int> LastCourses { get; } = new Dictionary<string, int>();
        /// <summary>upload task id → the lesson it made</summary>
        public Dictionary<int, long> LessonTasks { get; } = new Dictionary<int, long>();
        public List<PayOrder> Orders { get; } = new List<PayOrder>();

        private void MapAddIn()
        {
            Map("GET", "ibook/user/validate", ValidateAddInAccount, anonymous: true);
            Map("GET", "ibook/user/captcha/refresh", call => Ok(NewCaptcha()), anonymous: true);
            Map("GET", "ibook/user/captcha/validate", call => Captchas.TryGetValue(call.Param("Ticket") ?? "", out var text) && text == call.Param("KaptchaText")
                ? Ok(true) : Fail(400, "图形验证码错误"), anonymous: true);
            Map("POST", "ibook/sms/{phone}", SendSmsCode, anonymous: true);
            Map("GET", "ibook/bk/api/user/current-user", call => Ok(new { call.User.Id, userName = call.User.Username, call.User.Name }));
            Map("GET", "ibook/bk/api/app-common/user-max-authority", MaxAuthority);
            Map("GET", "ibook/api/prepareLessons/organization-permission-configuration", call => Ok(Data.Organizations
                .Where(o => o.Name == call.User.OrganizationName).SelectMany(o => o.Permissions).Select(p => new { permissionId = p.Key, status = p.Value })));
            Map("GET", "ibook/app-version", call => VersionReply(Data.AddInVersion), anonymous: true);

            Map("GET", "ibook/api/course/my/added/list", MyCourses);
            Map("GET", "ibook/api/lecture/folders", call => Ok(FolderTree(call.User, call.IntParam("courseId"), 0, 1, "")));
            Map("GET", "ibook/api/prepareLessons/lecture-list", LessonList);
            Map("GET", "ibook/bk/api/lecture/info", LessonInfo);
            Map("GET", "ibook/bk/api/lecture/download-resource", call => WithLesson(call, "id", lesson => Ok(new { url = $"{BaseUrl}files/lecture/{lesson.Id}" })));
            Map("GET", "ibook/bk/api/lecture/preview-info", call => WithLesson(call, "id", lesson => Preview("lecture", lesson.Id, lesson.MaterialId, PageCount(LessonFile(lesson), lesson.Extension), int.MaxValue)));
            Map("GET", "files/{kind}/{id}", FileOf, anonymous: true);
            // Each preview page here is a PNG that shows only the kind, the id and the page number
            // as text. It is not a picture of that page's content, as a real preview image would
            // be.
            Map("GET", "preview/{kind}/{id}/{page}", call => Image($"{call.Param("kind")} {call.Param("id")}\n{Path.GetFileNameWithoutExtension(call.Param("page"))}", 320), anonymous: true);

            Map("GET", "ibook/bk/api/alicallback/get", UploadSign);
            Map("POST", "ibook/upload/update-lecture", UpdateLessons);
            Map("POST", "ibook/upload/lecture", UploadLesson);
            // A task's lessons are made inside UploadLesson, so the task is done as soon as its id
            // exists. For any known id this answers completed 100 and never a value in between.
            Map("GET", "ibook/task/progress/{id}", call => LessonTasks.ContainsKey(call.IntParam("id")) ? Ok(new { completed = 100 }) : Fail(404, "任务不存在"));
            Map("GET", "ibook/upload/lecture-id/{task}", call => int.TryParse(call.Param("task").Replace("task-", ""), out var task) && LessonTasks.TryGetValue(task, out var id)
                ? Ok(id) : Fail(404, "任务不存在"));

            Map("GET", "ibook/api/prepareLessons/textbook-selected-condition", call => call.Param("type") == "VERSION"
                ? Ok(Data.Versions.Where(v => v.CourseId == call.IntParam("courseId")).Select(v => new { v.Id, v.Name }))
                : Ok(Data.Textbooks.Where(t => t.VersionId == call.IntParam("versionId"))));
            Map("GET", "ibook/api/user-textbook/my/list", MyTextbooks);
            Map("GET", "ibook/open/textbook/{id}", call => Ok(Data.Textbooks.FirstOrDefault(t => t.Id == call.IntParam("id"))));
            Map("GET", "ibook/api/prepareLessons/chapter-tree", call => Ok(ChapterTree(call.IntParam("textbookId"), 0, 1, "")));
            Map("PUT", "ibook/api/user-textbook/update-catalog", UpdateCatalog);
            Map("PUT", "ibook/api/user-textbook/update-last-used", call => { LastCourses[call.User.Id] = (int)call.Json["courseId"]; return Ok(true); });
            Map("POST", "ibook/bk/api/lecture/mivevo-resource-list-office", ResourceList);
            Map("GET", "ibook/bk/api/lecture/preview-mivevo", ResourcePreview);

            Map("GET", "ibook/bk/api/lecture-question-client/courseId/{courseId}/question-types", call => Ok(Data.QuestionTypes
                .Where(t => t.CourseId == call.IntParam("courseId")).Select(t => new { t.Id, t.Name, t.ParentId })));
            Map("GET", "ibook/bk/api/lecture-question-client/questions/search", SearchQuestions);
            Map("GET", "ibook/bk/api/lecture-question-client/question/answer", call => WithBoughtQuestion(call, "questionId", q => Ok(new { answerHtml = q.Answer, explanationHtml = q.Explanation })));
            Map("GET", "gw/question/api/training/question/image", QuestionImages);
            Map("GET", "gw/question/image/{id}/{part}", QuestionImage, anonymous: true);

            Map("POST", "ibook/bk/api/lecture-pay-client/ppt/deduct", Deduct);
            Map("GET", "ibook/bk/api/lecture-pay-client/ppt/payment-status", call => Orders.FirstOrDefault(o => o.OrderNo == call.Param("orderNo") && o.UserId == call.User.Id) is PayOrder order
                ? Ok(new { status = order.Status }) : Fail(404, "订单不存在"));
            Map("POST", "ibook/bk/api/lecture/mivevo-resource-download-isfree", ResourceDownload);
        }

        /// <summary>
        /// The payment service's notice that an order is paid. Nothing the add-in can reach calls it: only a test.
        /// </summary>
        public void MarkPaid(string orderNo)
        {
            lock (Gate)
            {
                Orders.First(o => o.OrderNo == orderNo).Status = "FINISHED";
            }
        }

        private static Reply Refusal(int status, string message, object body = null)
        {
            return new Reply(status, new { code = status, message, success = false, body });
        }

        #region sign-in

        /// <summary>
        /// The add-in's account check (a GET; a refusal is an HTTP error with the message, and after three wrong
        /// passwords a captcha, which the check then asks for).
        /// </summary>
        private Reply ValidateAddInAccount(Call call)
        {
            var username = call.Param("username") ?? "";
            failedSignIns.TryGetValue(username, out var failures);
            if (failures >= 3 && !CaptchaPassed(call.Param("ticket"), call.Param("captchaText")))
            {
                return Refusal(400, "您的密码输入错误已经超过3次", NewCaptcha());
            }
            if (!Data.Users.Any(u => u.Username == username && u.Password == call.Param("password")))
            {
                failedSignIns[username] = ++failures;
                return Refusal(400, "用户名或密码错误", failures >= 3 ? NewCaptcha() : null);
            }
            failedSignIns.Remove(username);
            return Ok();
        }

        /// <summary>A captcha is good once.</summary>
        private bool CaptchaPassed(string ticket, string text)
        {
            return Captchas.TryGetValue(ticket ?? "", out var expected) && expected == text && Captchas.Remove(ticket);
        }

        private object NewCaptcha()
        {
            var ticket = Guid.NewGuid().ToString("N");
            var text = random.Next(1000, 10000).ToString();
            Captchas[ticket] = text;
            return new { ticket, type = "IMAGE", picture = "data:image/png;base64," + Convert.ToBase64String(TextImage(text, 120)), len = text.Length };
        }

        /// <summary>Answers a bare true when the phone is a user's; the code is then in SmsCodes.</summary>
        private Reply SendSmsCode(Call call)
        {
            var phone = call.Param("phone");
            var known = Data.Users.Any(u => u.Phone == phone);
            if (known)
            {
                SmsCodes[phone] = random.Next(100000, 1000000).ToString();
            }
            return new Reply(200, null) { Text = known ? "true" : "false" };
        }

        /// <summary>
        /// An SMS sign-in's password grant: username "phone,captcha[,ticket][,type][,captcha text]" as the add-in
        /// sends it, password the code sent to the phone. Null unless both codes hold.
        /// </summary>
        private User SmsUser(string username, string code)
        {
            var parts = (username ?? "").Split(',');
            if (parts.Length < 2 || parts[1] != "captcha" || !SmsCodes.TryGetValue(parts[0], out var sent) || sent != code
                || (parts.Length == 5 && !CaptchaPassed(parts[2], parts[4])))
            {
                return null;
            }
            SmsCodes.Remove(parts[0]);
            return Data.Users.FirstOrDefault(u => u.Phone == parts[0]);
        }

        /// <summary>The highest of the user's running services, BK_COMMON without one.</summary>
        private Reply MaxAuthority(Call call)
        {
            var now = NowMilliseconds();
            var highest = call.User.Products.Where(p => p.EndDate > now).Select(p => Array.IndexOf(Authorities, p.EktProductEnum)).DefaultIfEmpty(0).Max();
            return Ok(new { type = Authorities[Math.Max(highest, 0)] });
        }

        #endregion

        #region lesson store

        /// <summary>The stages with their subjects; the user's last used one (else the first) is lastUsed.</summary>
        private Reply MyCourses(Call call)
        {
            var last = LastCourses.TryGetValue(call.User.Id, out var courseId) ? courseId : Data.Stages.SelectMany(s => s.Subjects).FirstOrDefault()?.CourseId;
            return Ok(Data.Stages.Select(s => new
            {
                s.StageId,
                s.StageName,
                s.StageCode,
                subjects = s.Subjects.Select(c => new { c.Id, c.CourseId, c.Name, lastUsed = c.CourseId == last })
            }));
        }

        private IEnumerable<object> FolderTree(User user, int courseId, long parentId, int depth, string parentPath)
        {
            return Data.Folders.Where(f => f.UserId == user.Id && f.CourseId == courseId && f.ParentId == parentId).Select(f => new
            {
                f.Id,
                f.ParentId,
                parentPath,
                f.Title,
                depth,
                children = FolderTree(user, courseId, f.Id, depth + 1, parentPath + f.Id + "/").ToList()
            }).ToList();
        }

        /// <summary>
        /// A page (curr from 1, pageSize) of the user's lessons of a course, newest first: those of folder cateLog,
        /// or all without one; lectureType ppt keeps ppt and pptx.
        /// </summary>
        private Reply LessonList(Call call)
        {
            long.TryParse(call.Param("cateLog"), out var folderId);
            var lessons = Data.Lessons.Where(l => l.UserId == call.User.Id && l.CourseId == call.IntParam("courseId")
                                                  && (folderId == 0 || l.FolderId == folderId)
                                                  && (call.Param("lectureType") != "ppt" || l.Extension.StartsWith("ppt")))
                .OrderByDescending(l => l.ModifyTime).ThenByDescending(l => l.Id)
                .Select(l => new
                {
                    l.Id,
                    l.Title,
                    l.Extension,
                    mime = l.Extension,
                    materialTypeEnum = "FILE",
                    materialSourceEnum = "UGC_XFS",
                    createTimeDt = l.CreateTime,
                    modifyTime = l.ModifyTime
                });
            return Ok(Page(lessons, call.IntParam("curr"), call.IntParam("pageSize")));
        }

        private static object Page<T>(IEnumerable<T> all, int page, int size)
        {
            var list = all.ToList();
            return new { items = list.Skip((Math.Max(page, 1) - 1) * size).Take(size), totalSize = list.Count };
        }

        private Reply WithLesson(Call call, string idName, Func<Lesson, Reply> answer)
        {
            var lesson = Data.Lessons.FirstOrDefault(l => l.Id.ToString() == call.Param(idName) && l.UserId == call.User.Id);
            return lesson == null ? Fail(404, "备课不存在") : answer(lesson);
        }

        private Reply LessonInfo(Call call)
        {
            return WithLesson(call, "lectureId", lesson =>
            {
                LessonArchive(lesson);
                return Ok(new
                {
                    lesson.Id,
                    lesson.UserId,
                    lesson.CourseId,
                    lesson.Title,
                    lesson.MaterialId,
                    materialType = "FILE",
                    materialSource = "UGC_XFS",
                    parentId = lesson.FolderId
                });
            });
        }

        /// <summary>The lesson's file: the one uploaded, else a deck of its Slides slides, kept in the OSS store.</summary>
        private byte[] LessonFile(Lesson lesson)
        {
            if (lesson.FileKey == null || !Uploads.ContainsKey(lesson.FileKey))
            {
                lesson.FileKey = $"lecture/{lesson.UserId}/{lesson.Id}.{lesson.Extension}";
                Uploads[lesson.FileKey] = Office(lesson.Extension, lesson.Slides);
            }
            return Uploads[lesson.FileKey];
        }

        /// <summary>The local-archive record of the lesson's material, made with the file's hash when missing.</summary>
        private Archive LessonArchive(Lesson lesson)
        {
            var file = LessonFile(lesson);
            var archive = Data.Archives.FirstOrDefault(a => a.MaterialId == lesson.MaterialId.ToString());
            if (archive == null)
            {
                archive = new Archive
                {
                    Id = Data.Archives.Select(a => a.Id).DefaultIfEmpty(0).Max() + 1,
                    MaterialId = lesson.MaterialId.ToString(),
                    UserId = lesson.UserId,
                    BizType = "LECTURE",
                    FileName = lesson.Title + "." + lesson.Extension,
                    Title = lesson.Title,
                    Storage = "OSS",
                    Path = lesson.FileKey,
                    FileSize = file.Length.ToString(),
                    Extension = lesson.Extension,
                    Hash = Md5(file),
                    GmtCreate = NowMilliseconds(),
                    GmtModified = NowMilliseconds()
                };
                Data.Archives.Add(archive);
            }
            return archive;
        }

        private static string Md5(byte[] bytes)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "");
            }
        }

        /// <summary>
        /// An Office file: a .pptx with the given number of slides (ppt/slides/slideN.xml) or a .docx.
        /// </summary>
        private static byte[] Office(string extension, int slides)
        {
            // The package holds only part names. Each part is just an XML declaration with no root
            // element, and [Content_Types].xml declares no types. Under Office Open XML, such a
            // file is not a presentation or document that PowerPoint or Word can open, unlike a
            // real uploaded lesson file. The only thing that carries meaning is the count of
            // ppt/slides/slideN.xml parts, which PageCount reads back.
            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    var entries = extension.StartsWith("ppt")
                        ? Enumerable.Range(1, slides).Select(i => $"ppt/slides/slide{i}.xml").Prepend("ppt/presentation.xml")
                        : new[] { "word/document.xml" };
                    foreach (var name in entries.Prepend("[Content_Types].xml"))
                    {
                        using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                        {
                            writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
                        }
                    }
                }
                return stream.ToArray();
            }
        }

        private static int PageCount(byte[] file, string extension)
        {
            if (!extension.StartsWith("ppt"))
            {
                return 1;
            }
            using (var zip = new ZipArchive(new MemoryStream(file), ZipArchiveMode.Read))
            {
                return zip.Entries.Count(e => Regex.IsMatch(e.FullName, @"^ppt/slides/slide\d+\.xml$"));
            }
        }

        /// <summary>The preview: the first shown of pages page images of the file.</summary>
        private Reply Preview(string kind, long id, int fileId, int pages, int shown)
        {
            return Ok(new
            {
                previewInfo = new
                {
                    previewFileInfos = new[]
                    {
                        new
                        {
                            fileId,
                            pageCount = pages,
                            previewUnitList = Enumerable.Range(1, Math.Min(pages, shown)).Select(p => new { fileUrl = $"{BaseUrl}preview/{kind}/{id}/{p}.png" })
                        }
                    }
                }
            });
        }

        /// <summary>
        /// files/lecture/{id}: a lesson's file; files/resource/{archiveId}: a platform resource's, a priced one only once
        /// an order for it is paid.
        /// </summary>
        private Reply FileOf(Call call)
        {
            var lesson = call.Param("kind") == "lecture" ? Data.Lessons.FirstOrDefault(l => l.Id.ToString() == call.Param("id")) : null;
            var resource = call.Param("kind") == "resource" ? Data.Resources.FirstOrDefault(r => r.ArchiveId.ToString() == call.Param("id")) : null;
            if (lesson == null && resource == null)
            {
                return new Reply(404, null) { Text = "NoSuchKey" };
            }
            if (resource?.Price > 0 && !Bought(null, "", resource.ArchiveId))
            {
                return new Reply(403, null) { Text = "AccessDenied" };
            }
            return new Reply(200, null) { Bytes = lesson != null ? LessonFile(lesson) : Office(resource.Extension, resource.Slides) };
        }

        private static Reply Image(string text, int width)
        {
            return new Reply(200, null) { Bytes = TextImage(text, width) };
        }

        /// <summary>A PNG of the text, black on white, the given width and as high as the text needs.</summary>
        private static byte[] TextImage(string text, int width)
        {
            using (var font = new Font(FontFamily.GenericSansSerif, 24, GraphicsUnit.Pixel))
            using (var probe = new Bitmap(1, 1))
            using (var probeGraphics = Graphics.FromImage(probe))
            {
                var size = probeGraphics.MeasureString(text, font, width - 20);
                using (var bitmap = new Bitmap(width, (int)Math.Ceiling(size.Height) + 20))
                using (var graphics = Graphics.FromImage(bitmap))
                using (var stream = new MemoryStream())
                {
                    graphics.Clear(Color.White);
                    graphics.DrawString(text, font, Brushes.Black, new RectangleF(10, 10, width - 20, size.Height));
                    bitmap.Save(stream, ImageFormat.Png);
                    return stream.ToArray();
                }
            }
        }

        #endregion

        #region saving a lesson

        /// <summary>
        /// The uploaded file of an uploadFile entry {relativePath, hash, ...}, null unless it is in the OSS store
        /// with that MD5.
        /// </summary>
        private byte[] UploadedFile(JToken uploadFile)
        {
            return Uploads.TryGetValue((string)uploadFile?["relativePath"] ?? "", out var file)
                   && string.Equals(Md5(file), (string)uploadFile["hash"], StringComparison.OrdinalIgnoreCase) ? file : null;
        }

        /// <summary>JSON {courseId, type, resources: [{id, uploadFile}]}: each lesson now has the uploaded file.</summary>
        private Reply UpdateLessons(Call call)
        {
            foreach (var entry in call.Json?["resources"] ?? new JArray())
            {
                var lesson = Data.Lessons.FirstOrDefault(l => l.Id == (long)entry["id"] && l.UserId == call.User.Id);
                var file = UploadedFile(entry["uploadFile"]);
                if (lesson == null || file == null)
                {
                    return Fail(400, lesson == null ? "备课不存在" : "文件未上传或校验失败", false);
                }
                var archive = LessonArchive(lesson);
                lesson.FileKey = archive.Path = (string)entry["uploadFile"]["relativePath"];
                lesson.ModifyTime = Now();
                archive.Hash = (string)entry["uploadFile"]["hash"];
                archive.FileSize = file.Length.ToString();
                archive.GmtModified = NowMilliseconds();
            }
            return Ok(true);
        }

        /// <summary>
        /// JSON {source, courseId, tempFolderId?, data: [{type: UPLOAD, uploadFile}]}: a new lesson in the folder for
        /// each file, answered with the task id. Code 1245 when the user's storage would overflow.
        /// </summary>
        private Reply UploadLesson(Call call)
        {
            var user = call.User;
            var used = Data.Lessons.Where(l => l.UserId == user.Id).Sum(l => (long)LessonFile(l).Length);
            var total = Data.Capacities.TryGetValue(user.Id, out var capacity) ? capacity : long.MaxValue;
            var task = LessonTasks.Count + 1;
            foreach (var entry in call.Json?["data"] ?? new JArray())
            {
                var file = UploadedFile(entry["uploadFile"]);
                if (file == null)
                {
                    return Fail(400, "文件未上传或校验失败");
                }
                if (used + file.Length > total)
                {
                    return Fail(1245, "空间不足", new { usedCapacity = used, totalCapacity = total });
                }
                used += file.Length;
                var lesson = new Lesson
                {
                    Id = Data.Lessons.Select(l => l.Id).DefaultIfEmpty(0).Max() + 1,
                    UserId = user.Id,
                    CourseId = (int)call.Json["courseId"],
                    FolderId = (long?)call.Json["tempFolderId"] ?? 0,
                    Title = (string)entry["uploadFile"]["name"],
                    Extension = (string)entry["uploadFile"]["extension"],
                    MaterialId = Data.Lessons.Select(l => l.MaterialId).DefaultIfEmpty(0).Max() + 1,
                    FileKey = (string)entry["uploadFile"]["relativePath"],
                    CreateTime = Now(),
                    ModifyTime = Now()
                };
                Data.Lessons.Add(lesson);
                LessonArchive(lesson);
                LessonTasks[task] = lesson.Id;
            }
            return LessonTasks.ContainsKey(task) ? Ok(task) : Fail(400, "没有要上传的文件");
        }

        #endregion

        #region textbooks and the platform's resources

        /// <summary>The user's textbook of a course; with hasDefault, the course's first textbook when they chose none.</summary>
        private Reply MyTextbooks(Call call)
        {
            var courseId = call.IntParam("courseId");
            var chosen = Data.UserTextbooks.FirstOrDefault(t => t.UserId == call.User.Id && t.CourseId == courseId);
            if (chosen == null && string.Equals(call.Param("hasDefault"), "true", StringComparison.OrdinalIgnoreCase) && Data.Textbooks.FirstOrDefault(t => t.CourseId == courseId) is Textbook first)
            {
                chosen = new UserTextbook { UserId = call.User.Id, CourseId = courseId, TextbookId = first.Id };
            }
            return Ok(chosen == null ? new object[0] : new object[]
            {
                new { type = "SYNC_TEACHING", chosen.TextbookId, chosen.CatalogId, textbook = Data.Textbooks.FirstOrDefault(t => t.Id == chosen.TextbookId) }
            });
        }

        private Reply UpdateCatalog(Call call)
        {
            var courseId = (int)call.Json["courseId"];
            var chosen = Data.UserTextbooks.FirstOrDefault(t => t.UserId == call.User.Id && t.CourseId == courseId);
            if (chosen == null)
            {
                chosen = new UserTextbook { UserId = call.User.Id, CourseId = courseId };
                Data.UserTextbooks.Add(chosen);
            }
            chosen.TextbookId = (int)call.Json["textbookId"];
            chosen.CatalogId = (int?)call.Json["catalogId"];
            return Ok(true);
        }

        /// <summary>A textbook's chapters as a tree; cataLogPath is the ids from the top, each followed by '/'.</summary>
        private IEnumerable<object> ChapterTree(int textbookId, int parentId, int depth, string parentPath)
        {
            return Data.Chapters.Where(c => c.TextbookId == textbookId && c.ParentId == parentId).OrderBy(c => c.Ordinal).Select(c => new
            {
                c.Id,
                c.ParentId,
                c.Name,
                c.Ordinal,
                depth,
                type = "CHAPTER",
                c.TextbookId,
                cataLogPath = parentPath + c.Id + "/",
                children = ChapterTree(textbookId, c.Id, depth + 1, parentPath + c.Id + "/").ToList()
            }).ToList();
        }

        private IEnumerable<int> ChapterAndBelow(int chapterId)
        {
            return new[] { chapterId }.Concat(Data.Chapters.Where(c => c.ParentId == chapterId && chapterId != 0).SelectMany(c => ChapterAndBelow(c.Id)));
        }

        /// <summary>
        /// JSON {courseId, materialId (textbook), chapterId, difficultyEnum (level, "0" all), resourceType, orderBy,
        /// fileTypes (WORD, PPT), pageSize, pageIndex}: a page of the resources of the chapter and those under it.
        /// </summary>
        private Reply ResourceList(Call call)
        {
            var q = call.Json;
            var chapters = ChapterAndBelow((int)q["chapterId"]).ToList();
            var fileTypes = q["fileTypes"]?.Select(t => (string)t == "WORD" ? "doc" : "ppt").ToList() ?? new List<string>();
            var resources = Data.Resources.Where(r => r.CourseId == (int)q["courseId"] && r.TextbookId == (int)q["materialId"] && chapters.Contains(r.ChapterId)
                                                      && ((string)q["difficultyEnum"] == "0" || r.Level == (string)q["difficultyEnum"])
                                                      && r.Category == (string)q["resourceType"] && fileTypes.Any(r.Extension.StartsWith));
            resources = (string)q["orderBy"] == "VIEW_COUNT_DESC" ? resources.OrderByDescending(r => r.DownloadTimes) : resources.OrderByDescending(r => r.UpdateTime);
            return Ok(Page(resources.Select(r => new
            {
                r.ArchiveId,
                r.Title,
                r.Extension,
                typeByExtension = r.Extension.StartsWith("ppt") ? "PPT" : "WORD",
                updateTimeDt = r.UpdateTime,
                r.DownloadTimes,
                price = r.Price / 100.0,
                currency = r.Price > 0 ? "STORED" : "FREE",
                category = r.Category,
                categoryNameV4 = r.Category == "PAPER_V4" ? "试卷" : "课件",
                categoryV4 = r.Category
            }), (int)q["pageIndex"], (int)q["pageSize"]));
        }

        /// <summary>All pages once bought or free (or isGetAll, the file being on the teacher's disk), else three.</summary>
        private Reply ResourcePreview(Call call)
        {
            var resource = Data.Resources.FirstOrDefault(r => r.ArchiveId.ToString() == call.Param("id"));
            if (resource == null)
            {
                return Fail(404, "资源不存在");
            }
            var all = string.Equals(call.Param("isGetAll"), "true", StringComparison.OrdinalIgnoreCase) || Bought(call.User, "", resource.ArchiveId);
            return Preview("resource", resource.ArchiveId, (int)resource.ArchiveId, resource.Extension.StartsWith("ppt") ? resource.Slides : 1, all ? int.MaxValue : 3);
        }

        #endregion

        #region question bank

        private Reply WithQuestion(Call call, string idName, Func<Question, Reply> answer)
        {
            var question = Data.Questions.FirstOrDefault(q => q.Id.ToString() == call.Param(idName));
            return question == null ? Fail(404, "试题不存在") : answer(question);
        }

        /// <summary>The question once bought or free; else a refusal.</summary>
        private Reply WithBoughtQuestion(Call call, string idName, Func<Question, Reply> answer)
        {
            return WithQuestion(call, idName, q => q.Price > 0 && !Bought(call.User, QuestionItem, q.Id) ? Fail(402, "请先购买该试题") : answer(q));
        }

        /// <summary>
        /// courseId, chapterId (and those under it), questionType, difficultyEnum, year when given; orderBy LATEST,
        /// HOTTEST or NORMAL; a page (pageIndex, pageSize).
        /// </summary>
        private Reply SearchQuestions(Call call)
        {
            string Given(string name) => string.IsNullOrEmpty(call.Param(name)) ? null : call.Param(name);
            var chapters = ChapterAndBelow(call.IntParam("chapterId")).ToList();
            var questions = Data.Questions.Where(q => q.CourseId == call.IntParam("courseId") && chapters.Contains(q.ChapterId)
                                                      && (Given("questionType") == null || q.Type == Given("questionType"))
                                                      && (Given("difficultyEnum") == null || q.Difficulty == Given("difficultyEnum"))
                                                      && (Given("year") == null || q.Year == call.IntParam("year")));
            switch (call.Param("orderBy"))
            {
                case "LATEST":
                    questions = questions.OrderByDescending(q => q.Year).ThenByDescending(q => q.Id);
                    break;
                case "HOTTEST":
                    questions = questions.OrderByDescending(q => q.Views);
                    break;
            }
            return Ok(Page(questions.Select(q => new
            {
                q.Id,
                q.CourseId,
                q.ChapterId,
                q.Type,
                typeName = Data.QuestionTypes.FirstOrDefault(t => t.Id == q.Type)?.Name,
                q.Difficulty,
                q.Year,
                q.Stem,
                price = q.Price / 100.0
            }), call.IntParam("pageIndex"), call.IntParam("pageSize")));
        }

        /// <summary>The question's stem, answer and explanation images (imageTypes STEM, ANSWER, EXPLAIN) once bought or free.</summary>
        private Reply QuestionImages(Call call)
        {
            return WithBoughtQuestion(call, "id", q =>
            {
                var types = (call.Param("imageTypes") ?? "").Split(',');
                string Url(string type, string part) => types.Contains(type) ? $"{BaseUrl}gw/question/image/{q.Id}/{part}.png?size={call.Param("size")}" : null;
                return Ok(new { showImg = true, stemHtml = Url("STEM", "stem"), answerHtml = Url("ANSWER", "answer"), explanationHtml = Url("EXPLAIN", "explanation") });
            });
        }

        private Reply QuestionImage(Call call)
        {
            return WithQuestion(call, "id", q =>
            {
                var part = Path.GetFileNameWithoutExtension(call.Param("part"));
                var text = part == "stem" ? q.Stem : part == "answer" ? "【答案】" + q.Answer : "【解析】" + q.Explanation;
                return Image(text, call.IntParam("size") > 0 ? call.IntParam("size") : 1000);
            });
        }

        #endregion

        #region payment

        /// <summary>Whether an order of the user's (of anyone's when user is null) for the item is paid.</summary>
        private bool Bought(User user, string type, long id)
        {
            return Orders.Any(o => (user == null || o.UserId == user.Id) && o.Status == "FINISHED" && o.Items.Contains(type + "|" + id));
        }

        /// <summary>The price in fen of a resource (type empty) or question (ZUJUAN_QUESTION); null when there is none such.</summary>
        private long? PriceOf(string type, long id)
        {
            return type == QuestionItem ? Data.Questions.FirstOrDefault(q => q.Id == id)?.Price : Data.Resources.FirstOrDefault(r => r.ArchiveId == id)?.Price;
        }

        /// <summary>
        /// JSON {subjectId, resources: [{type, title, id}]}: lectureId (the first item) when all are free or bought,
        /// else a new order of the rest, unpaid, with the text of its payment QR code.
        /// </summary>
        private Reply Deduct(Call call)
        {
            var items = (call.Json?["resources"] ?? new JArray()).Select(r => new { type = (string)r["type"] ?? "", id = (long)r["id"], title = (string)r["title"] }).ToList();
            if (items.Count == 0 || items.Any(i => PriceOf(i.type, i.id) == null))
            {
                return Fail(404, "资源不存在");
            }
            var unpaid = items.Where(i => PriceOf(i.type, i.id) > 0 && !Bought(call.User, i.type, i.id)).ToList();
            if (unpaid.Count == 0)
            {
                return Ok(new { lectureId = items[0].id, title = items[0].title });
            }
            var order = new PayOrder
            {
                OrderNo = DateTime.Now.ToString("yyyyMMddHHmmss") + (Orders.Count + 1).ToString("D4"),
                UserId = call.User.Id,
                Items = unpaid.Select(i => i.type + "|" + i.id).ToList(),
                Amount = unpaid.Sum(i => PriceOf(i.type, i.id).Value),
                Title = string.Join("、", unpaid.Select(i => i.title)),
                Status = "ORDER_CREATED"
            };
            Orders.Add(order);
            return Ok(new { order.OrderNo, order.Amount, qrCodeText = $"{BaseUrl}pay/{order.OrderNo}", order.Title });
        }

        /// <summary>JSON {..., download: [{documentId, name, provider}]}: the address of the first document, once bought or free.</summary>
        private Reply ResourceDownload(Call call)
        {
            var id = (long?)call.Json?["download"]?.FirstOrDefault()?["documentId"] ?? 0;
            var price = PriceOf("", id);
            if (price == null)
            {
                return Fail(404, "资源不存在");
            }
            return price > 0 && !Bought(call.User, "", id) ? Fail(402, "资源未购买") : Ok(new { url = $"{BaseUrl}files/resource/{id}" });
        }

        #endregion
    }
}
