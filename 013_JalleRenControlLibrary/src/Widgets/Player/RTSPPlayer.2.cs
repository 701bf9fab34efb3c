/*
 * Drives a native player through P/Invoke. The constructor creates one native player with a
 * managed error callback. InitPlayer attaches it to a window handle with a font and a status text,
 * PlayRTSP starts a stream, and Destory releases the native player. After Destory, or if creation
 * returned zero, the handle is zero; InitPlayer and PlayRTSP then only log and return. Native
 * errors reach the instance callback, are logged, and are forwarded to the static OnErrorHandler,
 * which all instances share.
 */
using BaseCore.Util;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace JalleRenControlLibrary.Widgets.Player
{
    public class RTSPPlayer
    {
        //APIENTRY void* CreatePlayer(CBFn fnError, void* appPtr, void* userdata);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void ErrorDelegate(int errNum, string errString, IntPtr appPtr);

        /// <summary>
        /// Signature for receivers of native errors; unlike ErrorDelegate it drops the appPtr
        /// argument.
        /// </summary>
        public delegate void OnErrorHandlerDelegate(int errNum, string errString);

        [DllImport("flyover_player.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CreatePlayer(IntPtr fnError, IntPtr appPtr, IntPtr userdata);

        //APIENTRY void SetView(void* playerPtr, void* view, const char* fontPath, const void* text);
        [DllImport("flyover_player.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void SetView(IntPtr playerPtr, IntPtr view, string fontPath, IntPtr text);

        //APIENTRY void DestroyPlayer(void* playerPtr);
        [DllImport("flyover_player.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void DestroyPlayer(IntPtr playerPtr);

        //APIENTRY void Play(void* playerPtr, const char* playPath);
        [DllImport("flyover_player.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void Play(IntPtr playerPtr, string playPath);

        private IntPtr playerPtr = IntPtr.Zero;

        /// <summary>
        /// Static, so one handler receives errors from every RTSPPlayer instance. While it is null,
        /// errors are only logged.
        /// </summary>
        static public OnErrorHandlerDelegate OnErrorHandler = null;

        /// <summary>
        /// Kept in an instance field so the delegate stays referenced as long as the player object.
        /// The native side holds only the raw pointer from GetFunctionPointerForDelegate, which
        /// does not keep the delegate alive.
        /// </summary>
        private ErrorDelegate errorHandler = (errNum, errString, appPtr) => {
            Log.Debug($"errNum = {errNum},errString={errString}");
            if (RTSPPlayer.OnErrorHandler != null)
            {
                RTSPPlayer.OnErrorHandler(errNum, errString);
            }
        };

        private IntPtr fnPtrError;



        public RTSPPlayer()
        {
            if (playerPtr == IntPtr.Zero)
            {
                fnPtrError = Marshal.GetFunctionPointerForDelegate(errorHandler);
                // appPtr and userdata are passed as zero, so the callback's appPtr argument does
                // not identify the instance. If CreatePlayer returns zero, CheckPlayer refuses
                // every later call.
                playerPtr = CreatePlayer(fnPtrError, IntPtr.Zero, IntPtr.Zero);
            }
        }

        ~RTSPPlayer()
        {
        }

        /// <summary>
        /// Zeroing the handle after DestroyPlayer makes repeated calls do nothing. The finalizer is
        /// empty, so the native player is released only here.
        /// </summary>
        public void Destory()
        {
            if (playerPtr != IntPtr.Zero)
            {
                DestroyPlayer(playerPtr);
                playerPtr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// False means there is no native player; callers log and return without reaching native
        /// code.
        /// </summary>
        private bool CheckPlayer()
        {
            if (playerPtr == IntPtr.Zero)
            {
                Log.Debug("RTSP init");
                return false;
            }
            return true;
        }

        public void InitPlayer(IntPtr mHwnd)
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
            // The font path is built under FileUtil.PublicPath using backslash separators.
            string fontPath = FileUtil.PublicPath + "\\Eclass\\fonts\\Alibaba-PuHuiTi-Light.ttf";
            string text = "连接中";
            // The text goes as a zero-terminated UTF-8 buffer from ToNative. fontPath uses the
            // DllImport's default string marshaling.
            SetView(playerPtr, mHwnd, fontPath, ToNative(text));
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

            Play(playerPtr, playPath);
        }

        /// <summary>
        /// Copies the bytes unchanged into a new AllocHGlobal block of the same length and returns
        /// its address. The block stays allocated until Marshal.FreeHGlobal is called on it.
        /// </summary>
        static IntPtr ToNative(byte[] byteArray)
        {
            // 在内存中分配空间
            IntPtr unmanagedString = Marshal.AllocHGlobal(byteArray.Length);

            // 把Byte数组拷贝的新的内存空间内, 即是我们修改这块内存就可以修改Byte[]数组的内容了
            Marshal.Copy(byteArray, 0, unmanagedString, byteArray.Length);

            // 返回值
            return unmanagedString;
        }

        /// <summary>
        /// Encodes as UTF-8 and appends one zero byte; for example, "abc" gives 3 bytes plus the
        /// terminator, 4 bytes in all.
        /// </summary>
        static IntPtr ToNative(string str)
        {
            // 将C#的String对象转成Byte[]
            byte[] bytes = Encoding.UTF8.GetBytes(str);

            // 分配的内存最后一位的值要为0, 与C/C++保持统一
            byte[] actualBytes = new byte[bytes.Length + 1];
            // new already zero-fills the array, so this only makes the terminator explicit; CopyTo
            // fills every byte before it.
            actualBytes[bytes.Length] = 0;

            // 拷贝数据
            bytes.CopyTo(actualBytes, 0);

            return ToNative(actualBytes);
        }
    }
}
