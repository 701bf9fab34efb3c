/*
 * Static helpers that carry out actions the main window requests with JSON payloads. They save a
 * file through a save dialog and a download window, open a lesson file either from a local copy
 * under BkResources or after downloading it, start or restore teaching through IPCHelper, and show
 * service renewal and introduction windows. Most paths end by collapsing the main window's loading
 * overlay through ChangeLoadVisible, and errors go through ShowError, which shows an error tip and
 * collapses the overlay. Work that touches windows is sent to a dispatcher, because downloads and
 * service queries continue on other threads. CheckTeachingRun and its tick handler share the
 * static Timer and TimerStartTime, polling the teaching channel until a client answers or five
 * minutes pass.
 */
using JalleRen.Core.Util;
using JalleRen.Controls.MessageTips;
using JalleRen.Controls.Core.Enums;
using JalleRen.Core.Enums;
using JalleRen.Core.Helpers;
using JalleRen.Core.Managers;
using AlneTro.Core;
using AlneTro.IPC;
using AlneTro.Managers;
using AlneTro.Model;
using AlneTro.Model.CreateCurricum;
using AlneTro.Properties;
using AlneTro.View;
using AlneTro.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Newtonsoft.Json;
using AlneTro.Widgets;
using JalleRen.IPC;
using JalleRen.IPC.Model;
using JalleRen.Core.Model.UserService;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Model;
using JalleRen.ApiHub.Model.Guide;
using JalleRen.Controls.GeneralWindow;
using LessonPreparationResourcesModel = AlneTro.Model.CreateCurricum.LessonPreparationResourcesModel;

namespace AlneTro.Core.Helpers
{
    public static class MainWindowHelper
    {
        /// <summary>
        /// OpenFile looks up the server archive only when materialSource matches an entry here and
        /// materialType matches MaterialTypes; both comparisons are exact and case-sensitive.
        /// </summary>
        private static List<string> MaterialSources = new List<string>
        {
            "UGC_XFS"
        };
        private static List<string> MaterialTypes = new List<string>
        {
            "RESOURCE"
        };
        /// <summary>
        /// Read once when the class is first used, so ShowTipWindow and the teaching and service
        /// windows keep using that window even if the current main window changes later; other
        /// methods ask ApplicationHelper each time.
        /// </summary>
        private static readonly Window MainWindow = ApplicationHelper.GetCurrMainWindow();
        /// <summary>
        /// Shared by CheckTeachingRun and its tick handler; TimerStartTime records when polling
        /// began so each tick can compare against TimeoutTimeSpan.
        /// </summary>
        private static DispatcherTimer Timer = null;
        private static DateTime TimerStartTime;
        internal static readonly TimeSpan TimeoutTimeSpan = TimeSpan.FromMinutes(5);

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url">文件链接</param>
        /// <param name="fileName">文件名</param>
        public static void DownloadFile(string url, string fileName)
        {
            App.Log.Info("下载文件");
            if (string.IsNullOrEmpty(fileName))
            {
                // With no name given, the extension comes from the last dot of the URL, e.g. a URL
                // ending in "b.pptx" gives the default name plus ".pptx".
                var ext = url.Substring(url.LastIndexOf("."));
                fileName = "备课文件" + ext;
            }
            if (fileName.EndsWith(".paper"))
            {
                // .paper names are saved as .docx; Replace changes every occurrence of ".paper" in
                // the name, not only the ending.
                fileName = fileName.Replace(".paper", ".docx");
            }

            var extension = "";
            if (fileName.Contains("."))
            {
                // The dialog's default extension is the text after the last dot, e.g.
                // "plan.v2.docx" gives "docx"; a name with no dot leaves it empty.
                extension = fileName.Substring(fileName.LastIndexOf(".")).Trim('.');
            }

            App.Log.Info("下载地址：" + fileName);

            // The dialog is posted to the main window dispatcher, so this method returns before
            // the user chooses; cancelling collapses the overlay, while a chosen path goes to
            // DownloadProcess, which collapses it afterwards.
            ApplicationHelper.GetCurrMainWindow()?.Dispatcher.BeginInvoke(new Action(() =>
            {
                var saveFileDialog = new SaveFileDialog();
                saveFileDialog.FileName = fileName;
                saveFileDialog.AddExtension = true;
                saveFileDialog.DefaultExt = extension;

                if (saveFileDialog.ShowDialog() == true)
                {
                    App.Log.Info("开始下载");
                    var downloadFilePath = saveFileDialog.FileName;

                    DownloadProcess(url, downloadFilePath);
                }
                else
                {
                    ChangeLoadVisible(Visibility.Collapsed);
                }
            }));

        }

