/*
 * Wraps a native player engine in a managed Player that raises .NET events. init creates the
 * native player, gives the engine a window, and hooks its status and position callbacks. Those
 * callbacks go through the psc and ppp delegates into onPlayerStatusChanged and
 * onPlayerProgressPosition, which turn native values into the public Status and int types before
 * raising PlayerStatusChangedEvent and PlayerProgressPisitionEvent. Each playback method looks up
 * the engine from m_player again, so it acts on whatever player init created and destroy has not
 * yet deleted.
 */
using System;
using msclr.interop;

namespace WrapperPlayer
{
	/// <summary>
	/// ErrorDelegate receives the native error code plus the message, video id and request id,
	/// already turned into managed strings.
	/// </summary>
	public delegate void ErrorDelegate(int code, string msg, string vid, string requestId);
	public delegate void PlayerEventDelegate(EventType type);
	public delegate void VideoSizeChangedDelegate(int width, int height, int rotation);
	public delegate void PlayerStatusChangedDelegate(Status oldStatus, Status newStatus);
	public delegate void PlayerProgressPositionDelegate(int position);

	/// <summary>
	/// scale模式
	/// </summary>
	public enum ScalingMode
	{
		ScaleAspectFit = 0,
		ScaleAspectFill = 1,
		ScaleToFill = 2
	}

	/// <summary>
	/// start sets a source only for Vid_Url and Vid_Auth; Vid_Sts and Vid_Mps reach Prepare and
	/// Start with no source set by this class.
	/// </summary>
	public enum PlayOption
	{
		Vid_Sts = 0,
		Vid_Auth,
		Vid_Mps,
		Vid_Url
	}

	/// <summary>
	/// 播放状态
	/// </summary>
	public enum Status
	{
		/// <summary>
		/// Native statuses are cast to this enum by integer value, so each number here is the code
		/// the engine reports.
		/// </summary>
		Idle = 0,
		Initialzed = 1,
		Prepared = 2,
		Started = 3,
		Paused = 4,
		Stopped = 5,
		Completion = 6,
		Error = 7
	}

	/// <summary>
	/// 播放器内部事件
	/// </summary>
	public enum EventType
	{
		/// <summary>
		/// onPlayerEvent casts the native event type by integer value, so these numbers are the
		/// engine's codes.
		/// </summary>
		PrepareDone = 0,
		AutoPlayStart = 1,
		FirstRenderedStart = 2,
		Completion = 3,
		LoadingStart = 4,
		LoadingEnd = 5,
		SeekEnd = 6,
		LoopingStart = 7
	}

	/// <summary>
	/// Player has no finalizer, so native memory is freed only through Dispose, which calls
	/// ReleaseNative, or through destroy.
	/// </summary>
	public unsafe class Player : IDisposable
	{
		/// <summary>
		/// 错误回调接口 code碼查閱文檔： https://help.aliyun.com/document_detail/90116.html?spm=a2c4g.11186623.2.7.24936b66XwYzDp#title-hv9-7zg-ov5
		/// </summary>
		public event ErrorDelegate ErrorEvent;
		/// <summary>
		/// 相关事件回调
		/// </summary>
		public event PlayerEventDelegate PlayerEvent;
		/// <summary>
		///   视频大小发生变化回调接口
		/// </summary>
		public event VideoSizeChangedDelegate VideoSizeChangedEvent;
		/// <summary>
		/// 播放器状态改变回调
		/// </summary>
		public event PlayerStatusChangedDelegate PlayerStatusChangedEvent;
		/// <summary>
		/// 播放进度回调  
		/// </summary>
		public event PlayerProgressPositionDelegate PlayerProgressPisitionEvent;

		/// <summary>
		/// Each raise method copies the event to a local first, so a handler removed on another
		/// thread between the null check and the call cannot cause a null invocation.
		/// </summary>
		protected void raise_ErrorEvent(int value0, string value1, string value2, string value3)
		{
			ErrorDelegate handler = ErrorEvent;
			if (handler != null)
				handler(value0, value1, value2, value3);
		}

