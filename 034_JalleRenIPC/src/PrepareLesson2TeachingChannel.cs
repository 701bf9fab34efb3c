/*
 * Service side and calling side of the channel hosted at the Teaching pipe address. A subclass
 * hosts one instance through Create. One-way messages are raised on the static MessageEvent, and
 * status reports update a static status that raises PrepareLessonStatusChangedEvent.
 * PrepareLesson2TeachingChannelUtil is the calling side: its methods forward to MessageChannelUtil
 * with the Teaching channel id, and GetTeachingInfoAsync repeats the same open-call-close pattern
 * for the extra GetTeachingInfo operation.
 */
using JalleRen.IPC.Extensions;
using JalleRen.IPC.MessageUtil;
using JalleRen.IPC.Model;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace JalleRen.IPC
{
    /// <summary>
    /// ServiceHost(object) requires InstanceContextMode.Single. Reentrant lets this instance accept
    /// calls while it is making outbound calls of its own.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public abstract class PrepareLesson2TeachingChannel : IPrepareLesson2TeachingChannel
    {
        /// <summary>
        /// 备授课客户端状态
        /// </summary>
        private static IPCChannelStatus prepareLessonStatus = IPCChannelStatus.Closed;

        public static event Action<IPCChannelStatus> PrepareLessonStatusChangedEvent;

        public static event Action<string, string> MessageEvent;

        public static IPCChannelStatus PrepareLessonStatus
        {
            get
            {
                // Reading also corrects stale state: a stored Ready becomes Closed, and the change
                // event fires, once the prepare-lesson client fails ClientRunningStatusUtil's
                // process and mutex checks. A stored Closed is returned without checking the
                // process.
                if (!ClientRunningStatusUtil.PrepareLessonIsRuning() && prepareLessonStatus == IPCChannelStatus.Ready)
                {
                    PrepareLessonStatus = IPCChannelStatus.Closed;
                }
                return prepareLessonStatus;
            }
            private set
            {
                // The event fires on every set, even when the value is unchanged. Handlers run on
                // the setting thread, which for SetStatus is the incoming call's thread.
                prepareLessonStatus = value;
                PrepareLessonStatusChangedEvent?.Invoke(prepareLessonStatus);
            }
        }

        public virtual void Create()
        {
            // The host wraps this instance, so every incoming call reaches the same object and the
            // same static state.
            ServiceHost host = new ServiceHost(this);
            host.AddServiceEndpoint(typeof(IPrepareLesson2TeachingChannel),
                new NetNamedPipeBinding(),
                $"net.pipe://localhost/{Constant.TeachingChannelId}");
            host.Open();
        }

        public void Message(string name, string args)
        {
            // Handlers run synchronously on the incoming call's thread; with no subscriber, the
            // message is dropped.
            MessageEvent?.Invoke(name, args);
        }

        public abstract string BothWayMessage(string name, string args);

        public void SetStatus(IPCChannelStatus status)
        {
            PrepareLessonStatus = status;
        }

        public abstract TeachingInfo GetTeachingInfo();
    }

    public static class PrepareLesson2TeachingChannelUtil
    {
        public static async Task MessageAsync(string name, string args)
        {
            await MessageChannelUtil.MessageAsync<IPrepareLesson2TeachingChannel>(Constant.TeachingChannelId, name, args).ConfigureAwait(false);
        }

        public static async Task MessageAsync(string name, string args, TimeSpan timeoutSpan)
        {
            await MessageChannelUtil.MessageAsync<IPrepareLesson2TeachingChannel>(Constant.TeachingChannelId, name, args, timeoutSpan).ConfigureAwait(false);
        }

        public static async Task<string> BothWayMessageAsync(string name, string args)
        {
            return await MessageChannelUtil.BothWayMessageAsync<IPrepareLesson2TeachingChannel>(Constant.TeachingChannelId, name, args).ConfigureAwait(false);
        }

        public static async Task<string> BothWayMessageAsync(string name, string args, TimeSpan timeoutSpan)
        {
            return await MessageChannelUtil.BothWayMessageAsync<IPrepareLesson2TeachingChannel>(Constant.TeachingChannelId, name, args, timeoutSpan).ConfigureAwait(false);
        }

        public static async Task SetStatusAsync(IPCChannelStatus status)
        {
            await MessageChannelUtil.SetStatusAsync<IPrepareLesson2TeachingChannel>(Constant.TeachingChannelId, status).ConfigureAwait(false);
        }

        public static async Task<TeachingInfo> GetTeachingInfoAsync()
        {
            return await GetTeachingInfoAsync(MessageChannelUtil.TimeoutTimeSpan).ConfigureAwait(false);
        }

        public static async Task<TeachingInfo> GetTeachingInfoAsync(TimeSpan timeoutSpan)
        {
            return await Task.Run(() =>
            {
                using (ChannelFactory<IPrepareLesson2TeachingChannel> factory = new ChannelFactory<IPrepareLesson2TeachingChannel>(new NetNamedPipeBinding(), new EndpointAddress($"net.pipe://localhost/{Constant.TeachingChannelId}")))
                {
                    IPrepareLesson2TeachingChannel proxy = factory.CreateChannel();
                    try
                    {
                        return proxy.GetTeachingInfo();
                    }
                    finally
                    {
                        MessageChannelUtil.CloseChannel((ICommunicationObject)proxy);
                    }
                }
            }).Timeout(timeoutSpan).ConfigureAwait(false);
        }
    }
}
