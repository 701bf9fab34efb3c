/*
 * An abstract named-pipe WCF service listening on the PrepareLessonChannelId pipe. A subclass
 * supplies the two-way replies, while one-way messages and status reports are raised as static
 * events. The stored status is static and shared by every instance, and a single instance handles
 * all calls.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using JalleRenIPC.Model;

namespace JalleRenIPC
{
    /// <summary>
    /// 授课——>备课
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant, 
       InstanceContextMode = InstanceContextMode.Single)]
    public abstract class Teaching2PrepareLessonChannel : ITeaching2PrepareLessonChannel
    {
        /// <summary>
        /// 授课状态
        /// </summary>
        private static IPCChannelStatus teachingStatus;
        
        public static IPCChannelStatus TeachingStatus
        {
            get
            {
                // A stored Ready is turned into Closed when the teaching client is no longer
                // running, which raises TeachingStatusChangedEvent from within the read.
                if (!MessageUtil.ClientRunningStatusUtil.TeachingIsRuning() && teachingStatus == IPCChannelStatus.Ready)
                    TeachingStatus=IPCChannelStatus.Closed;
                return teachingStatus;
            }
            private set
            {
                teachingStatus = value;
                TeachingStatusChangedEvent?.Invoke(teachingStatus);
            }
        }

        public virtual void Create()
        {
            // The host is opened on PrepareLessonChannelId, which is the address
            // Teaching2PrepareLessonChannelUtil sends to.
            var host = new ServiceHost(this);
            Binding binding = new NetNamedPipeBinding();
            //绑定
            host.AddServiceEndpoint(typeof(ITeaching2PrepareLessonChannel), binding, $"net.pipe://localhost/{Constant.PrepareLessonChannelId}");
            host.Open();
        }

        public void Message(string name, string args)
        {
            MessageEvent?.Invoke(name, args);
        }

        public abstract string BothWayMessage(string name, string args);
        
        public void SetStatus(IPCChannelStatus status)
        {
            // Assigning through the property fires the event on every report, including repeated
            // ones.
            TeachingStatus = status;
        }

        public static event Action<string, string> MessageEvent;

        public static event Action<IPCChannelStatus> TeachingStatusChangedEvent;
    }
}
