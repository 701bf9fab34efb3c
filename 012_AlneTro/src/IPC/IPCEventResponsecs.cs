/*
 * Dispatches named IPC messages from the teaching side to window, session and curriculum actions
 * in this app. PrepareLessonChannel_IPCEvent switches on the message name. Window messages go
 * through ChangeWindowState, which moves onto the main window's dispatcher and forwards the state
 * to whichever of MainWindow or NewMainWindow exists. Curriculum messages update CurriculumApi and
 * then notify view models through MvvmLight Messenger tokens.
 */
using AlneTro.Core;
using AlneTro.Core.Helpers;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;

namespace AlneTro.IPC
{
    public static class IPCEventResponsecs
    {
        /// <summary>
        /// Starts with an empty handler, so the invocation at TeachingExited works even when nobody
        /// has subscribed.
        /// </summary>
        internal static event Action TeachingExitedEvent = () => { };
        internal static void PrepareLessonChannel_IPCEvent(string name, string args)
        {
            App.Log.Debug($"IPC，收到消息，name：{name}，args：{args}");

            switch (name)
            {
                case "Hide":
                    ChangeWindowState(WindowState.Minimized);
                    break;
                case "Show":
                    ChangeWindowState(WindowState.Normal);
                    break;
                case "LogoutAndBackLogin":
                    CurriculumApi.Inst.RemoveTeachingCourse();
                    App.GetCurrentApp().Logout();
                    break;
                case "TeachingExited":
                    CurriculumApi.Inst.RemoveTeachingCourse();
                    TeachingExitedEvent();
                    break;
                case "UpdateCurriculum":
                    // args must parse as an int, or a FormatException escapes before the refresh
                    // starts; the parsed value itself is discarded.
                    var _ = int.Parse(args);
                    // Blocks the calling thread until the course fetch finishes, so RefreshData is
                    // sent only after the new data is loaded.
                    CurriculumApi.Inst.GetCourseAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                    Messenger.Default.Send<bool>(true, "RefreshData");
                    break;
                case "Active":
                    // If teaching is already running, the UI is asked to jump to the curriculum;
                    // otherwise the window is just restored.
                    var ret = IPCHelper.TeachingIsRuning();
                    if (ret)
                    {
                        Messenger.Default.Send<bool>(true, "JumpCurriculumAction");
                    }
                    else
                    {
                        ChangeWindowState(WindowState.Normal);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 修改窗體狀態
        /// </summary>
        /// <param name="state"></param>
        internal static void ChangeWindowState(WindowState state)
        {
            var mainWindow = ApplicationHelper.GetCurrMainWindow();
            // With no current main window nothing happens; Invoke is synchronous, so the caller
            // waits until both windows have been updated.
            mainWindow?.Dispatcher.Invoke(new Action(() =>
            {
                App.Log.Debug($"IPC，修改窗体状态，state：{state}");

                MainWindow.Inst?.ChangeWindowState(state);
                NewMainWindow.Inst?.ChangeWindowState(state);
            }));
        }
    }
}
