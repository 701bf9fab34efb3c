/*
 * Controls the separate JalleRenServer.exe teaching process. It checks that the process is alive
 * and answering, launches it with command-line flags and the current tokens, and sends it named
 * commands through MessageTeachingUtil. Most commands go through Send2TeachingWhenTeachingReady,
 * so they are sent once the process is ready, and no send is awaited. Starting a lesson runs
 * StartTeaching, then StartTeachingAsync, then CreateCurricum, which either reloads the current
 * course or calls CreateCurricumAndStartTeaching. That method, on the main window's UI thread,
 * either launches the process after a confirm dialog or opens the curriculum-creation window.
 */
using JalleRen.Core.Extensions;
using JalleRen.Core.Helpers;
using JalleRen.Core.Managers;
using JalleRen.IPC.Message;
using JalleRen.IPC.Model;
using AlneTro.IPC;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using System.Windows.Controls;
using AlneTro.Core;
using AlneTro.Widgets.WebView;
using JalleRen.Controls.GeneralWindow;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using AlneTro.View.CreateCurriculumWindows;
using AlneTro.Model.CreateCurricum;

namespace AlneTro.Core.Helpers
{
    /// <summary>
    /// Starts the separate JalleRenServer teaching process, queries it, and sends it commands by
    /// message.
    /// </summary>
    public static class IPCHelper
    {
        /// <summary>
        /// 授课服是否启动了
        /// </summary>
        /// <returns></returns>
        public static bool TeachingIsRuning()
        {
            // A process that is running but returns no teaching info is treated as stuck. It is
            // killed and false is returned, so TeachingRun will start a fresh one. The info query
            // blocks the calling thread until it completes.
            var isRuning = JalleRen.IPC.MessageUtil.ClientRunningStatusUtil.TeachingIsRuning();
            if (isRuning)
            {
                var response = MessageTeachingUtil.GetTeachingInfo().ConfigureAwait(false).GetAwaiter().GetResult();
                if(response == null)
                {
                    /// 杀掉服务进程
                    ProcessUtil.KillApplication(JalleRen.IPC.Constant.TeachingProcessName);
                    return false;
                }
                return true;
            }
            return false;
        }

        public static void MessageTeachingClientStartTeaching()
        {
            MessageTeachingUtil.Send2TeachingWhenTeachingReady(() =>
            {
                MessageTeachingUtil.Send2TeachingAsync(nameof(ITeachingCommond.StartTeaching), string.Empty).ConfigureAwait(false);
            });
        }

        public static void MessageTeachingCurriculumIdAndShowUI(string courseId)
        {           
            // Both commands are sent from the same ready callback, LoadCurriculum first, without
            // waiting for either send to finish.
            MessageTeachingUtil.Send2TeachingWhenTeachingReady(() =>
            {
                MessageTeachingUtil.Send2TeachingAsync(nameof(ITeachingCommond.LoadCurriculum), courseId).ConfigureAwait(false);
                MessageTeachingUtil.Send2TeachingAsync(nameof(ITeachingCommond.ShowUI), string.Empty).ConfigureAwait(false);
            });            
        }

        public static void TeachingRun()
        {
            // A headless process is started only when TeachingIsRuning finds no usable one, and
            // that check may already have killed an unresponsive process.
            if (!TeachingIsRuning())
            {
                StartNoUITeachingClientWithToken();
            }
        }
        /// <summary>
        /// 开始授课
        /// </summary>
        public static void StartTeaching()
        {
            // The task is not awaited, so StartTeaching returns before the check and any dialog
            // have run.
            StartTeachingAsync().ConfigureAwait(false);
        }

        private static async Task StartTeachingAsync()
        {
            // TeachingIsRuning returns true only after a non-null info response, so this second
            // query is null only if the process stopped answering in between. In that case, or
            // when no process runs, CreateCurricum takes over. A running process that answers
            // leads to no action.
            if (TeachingIsRuning())
            {
                var response = await MessageTeachingUtil.GetTeachingInfo().ConfigureAwait(false);
                if(response == null)
                {
                    CreateCurricum();
                }
            }
            else
            {
                CreateCurricum();
            }
        }

        public static void EndTeaching()
        {
            // Quit carries the primary screen's working area as a window location at the origin.
            // For a 1920×1040 working area that is Top 0, Left 0, Width 1920, Height 1040. The
            // send does not wait for readiness.
            var workindArea = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            var windowLocation = new WindowLocation
            {
                Top = 0,
                Left = 0,
                Width = workindArea.Width,
                Height = workindArea.Height
            };
            var windowLocationJsonStr = JsonConvert.SerializeObject(windowLocation);
            MessageTeachingUtil.Send2TeachingAsync(nameof(ITeachingCommond.Quit),  windowLocationJsonStr).ConfigureAwait(false);
        }

       

        /// <summary>
        /// 调起无界面的授课服，并带上当前登录的账户的Token过去
        /// 为何启动后台授课进程，然后使用IPC来控制，而不是直接调起后台授课进程，然后通过启动参数的方式来控制呢？
        /// 因为调用此方法之前使用判断后台授课进程是否启动，所以认为后台授课进程是启动的；
        /// 使用启动参数的方式在执行此方法之前没有判断是否后台已经启动
        /// </summary>
        public static void StartNoUITeachingClientWithToken()
        {          
            var efPath = Environment.CurrentDirectory;
            var cmdArgs = string.Join(" ", App.GetCurrentApp().StartupArgs);

            // The app's own startup arguments come first, then the fixed flags and the three token
            // values, inserted unquoted. With startup args "-a", the string begins "-a -noui
            // -control -accesstoken=".
            var arg = string.Format("{0} -noui -control -accesstoken={1} -refreshtoken={2} -expires={3}", cmdArgs,
                TokenManager.Inst.GetAccessToken(),
                TokenManager.Inst.GetRefreshToken(),
                TokenManager.Inst.GetExpires());
            var info = new ProcessStartInfo()
            {
                WorkingDirectory = efPath,
                FileName = "JalleRenServer.exe",
                Arguments = arg
            };
            Process.Start(info);
            App.Log.Debug($"调起授课(StartNoUITeachingClientWithToken)：{Path.Combine(info.WorkingDirectory, info.FileName)}");
        }

