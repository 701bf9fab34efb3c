/*
 * Managed wrapper around a native RTSP player called through P/Invoke. The constructor creates the
 * native player with an error callback; InitPlayer binds it to a window handle with a font and a
 * text; PlayRTSP starts a stream; Destory frees it. Calls made without a live player log a debug
 * line and return. Native errors are logged and passed to the static OnErrorHandler, which all
 * instances share.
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
        public static OnErrorHandlerDelegate OnErrorHandler = null;
        /// <summary>
        /// The errorHandler field keeps the delegate behind this pointer reachable for as long as
        /// this object is alive.
        /// </summary>
        IntPtr fnPtrError;
        [DllImport("flyover_player.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static IntPtr CreatePlayer(IntPtr fnError, IntPtr appPtr, IntPtr userdata);

        [DllImport("flyover_player.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void SetView(IntPtr playerPtr, IntPtr view, string fontPath, IntPtr text);

        [DllImport("flyover_player.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void DestroyPlayer(IntPtr playerPtr);

        [DllImport("flyover_player.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static void Play(IntPtr playerPtr,string playPath);

        IntPtr playerPtr = IntPtr.Zero;

        public RTSPPlayer()
        {
            if (this.playerPtr == IntPtr.Zero)
            {
                // errorHandler is assigned by its field initializer, which runs before this
                // constructor body.
                this.fnPtrError = Marshal.GetFunctionPointerForDelegate(this.errorHandler);
                this.playerPtr = RTSPPlayer.CreatePlayer(this.fnPtrError, IntPtr.Zero, IntPtr.Zero);
            }
        }

        ~RTSPPlayer()
        {
            
        }

        public void Destory()
        {
            if(this.playerPtr != IntPtr.Zero)
            {
                RTSPPlayer.DestroyPlayer(this.playerPtr);
                // Zeroing the handle turns repeat Destory calls into no-ops and makes later
                // InitPlayer and PlayRTSP calls return early.
                this.playerPtr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns false, with a debug log, when no native player exists, whether it was never
        /// created or was already destroyed.
        /// </summary>
        private bool CheckPlayer()
        {
            if (this.playerPtr == IntPtr.Zero)
            {
                BaseCore.Util.Log.Debug("RTSP init");
                return false;
            }

            return true;
        }

        public void InitPlayer(IntPtr mHwnd)
        {
            if(this.CheckPlayer())
            {
                BaseCore.Util.Log.Debug("RTSP inited");
            }else
            {
                BaseCore.Util.Log.Debug("RTSP undefined");
                return;
            }

            string fontPath = FileUtil.PublicPath + "\\Eclass\\fonts\\Alibaba-PuHuiTi-Light.ttf";
            string text = "连接中";
            
            // The text goes through ToNative as a UTF-8 buffer, while fontPath is marshalled by
            // the runtime.
            RTSPPlayer.SetView(this.playerPtr, mHwnd, fontPath, ToNative(text));
        }

        public void PlayRTSP(string playPath)
        {
            if (this.CheckPlayer())
            {
                BaseCore.Util.Log.Debug("RTSP inited");
            }
            else
            {
                BaseCore.Util.Log.Debug("RTSP undefined");
                return;
            }
            RTSPPlayer.Play(this.playerPtr, playPath);
        }

        private static IntPtr ToNative(byte[] byteArray)
        {
            IntPtr p = Marshal.AllocHGlobal(byteArray.Length);
            Marshal.Copy(byteArray, 0, p, byteArray.Length);
            return p;
        }


        private static IntPtr ToNative(string str)
        {
            byte[] value = Encoding.UTF8.GetBytes(str);
            // One extra zero byte null-terminates the UTF-8 data; for example, "AB" becomes the
            // three bytes 41 42 00.
            byte[] buffer = new byte[value.Length + 1];
            buffer[value.Length] = 0;
            value.CopyTo(buffer, 0);
            return ToNative(buffer);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void ErrorDelegate(int errNum, string errString,IntPtr appPtr);

        /// <summary>
        /// After logging, each native error is forwarded to the static OnErrorHandler if one is
        /// set.
        /// </summary>
        ErrorDelegate errorHandler = (int errNum, string errString, IntPtr appPtr) =>
        {
            Log.Debug($"errNum = {errNum},errString={errString}");
            if (OnErrorHandler != null)
            {
                OnErrorHandler(errNum, errString);
            }
        };

        public delegate void OnErrorHandlerDelegate(int errNum, string errString);
    }
}
