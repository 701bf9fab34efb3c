/*
 * Wires the add-in's lifetime to PowerPoint. On startup it records whether the host process is
 * PowerPoint, gathers environment info, checks the work directory, stores the ribbon in
 * ThreadCache and subscribes to window activation; shutdown unsubscribes. On each activation the
 * window's handle becomes the current one. The first time a handle is seen, a task pane and its
 * RunTimeInfo are built. ThreadCache.ActiveRunTimeInfo then makes that window's info current, so
 * all per-window state lives in ThreadCache keyed by handle.
 */
using System;
using System.Diagnostics;
using Microsoft.Office.Interop.PowerPoint;
using PowerPointAddIn.Core.Helper;
using PowerPointAddIn.TaskPane;

namespace PowerPointAddIn
{
    public partial class ThisAddIn
    {
        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            ThreadCache.LogInfo.Info("插件启动");
            // WPS 演示的进程不是 POWERPNT
            ThreadCache.IsOffice = Process.GetCurrentProcess().ProcessName.Equals("POWERPNT", StringComparison.OrdinalIgnoreCase);
            EnvironmentHelper.InitEnvironmentInfo();
            CheckHelper.CheckWorkDirectory();
            ValvoroUtil.SetIEStyles();
            ThreadCache.Ribbon1 = Globals.Ribbons.Ribbon1;
            this.Application.WindowActivate += Application_WindowActivate;
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            this.Application.WindowActivate -= Application_WindowActivate;
            ThreadCache.LogInfo.Info("插件退出");
        }

        /// <summary>
        /// 每个窗口有自己的任务窗格和运行时信息，在窗口第一次激活时建立
        /// </summary>
        private void Application_WindowActivate(Presentation Pres, DocumentWindow Wn)
        {
            ThreadCache.CurActiveWindowHwnd = Wn.HWND;
            // The pane and runtime info are built once per handle; later activations of the same
            // window reuse them.
            if (!ThreadCache.RunTimes.ContainsKey(Wn.HWND))
            {
                var mainUC = new MainUC();
                var info = new RunTimeInfo
                {
                    MainUC = mainUC,
                    TaskPane = this.CustomTaskPanes.Add(mainUC, "学科网e备课", Wn)
                };
                // Before sign-in the pane's WPF content is left uninitialised;
                // RefreshRunTimeViewModel initialises it after login.
                if (ThreadCache.CurrUser != null)
                {
                    mainUC.mainUC_Wpf.Init();
                }
                // The entry must be stored before ActiveRunTimeInfo, which ignores unknown
                // handles.
                ThreadCache.RunTimes[Wn.HWND] = info;
            }
            ThreadCache.ActiveRunTimeInfo(Wn.HWND);
        }

        private void InternalStartup()
        {
            this.Startup += new EventHandler(ThisAddIn_Startup);
            this.Shutdown += new EventHandler(ThisAddIn_Shutdown);
        }
    }
}