        private static void DownloadProcess(string url, string filePath)
        {
            Window window = ApplicationHelper.GetCurrMainWindow();
            window?.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // DownloadWindow is shown modally over the application main window and reports
                    // success through downOk; only then is the success tip shown, and the overlay
                    // is collapsed whether the download succeeded, failed or threw.
                    DownloadWindow downloadWindow = new DownloadWindow(url, filePath, true)
                    {
                        Owner = Application.Current.MainWindow
                    };

                    downloadWindow.ShowDialog();

                    if (downloadWindow.downOk == true)
                    {
                        App.Log.Info("下载完成");
                        TipOption options = TipOptions.GetTipOption(TipType.SUCCESS, "下载完成",
                            Sizes.Medium, Theme.LIGHT, 2500, false, true);
                        TipWindow tip = new TipWindow(options);
                        tip.Show(window);
                    }
                }
                catch (Exception ex)
                {
                    App.Log.Error("下载失败" + ex.Message);
                }

                ChangeLoadVisible(Visibility.Collapsed);
            }));
        }

        /// <summary>
        /// The current main window may be either of two window types; each cast calls the matching
        /// overlay method, and a window of neither type, or no window, changes nothing.
        /// </summary>
        private static void ChangeLoadVisible(Visibility visibility)
        {
            Window window = ApplicationHelper.GetCurrMainWindow();
            (window as IclassMainWindow)?.ChangeLoadVisible(visibility, CustomLoadType.DEFAULT);
            (window as MainWindow)?.ChangeLoadVisible(visibility);
        }

        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="jo">文件信息</param>
        public static void OpenFile(JObject jo)
        {
            App.Log.Info("打开文件");
            string fileId = jo["id"]?.ToString();
            string lectureId = jo["lectureId"]?.ToString();
            string fileFrom = jo["form"]?.ToString();

            string fileName = jo["title"]?.ToString();
            string fileHash = jo["materialId"]?.ToString();
            string downloadUrl = jo["downloadURL"]?.ToString();
            string extension = jo["extension"]?.ToString();
            string mimeType = jo["mime"]?.ToString();
            string materialId = jo["materialId"]?.ToString();
            string materialSource = jo["materialSource"]?.ToString();
            string materialType = jo["materialType"]?.ToString();

            // "form" decides which id names the lesson folder: "synergy" uses lectureId, while
            // "lecture" and any other or missing value use id.
            string lid;
            switch (fileFrom)
            {
                //备课课程和预览日志参数类型为lectureId且为同一个值
                case "synergy":
                    lid = lectureId;
                    break;
                //课件作品和应用日志等的参数类型为id（对应的课件作品id）
                case "lecture":
                default:
                    lid = fileId;
                    break;
            }
            if (string.IsNullOrEmpty(lid))
            { ShowError("未获取到备课信息，请重试"); return; }
            // lid is already known to be non-empty here, so only a missing title falls through to
            // the final error.
            if (!string.IsNullOrEmpty(lid) && !string.IsNullOrEmpty(fileName))
            {
                var name = ValvoroUtil.GetFileNameByTitle(fileName);
                string resourcesDir = ValvoroUtil.GetAlneTroDir("BkResources");
                // Both checks resolve full paths and require the result to stay under the base
                // folder, so a lid or title containing ".." or a rooted path is rejected before
                // anything is written.
                if (!IsInsideFolder(resourcesDir, Path.Combine(resourcesDir, lid)))
                { ShowError("获取文件信息失败，请重试"); return; }
                string lessonDir = ValvoroUtil.GetAlneTroDir("BkResources\\" + lid);
                string downloadFilePath = lessonDir + "\\" + name + "." + extension;
                if (!IsInsideFolder(lessonDir, downloadFilePath))
                { ShowError("获取文件信息失败，请重试"); return; }
                // Both the key and the lectureId inside the stored value come from lectureId, even
                // when lid was taken from id.
                SetRegedit(lectureId, lectureId);

                try
                {
                    ArchiveDto dto = new ArchiveDto();
                    if (MaterialSources.Any(s => s.Equals(materialSource)) && MaterialTypes.Any(s => s.Equals(materialType)))
                    {
                        var response = ApiClientHelper.LectureRestSharpUtil.Get<ResponseResult<ArchiveDto>>("/ibook/resource/local-archive/" + materialId);
                        if (!response.BizSuccess || !response.Success || response.Body == null)
                        {
                            App.Log.Error("获取文件信息失败：" + JsonConvert.SerializeObject(response));
                            ShowError("获取文件信息失败，请重试");
                            return;
                        }
                        var data = response.Body;
                        if (data != null)
                        {
                            dto = data;
                        }
                    }

                    // An existing local copy is opened without downloading only when
                    // CheckFileUsedAndTime reports it in use or edited after the archive was
                    // created; otherwise the download overwrites it.
                    if (ValvoroUtil.Exists(downloadFilePath))
                    {
                        var file = new FileInfo(downloadFilePath);
                        if (CheckFileUsedAndTime(dto, file))
                        {
                            OpenFile(lid, downloadFilePath, mimeType);
                            return;
                        }
                    }

                    if (string.IsNullOrEmpty(downloadUrl))
                    { ShowError("获取文件下载地址失败，请重试"); return; }
                    // A GetResponse failure inside this call throws synchronously and lands in the
                    // catch below; dto.Id is passed so a positive archive id gets its server hash
                    // refreshed after the download.
                    DownloadFile(lid, downloadUrl, downloadFilePath, mimeType, dto.Id);
                    return;
                }
                catch (Exception ex)
                {
                    App.Log.Error("获取文件信息失败！", ex);
                    ShowError("获取文件信息失败，请重试");
                    return;
                }
            }
            ShowError("获取文件信息失败，请重试");

        }

        private static void ShowError(string message)
        {
            ShowTipWindow(message);
            ChangeLoadVisible(Visibility.Collapsed);
        }

        private static bool IsInsideFolder(string baseDir, string path)
        {
            try
            {
                // Appending one separator makes the prefix test match whole folder names: with
                // base C:\R, C:\R\x passes, but C:\R2\x and C:\R\..\x (resolving to C:\x) fail;
                // paths that make GetFullPath throw also return false.
                var root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when the local copy should be kept: FileIsUsed reports it in use for
        /// exclusive read/write access, or its MD5 differs from the archive hash and it was last
        /// written after the archive was created. An unchanged file, or an edited one older than
        /// the archive, returns false and is downloaded again.
        /// </summary>
        private static bool CheckFileUsedAndTime(ArchiveDto dto, FileInfo file)
        {
            if (JalleRen.Core.Util.FileUtil.FileIsUsed(file.FullName, FileAccess.ReadWrite, FileShare.None))
            {
                return true;
            }
            if (!ContrastFileMD5(file, dto.Hash) && file.LastWriteTime > dto.GmtCreate.ToDateTime())
            {
                return true;
            }

            return false;
        }

        private static bool ContrastFileMD5(FileInfo file, string fileHash)
        {
            // A file with no extension never matches, so it is treated as changed.
            if (file == null || string.IsNullOrEmpty(file.Extension))
            {
                return false;
            };
            var hash = HashHelper.MD5File(file.FullName);
            return string.Equals(hash, fileHash);
        }

        private static void SetRegedit(string key, string lid)
        {
            //设置注册表，供备课客户端调用
            var value = $"lectureId={lid}&" +
            $"access_token={TokenManager.Inst.GetAccessToken()}&" +
            $"refresh_token={TokenManager.Inst.GetRefreshToken()}&" +
            $"expires_in={TokenManager.Inst.GetExpireTimeStamp()}";
            JalleRen.Core.Configuration.JalleRenConfiguration.Base.SetValue("PrepareLesson\\SET", key, value);
            try
            {
                TokenManager.Inst.RefreshAddInToken();
            }
            catch (Exception e)
            {
                App.Log.Error("更新addintoken出现错误", e);
            }
        }

        /// <summary>
        /// Only mime "ppt" and "doc" are opened through OfficeFileHandler, and any message they
        /// return is shown as an error tip; other mime values open nothing, but the overlay is
        /// collapsed in every case.
        /// </summary>
        private static void OpenFile(string lid, string downloadFilePath, string mime)
        {
            //打开文件
            if (!string.IsNullOrEmpty(downloadFilePath))
            {
                if (!File.Exists(downloadFilePath))
                {
                    ShowTipWindow("找不到要编辑的文件，请重试");
                }
                else if ("ppt".Equals(mime))
                {
                    var message = OfficeFileHandler.Inst.OpenPPT(lid, downloadFilePath);
                    if (!string.IsNullOrEmpty(message))
                    {
                        ShowTipWindow(message);
                    }
                }
                else if ("doc".Equals(mime))
                {
                    var message = OfficeFileHandler.Inst.OpenWord(lid, downloadFilePath);
                    if (!string.IsNullOrEmpty(message))
                    {
                        ShowTipWindow(message);
                    }
                }
            }
            ChangeLoadVisible(Visibility.Collapsed);
        }


        private static void DownloadFile(string lid, string url, string filePath, string mime, int archiveId)
        {
            // GetResponse blocks the calling thread until the server responds; only copying the
            // body and opening the file run on a thread-pool thread.
            WebRequest wReq = WebRequest.Create(url);
            WebResponse wResp = wReq.GetResponse();
            ThreadPool.QueueUserWorkItem(obj =>
            {
                try
                {
                    Stream stream = wResp.GetResponseStream();
                    Stream sw = new FileStream(filePath, FileMode.Create);
                    // The body is copied in 1024-byte chunks until Read returns 0; FileMode.Create
                    // replaces any existing local copy.
                    byte[] buffer = new byte[1024];
                    int currBytesRead = stream.Read(buffer, 0, buffer.Length);
                    while (currBytesRead > 0)
                    {
                        sw.Write(buffer, 0, currBytesRead);
                        currBytesRead = stream.Read(buffer, 0, buffer.Length);
                    }
                    stream.Close();
                    sw.Close();
                    // The new file's hash is sent before opening, so the archive hash matches this
                    // downloaded copy.
                    if (archiveId > 0)
                    {
                        UpdataArchiveHash(archiveId, filePath);
                    }
                    OpenFile(lid, filePath, mime);
                    ChangeLoadVisible(Visibility.Collapsed);

                }
                catch (Exception e)
                {
                    // On failure the overlay is collapsed and the user sees a tip.
                    App.Log.Error("下载文件失败：", e);
                    ShowError("下载文件失败，请重试");
                }
            }, null);
        }

        private static void ShowTipWindow(string tipMessage)
        {
            // Dispatcher.Invoke waits until the tip is shown, which lets thread-pool and async
            // callers use this method; with no MainWindow nothing is shown.
            MainWindow?.Dispatcher.Invoke(() =>
            {
                TipOption options = TipOptions.GetTipOption(TipType.ERROR, tipMessage, Sizes.Medium, Theme.LIGHT, 2500, false, true);
                TipWindow tip = new TipWindow(options);
                tip.Show(MainWindow);
            });
        }

        /// <summary>
        /// 打开网页
        /// </summary>
        /// <param name="url">网页地址</param>
        public static void OpenWebPage(string url)
        {
            WebBrowserHelper.OpenWebBrowser(url);
            ChangeLoadVisible(Visibility.Collapsed);
        }

        /// <summary>
        /// 开始授课
        /// </summary>
        /// <param name="jo"></param>
        public static void StartTeaching(JObject jo)
        {
            App.Log.Info("开始授课");
            // The "url" property holds a JSON string describing the resource, not a link; null
            // name, extension and enum strings become empty strings in the model.
            var resource = JsonConvert.DeserializeObject<LessonPreparationResourcesModel>(jo["url"].ToString());
            var model = new CreateCurricumInputModel
            {
                ResourcesId = resource.Id,
                ResourcesName = string.IsNullOrEmpty(resource.Name) ? string.Empty : resource.Name,
                ResourcesType = string.IsNullOrEmpty(resource.Extension) ? string.Empty : resource.Extension,
                MaterialId = resource.MaterialId,
                MaterialTypeEnum = string.IsNullOrEmpty(resource.MaterialTypeEnum) ? string.Empty : resource.MaterialTypeEnum,
                PaperTypeEnum = string.IsNullOrEmpty(resource.PaperTypeEnum) ? string.Empty : resource.PaperTypeEnum,
                CanTest = resource.CanTest
            };
            //判断是否已经授课
            CheckCurriculum();
            // CheckCurriculum runs synchronously, so this flag reflects the server query, except
            // in lecture mode, where no query runs and the flag keeps its earlier value. When an
            // unfinished course exists, no new course is created and the restore prompt is the
            // only follow-up.
            if (!CurriculumApi.Inst.IsExistTeachingCourse)
            {
                App.Log.Info("创建授课");
                if (resource.Textbook != null)
                {
                    model.CourseId = resource.Textbook.CourseId;
                    model.StageId = resource.Textbook.StageId;
                    model.SubjectId = resource.Textbook.SubjectId;
                    model.SubjectName = resource.Textbook.SubjectName;
                    model.TextbookId = resource.Textbook.TextbookId;
                    model.TextbookName = resource.Textbook.Volume;
                    model.TextbookVersionId = resource.Textbook.VersionId;
                    model.TextbookversionName = resource.Textbook.VersionName;
                }
                if (resource.Node != null)
                {
                    model.CatalogId = resource.Node.Id;
                    model.CatalogName = resource.Node.Name;
                    model.CatalogPath = resource.Node.Path;
                    model.CatalogNamePath = resource.Node.NamePath;
                }
                // The input is kept in ModelDataCache as well as being passed to CreateTeaching,
                // which posts the IPC call to the dispatcher.
                ModelDataCache.Inst.CreateCurricumInput = model;
                //创建授课
                CreateTeaching(model);
            }
        }

        /// <summary>
        /// With a resource id of zero or below, the teaching client gets only the current course id
        /// and a start message; otherwise it starts with the resource as a document to preview. The
        /// overlay is collapsed first, on the dispatcher.
        /// </summary>
        private static void JumpTeaching(CreateCurricumInputModel model)
        {
            MainWindow?.Dispatcher.BeginInvoke(new Action(() =>
            {
                ChangeLoadVisible(Visibility.Collapsed);
                IPCHelper.TeachingRun();
                if (model.ResourcesId <= 0)
                {
                    IPCHelper.MessageTeachingCurriculumIdAndShowUI(CurriculumApi.Inst.GetCourseId().ToString());
                    IPCHelper.MessageTeachingClientStartTeaching();
                }
                else
                {
                    IPCHelper.StartTeachingAndPreviewDocument(model.Convert2Document());
                }
            }));
        }

        private static void CreateTeaching(CreateCurricumInputModel model)
        {
            MainWindow?.Dispatcher.BeginInvoke(new Action(() =>
            {
                ChangeLoadVisible(Visibility.Collapsed);
                IPCHelper.CreateCurricumAndStartTeaching(model);
            }));
        }

        /// <summary>
        /// 预览文件
        /// </summary>
        /// <param name="jo">预览信息</param>
        public static void PreviewFile(JObject jo)
        {
            App.Log.Info("预览文件");
            bool isOpen = true;
            // The value sent to ChangeButtonState is true unless the payload's isOpen equals
            // "true" ignoring case; e.g. "True" sends false, and a missing value sends true.
            var open = jo["isOpen"]?.ToObject<string>();
            if (!string.IsNullOrEmpty(open) && open.ToUpper().Equals("TRUE"))
            {
                isOpen = false;
            }
            Messenger.Default.Send<bool>(isOpen, "ChangeButtonState");
            ChangeLoadVisible(Visibility.Collapsed);
        }

        public static void RefreshUserService()
        {
            Account.Inst?.GetCurrentUserServices();
            Messenger.Default.Send(string.Empty, "MainWindow_Init");
            ChangeLoadVisible(Visibility.Collapsed);
        }

        /// <summary>
        /// Stops quietly when there are no services or no EKT entry. The renewal notice is
        /// shown before the introduction.
        /// </summary>
        public static async Task ShowServiceInfoWindowAsync()
        {
            var serviceList = await Account.Inst.GetUserServiceAsync(false);
            if (serviceList == null)
            {
                return;
            }

            var ektService = serviceList.FirstOrDefault(us => us.ProductType == UserServiceProductType.EKT.ToString());
            if (ektService == null)
            {
                return;
            }

            // The renewal notice is awaited before the introduction, and both continue off the UI
            // thread, so each helper shows its window through Dispatcher.Invoke.
            await ShowServiceRenewalWindowAsync(ektService).ConfigureAwait(false);
            await ShowServiceIntroduceWindowAsync(ektService).ConfigureAwait(false);
        }

        private static async Task ShowServiceRenewalWindowAsync(UserService ektService)
        {
            // Stops when more days remain than the configured reminder threshold; e.g. with a
            // threshold of 7, 8 days left shows nothing, while 7 days left goes on to query the
            // guide.
            if (ektService.LeftDay > Settings.Default.NumberOfDaysWillRemindServiceRenewal)
            {
                return;
            }

            // The service end date is passed with the reminder guide id; the window appears only
            // when the guide query succeeds with a body whose Display is true.
            var response = await ApiClientHelper.Default.GuideApi.QueryUserGuideAsync(Settings.Default.EktServiceExpirationReminderId, false, ektService.EndDate).ConfigureAwait(false);
            if (response.BizSuccess && response.Body != null && response.Body.Display)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Invoke runs the modal dialog synchronously on the UI thread, so the
                    // introduction window cannot follow until this one closes.
                    ViewModelLocator.ServiceRenewalViewModel.SetData(Account.Inst.TeacherName, ektService);
                    new ServiceRenewalWindow() { Owner = MainWindow }.ShowDialog();
                });
            }
        }

        private static async Task ShowServiceIntroduceWindowAsync(UserService ektService)
        {
            // An EktProductEnum that does not parse gives null and shows nothing; EKT_CXB picks
            // its own guide id, and every other parsed value uses the Hdb guide id.
            var serviceType = EnumUtil.TryParseOrDefaultNull<EKTServiceType>(ektService.EktProductEnum);
            if (serviceType.HasValue)
            {
                var guideId = serviceType == EKTServiceType.EKT_CXB ? Settings.Default.EktCxbServiceIntroduceGuidId : Settings.Default.EktHdbServiceIntroduceGuidId;
                var response = await ApiClientHelper.Default.GuideApi.QueryUserGuideAsync(guideId, false).ConfigureAwait(false);
                if (response.BizSuccess && response.Body != null && response.Body.Display)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        new ServiceIntroduceWindow(serviceType.Value) { Owner = MainWindow }.ShowDialog();
                    });
                }
            }
        }

        public static void CheckCurriculum()
        {
            App.Log.Info("检测是否存在未结束课程");
            if (App.IsLecture)
            {
                return;
            }
            // Blocks the caller until the course query finishes, so IsExistTeachingCourse is
            // current when read next.
            CurriculumApi.Inst.GetCourseAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            if (CurriculumApi.Inst.IsExistTeachingCourse)
            {
                MainWindow?.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Choosing restore hides marker details, shows the marker window, starts a
                    // teaching client without UI if none is running and sends it the course id;
                    // any other answer starts removing the course without waiting for the result.
                    ConfirmWindow window = new ConfirmWindow("上节课课程未结束，是否要恢复？", "提示", "恢复课程", "不用了", true, true)
                    {
                        Owner = ApplicationHelper.GetCurrMainWindow()
                    };
                    window.ShowDialog();
                    if (window.RetCode == ConfirmWindowRetCode.ENSURE)
                    {
                        Messenger.Default.Send(false, "ChangeMarkerDetailState");
                        MarkerWindow.Inst.InitAndShow(ApplicationHelper.GetCurrMainWindow());
                        if (!IPCHelper.TeachingIsRuning())
                        {
                            IPCHelper.StartNoUITeachingClientWithToken();
                        }
                        IPCHelper.MessageTeachingCurriculumIdAndShowUI(CurriculumApi.Inst.GetCourseId().ToString());
                    }
                    else
                    {
                        CurriculumApi.Inst.RemoveCurriculumAsync().ConfigureAwait(false);
                    }
                }));
            }
        }

        public static void UpdataArchiveHash(int archiveId, string path)
        {
            if (archiveId <= 0)
            { return; }
            var result = true;
            // The MD5 of the local file is posted as a query parameter; a false body is logged
            // together with the full response, and otherwise ignored.
            var hash = HashHelper.MD5File(path);
            var response = ApiClientHelper.LectureRestSharpUtil.Post<ResponseResult<bool>>($"/ibook/resource/local-archive/update-hash/{archiveId}?hash={hash}");
            if (response == null || !response.BizSuccess)
            {
                result = false;
            }
            result = response.Body;
            if (!result)
            {
                App.Log.Error("修改修改文件Hash值失败");
                App.Log.Error(JsonConvert.SerializeObject(response));
            }
        }

        /// <summary>
        /// 查询授课客户端是否启动
        /// </summary>
        public static void CheckTeachingRun()
        {
            ChangeLoadVisible(Visibility.Visible);
            // Each call stops an earlier timer before creating a new one, so only one poll runs.
            Timer?.Stop();
            // The 5-second DispatcherTimer ticks on the UI thread; against the 5-minute
            // TimeoutTimeSpan, that allows about 60 checks.
            Timer = new DispatcherTimer();
            Timer.Interval = TimeSpan.FromSeconds(5);
            Timer.Tick += CheckTeachingRun;
            TimerStartTime = DateTime.Now;
            Timer.Start();
        }

        private static void CheckTeachingRun(object sender, EventArgs e)
        {
            // Past the timeout the attempt is abandoned: a tip is sent, the overlay collapses,
            // polling stops and the JalleRenServer process is killed.
            if (TimerStartTime + TimeoutTimeSpan < DateTime.Now)
            {
                Messenger.Default.Send("授课打开失败！请重新尝试。", "ShowTipWindow");
                ChangeLoadVisible(Visibility.Collapsed);
                Timer.Stop();
                ProcessUtil.KillApplication("JalleRenServer");
                return;
            }

            // A Ready channel alone does not end polling; the tick also waits synchronously for
            // GetTeachingInfo, and only a non-null answer stops the timer.
            if (JalleRen.IPC.Teaching2PrepareLessonChannel.TeachingStatus == IPCChannelStatus.Ready)
            {
                var teachingClientModel = MessageTeachingUtil.GetTeachingInfo(null).ConfigureAwait(false).GetAwaiter().GetResult();
                if (teachingClientModel != null)
                {
                    ChangeLoadVisible(Visibility.Collapsed);
                    Timer.Stop();
                }
            }
        }
    }
}
