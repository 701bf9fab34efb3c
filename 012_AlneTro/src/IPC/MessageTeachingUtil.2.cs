using System;
using System.Threading.Tasks;
using JalleRen.IPC;
using JalleRen.IPC.Model;

namespace AlneTro.IPC
{
    /// <summary>
    /// Wrappers around the teaching-application channel that log each call and never let an
    /// exception escape to the caller.
    /// </summary>
    public static class MessageTeachingUtil
    {
        /// <summary>
        /// Failures go to exceptionHandler first and are then logged, so the handler sees the
        /// exception even if logging fails.
        /// </summary>
        public static async Task Send2TeachingAsync(string name, string args,
            Action<Exception> exceptionHandler = null)
        {
            try
            {
                App.Log.Debug($"IPC，to 授课端 start，name：{name}，args：{args}");
                await PrepareLesson2TeachingChannelUtil.MessageAsync(name, args).ConfigureAwait(false);
                App.Log.Debug($"IPC，to 授课端 finish，name：{name}，args：{args}");
            }
            catch (Exception e)
            {
                exceptionHandler?.Invoke(e);
                App.Log.Error($"IPC，to 授课端，name：{name}，args：{args}，{e.Message}", e);
            }
        }

        /// <summary>
        /// On failure this returns an empty string rather than null, so callers cannot tell a
        /// failed call from an empty reply.
        /// </summary>
        public static async Task<string> ReceiveFromTeachingAsync(string name, string args,
            Action<Exception> exceptionHandler = null)
        {
            try
            {
                App.Log.Debug($"IPC，to 授课端 start，name：{name}，args：{args}");
                var data = await PrepareLesson2TeachingChannelUtil.BothWayMessageAsync(name, args).ConfigureAwait(false);
                App.Log.Debug($"IPC，to 授课端 finish，name：{name}，args：{args}，得到结果：{data}");
                return data;
            }
            catch (Exception e)
            {
                exceptionHandler?.Invoke(e);
                App.Log.Error($"IPC，to 授课端，name：{name}，args：{args}，{e.Message}", e);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null on failure, so callers must null-check the result.
        /// </summary>
        public static async Task<TeachingInfo> GetTeachingInfo(Action<Exception> exceptionHandler = null)
        {
            try
            {
                App.Log.Debug($"IPC，拿到授课信息 start");
                var result = await PrepareLesson2TeachingChannelUtil.GetTeachingInfoAsync().ConfigureAwait(false);
                App.Log.Debug($"IPC，拿到授课信息 finish");
                return result;
            }
            catch (Exception e)
            {
                exceptionHandler?.Invoke(e);
                App.Log.Error($"IPC，拿到授课信息出错，{e.Message}", e);
            }

            return null;
        }

        /// <summary>
        /// Runs the action at once if the channel is ready, otherwise once on the first
        /// Ready status change.
        /// </summary>
        public static void Send2TeachingWhenTeachingReady(Action action)
        {
            void ConnectedAction(IPCChannelStatus status)
            {
                if (status == IPCChannelStatus.Ready)
                {
                    action?.Invoke();
                    // Unsubscribes after the first ready signal so a later reconnect does not run
                    // the action again.
                    Teaching2PrepareLessonChannel.TeachingStatusChangedEvent -= ConnectedAction;
                }
            }

            if (Teaching2PrepareLessonChannel.TeachingStatus == IPCChannelStatus.Ready) action?.Invoke();
            else Teaching2PrepareLessonChannel.TeachingStatusChangedEvent += ConnectedAction;
        }
    }
}