		protected void raise_PlayerEvent(EventType value0)
		{
			PlayerEventDelegate handler = PlayerEvent;
			if (handler != null)
				handler(value0);
		}

		protected void raise_VideoSizeChangedEvent(int value0, int value1, int value2)
		{
			VideoSizeChangedDelegate handler = VideoSizeChangedEvent;
			if (handler != null)
				handler(value0, value1, value2);
		}

		protected void raise_PlayerStatusChangedEvent(Status value0, Status value1)
		{
			PlayerStatusChangedDelegate handler = PlayerStatusChangedEvent;
			if (handler != null)
				handler(value0, value1);
		}

		protected void raise_PlayerProgressPisitionEvent(int value0)
		{
			PlayerProgressPositionDelegate handler = PlayerProgressPisitionEvent;
			if (handler != null)
				handler(value0);
		}

		/// <summary>
		/// Binds psc and ppp before init, because the lambdas that init attaches call them.
		/// </summary>
		public Player()
		{
			psc = onPlayerStatusChanged;
			ppp = onPlayerProgressPosition;
		}

		/// <summary>
		/// Creates the engine, which shows its picture in the window hwnd and reports to this Player.
		/// </summary>
		public void init(IntPtr hwnd)
		{
			m_player = NativeMethods.NewPlayer();
			alivc_player.PlayerEngine engine = NativeMethods.Engine(m_player);
			engine.SetView(hwnd);
			// The lambda reads m_player when it fires, not when init runs. Statuses pass to
			// _AVPStatus and back by integer value, so Paused (4) arrives as 4.
			engine.StatusChanged += (oldStatus, newStatus) => psc(m_player, (alivc_player._AVPStatus)oldStatus, (alivc_player._AVPStatus)newStatus);
			engine.PositionChanged += position => ppp(m_player, position);
		}

		/// <summary>
		/// Gives the engine its source (a URL, or a video id with its play auth) and plays it.
		/// </summary>
		public void start(PlayOption option, PlayerSource source)
		{
			alivc_player.PlayerEngine engine = NativeMethods.Engine(m_player);
			// Any option other than Vid_Url or Vid_Auth leaves the switch without setting a
			// source.
			switch (option)
			{
				case PlayOption.Vid_Url:
					engine.SetUrlSource(source.Url);
					break;
				case PlayOption.Vid_Auth:
					engine.SetVidAuthSource(source.Vid, source.PlayAuth, source.Region, source.PlayConfig);
					break;
			}
			// Every call prepares the engine before it starts, even when the source did not
			// change.
			engine.Prepare();
			engine.Start();
		}

		/// <summary>
		/// Starts the engine without setting a source or calling Prepare, so it plays whatever the
		/// engine was last given.
		/// </summary>
		public void start()
		{
			NativeMethods.Engine(m_player).Start();
		}

		public void pause()
		{
			NativeMethods.Engine(m_player).Pause();
		}

		/// <summary>
		/// 视频总时长(毫秒)
		/// </summary>
		public int getDuration()
		{
			return (int)NativeMethods.Engine(m_player).Duration;
		}

		/// <summary>
		/// 音量 0..1
		/// </summary>
		public void setVolume(float volume)
		{
			NativeMethods.Engine(m_player).Volume = volume;
		}

		public void setMute(bool mute)
		{
			NativeMethods.Engine(m_player).Mute = mute;
		}

		/// <summary>
		/// Seeks to time (ms); mode picks an accurate or a key-frame seek, which PlayerEngine.SeekTo does not take.
		/// </summary>
		public void seekToTime(int time, int mode)
		{
			NativeMethods.Engine(m_player).SeekTo(time);
		}

