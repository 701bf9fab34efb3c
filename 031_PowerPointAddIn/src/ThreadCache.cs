/*
 * Holds the add-in's process-wide static state: sign-in data, host and machine info filled at
 * startup, the ribbon, and a RunTimeInfo per PowerPoint window keyed by HWND. ThisAddIn adds
 * entries on first activation and calls ActiveRunTimeInfo. That call makes the entry current and,
 * once a user is signed in, marks it initialised and looks up the lecture behind the open file.
 * RefreshRunTimeViewModel and DelRunTime walk all entries after sign-in and sign-out. The class
 * also shows modal warning dialogs on the task pane's dispatcher and starts native drags of
 * borderless forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using log4net;
using Microsoft.Office.Interop.PowerPoint;
using PowerPointAddIn.Core.Helper;
using PowerPointAddIn.Model;
using PowerPointAddIn.Model.Enum;
using PowerPointAddIn.TaskPane;
using PowerPointAddIn.Windows;

namespace PowerPointAddIn
{
    /// <summary>
    /// 插件运行期间的共享状态：登录用户、令牌、环境信息、功能区，以及每个 PowerPoint 窗口的运行时信息
    /// </summary>
    public static class ThreadCache
    {
        public static ILog LogInfo { get; } = LogManager.GetLogger(typeof(ThreadCache));

        #region 登录信息
        public static CurrUserDto CurrUser { get; set; }

        public static CurrTokenDto CurrToken { get; set; }

        public static SubjectDto CurrSubject { get; set; }

        public static OrganizatioPermissionDto OrganizatioPermission { get; set; }

        public static DateTime LoginTime { get; set; }
        #endregion

        #region 环境信息
        /// <summary>
        /// 宿主是否为 Office PowerPoint（否则为 WPS 演示）
        /// </summary>
        public static bool IsOffice { get; set; }

        public static string IP { get; set; }

        public static string Os { get; set; }

        public static string OsVersion { get; set; }

        public static string Osbit { get; set; }

        public static string OfficeVersion { get; set; }

        public static string RAM { get; set; }

        public static string Resolution { get; set; }

        public static string MacId { get; set; }

        public static string Cpu { get; set; }

        public static string ClientVersion { get; set; }
        #endregion

        internal static Ribbon1 Ribbon1 { get; set; }

        /// <summary>
        /// 题库窗体正在打开
        /// </summary>
        public static bool IsShowQuestionFrom { get; set; }

        /// <summary>
        /// This is read from the host on every access, so it and the two name properties below
        /// always follow whichever presentation is active at that moment.
        /// </summary>
        public static Presentation ActivePresentation => Globals.ThisAddIn.Application.ActivePresentation;

        /// <summary>
        /// 当前文档名称（文件名加后缀）
        /// </summary>
        public static string ActivePresentationName => ActivePresentation.Name;

        public static string ActivePresentationFullName => ActivePresentation.FullName;

        #region 运行时信息
        /// <summary>
        /// 各 PowerPoint 窗口（按窗口句柄）的运行时信息
        /// </summary>
        public static Dictionary<int, RunTimeInfo> RunTimes { get; } = new Dictionary<int, RunTimeInfo>();

        /// <summary>
        /// 当前激活窗口的句柄
        /// </summary>
        public static int CurActiveWindowHwnd { get; set; }

        /// <summary>
        /// 当前激活窗口的运行时信息
        /// </summary>
        public static RunTimeInfo CurrRunTime { get; set; }

        /// <summary>
        /// 把窗口的运行时信息设为当前；已登录时标记它已初始化，并查出窗口中文档对应的备课
        /// </summary>
        public static void ActiveRunTimeInfo(int hwnd)
        {
            // A handle that was never activated is ignored and leaves CurrRunTime unchanged.
            if (!RunTimes.TryGetValue(hwnd, out var info))
            {
                return;
            }
            CurrRunTime = info;
            // Before sign-in the entry becomes current but stays uninitialised, so
            // RefreshRunTimeViewModel picks it up later.
            if (CurrUser == null)
            {
                return;
            }
            info.IsInitMain = true;
            // The lookup runs only while no lecture id is known, so switching back to a window
            // does not repeat the requests.
            if (info.CurrLectureId <= 0)
            {
                LoadLecture(info);
            }
        }

        /// <summary>
        /// 从备课下载的文档在 BkResources\备课Id\ 下：按目录名取备课信息和它的归档文件
        /// </summary>
        private static void LoadLecture(RunTimeInfo info)
        {
            // The name from GetFileParentName must parse as a positive long. For example, 1024
            // gives lecture id 1024, while a non-numeric name or 0 ends the lookup quietly.
            if (!long.TryParse(ValvoroUtil.GetFileParentName(), out var lectureId) || lectureId <= 0)
            {
                return;
            }
            var lecture = HttpClientHelper.GetLectureInfoById(lectureId);
            // A failed lookup is logged and leaves CurrLectureId unset, so the next activation
            // tries again.
            if (!lecture.Success)
            {
                LogInfo.Warn("获取备课信息失败：" + lecture.Message);
                return;
            }
            // The id is set before the archive request, so a failed archive lookup keeps the
            // lecture id and is not retried.
            info.CurrLectureId = lecture.Body.Id;
            var archive = HttpClientHelper.GetArchiveByMaterialId(lecture.Body.MaterialId);
            if (archive.Success)
            {
                info.CurrArchive = archive.Body;
            }
        }

        /// <summary>
        /// 登录后初始化其他窗口的任务窗格
        /// </summary>
        public static void RefreshRunTimeViewModel()
        {
            // IsInitMain takes Init's Success, so a pane whose init failed is tried again on the
            // next call.
            foreach (var info in RunTimes.Values.Where(s => !s.IsInitMain))
            {
                var result = info.MainUC.mainUC_Wpf.Init();
                info.IsInitMain = result.Success;
            }
        }

        /// <summary>
        /// 退出登录：其他窗口的任务窗格关闭、运行时信息丢弃（再激活时重建），当前窗口的任务窗格隐藏
        /// </summary>
        public static void DelRunTime()
        {
            // The keys are copied first because entries are removed inside the loop; enumerating
            // the dictionary directly while removing would throw.
            foreach (var hwnd in RunTimes.Keys.ToList())
            {
                var info = RunTimes[hwnd];
                // Only the current window keeps its entry, hidden. If CurrRunTime is null, every
                // entry is removed.
                if (info == CurrRunTime)
                {
                    info.TaskPane.Visible = false;
                    continue;
                }
                Globals.ThisAddIn.CustomTaskPanes.Remove(info.TaskPane);
                RunTimes.Remove(hwnd);
            }
        }
        #endregion

        #region 提示
        public static void WarningMessage(string message)
        {
            // With no current window, or no WPF control on it, the dialog is shown on the calling
            // thread.
            WarningMessage(message, CurrRunTime?.MainUC?.mainUC_Wpf);
        }

        public static void WarningMessage(string message, MainUcWpf window)
        {
            WarningMessage(message, "提示", 0, true, window);
        }

        /// <summary>
        /// 提示框；milliseconds 大于 0 时到时自动关闭
        /// </summary>
        public static void WarningMessage(string message, string title, int milliseconds, bool isShowIcon, MainUcWpf window)
        {
            // The steps are wrapped in an action so they can run either through the WPF dispatcher
            // or directly.
            Action show = () =>
            {
                var warningForm = new WarningForm
                {
                    IsConfirm = false,
                    Content = message,
                    Title = title,
                    IsShowIcon = isShowIcon
                };
                // Besides the form's properties, the hosted WarningUC's text, icon and buttons are
                // set directly. A warning shows only the warning button and hides the confirm one.
                warningForm.warningUC.tbContent.Text = message;
                warningForm.warningUC.tbTitle.Text = title;
                warningForm.warningUC.warningImg.Visibility = isShowIcon ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                warningForm.warningUC.confirmButton.Visibility = System.Windows.Visibility.Collapsed;
                warningForm.warningUC.warningButton.Visibility = System.Windows.Visibility.Visible;
                // The WinForms timer ticks on the thread running the modal dialog and stops
                // itself, so it fires once and closes the dialog with RetCode CLOSE. For example,
                // 3000 closes it after three seconds; 0 or less leaves it open until the user
                // acts.
                if (milliseconds > 0)
                {
                    var timer = new System.Windows.Forms.Timer { Interval = milliseconds };
                    timer.Tick += (sender, e) =>
                    {
                        timer.Stop();
                        warningForm.RetCode = ConfirmWindowRetCode.CLOSE;
                        warningForm.Close();
                    };
                    timer.Start();
                }
                // ShowDialog blocks until the form closes, so WarningMessage returns only after
                // the dialog is gone, also when run through Invoke.
                warningForm.ShowDialog();
            };
            if (window != null)
            {
                // Invoke runs the action synchronously on the thread that owns the WPF control.
                window.Dispatcher.Invoke(show);
            }
            else
            {
                show();
            }
        }
        #endregion

        #region 拖动窗体
        /// <summary>
        /// These are Win32 message values. Sending SC_MOVE plus HTCAPTION as a system command makes
        /// the system move the window as if its caption were being dragged.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_MOVE = 0xF010;
        private const int HTCAPTION = 0x0002;

        [DllImport("user32.dll")]
        private static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// 按住鼠标拖动无边框窗体
        /// </summary>
        public static void MoveWindow(IntPtr handle)
        {
            // Mouse capture is released first so the system's move loop can take over the held
            // button.
            ReleaseCapture();
            SendMessage(handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }
        #endregion
    }
}
