/*
 * Wraps one native recorder handle from flyover_recoder.dll behind a small managed state machine.
 * The constructor creates the handle. Init only stores the path and audio flag, and they reach the
 * native side when Start runs. Each public call first checks that the handle is non-zero; if it is
 * zero, the call returns false or does nothing. Dispose destroys the handle and zeroes it, so
 * every later call becomes a no-op. The finalizer stops and destroys a handle that is still held.
 */
using System;
using System.Runtime.InteropServices;

namespace JalleRenServer.Recorder
{
    /// <summary>
    /// Not thread-safe as written: the handle field is read and cleared without locking, so callers
    /// must serialize Start, Pause, Stop and Dispose.
    /// </summary>
    public sealed class RecoderWin7
    {

        #region define

        /// <summary>
        ///  录屏设备
        /// </summary>
        private IntPtr hRecoder = IntPtr.Zero;

        /// <summary>
        /// Held on the managed side until Start; changing it during a paused recording has no
        /// effect, because Start then resumes instead of re-sending it.
        /// </summary>
        private string filePath;
        private bool supportAudio;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public RecoderWin7()
        {
            // If the native call yields a zero handle, CheckRecoder fails everywhere, so every
            // bool method returns false and Stop and Dispose do nothing.
            hRecoder = CreateRecoder(IntPtr.Zero, IntPtr.Zero);
        }

        ~RecoderWin7()
        {
            if (hRecoder != IntPtr.Zero)
            {
                // Stop must come before Dispose, because Dispose zeroes the handle and a later
                // Stop would then skip the native call.
                Stop();
                Dispose();
            }
        }