		/// <summary>
		/// Deletes the player first and then the callback. Each pointer is checked and set to null,
		/// so calling this twice does nothing more.
		/// </summary>
		private void ReleaseNative()
		{
			destroy();
			PlayerCallback* callback = m_callback;
			if (callback != null)
			{
				NativeMethods.DestroyCallback(callback);
				NativeMethods.Delete(callback, 208u);
				m_callback = null;
			}
		}

		/// <summary>
		/// Dispose(false) releases nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				ReleaseNative();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public void destroy()
		{
			// Nulling m_player after the delete makes a second destroy a no-op.
			alivc_player.AliPlayer* player = m_player;
			if (player != null)
			{
				NativeMethods.DeletePlayer(player);
				m_player = null;
			}
		}

		/// <summary>
		/// Reads the code and three C strings from the native model. A null string pointer gives a
		/// null managed string. They are passed in the delegate's order (msg, vid, requestId),
		/// which is not the struct's field order.
		/// </summary>
		private delegate void DError(alivc_player.AliPlayer* player, alivc_player._AVPErrorModel* model);
		private void onError(alivc_player.AliPlayer* player, alivc_player._AVPErrorModel* model)
		{
			int code = model->code;
			marshal_context context = new marshal_context();
			string msg = context.ConvertFromNative(&model->msg);
			string vid = context.ConvertFromNative(&model->vid);
			string requestId = context.ConvertFromNative(&model->requestId);
			ErrorDelegate handler = ErrorEvent;
			if (handler != null)
				handler(code, msg, vid, requestId);
		}

		private delegate void DPlayerEvent(alivc_player.AliPlayer* player, alivc_player._AVPEventType type);
		/// <summary>
		/// The native player pointer is ignored. Only the event type is forwarded.
		/// </summary>
		private void onPlayerEvent(alivc_player.AliPlayer* player, alivc_player._AVPEventType type)
		{
			PlayerEventDelegate handler = PlayerEvent;
			if (handler != null)
				handler((EventType)type);
		}

		private delegate void DVideoSizeChanged(alivc_player.AliPlayer* player, int width, int height, int rotation);
		private void onVideoSizeChanged(alivc_player.AliPlayer* player, int width, int height, int rotation)
		{
			VideoSizeChangedDelegate handler = VideoSizeChangedEvent;
			if (handler != null)
				handler(width, height, rotation);
		}

		private delegate void DPlayerStatusChanged(alivc_player.AliPlayer* player, alivc_player._AVPStatus oldStatus, alivc_player._AVPStatus newStatus);
		private void onPlayerStatusChanged(alivc_player.AliPlayer* player, alivc_player._AVPStatus oldStatus, alivc_player._AVPStatus newStatus)
		{
			PlayerStatusChangedDelegate handler = PlayerStatusChangedEvent;
			if (handler != null)
				handler((Status)oldStatus, (Status)newStatus);
		}

		private delegate void DPlayerProgressPosition(alivc_player.AliPlayer* player, long position);
		/// <summary>
		/// The long is cast to int. In the default unchecked context a value past int range wraps,
		/// for example 2147483648 becomes -2147483648.
		/// </summary>
		private void onPlayerProgressPosition(alivc_player.AliPlayer* player, long position)
		{
			PlayerProgressPositionDelegate handler = PlayerProgressPisitionEvent;
			if (handler != null)
				handler((int)position);
		}

		/// <summary>
		/// The player is owned by this object. It is null before init and after destroy.
		/// </summary>
		private alivc_player.AliPlayer* m_player;
		/// <summary>
		/// Freed and set to null in ReleaseNative after the player is deleted.
		/// </summary>
		private PlayerCallback* m_callback;
		private DPlayerEvent pe;
		private DVideoSizeChanged vsc;
		private DError e;
		/// <summary>
		/// These delegates stay referenced by this object so the engine lambdas can call them for
		/// the Player's lifetime.
		/// </summary>
		private DPlayerStatusChanged psc;
		private DPlayerProgressPosition ppp;
	}
}
