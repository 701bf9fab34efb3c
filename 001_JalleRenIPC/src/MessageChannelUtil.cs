using System;
using System.Threading.Tasks;
using BaseCore.Extensions;
using System.ServiceModel;

namespace JalleRenIPC
{
    /// <summary>
    /// IPC管道消息发送帮助类
    /// </summary>
    static class MessageChannelUtil
    {
        /// <summary>
        /// 3s超时时间
        /// </summary>
        internal static readonly TimeSpan TimeoutTimeSpan = TimeSpan.FromSeconds(3);

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="channelId">管道ID</param>
        /// <param name="name"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        internal static async Task MessageAsync<T>(string channelId, string name, string args)
            where T : IMessageChannel
        {
            // Delegates to the overload below with the shared 3-second default, so both overloads
            // take the same path.
            await MessageAsync<T>(channelId, name, args, TimeoutTimeSpan).ConfigureAwait(false);
        }

        internal static async Task MessageAsync<T>(string channelId, string name, string args, TimeSpan timeoutSpan)
            where T : IMessageChannel
        {
            // Task.Run moves the blocking proxy call off the caller's thread, and
            // ConfigureAwait(false) lets the continuation resume without returning to the caller's
            // synchronization context.
            await Task.Run(() =>
            {
                // The address must match the one the receiving side opened in its Create method,
                // or the call has no listener to reach.
                using (var factory = new ChannelFactory<T>(
                    new NetNamedPipeBinding(),
                    new EndpointAddress($"net.pipe://localhost/{channelId}")))
                {
                    var channel = factory.CreateChannel();
                    try
                    {
                        // Message is a one-way operation, so no reply comes back from the
                        // receiver's handler.
                        channel.Message(name, args);
                    }
                    finally
                    {
                        ((ICommunicationObject)channel).CloseChannel();
                    }
                }
            }).Timeout(timeoutSpan).ConfigureAwait(false);
        }

        /// <summary>
        /// 发送消息 双向
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="name"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        internal static async Task<string> BothWayMessageAsync<T>(string channelId, string name, string args)
            where T : IMessageChannel
        {
            return await BothWayMessageAsync<T>(channelId, name, args, TimeoutTimeSpan).ConfigureAwait(false);
        }

        internal static async Task<string> BothWayMessageAsync<T>(string channelId, string name, string args, TimeSpan timeoutSpan)
            where T : IMessageChannel
        {
            return await Task.Run(() =>
            {
                using (var factory = new ChannelFactory<T>(
                    new NetNamedPipeBinding(),
                    new EndpointAddress($"net.pipe://localhost/{channelId}")))
                {
                    var channel = factory.CreateChannel();
                    try
                    {
                        // Returns the string that the receiving service's BothWayMessage produces,
                        // and the finally block still closes the proxy before the value leaves the
                        // task.
                        return channel.BothWayMessage(name, args);
                    }
                    finally
                    {
                        ((ICommunicationObject)channel).CloseChannel();
                    }
                }
            }).Timeout(timeoutSpan).ConfigureAwait(false);
        }

        /// <summary>
        /// Unlike the two message senders above, this call is not wrapped in Timeout, so it waits
        /// as long as the binding allows.
        /// </summary>
        internal static async Task SetStatusAsync<T>(string channelId, Model.IPCChannelStatus status)
            where T : IMessageChannel
        {
            await Task.Run(() =>
            {
                using (var factory = new ChannelFactory<T>(
                    new NetNamedPipeBinding(),
                    new EndpointAddress($"net.pipe://localhost/{channelId}")))
                {
                    var channel = factory.CreateChannel();
                    try
                    {
                        channel.SetStatus(status);
                    }
                    finally
                    {
                        ((ICommunicationObject)channel).CloseChannel();
                    }
                }
            }).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Abort in the finally block runs whether Close succeeds or throws, and if Close throws,
        /// its exception still propagates after Abort releases the proxy.
        /// </summary>
        internal static void CloseChannel(this ICommunicationObject channel)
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
    }
}
