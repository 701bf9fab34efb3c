/*
 * Drives the video view model against a recording engine that each test looks up by the window
 * handle it passed to Init, then checks both the view model's properties and what the engine
 * received. Init must come first, since it creates the engine. DisposePlayer comes last: it stops
 * the engine and removes it from the lookup. Volume, mute and play state reach the engine at once.
 * Seeks and position and duration reports arrive asynchronously, so those checks poll.
 */
using System;
using System.Threading;
using alivc_player;
using Teaching.VideoPlayer;
using Xunit;

namespace AlneTro.Tests
{
    // 016's VideoPlayerViewModel over 025 WrapperPlayer and the player engine stand-in (stubs/PlayerEngine),
    // which is found by the window handle the view model hands the player.
    public class VideoPlayerTests
    {
        private const string Url = "http://127.0.0.1/lesson.mp4";

        [Fact]
        public void PlaysUrlPausesResumesAndDisposes()
        {
            // Each test uses a handle of its own, so ForView cannot return an engine still
            // registered by another test.
            var view = new IntPtr(0x16001);
            var viewModel = new VideoPlayerViewModel();
            viewModel.Init(view, Url);
            PlayerEngine engine = PlayerEngine.ForView(view);
            Assert.Equal(Url, engine.Url);
            Assert.Equal(PlayerStatus.Started, engine.Status);
            Assert.True(viewModel.IsPlaying);
            // The view model starts at 100 on its 0–100 scale, which reaches the engine as 1.0.
            Assert.Equal(100, viewModel.Volume);
            Assert.Equal(1f, engine.Volume);

            // StartCommand toggles: the first call pauses a playing engine and the second resumes
            // it.
            viewModel.StartCommand.Execute(null);
            Assert.Equal(PlayerStatus.Paused, engine.Status);
            Assert.False(viewModel.IsPlaying);
            viewModel.StartCommand.Execute(null);
            Assert.Equal(PlayerStatus.Started, engine.Status);
            Assert.True(viewModel.IsPlaying);

            viewModel.DisposePlayer();
            Assert.Equal(PlayerStatus.Stopped, engine.Status);
            Assert.Null(PlayerEngine.ForView(view));
        }

        [Fact]
        public void PlaysCloudVideoByIdAndPlayAuth()
        {
            var view = new IntPtr(0x16002);
            var viewModel = new VideoPlayerViewModel();
            viewModel.Init(view, "play-auth", "video-1");
            PlayerEngine engine = PlayerEngine.ForView(view);
            // Given only play auth and video id, the view model supplies the region and an empty
            // JSON config itself, and sets no URL.
            Assert.Equal(("video-1", "play-auth", "cn-shanghai", "{}"), (engine.Vid, engine.PlayAuth, engine.Region, engine.PlayConfig));
            Assert.Null(engine.Url);
            Assert.Equal(PlayerStatus.Started, engine.Status);
            viewModel.DisposePlayer();
        }

        [Fact]
        public void VolumeIsMappedAndClampedZeroMutesAndMuteToggles()
        {
            var view = new IntPtr(0x16003);
            var viewModel = new VideoPlayerViewModel();
            viewModel.Init(view, Url);
            PlayerEngine engine = PlayerEngine.ForView(view);

            // The 0–100 value is divided by 100 and clamped, so 50 gives 0.5, 150 gives 1 and -5
            // gives 0.
            viewModel.Volume = 50;
            Assert.Equal(0.5f, engine.Volume);
            viewModel.Volume = 150;
            Assert.Equal(1f, engine.Volume);
            viewModel.Volume = -5;
            Assert.Equal(0f, engine.Volume);
            // A negative volume clamps to silence without muting, whereas setting exactly 0 below
            // does set the mute flag.
            Assert.False(engine.Mute);

            viewModel.Volume = 0;
            Assert.True(viewModel.IsMute);
            Assert.True(engine.Mute);
            // A nonzero volume clears mute again in both the view model and the engine.
            viewModel.Volume = 30;
            Assert.False(viewModel.IsMute);
            Assert.False(engine.Mute);
            Assert.Equal(0.3f, engine.Volume);

            // Each call flips the engine's mute state.
            viewModel.MuteCommand.Execute(null);
            Assert.True(engine.Mute);
            viewModel.MuteCommand.Execute(null);
            Assert.False(engine.Mute);
            viewModel.DisposePlayer();
        }

        [Fact]
        public void ProgressFollowsThePlayerAndSeeks()
        {
            var view = new IntPtr(0x16004);
            var viewModel = new VideoPlayerViewModel();
            viewModel.Init(view, Url);
            PlayerEngine engine = PlayerEngine.ForView(view);

            // The engine reports its position every 500 ms; the duration is read with it, after it.
            Assert.True(SpinWait.SpinUntil(() => viewModel.Duration > 0, 5000));
            Assert.True(viewModel.Position > 0);
            // Duration is the engine's media duration truncated to an int.
            Assert.Equal((int)PlayerEngine.MediaDuration, viewModel.Duration);

            viewModel.StartCommand.Execute(null); // pause, so the position holds
            // A report under way when the engine paused still comes in.
            Assert.True(SpinWait.SpinUntil(() => viewModel.Position == engine.Position, 5000));
            // Setting the fraction moves Position straight away, while the engine's seek lands
            // later, hence the poll that follows.
            viewModel.ProgressValue = 0.5;
            Assert.Equal(30000, viewModel.Position);
            Assert.True(SpinWait.SpinUntil(() => engine.Position == 30000, 5000));
            // The fraction reads back as set once the engine has caught up with the seek.
            Assert.Equal(0.5, viewModel.ProgressValue);
            viewModel.DisposePlayer();
        }
    }
}
