/*
 * An abstract named-pipe WCF service that receives calls on the TeachingChannelId pipe. A subclass
 * supplies the two-way replies, while one-way messages and status reports are raised as static
 * events. A single instance handles all calls, and the status it stores is static, so every
 * instance and subscriber shares it.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using JalleRenIPC.Model;

namespace JalleRenIPC
{
    /// <summary>
    /// 备课——>授课
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant, 
        InstanceContextMode = InstanceContextMode.Single)]
    public abstract class PrepareLesson2TeachingChannel : IPrepareLesson2TeachingChannel
    {
        /// <summary>
        /// channel状态
        /// </summary>
        private static IPCChannelStatus prepareLessonStatus;
        public static IPCChannelStatus PrepareLessonStatus
        {
            get
            {
                // Reading the status demotes Ready to Closed when the prepare-lesson client is no
                // longer running, so a read can raise PrepareLessonStatusChangedEvent.
                if (!MessageUtil.ClientRunningStatusUtil.PrepareLessonIsRuning() && prepareLessonStatus == IPCChannelStatus.Ready)
                    PrepareLessonStatus = IPCChannelStatus.Closed;
                return prepareLessonStatus;
            }
            private set
            {
                prepareLessonStatus = value;
                PrepareLessonStatusChangedEvent?.Invoke(prepareLessonStatus);
            }
        }

        public virtual void Create()
        {
            // Passing this instance to ServiceHost relies on the InstanceContextMode.Single
            // declared on the class.
            var host = new ServiceHost(this);
            Binding binding = new NetNamedPipeBinding();
            //绑定
            host.AddServiceEndpoint(typeof(IPrepareLesson2TeachingChannel), binding, $"net.pipe://localhost/{Constant.TeachingChannelId}");
            host.Open();
        }

        public void Message(string name, string args)
        {
            MessageEvent?.Invoke(name, args);
        }

        public abstract string BothWayMessage(string name, string args);
        
        public abstract TeachingInfo GetTeachingInfo();
        
        public void SetStatus(IPCChannelStatus status)
        {
            // Each call raises the changed event, even when the status has not changed.
            PrepareLessonStatus = status;
        }

        /// <summary>
        /// 备课消息接受事件
        /// </summary>
        public static event Action<string, string> MessageEvent;
        
        public static event Action<IPCChannelStatus> PrepareLessonStatusChangedEvent;
    }
}