        #region 辅助函数
        /// <summary>
        /// 检测录制设备
        /// </summary>
        /// <returns>设备是否可用</returns>
        private bool CheckRecoder()
        {
            if (hRecoder == IntPtr.Zero)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region 系统设置
        /// <summary>
        ///  是否支持音频
        /// </summary>
        public bool CheckAudioSupport()
        {
            // Short-circuit evaluation keeps a zero handle from ever being passed to the native
            // audio query.
            return CheckRecoder() && CheckAudioSupport(hRecoder);
        }
        #endregion


        #region 设置录制
        /// <summary>
        /// 设置录制参数
        /// </summary>
        public void Init(string filePath, bool supportAudio = false)
        {
            // Only caches the values; no native call happens here, so a bad path shows up later as
            // a false result from Start.
            this.filePath = filePath;
            this.supportAudio = supportAudio;
        }

        /// <summary>
        /// 设置录制信息
        /// </summary>
        private void SetRecoderInfo(string filePath, bool supportAudio)
        {
            if (CheckRecoder())
            {
                // Calls the extern overload taking the handle; its returned pointer is not used.
                SetRecoderInfo(hRecoder, filePath, supportAudio);
            }
        }
        #endregion


        #region 录屏控制
        /// <summary>
        /// 开始画面录制
        /// </summary>
        /// <returns>true成功, false 失败</returns>
        public bool Start()
        {
            if (CheckRecoder())
            {
                // The pause check comes before the path check. For example, after Init("a.mp4"),
                // Start, Pause and then Start again, the second Start resumes without re-sending
                // the path.
                if (IsPause())
                {
                    return Resume();
                }
                // An empty or null path returns false before any native setup, so calling Start
                // without a prior Init fails without touching the recorder.
                if (string.IsNullOrEmpty(filePath))
                {
                    return false;
                }
                // Settings are pushed right before starting, so the values from the most recent
                // Init apply to each fresh, non-paused start.
                this.SetRecoderInfo(filePath, supportAudio);
                return StartRecoder(hRecoder);
            }
            return false;
        }

        /// <summary>
        /// 暂停录制
        /// </summary>
        /// <returns>true成功, false 失败</returns>
        public bool Pause()
        {
            // Returns the native result directly; pausing is not tracked on the managed side, and
            // IsPause asks the native recorder each time.
            return CheckRecoder() && PauseRecoder(hRecoder);
        }

        /// <summary>
        /// 继续录制
        /// </summary>
        /// <returns>true成功, false 失败</returns>
        public bool Resume()
        {
            return CheckRecoder() && ResumeRecoder(hRecoder);
        }

        /// <summary>
        /// 是否暂停
        /// </summary>
        /// <returns>true 已暂停, false 未暂停</returns>
        private bool IsPause()
        {
            return CheckRecoder() && IsPauseRecoder(hRecoder);
        }

        /// <summary>
        /// 停止录制
        /// </summary>
        public void Stop()
        {
            if (CheckRecoder())
            {
                // Stop keeps the handle, so the same instance can be started again after Init.
                StopRecoder(hRecoder);
            }
        }

        /// <summary>
        /// 清理资源
        /// </summary>
        public void Dispose()
        {
            if (CheckRecoder())
            {
                // Destroy happens once per handle: zeroing it right after makes repeated Dispose
                // calls and the finalizer skip the native call.
                DestroyRecoder(hRecoder);
                hRecoder = IntPtr.Zero;
            }
        }
        #endregion

        #region 核心DLL函数
        /// <summary>
        /// 创建录制设备
        /// </summary>
        /// <returns>设备指针</returns>
        [DllImport("flyover_recoder.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CreateRecoder(IntPtr appPtr, IntPtr userdata);

        #region 录屏设置
        /// <summary>
        /// 设置保存路径
        /// </summary>
        /// <param name="recoderPtr">设备指针</param>
        /// <param name="filePath">保存路径</param>
        [DllImport("flyover_recoder.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr SetRecoderInfo(IntPtr recoderPtr, string filePath, bool supportAudio);

        #endregion

        #region 音频
        /// <summary>
        /// 是否支持音频
        /// </summary>
        /// <param name="recoderPtr">设备指针</param>
        /// <returns>true成功, false 失败</returns>
        [DllImport("flyover_recoder.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool CheckAudioSupport(IntPtr recoderPtr);
        #endregion

        #region 录制状态
        /// <summary>
        /// 开始录制
        /// </summary>
        /// <param name="recoderPtr">设备指针</param>
        /// <returns>true成功, false 失败</returns>
        [return: MarshalAs(UnmanagedType.I1)]
        [DllImport("flyover_recoder.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool StartRecoder(IntPtr recoderPtr);

        /// <summary>
        /// 是否暂停
        /// </summary>
        /// <param name="recoderPtr">设备指针</param>
        /// <returns>true 已暂停, false 未暂停</returns>
        [return: MarshalAs(UnmanagedType.I1)]
        [DllImport("flyover_recoder.dll",
        CharSet = CharSet.Ansi,
        SetLastError = true,
        CallingConvention = CallingConvention.Cdecl)]
        static extern bool IsPauseRecoder(IntPtr recoderPtr);

        /// <summary>
        /// 暂停录制
        /// </summary>
        /// <param name="recoderPtr">设备指针</param>
        /// <returns>true成功, false 失败</returns>
        [return: MarshalAs(UnmanagedType.I1)]
        [DllImport("flyover_recoder.dll",
        CharSet = CharSet.Ansi,
        SetLastError = true,
        CallingConvention = CallingConvention.Cdecl)]
        static extern bool PauseRecoder(IntPtr recoderPtr);

        /// <summary>
        /// 继续录制
        /// </summary>
        /// <param name="recoderPtr">设备指针</param>
        /// <returns>true成功, false 失败</returns>
        [return: MarshalAs(UnmanagedType.I1)]
        [DllImport("flyover_recoder.dll",
        CharSet = CharSet.Ansi,
        SetLastError = true,
        CallingConvention = CallingConvention.Cdecl)]
        static extern bool ResumeRecoder(IntPtr recoderPtr);
        #endregion


        /// <summary>
        /// 停止录制
        /// </summary>
        /// <param name="recoderPtr">设备指针</param>
        [DllImport("flyover_recoder.dll",
            CharSet = CharSet.Ansi,
            SetLastError = true,
            CallingConvention = CallingConvention.Cdecl)]
        static extern void StopRecoder(IntPtr recoderPtr);


        /// <summary>
        /// 销毁录制设备
        /// </summary>
        /// <param name="recoderPtr">设备指针</param>
        [DllImport("flyover_recoder.dll",
        CharSet = CharSet.Ansi,
        SetLastError = true,
        CallingConvention = CallingConvention.Cdecl)]
        static extern void DestroyRecoder(IntPtr recoderPtr);
        #endregion
    }
}
