/*
 * Drives a native video player from flyover_player.dll through the IFlyoverPlay interface.
 * EmptyFlyoverPlayer does nothing and returns a zero handle, while FlyoverPlayer forwards each
 * call to the P/Invoke declarations. RTSPPlayer forwards each call to the strategy it holds. Calls
 * run in this order: the constructor creates the handle and error callback, InitPlayer attaches a
 * window and loading text, PlayRTSP starts a stream, and Destory releases the handle. With the
 * strategy set here, the handle stays zero, so InitPlayer and PlayRTSP log and return early.
 */
using JalleRen.Core.Util;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace JalleRen.Controls.Widgets.Player
{
    internal interface IFlyoverPlay
    {
        /// <summary>
        /// Every player is identified by the handle CreatePlayer returns, and the other three
        /// methods take it back.
        /// </summary>
        nint CreatePlayer(nint fnError, nint appPtr, nint userdata);
        void SetView(nint playerPtr, nint view, string fontPath, nint text);
        void DestroyPlayer(nint playerPtr);
        void Play(nint playerPtr, string playPath);
    }

    /// <summary>
    /// Returns a zero handle, which RTSPPlayer treats as "no player", so later calls are skipped.
    /// </summary>
    internal class EmptyFlyoverPlayer : IFlyoverPlay
    {
        public nint CreatePlayer(nint fnError, nint appPtr, nint userdata)
        {
            return 0;
        }

        public void DestroyPlayer(nint playerPtr)
        {
            return;
        }

        public void Play(nint playerPtr, string playPath)
        {
            return;
        }

        public void SetView(nint playerPtr, nint view, string fontPath, nint text)
        {
            return;
        }
    }

    internal class FlyoverPlayer : IFlyoverPlay
    {
        public nint CreatePlayer(nint fnError, nint appPtr, nint userdata)
        {
            return FlyoverPlayerUtil.CreatePlayer(fnError, appPtr, userdata);
        }

        public void DestroyPlayer(nint playerPtr)
        {
            FlyoverPlayerUtil.DestroyPlayer(playerPtr);
        }

        public void Play(nint playerPtr, string playPath)
        {
            FlyoverPlayerUtil.Play(playerPtr, playPath);
        }

        public void SetView(nint playerPtr, nint view, string fontPath, nint text)
        {
            FlyoverPlayerUtil.SetView(playerPtr, view, fontPath, text);
        }
    }

    internal class FlyoverPlayerUtil
    {
        /// <summary>
        /// All imports use Cdecl, and their string parameters use the default DllImport
        /// marshalling, which is ANSI.
        /// </summary>
        [DllImport("flyover_player.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern nint CreatePlayer(nint fnError, nint appPtr, nint userdata);
        [DllImport("flyover_player.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void SetView(nint playerPtr, nint view, string fontPath, nint text);

        [DllImport("flyover_player.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void DestroyPlayer(nint playerPtr);
        [DllImport("flyover_player.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Play(nint playerPtr, string playPath);
    }

    public class RTSPPlayer : IFlyoverPlay
    {
        /// <summary>
        /// This is static, so every RTSPPlayer instance reports native errors to the same handler.
        /// </summary>
        public static OnErrorHandlerDelegate OnErrorHandler;
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void ErrorDelegate(int errNum, string errString, nint appPtr);

        /// <summary>
        /// A pointer from GetFunctionPointerForDelegate does not keep its delegate alive. The
        /// errorHandler field holds it for as long as this instance lives.
        /// </summary>
        private nint fnPtrError;
        private nint playerPtr = IntPtr.Zero;

        //策略类型
        private readonly IFlyoverPlay FlyoverPlay = new EmptyFlyoverPlayer();

        //回调方法错误代理
        ErrorDelegate errorHandler = (errNum, errString, appPtr) =>
        {
            Log.Debug($"errNum = {errNum},errString={errString}");
            OnErrorHandler?.Invoke(errNum, errString);
        };

        public RTSPPlayer()
        {
            // 只初始化一次
            if (playerPtr == IntPtr.Zero)
            {
                // 错误回调初始化
                fnPtrError = Marshal.GetFunctionPointerForDelegate(errorHandler);
                // 实例化IFlyoverPlayer
                playerPtr = CreatePlayer(fnPtrError, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Nothing is released here, so the native player is freed only when Destory is called.
        /// </summary>
        ~RTSPPlayer()
        {

        }
        /// <summary>
        /// 销毁时释放非托管内存
        /// </summary>
        public void Destory()
        {
            // Zeroing the handle makes repeated calls do nothing. Afterwards InitPlayer and
            // PlayRTSP also return early.
            if (playerPtr != IntPtr.Zero)
            {
                DestroyPlayer(playerPtr);
                playerPtr = IntPtr.Zero;
            }
        }

        private bool CheckPlayer()
        {
            if (playerPtr == IntPtr.Zero)
            {
                Log.Debug("RTSP init");
                return false;
            }
            return true;
        }
        public void InitPlayer(nint mHwnd)
        {

            if (CheckPlayer())
            {
                Log.Debug("RTSP inited");
            }
            else
            {
                Log.Debug("RTSP undefined");
                return;
            }

            string defaultLoadingPath = FileUtil.PublicPath + "\\Eclass\\fonts\\Alibaba-PuHuiTi-Light.ttf";
            string str = "连接中";

            // The text goes to the native side as NUL-terminated UTF-8 in unmanaged memory.
            SetView(playerPtr, mHwnd, defaultLoadingPath, ToNative(str));
        }

        public void PlayRTSP(string playPath)
        {
            if (CheckPlayer())
            {
                Log.Debug("RTSP inited");
            }
            else
            {
                Log.Debug("RTSP undefined");
                return;
            }
            // 播放RTSP视频流
            Play(playerPtr, playPath);
        }

        public delegate void OnErrorHandlerDelegate(int errNum, string errString);


        /// <summary>
        /// 转换滴nint类型
        /// </summary>
        /// <returns>The native.</returns>
        /// <param name="byteArray">数据.</param>
        private static nint ToNative(byte[] byteArray)
        {
            // Copies the bytes as given and adds no terminator, which is why the string overload
            // appends one.
            nint ptr = Marshal.AllocHGlobal(byteArray.Length);
            Marshal.Copy(byteArray, 0, ptr, byteArray.Length);
            return ptr;
        }

        private static nint ToNative(string str)
        {
            byte[] utf8Bytes = Encoding.UTF8.GetBytes(str);
            // One extra byte holds the NUL. "连接中" is 3 characters of 3 UTF-8 bytes each, so 9
            // bytes become a 10-byte buffer.
            var byteArray = new byte[utf8Bytes.Length + 1];
            byteArray[utf8Bytes.Length] = 0;
            utf8Bytes.CopyTo(byteArray, 0);
            return ToNative(byteArray);
        }

        /// <summary>
        /// These four methods only forward to FlyoverPlay. Their playerPtr parameter hides the
        /// field of the same name.
        /// </summary>
        public nint CreatePlayer(nint fnError, nint appPtr, nint userdata)
        {
            return FlyoverPlay.CreatePlayer(fnError, appPtr, userdata);
        }

        public void SetView(nint playerPtr, nint view, string fontPath, nint text)
        {
            FlyoverPlay.SetView(playerPtr, view, fontPath, text);
        }

        public void DestroyPlayer(nint playerPtr)
        {
            FlyoverPlay.DestroyPlayer(playerPtr);
        }

        public void Play(nint playerPtr, string playPath)
        {
            FlyoverPlay.Play(playerPtr, playPath);
        }
    }
}
