using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using JalleRen.IPC;
using JalleRen.IPC.Model;
using Xunit;

namespace AlneTro.Tests
{
    /// <summary>
    /// Mono's WCF opens a NetNamedPipeBinding host, but its client cannot build the channel:
    /// ChannelFactory.CreateChannel throws InvalidOperationException "Channel type
    /// IDuplexSessionChannel is not supported." So calls across the pipe run on .NET Framework only.
    /// </summary>
    public sealed class NamedPipeFactAttribute : FactAttribute
    {
        public static readonly bool OnMono = Type.GetType("Mono.Runtime") != null;

        public NamedPipeFactAttribute()
        {
            if (OnMono) Skip = "Mono's WCF client has no NetNamedPipeBinding channel";
        }
    }

    public class IpcHosts
    {
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Reentrant)]
        public class PrepareHost : Teaching2PrepareLessonChannel
        {
            public override string BothWayMessage(string name, string args) => string.Empty;
        }

        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Reentrant)]
        public class TeachingHost : PrepareLesson2TeachingChannel
        {
            public override string BothWayMessage(string name, string args) => $"{name}:{args}";

            public override TeachingInfo GetTeachingInfo() => new TeachingInfo { Name = "三年级二班" };
        }

        public readonly PrepareHost Prepare = new PrepareHost();

        public IpcHosts()
        {
            // The hosts serve only the calls across the pipe. Under Mono, which skips those, a host left listening
            // (its ServiceHost is not kept, so it is never closed) at times crashes the test host as it exits, in
            // NamedPipeChannelListener's accept on a pool thread.
            if (!NamedPipeFactAttribute.OnMono)
            {
                Prepare.Create();
                new TeachingHost().Create();
            }
        }
    }

    public class IpcTests : IClassFixture<IpcHosts>
    {
        private readonly IpcHosts hosts;

        public IpcTests(IpcHosts hosts) => this.hosts = hosts;

        [NamedPipeFact]
        public async Task MessageReachesPrepareLessonHost()
        {
            var received = new TaskCompletionSource<string>();
            Teaching2PrepareLessonChannel.MessageEvent += (name, args) => received.TrySetResult($"{name}|{args}");

            await Teaching2PrepareLessonChannelUtil.MessageAsync("Show", "");

            Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(5000)));
            Assert.Equal("Show|", received.Task.Result);
        }

        [NamedPipeFact]
        public async Task TeachingHostAnswersRequests()
        {
            Assert.Equal("GetCourse:7", await PrepareLesson2TeachingChannelUtil.BothWayMessageAsync("GetCourse", "7"));
            Assert.Equal("三年级二班", (await PrepareLesson2TeachingChannelUtil.GetTeachingInfoAsync()).Name);
        }

        [Fact]
        public void ReadyTeachingStatusFallsBackToClosedWithoutTeachingClient()
        {
            var seen = new List<IPCChannelStatus>();
            Teaching2PrepareLessonChannel.TeachingStatusChangedEvent += seen.Add;
            try
            {
                ((IMessageChannel)hosts.Prepare).SetStatus(IPCChannelStatus.Ready);

                Assert.Equal(IPCChannelStatus.Closed, Teaching2PrepareLessonChannel.TeachingStatus);
                Assert.Equal(new[] { IPCChannelStatus.Ready, IPCChannelStatus.Closed }, seen.ToArray());
            }
            finally
            {
                Teaching2PrepareLessonChannel.TeachingStatusChangedEvent -= seen.Add;
            }
        }
    }
}
