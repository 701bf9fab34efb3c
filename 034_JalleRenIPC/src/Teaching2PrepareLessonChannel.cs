/*
 * Counterpart of the prepare-lesson-to-teaching channel for the opposite direction. The service
 * class is hosted at the PrepareLesson pipe address and tracks the teaching client's status, and
 * Teaching2PrepareLessonChannelUtil sends to that address. It has no GetTeachingInfo operation.
 * Its static events and status are separate from the other channel's, though hosting and status
 * handling work the same way.
 */
using JalleRen.IPC.MessageUtil;
using JalleRen.IPC.Model;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace JalleRen.IPC
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public abstract class Teaching2PrepareLessonChannel : ITeaching2PrepareLessonChannel
    {
        /// <summary>
        /// 授课客户端状态
        /// </summary>
        private static IPCChannelStatus teachingStatus = IPCChannelStatus.Closed;

        public static event Action<IPCChannelStatus> TeachingStatusChangedEvent;

        public static event Action<string, string> MessageEvent;

        public static IPCChannelStatus TeachingStatus
        {
            get
            {
                // A stored Ready becomes Closed, raising TeachingStatusChangedEvent, once the
                // teaching client's process or mutex check fails; a stored Closed is never
                // rechecked here.
                if (!ClientRunningStatusUtil.TeachingIsRuning() && teachingStatus == IPCChannelStatus.Ready)
                {
                    TeachingStatus = IPCChannelStatus.Closed;
                }
                return teachingStatus;
            }
            private set
            {
                teachingStatus = value;
                TeachingStatusChangedEvent?.Invoke(teachingStatus);
            }
        }

        /// <summary>
        /// Opens a host for this instance at the PrepareLessonChannelId pipe address. Calls through
        /// Teaching2PrepareLessonChannelUtil reach it only after this has run in some process.
        /// </summary>
        public virtual void Create()
        {
            ServiceHost host = new ServiceHost(this);
            host.AddServiceEndpoint(typeof(ITeaching2PrepareLessonChannel),
                new NetNamedPipeBinding(),
                $"net.pipe://localhost/{Constant.PrepareLessonChannelId}");
            host.Open();
        }

        public void Message(string name, string args)
        {
            MessageEvent?.Invoke(name, args);
        }

        public abstract string BothWayMessage(string name, string args);

        /// <summary>
        /// Called by the peer through SetStatusAsync; setting the property raises
        /// TeachingStatusChangedEvent.
        /// </summary>
        public void SetStatus(IPCChannelStatus status)
        {
            TeachingStatus = status;
        }
    }

    public static class Teaching2PrepareLessonChannelUtil
    {
        public static async Task MessageAsync(string name, string args)
        {
            await MessageChannelUtil.MessageAsync<ITeaching2PrepareLessonChannel>(Constant.PrepareLessonChannelId, name, args).ConfigureAwait(false);
        }

        public static async Task MessageAsync(string name, string args, TimeSpan timeoutSpan)
        {
            await MessageChannelUtil.MessageAsync<ITeaching2PrepareLessonChannel>(Constant.PrepareLessonChannelId, name, args, timeoutSpan).ConfigureAwait(false);
        }

        public static async Task<string> BothWayMessageAsync(string name, string args)
        {
            return await MessageChannelUtil.BothWayMessageAsync<ITeaching2PrepareLessonChannel>(Constant.PrepareLessonChannelId, name, args).ConfigureAwait(false);
        }

        public static async Task<string> BothWayMessageAsync(string name, string args, TimeSpan timeoutSpan)
        {
            return await MessageChannelUtil.BothWayMessageAsync<ITeaching2PrepareLessonChannel>(Constant.PrepareLessonChannelId, name, args, timeoutSpan).ConfigureAwait(false);
        }

        /// <summary>
        /// No timeout is applied; this awaits the status call for as long as WCF takes.
        /// </summary>
        public static async Task SetStatusAsync(IPCChannelStatus status)
        {
            await MessageChannelUtil.SetStatusAsync<ITeaching2PrepareLessonChannel>(Constant.PrepareLessonChannelId, status).ConfigureAwait(false);
        }
    }
}
