using System.IO;
using JalleRenServer.Recorder;
using Xunit;

namespace AlneTro.Tests
{
    // RecoderWin7 over the stand-in of the native flyover_recoder (stubs/flyover_recoder).
    public class RecorderTests
    {
        [Fact]
        public void StartWithoutInitFails()
        {
            var recoder = new RecoderWin7();
            Assert.False(recoder.Start());
            recoder.Dispose();
        }

        [Fact]
        public void InitThenStartPauseResumeStopDispose()
        {
            var recoder = new RecoderWin7();
            recoder.Init(Path.Combine(Path.GetTempPath(), "lesson.mp4"), true);
            Assert.True(recoder.Start());
            Assert.True(recoder.Pause());
            Assert.True(recoder.Start()); // paused: Start resumes the same recording
            Assert.True(recoder.Pause());
            Assert.True(recoder.Resume());
            recoder.Stop();
            Assert.True(recoder.Start()); // stopped: a fresh start with the path from Init
            recoder.Stop();
            recoder.Dispose();
            Assert.False(recoder.Start());
            Assert.False(recoder.Pause());
        }
    }
}
