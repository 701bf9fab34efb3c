// Stands in for the native player engine (alivc_player) under 025 WrapperPlayer: a renderer and sound device
// that can't be had here. It draws nothing and decodes nothing; it keeps the view, the source, the state, the volume,
// the mute flag and the position, and raises the status and progress events the way a playing engine does.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace alivc_player
{
	/// <summary>
	/// The engine's states, in the numbering of WrapperPlayer.Status.
	/// </summary>
	public enum PlayerStatus
	{
		Idle = 0,
		Initialzed = 1,
		Prepared = 2,
		Started = 3,
		Paused = 4,
		Stopped = 5,
		Completion = 6,
		Error = 7
	}

	public class PlayerEngine : IDisposable
	{
		/// <summary>
		/// Every source the stand-in prepares is this long (ms), since it reads no media.
		/// </summary>
		public const long MediaDuration = 60000;
		/// <summary>
		/// How often a playing engine reports its position (ms).
		/// </summary>
		public const int ProgressInterval = 500;

		private static readonly ConcurrentDictionary<IntPtr, PlayerEngine> views = new ConcurrentDictionary<IntPtr, PlayerEngine>();
		private readonly object sync = new object();
		private Timer timer;

		public event Action<PlayerStatus, PlayerStatus> StatusChanged;
		public event Action<long> PositionChanged;

		public IntPtr View { get; private set; }
		public string Url { get; private set; }
		public string Vid { get; private set; }
		public string PlayAuth { get; private set; }
		public string Region { get; private set; }
		public string PlayConfig { get; private set; }
		public PlayerStatus Status { get; private set; }
		public long Duration { get; private set; }
		public long Position { get; private set; }
		public float Volume { get; set; }
		public bool Mute { get; set; }

		/// <summary>
		/// The engine that renders into the window <paramref name="view"/>, or null.
		/// </summary>
		public static PlayerEngine ForView(IntPtr view)
		{
			views.TryGetValue(view, out PlayerEngine engine);
			return engine;
		}

		public void SetView(IntPtr view)
		{
			View = view;
			views[view] = this;
		}

		public void SetUrlSource(string url)
		{
			Url = url;
			SetStatus(PlayerStatus.Initialzed);
		}

		public void SetVidAuthSource(string vid, string playAuth, string region, string playConfig)
		{
			Vid = vid;
			PlayAuth = playAuth;
			Region = region;
			PlayConfig = playConfig;
			SetStatus(PlayerStatus.Initialzed);
		}

		public void Prepare()
		{
			if (string.IsNullOrEmpty(Url) && string.IsNullOrEmpty(Vid))
			{
				SetStatus(PlayerStatus.Error);
				return;
			}
			Duration = MediaDuration;
			SetStatus(PlayerStatus.Prepared);
		}

		public void Start()
		{
			lock (sync)
			{
				if (Duration == 0 || Status == PlayerStatus.Started)
					return;
				if (Position >= Duration)
					Position = 0;
				timer = new Timer(Tick, null, ProgressInterval, ProgressInterval);
			}
			SetStatus(PlayerStatus.Started);
		}

		public void Pause()
		{
			if (Status != PlayerStatus.Started)
				return;
			StopTimer();
			SetStatus(PlayerStatus.Paused);
		}

		public void Stop()
		{
			StopTimer();
			if (Status == PlayerStatus.Started || Status == PlayerStatus.Paused)
				SetStatus(PlayerStatus.Stopped);
		}

		public void SeekTo(long position)
		{
			lock (sync)
				Position = Math.Max(0, Math.Min(position, Duration));
			PositionChanged?.Invoke(Position);
		}

		public void Dispose()
		{
			Stop();
			views.TryRemove(View, out _);
		}

		private void Tick(object state)
		{
			bool completed;
			lock (sync)
			{
				if (timer == null)
					return;
				Position = Math.Min(Position + ProgressInterval, Duration);
				completed = Position == Duration;
			}
			PositionChanged?.Invoke(Position);
			if (completed)
			{
				StopTimer();
				SetStatus(PlayerStatus.Completion);
			}
		}

		private void StopTimer()
		{
			lock (sync)
			{
				timer?.Dispose();
				timer = null;
			}
		}

		private void SetStatus(PlayerStatus status)
		{
			PlayerStatus old = Status;
			Status = status;
			StatusChanged?.Invoke(old, status);
		}
	}
}
