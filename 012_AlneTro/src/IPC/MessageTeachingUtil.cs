/*
 * Wraps outgoing calls to the teaching side. Each call logs a start and a finish, and turns any
 * exception into a call to the optional handler plus an error log instead of throwing. Failed
 * calls return a default value: nothing for Send2TeachingAsync, an empty string for
 * ReceiveFromTeachingAsync and null for GetTeachingInfo. Send2TeachingWhenTeachingReady defers an
 * action until the teaching channel reports Ready.
 */
using JalleRen.IPC;
using JalleRen.IPC.Model;
using AlneTro.Core.Helpers;
using System;
using System.Threading.Tasks;

namespace AlneTro.IPC
{
    public static class MessageTeachingUtil
    {
        public static async Task Send2TeachingAsync(string name, string args, Action<Exception> exceptionHandler = null)
        {
            try
            {
                App.Log.Debug($"IPC，to 授课端 start，name：{name}，args：{args}");

                await PrepareLesson2TeachingChannelUtil.MessageAsync(name, args).ConfigureAwait(false);

                App.Log.Debug($"IPC，to 授课端 finish，name：{name}，args：{args}");
            }
            catch (Exception ex)
            {
                // The handler runs before the error is logged, so if the handler itself throws,
                // that exception escapes and the log line is skipped.
                exceptionHandler?.Invoke(ex);

                App.Log.Error($"IPC，to 授课端，name：{name}，args：{args}，{ex.Message}", ex);
            }
        }

        public static async Task<string> ReceiveFromTeachingAsync(string name, string args, Action<Exception> exceptionHandler = null)
        {
            try
            {
                App.Log.Debug($"IPC，to 授课端 start，name：{name}，args：{args}");

                var result = await PrepareLesson2TeachingChannelUtil.BothWayMessageAsync(name, args).ConfigureAwait(false);

                App.Log.Debug($"IPC，to 授课端 finish，name：{name}，args：{args}，得到结果：{result}");

                return result;
            }
            catch (Exception ex)
            {
                exceptionHandler?.Invoke(ex);

                App.Log.Error($"IPC，to 授课端，name：{name}，args：{args}，{ex.Message}", ex);
            }

            // The same empty string is returned for a failure and for an empty reply, so callers
            // cannot tell the two apart.
            return string.Empty;
        }

        public static async Task<TeachingInfo> GetTeachingInfo(Action<Exception> exceptionHandler = null)
        {
            try
            {
                App.Log.Debug($"IPC，拿到授课信息 start");

                var result = await PrepareLesson2TeachingChannelUtil.GetTeachingInfoAsync().ConfigureAwait(false);

                App.Log.Debug($"IPC，拿到授课信息 finish");

                return result;
            }
            catch (Exception ex)
            {
                exceptionHandler?.Invoke(ex);

                App.Log.Error($"IPC，拿到授课信息出错，{ex.Message}", ex);
            }

            // Null means the call failed; callers must check for it before reading the info.
            return null;
        }

        public static void Send2TeachingWhenTeachingReady(Action action)
        {
            // When the channel is already Ready, the action runs at once on the caller's thread
            // and no handler is registered.
            if (Teaching2PrepareLessonChannel.TeachingStatus == IPCChannelStatus.Ready)
            {
                action?.Invoke();
                return;
            }

            // Declared as null first so the lambda can refer to itself when it unsubscribes.
            Action<IPCChannelStatus> statusChangedHandler = null;
            statusChangedHandler = (status) =>
            {
                if (status == IPCChannelStatus.Ready)
                {
                    action?.Invoke();
                    // The handler unsubscribes after its first Ready, so the action runs only once;
                    // if Ready never arrives it stays subscribed.
                    Teaching2PrepareLessonChannel.TeachingStatusChangedEvent -= statusChangedHandler;
                }
            };
            // Until a Ready status arrives, the action waits here without running.
            Teaching2PrepareLessonChannel.TeachingStatusChangedEvent += statusChangedHandler;
        }
    }
}
