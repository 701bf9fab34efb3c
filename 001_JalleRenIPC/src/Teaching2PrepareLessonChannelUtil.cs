/*
 * Sends calls to the PrepareLessonChannelId pipe that Teaching2PrepareLessonChannel hosts. Every
 * operation is delegated to MessageChannelUtil with ITeaching2PrepareLessonChannel as the
 * contract.
 */
using System;
using System.Threading.Tasks;
using System.ServiceModel;

namespace JalleRenIPC
{
    public static class Teaching2PrepareLessonChannelUtil
    {
        /// <summary>
        /// Without a span, the 3-second default from MessageChannelUtil applies.
        /// </summary>
        public static async Task MessageAsync(string name, string args)
        {
            await MessageChannelUtil.MessageAsync<ITeaching2PrepareLessonChannel>(
                Constant.PrepareLessonChannelId,
                name,
                args).ConfigureAwait(false);
        }

        /// <summary>
        /// The given span replaces the default for this one call only.
        /// </summary>
        public static async Task MessageAsync(string name, string args, TimeSpan timeoutSpan)
        {
            await MessageChannelUtil.MessageAsync<ITeaching2PrepareLessonChannel>(
                Constant.PrepareLessonChannelId,
                name,
                args,
                timeoutSpan).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the string produced by the receiver's BothWayMessage override.
        /// </summary>
        public static async Task<string> BothWayMessageAsync(string name, string args)
        {
            return await MessageChannelUtil.BothWayMessageAsync<ITeaching2PrepareLessonChannel>(
                Constant.PrepareLessonChannelId,
                name,
                args).ConfigureAwait(false);
        }

        public static async Task<string> BothWayMessageAsync(string name, string args, TimeSpan timeoutSpan)
        {
            return await MessageChannelUtil.BothWayMessageAsync<ITeaching2PrepareLessonChannel>(
                Constant.PrepareLessonChannelId,
                name,
                args,
                timeoutSpan).ConfigureAwait(false);
        }

        /// <summary>
        /// No timeout is applied to the status report.
        /// </summary>
        public static async Task SetStatusAsync(Model.IPCChannelStatus status)
        {
            await MessageChannelUtil.SetStatusAsync<ITeaching2PrepareLessonChannel>(
                Constant.PrepareLessonChannelId,
                status).ConfigureAwait(false);
        }
    }
}