        /// <summary>
        /// 创建授课，直接开始课时
        /// </summary>
        public static void StartTeachingClientWithToken(CreateCurricumInputModel model)
        {
            var efPath = Environment.CurrentDirectory;
            var cmdArgs = string.Join(" ", App.GetCurrentApp().StartupArgs);
            // Quotes are removed because the path is wrapped in quotes below, and an inner quote
            // would end that argument early. A null CatalogPath becomes an empty string through
            // the interpolation.
            var catalogPath = $"{model.CatalogPath}".Replace("\"", string.Empty);
            var arg = $"{cmdArgs} -noclass -control -stageId={model.StageId} -courseId={model.CourseId}" +
                $" -versionId={model.TextbookVersionId} -textbookId={model.TextbookId}" +
                $" -catalogId={model.CatalogId} -catalogPath=\"{catalogPath}\"" +
                $" -accesstoken={TokenManager.Inst.GetAccessToken()} -refreshtoken={TokenManager.Inst.GetRefreshToken()} -expires={TokenManager.Inst.GetExpires()}";
            var info = new ProcessStartInfo()
            {
                WorkingDirectory = efPath,
                FileName = "JalleRenServer.exe",
                Arguments = arg
            };
            Process.Start(info);
            App.Log.Debug($"调起授课(StartNoUITeachingClientWithToken)：{Path.Combine(info.WorkingDirectory, info.FileName)}");
        }

        /// <summary>
        /// 尝试创建授课
        /// 先尝试获取当前课程Id，如果大于0则加载该课程并显示界面
        /// 否则再执行 CreateCurricumAndStartTeaching 方法
        /// </summary>
        private static void CreateCurricum()
        {
            // Blocks on the course lookup. A course id above zero means a course already exists,
            // so the process is told to load it and show its UI instead of a new lesson being
            // created.
            var curCourseId = CurriculumApi.Inst.GetCourseAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            if(curCourseId > 0)
            {
                MessageTeachingCurriculumIdAndShowUI(curCourseId.ToString());
                return;
            }
            CreateCurricumAndStartTeaching();

        }

        /// <summary>
        /// 开始授课
        /// </summary>
        /// <param name="model"></param>
        /// <exception cref="Exception"></exception>
        public static void CreateCurricumAndStartTeaching(CreateCurricumInputModel model = null)
        {
            // Same window choice as ApplicationHelper.GetCurrMainWindow; when the window is null,
            // the whole block below is skipped.
            Window win = null;
            if (App.IsLecture)
            {
                win = MainWindow.Inst;
            }
            else
            {
                win = NewMainWindow.Inst;
            }
            // Invoke runs the block synchronously on the window's UI thread, which the dialogs and
            // windows created inside it need.
            win?.Dispatcher.Invoke((Action)(() =>
            {
                // The model argument is replaced here, so the value used is always
                // ModelDataCache.Inst.CreateCurricumInput.
                model = ModelDataCache.Inst.CreateCurricumInput;
                // With no teaching classes, the user can still teach after confirming. A missing
                // cached model throws before the dialog is shown.
                if(!Account.Inst.CurrTeachingClasses.Any())
                {
                    if (model == null)
                        throw new Exception("调用参数错误缺少model内容");
                    ConfirmWindow confirmWindow = new ConfirmWindow($"该科目下您未设置任教，您可以继续授课或\n联系【{ContactHelper.ContactNumber}】设置任教，体验更多授课功能哦~~", "提示","继续授课","取消") { Owner = win };
                    confirmWindow.SetTextAlignment(TextAlignment.Center);
                    confirmWindow.ShowDialog();
                    if(confirmWindow.RetCode == ConfirmWindowRetCode.ENSURE)
                    {
                        StartTeachingClientWithToken(model);
                        // Both branches send StartTeaching; only a positive ResourcesId also
                        // previews the model's document.
                        if (model?.ResourcesId <= 0)
                        {
                            MessageTeachingClientStartTeaching();
                        }
                        else
                        {
                            MessageTeachingClientStartTeaching();
                            PreviewDocument(model.Convert2Document());
                        }
                        
                    }
                    return;
                }
                // When the teacher has teaching classes, a RefreshSchoolClass message is broadcast
                // through the MvvmLight Messenger and the creation window opens modally.
                Window curic = new CreateCurriculumWindow();
                Messenger.Default.Send<bool>(true, "RefreshSchoolClass");
                curic.Owner = win;
                curic.ShowDialog();
            }));
        }



        public static void StartTeachingAndPreviewDocument(Document document)
        {


            // StartTeaching is not awaited, but the preview is held until the process reports
            // ready.
            StartTeaching();
            PreviewDocument(document);
        }

        public static void PreviewDocument(Document document)
        {
            // Null or invalid documents are dropped without notice. The JSON is built now, so
            // later changes to the document do not reach the message.
            if (document != null && document.IsValid())
            {
                var documentJsonStr = JsonConvert.SerializeObject(document);
                MessageTeachingUtil.Send2TeachingWhenTeachingReady(() =>
                {
                    MessageTeachingUtil.Send2TeachingAsync(nameof(ITeachingCommond.Preview), documentJsonStr).ConfigureAwait(false);
                });                
            }
        }

    }
}
