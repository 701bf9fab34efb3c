/*
 * Wraps the native Player as a bindable view model, exposing play state, volume, mute, position
 * and duration, plus commands for play/pause and mute. One of the Init overloads must run with a
 * window handle before the commands are useful; it starts playback from a URL or from play-auth
 * credentials, subscribes to progress events and sets the volume to 100. Progress events update
 * Position and Duration, which drive ProgressValue, and writing ProgressValue seeks on a
 * thread-pool task. DisposePlayer ends the player's life, and no further Player calls are expected
 * after it.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using WrapperPlayer;

namespace Teaching.VideoPlayer
{
    /// <summary>
    /// 视频播放控制器 视图模型
    /// </summary>
    public class VideoPlayerViewModel : INotifyPropertyChanged
    {
        #region Player
        /// <summary>
        /// Constructed with the view model; Init calls init and start on it, and DisposePlayer
        /// calls destroy and Dispose.
        /// </summary>
        private readonly Player Player;
        #endregion

        #region IsFullScreen
        /// <summary>
        /// 如果为全屏播放则为true
        /// </summary>
        private bool isFullScreen;
        /// <summary>
        /// 如果为全屏播放则为true
        /// </summary>
        public bool IsFullScreen
        {
            get => isFullScreen;
            set
            {
                // Only holds the state for binding; window resizing is done by the hosting window
                // in response to the control's routed event.
                isFullScreen = value;
                OnPropertyChanged(nameof(IsFullScreen));
            }
        }
        #endregion

        #region 音量
        /// <summary>
        /// 音量
        /// </summary>
        private int volume;
        /// <summary>
        /// 音量
        /// </summary>
        public int Volume
        {
            get => volume;
            set
            {
                // Notifies on every write, pushes the clamped level to the player, then syncs
                // mute: Volume 0 sets IsMute true and calls setMute(true), while Volume 40 sets
                // IsMute false.
                volume = value;
                OnPropertyChanged(nameof(Volume));
                SetPlayerVolume();
                IsMute = value == 0;
            }
        }
        #endregion 音量

        #region -是否静音-
        /// <summary>
        /// 是否静音
        /// </summary>
        private bool isMute;
        /// <summary>
        /// 是否静音
        /// </summary>
        public bool IsMute
        {
            get => isMute;
            set
            {
                // The guard skips redundant setMute calls and notifications, because the Volume
                // setter assigns IsMute on every change; MuteCommand toggles mute without changing
                // Volume, so unmuting keeps the previous level.
                if (isMute != value)
                {
                    isMute = value;
                    OnPropertyChanged(nameof(IsMute));
                    SetPlayerMute(value);
                }
            }
        }
        #endregion

        #region 视频总时长
        private int duration;
        /// <summary>
        /// 视频总时长
        /// </summary>
        public int Duration
        {
            get => duration;
            set
            {
                // Duration is re-read on every progress event, so the guard limits notifications
                // to real changes; ProgressValue is notified too because it is derived from
                // Duration.
                if (duration != value)
                {
                    duration = value;
                    OnPropertyChanged(nameof(Duration));
                    OnPropertyChanged(nameof(ProgressValue));
                }
            }
        }
        #endregion 视频总时长

        #region -播放时间-
        /// <summary>
        /// 播放时间
        /// </summary>
        private int position;
        /// <summary>
        /// 播放时间
        /// </summary>
        public int Position
        {
            get => position;
            set
            {
                // There is no equality guard here, so every progress event raises both
                // notifications.
                position = value;
                OnPropertyChanged(nameof(Position));
                OnPropertyChanged(nameof(ProgressValue));
            }
        }
        #endregion

        #region -是否播放中-
        /// <summary>
        /// 是否播放中
        /// </summary>
        private bool isPlaying;
        /// <summary>
        /// 是否播放中
        /// </summary>
        public bool IsPlaying
        {
            get => isPlaying;
            set
            {
                isPlaying = value;
                OnPropertyChanged(nameof(IsPlaying));
            }
        }
        #endregion

        #region -进度条的值-
        /// <summary>
        /// 进度条的值
        /// </summary>
        public double ProgressValue
        {
            get
            {
                // Duration is 0 until the first progress event; without this guard the division
                // would yield NaN or infinity.
                if (Duration != 0)
                {
                    // Gives a fraction from 0 to 1; for example, Position 30000 with Duration
                    // 120000 gives 0.25.
                    return Position * 1.0 / Duration;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Converts the fraction back into a time: value 0.5 with Duration 120000 gives
                // 60000, and Position is set right away so bound controls show the target before
                // the seek finishes.
                int progressTime = (int)(Duration * value);
                Position = progressTime;
                // The native seek runs on a thread-pool task, so the thread that set ProgressValue
                // does not wait for it.
                Task.Run(() => SeekToTime(progressTime));
            }
        }
        #endregion

        #region 事件

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region com
        public VideoPlayerViewModel()
        {
            Player = new Player();
        }

        public void Init(IntPtr intPtr, string videoUrl)
        {
            // The player is initialized with the host window handle before start; the progress
            // handler is attached after start.
            Player.init(intPtr);
            Player.start(PlayOption.Vid_Url, new PlayerSource()
            {
                Url = videoUrl
            });
            Player.PlayerProgressPisitionEvent += Player_PlayerProgressPisitionEvent;
            IsPlaying = true;

            // Setting Volume already calls SetPlayerVolume (100 becomes 1.0) and leaves IsMute
            // false, so the next call repeats the same volume.
            Volume = 100;
            SetPlayerVolume();
        }

        public void Init(IntPtr intPtr, string playAuth, string vid)
        {
            Player.init(intPtr);
            Player.start(PlayOption.Vid_Auth, new PlayerSource()
            {
                Region = "cn-shanghai",
                PlayAuth = playAuth,
                Vid = vid,
                PlayConfig = "{}"
              
            });
            Player.PlayerProgressPisitionEvent += Player_PlayerProgressPisitionEvent;
            IsPlaying = true;

            Volume = 100;
            SetPlayerVolume();
        }

        public void DisposePlayer()
        {
            // destroy runs before Dispose; the Player field is readonly, so this view model cannot
            // start another playback afterwards.
            Player.destroy();
            Player.Dispose();
        }
        #endregion

        #region CustomCommand
        private CustomCommand startCommand;
        public CustomCommand StartCommand
        {
            get
            {
                // Created lazily on the first get and reused after that; CanExecute always returns
                // true, so a bound button stays enabled.
                if (startCommand == null)
                {
                    startCommand = new CustomCommand();
                    startCommand.ExecuteAction += StartCommand_ExecuteAction;
                    startCommand.CanExecuteAction += obj =>
                    {
                        bool canExecute = true;
                        return canExecute;
                    };
                }
                return startCommand;
            }
        }

        private void StartCommand_ExecuteAction(object obj)
        {
            // Chooses pause or resume from this view model's own IsPlaying flag, then flips that
            // flag to match.
            if (IsPlaying)
            {
                Player.pause();
            }
            else
            {
                Player.start();
            }
            IsPlaying = !IsPlaying;
        }

        private CustomCommand muteCommand;
        public CustomCommand MuteCommand
        {
            get
            {
                if(muteCommand == null)
                {
                    muteCommand = new CustomCommand();
                    muteCommand.ExecuteAction += MuteCommand_ExecuteAction;
                    muteCommand.CanExecuteAction += obj =>
                    {
                        bool canExecute = true;
                        return canExecute;
                    };
                }
                return muteCommand;
            }
        }

        private void MuteCommand_ExecuteAction(object obj)
        {
            IsMute = !IsMute;
        }

        #endregion

        #region 播放器播放位置更改
        private void Player_PlayerProgressPisitionEvent(int position)
        {
            // Duration is queried from the player on each event rather than once, because its
            // setter ignores unchanged values.
            Position = position;
            Duration = Player.getDuration();
        }
        #endregion

        #region 通知视图模型属性变更
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion 通知视图模型属性变更

        #region 设置播放器音量
        private void SetPlayerVolume()
        {
            float playerVolume = ConvertVolume(Volume);
            Player.setVolume(playerVolume);
        }
        #endregion

        #region 将音量转换为播放器能接受的音量
        private float ConvertVolume(int volumeInt)
        {
            // Maps 0–100 to 0.0–1.0 and clamps: 50 gives 0.5, 150 gives 1.0, and -10 gives 0.
            return Math.Max(Math.Min(volumeInt / 100f, 1.0f), 0f);
        }
        #endregion

        #region 设置播放器是否静音
        private void SetPlayerMute(bool isMute)
        {
            Player.setMute(isMute);
        }
        #endregion

        #region 设置视频播放位置(毫秒)
        private void SeekToTime(int time)
        {
            Player.seekToTime(time, 0);
        }
        #endregion
    }
}
