using JalleRen.IPC.Extensions;
using JalleRen.IPC.Model;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace JalleRen.IPC
{
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IMessageChannel
    {
        /// <summary>
        /// One-way: the caller returns once the message is sent, without waiting for the service to
        /// handle it.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void Message(string name, string args);

        /// <summary>
        /// Request-reply: the caller blocks until the service returns a string or the call fails.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        string BothWayMessage(string name, string args);

        [OperationContract(IsOneWay = true)]
        void SetStatus(IPCChannelStatus status);
    }

    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IPrepareLesson2TeachingChannel : IMessageChannel
    {
        [OperationContract(IsOneWay = false)]
        TeachingInfo GetTeachingInfo();
    }

    internal static class MessageChannelUtil
    {
        /// <summary>
        /// Close is tried first for an orderly shutdown. Abort in finally then runs whether or not
        /// Close threw, so a faulted proxy is still torn down and Close's exception still
        /// propagates.
        /// </summary>
        internal static void CloseChannel(ICommunicationObject channel)
        {
            try
            {
                channel.Close();
            }
            finally
            {
                channel.Abort();
            }
        }

        /// <summary>
        /// Default limit of 3 seconds, covering factory creation, connecting and the call itself.
        /// </summary>
        internal static readonly TimeSpan TimeoutTimeSpan = TimeSpan.FromSeconds(3);

        #region 任务

        internal static async Task MessageAsync<T>(string channelId, string name, string args) where T : IMessageChannel
        {
            await MessageAsync<T>(channelId, name, args, TimeoutTimeSpan).ConfigureAwait(false);
        }

        internal static async Task MessageAsync<T>(string channelId, string name, string args, TimeSpan timeoutSpan) where T : IMessageChannel
        {
            // Task.Run moves the synchronous WCF call off the caller's thread so Timeout can race
            // it. If nothing listens at the pipe address, the call throws and the exception
            // surfaces through the awaited task.
            await Task.Run(() =>
            {
                using (ChannelFactory<T> factory = new ChannelFactory<T>(new NetNamedPipeBinding(), new EndpointAddress($"net.pipe://localhost/{channelId}")))
                {
                    T proxy = factory.CreateChannel();
                    try
                    {
                        proxy.Message(name, args);
                    }
                    finally
                    {
                        CloseChannel((ICommunicationObject)proxy);
                    }
                }
            }).Timeout(timeoutSpan).ConfigureAwait(false);
        }

        internal static async Task<string> BothWayMessageAsync<T>(string channelId, string name, string args) where T : IMessageChannel
        {
            return await BothWayMessageAsync<T>(channelId, name, args, TimeoutTimeSpan).ConfigureAwait(false);
        }

        internal static async Task<string> BothWayMessageAsync<T>(string channelId, string name, string args, TimeSpan timeoutSpan) where T : IMessageChannel
        {
            return await Task.Run(() =>
            {
                using (ChannelFactory<T> factory = new ChannelFactory<T>(new NetNamedPipeBinding(), new EndpointAddress($"net.pipe://localhost/{channelId}")))
                {
                    T proxy = factory.CreateChannel();
                    try
                    {
                        return proxy.BothWayMessage(name, args);
                    }
                    finally
                    {
                        CloseChannel((ICommunicationObject)proxy);
                    }
                }
            }).Timeout(timeoutSpan).ConfigureAwait(false);
        }

        internal static async Task SetStatusAsync<T>(string channelId, IPCChannelStatus status) where T : IMessageChannel
        {
            // Not wrapped in Timeout, so this waits as long as the WCF call itself takes.
            await Task.Run(() =>
            {
                using (ChannelFactory<T> factory = new ChannelFactory<T>(new NetNamedPipeBinding(), new EndpointAddress($"net.pipe://localhost/{channelId}")))
                {
                    T proxy = factory.CreateChannel();
                    try
                    {
                        proxy.SetStatus(status);
                    }
                    finally
                    {
                        CloseChannel((ICommunicationObject)proxy);
                    }
                }
            }).ConfigureAwait(false);
        }

        #endregion 任务
    }
}
