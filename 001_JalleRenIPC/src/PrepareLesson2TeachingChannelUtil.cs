/*
 * Sends calls to the service listening on the TeachingChannelId pipe, which
 * PrepareLesson2TeachingChannel hosts. Message, two-way and status calls delegate to
 * MessageChannelUtil with IPrepareLesson2TeachingChannel as the contract. GetTeachingInfoAsync
 * builds its own proxy because that operation exists only on this contract, and it follows the
 * same create, call and close pattern.
 */
using System;
using System.Threading.Tasks;
using System.ServiceModel;
using BaseCore.Extensions;
using JalleRenIPC.Model;

namespace JalleRenIPC
{
    /// <summary>
    /// 备课发消息帮助类
    /// </summary>
    public static class PrepareLesson2TeachingChannelUtil
    {
        /// <summary>
        /// Uses the shared 3-second default from MessageChannelUtil.
        /// </summary>
        public static async Task MessageAsync(string name, string args)
        {
            await MessageChannelUtil.MessageAsync<IPrepareLesson2TeachingChannel>(
                Constant.TeachingChannelId,
                name,
                args).ConfigureAwait(false);
        }

        public static async Task MessageAsync(string name, string args, TimeSpan timeoutSpan)
        {
            await MessageChannelUtil.MessageAsync<IPrepareLesson2TeachingChannel>(
                Constant.TeachingChannelId,
                name,
                args,
                timeoutSpan).ConfigureAwait(false);
        }

        /// <summary>
        /// The awaited string is the reply produced by the receiver's BothWayMessage override.
        /// </summary>
        public static async Task<string> BothWayMessageAsync(string name, string args)
        {
            return await MessageChannelUtil.BothWayMessageAsync<IPrepareLesson2TeachingChannel>(
                Constant.TeachingChannelId,
                name,
                args).ConfigureAwait(false);
        }

        public static async Task<string> BothWayMessageAsync(string name, string args, TimeSpan timeoutSpan)
        {
            return await MessageChannelUtil.BothWayMessageAsync<IPrepareLesson2TeachingChannel>(
                Constant.TeachingChannelId,
                name,
                args,
                timeoutSpan
            ).ConfigureAwait(false);
        }

        public static async Task<TeachingInfo> GetTeachingInfoAsync()
        {
            // Forwards the shared default span, so both overloads share one implementation.
            return await GetTeachingInfoAsync(MessageChannelUtil.TimeoutTimeSpan).ConfigureAwait(false);
        }

        public static async Task<TeachingInfo> GetTeachingInfoAsync(TimeSpan timeoutSpan)
        {
            return await Task.Run(() =>
            {
                // Each call builds and disposes its own factory, and nothing is cached between
                // requests.
                using (var factory = new ChannelFactory<IPrepareLesson2TeachingChannel>(
                    new NetNamedPipeBinding(),
                    new EndpointAddress($"net.pipe://localhost/{Constant.TeachingChannelId}")))
                {
                    var channel = factory.CreateChannel();
                    try
                    {
                        // The finally block closes the proxy before the TeachingInfo leaves the
                        // task, and Timeout bounds the wait with timeoutSpan.
                        return channel.GetTeachingInfo();
                    }
                    finally
                    {
                        ((ICommunicationObject)channel).CloseChannel();
                    }
                }
            }).Timeout(timeoutSpan).ConfigureAwait(false);
        }

        /// <summary>
        /// Status reports are not bounded by Timeout, unlike the message calls.
        /// </summary>
        public static async Task SetStatusAsync(Model.IPCChannelStatus status)
        {
            await MessageChannelUtil.SetStatusAsync<IPrepareLesson2TeachingChannel>(
                Constant.TeachingChannelId,
                status).ConfigureAwait(false);
        }
    }
}
