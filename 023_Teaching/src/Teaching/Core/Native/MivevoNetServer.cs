/*
 * Wraps a native networking server, reached through an INetServer backend, as a process-wide
 * singleton that broadcasts discovery info, runs a TCP server, sends commands and JSON messages to
 * connected students and streams screen video frames. The static constructor creates Inst around a
 * FlyoverServer. The private constructor turns three static callbacks into native function
 * pointers, creates the native handle hSrv and reads the input video resolution into videoParam.
 * Outgoing strings and byte arrays are copied into unmanaged memory by ToNative, and the Send and
 * SendMediaParams methods free them after the native call. Incoming connect, disconnect and
 * receive callbacks decode native UTF-8 strings and forward them to the OnConnect, OnDisconnect
 * and OnRecv delegates on Inst.
 */
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using Teaching.Core.Helpers;
using Teaching.Core.Model.Network;
using Teaching.Core.Util;
using Teaching.Common.Utils;

namespace Teaching.Core.Native
{
    public sealed class MivevoNetServer : INetServer
    {
        /// <summary>
        /// Backend that every native operation at the bottom of the class forwards to; set once in
        /// the constructor.
        /// </summary>
        private readonly INetServer NetServer;

        /// <summary>
        /// Set by the static constructor; the static native callbacks reach the OnConnect,
        /// OnDisconnect and OnRecv delegates only through this field.
        /// </summary>
        public static MivevoNetServer Inst;

        /// <summary>
        /// Native entry points for the three callbacks, passed to CreateServer; each is valid only
        /// while its delegate object stays reachable.
        /// </summary>
        private IntPtr fnPtrConnect;
        private IntPtr fnPtrDisconnect;
        private IntPtr fnPtrRecv;

        /// <summary>
        /// Zero means no usable server; CheckServer logs failure for zero, and the finalizer sets
        /// it back to zero after releasing.
        /// </summary>
        private IntPtr hSrv = IntPtr.Zero;   //server句柄

        // 关键点1：声明定义的函数变量
        private ConnectDelegate ConnectHandler = ConnectCallback;
        /// <summary>
        /// Keeping the callback delegates in instance fields, as with ConnectHandler, holds them
        /// reachable for the object's life; if only a local referred to them, the garbage collector
        /// could reclaim them and native code would call through a dangling pointer.
        /// </summary>
        private DisconnectDelegate DisconnectHandler = DisconnectCallback;
        private RecvDelegate RecvHandler = RecvCallback;

        public delegate void OnDisconnectDelegate(string uniqueId);

        public delegate void OnConnectDelegate(string uniqueId, JObject connInfo);

        public delegate void OnRecvDelegate(string uniqueId, string cmd, string msg, byte[] data);

        /// <summary>
        /// The callbacks invoke these delegates without a null check, so a handler must be assigned
        /// before clients connect or send; assigning with = replaces any earlier handler.
        /// </summary>
        public OnDisconnectDelegate OnDisconnect;

        public OnConnectDelegate OnConnect;

        public OnRecvDelegate OnRecv;

        /// <summary>
        /// Runs once, before the type is first used, so Inst is created with a FlyoverServer
        /// backend before any member is reached.
        /// </summary>
        static MivevoNetServer()
        {
            if (Inst == null)
            {
                Inst = new MivevoNetServer(new FlyoverServer());
            }
        }

        private MivevoNetServer(INetServer netServer)
        {
            Log.Info("enter MivevoNetServer()");

            NetServer = netServer;
            // The function pointers must exist before CreateServer, which receives them.
            fnPtrConnect = Marshal.GetFunctionPointerForDelegate(ConnectHandler);
            fnPtrDisconnect = Marshal.GetFunctionPointerForDelegate(DisconnectHandler);
            fnPtrRecv = Marshal.GetFunctionPointerForDelegate(RecvHandler);

            // 获取当前对象地址
            GCHandle handle = GCHandle.Alloc(MivevoNetServer.Inst);
            IntPtr inst = GCHandle.ToIntPtr(handle);
            handle.Free(); ;

            // Creates the native server with the callback pointers; its handle is what every later
            // wrapper call passes back.
            hSrv = CreateServer(fnPtrConnect, fnPtrDisconnect, fnPtrRecv, inst, IntPtr.Zero);
            if (videoParam == null)
            {
                // videoParam has no initializer, so a default VideoParam is created here; the
                // VideoParam setter later copies into this object instead of replacing it.
                videoParam = new VideoParam();
            }
            int m_inWidth = 0, m_inHeight = 0;
            // Native code writes the source resolution into the two locals, which become the input
            // size used by PrepareVideoParams and SetVideoParams.
            GetVideoResolution(hSrv, ref m_inWidth, ref m_inHeight);

            videoParam.InWidth = m_inWidth;
            videoParam.InHeight = m_inHeight;


        }
        private VideoParam videoParam;
        /// <summary>
        /// Write-only: copies output size, fps, I-frame interval and max B-frames from value into
        /// the existing object, leaving input size, bitrate and pixel format unchanged; a null
        /// value is ignored.
        /// </summary>
        public VideoParam VideoParam
        {
            set
            {
                if (value != null)
                {
                    videoParam.OutHeight = value.OutHeight;
                    videoParam.OutWidth = value.OutWidth;
                    videoParam.Fps = value.Fps;
                    videoParam.IFrameInterval = value.IFrameInterval;
                    videoParam.MaxBframes = value.MaxBframes;
                }
            }
        }

        private NetworkAdapter currentNetworkAdapter = null;
        public NetworkAdapter CurrentNetworkAdapter
        {
            get
            {
                // Looked up lazily and cached; if the lookup returns null, the next read tries
                // again.
                if (currentNetworkAdapter == null)
                {
                    currentNetworkAdapter = NetworkAdapterHelper.GetDynamicNetwork();
                }
                return currentNetworkAdapter;
            }
        }

        public NetworkAdapter ReloadCurrentNetworkAdapter()
        {
            // Clearing the cache forces the getter to look the adapter up again.
            currentNetworkAdapter = null;
            return CurrentNetworkAdapter;
        }

        public string CurrentNetworkAdapterIPV4
        {
            get
            {
                // Null when no adapter was found.
                return CurrentNetworkAdapter?.IPV4;
            }
        }

        ~MivevoNetServer()
        {
            // Releases the native server at finalization and zeroes the handle so the release
            // happens at most once.
            if (hSrv != IntPtr.Zero)
            {
                ReleaseResource(hSrv);
                hSrv = IntPtr.Zero;
            }
        }


        private void GetVideoResolution(int m_inWidth, int m_inHeight)
        {
            GetVideoResolution(hSrv, ref m_inWidth, ref m_inHeight);
        }


        /// <summary>
        /// 验证server
        /// </summary>
        /// <returns></returns>
        private bool CheckServer()
        {
            // Each guarded wrapper calls this, so every call writes an info or error log line as
            // well as testing the handle.
            if (hSrv == IntPtr.Zero)
            {
                Log.Error("服务初始化失败");
                return false;
            }
            else
            {
                Log.Info("服务初始化成功");
                return true;
            }
        }



        public void SetServerInfo(JObject serverInfo)
        {
            // The result is only logged here; the native call is made whatever it returns.
            // ToString gives Newtonsoft's indented JSON text.
            CheckServer();
            SetServerInfo(hSrv, serverInfo.ToString());
        }



        public void StartBroadcast(ushort udpPort, string groupAddress, int msec)
        {
            if (CheckServer())
            {
                // udpPort is passed by reference, but any value native code writes back stays in
                // this local copy; the log line follows regardless of the native outcome.
                StartBroadcastInformation(hSrv, ref udpPort, groupAddress, msec);
                Log.Info(groupAddress + "开始启动组播服务");
            }
            else
            {
                Log.Info(groupAddress + "开始启动组播服务失败");
            }
        }

        /// <summary>
        /// 停止广播结束
        /// </summary>
        public void StopBroadcast()
        {
            if (CheckServer())
            {
                StopBroadcastInformation(hSrv);
            }
            else
            {
                Log.Info("关闭组播服务失败");
            }
        }
        /// <summary>
        /// 启动服务器
        /// </summary>
        /// <param name="serverIp"></param>
        /// <param name="tcpPort"></param>
        public void StartTcpServer(string serverIp, UInt16 tcpPort)
        {
            if (CheckServer())
            {
                // As with broadcast, a port the native side writes back is not returned to the
                // caller, and the success log does not depend on the native result.
                StartTcpServer(hSrv, serverIp, ref tcpPort);
                Log.Info(tcpPort + "启动tcp服务成功");
            }
            else
            {
                Log.Info(tcpPort + "启动tcp服务失败");
            }
        }

        /// <summary>
        /// 停止tcp server
        /// </summary>
        public void StopTcpServer()
        {
            if (CheckServer())
            {
                // Shutdown order: broadcast first, then the frame stream, then the TCP server.
                StopBroadcastInformation(hSrv);
                StopSendFrame(hSrv);
                CloseTcpServer(hSrv);
            }
            else
            {
                Log.Info("关闭tcp服务失败");
            }
        }

        /// <summary>
        /// 是否继续监听
        /// </summary>
        /// <returns></returns>
        public bool IsListening()
        {
            if (CheckServer())
            {
                // Reports false without asking native code when the handle is zero.
                return IsListening(hSrv);
            }
            else
            {
                Log.Info("tcp服务器已经不在监听");
                return false;
            }
        }

        /// <summary>
        /// 投屏启动
        /// </summary>
        /// <param name="mediaPort"></param>
        /// <param name="cmd"></param>
        public void StartSendFrame(int mediaPort, string cmd)
        {
            if (CheckServer())
            {
                // The command string becomes a null-terminated UTF-8 buffer in unmanaged memory.
                IntPtr cmdPtr = ToNative(cmd);
                if (videoParam != null)
                {
                    // Current video parameters are pushed to native code before streaming starts,
                    // so changes made through the VideoParam setter take effect on the next start.
                    SetVideoParams();
                }
                // mediaPort is passed by reference; msg is a null pointer.
                StartSendFrame(hSrv, ref mediaPort, cmdPtr, IntPtr.Zero);
            }
            else
            {
                Log.Info("StartSendFrame服务器启动失败");
            }
        }

        /// <summary>
        /// 是否启动媒体线程
        /// </summary>
        /// <returns></returns>
        public bool IsMediaThreadStatus()
        {
            if (CheckServer())
            {
                // False when the handle is zero, without a native call.
                return IsMediaThreadStatus(hSrv);
            }
            else
            {
                Log.Info("IsMediaThreadStatus服务器失败");
                return false;
            }
        }

        /// <summary>
        /// 结束推流
        /// </summary>
        public void StopSendFrame()
        {
            if (CheckServer())
            {
                StopSendFrame(hSrv);
            }
            else
            {
                Log.Info("StopSendFrame服务器失败");
            }
        }


        /// <summary>
        /// 发送命令，未指定学生时发给所有学生
        /// </summary>
        /// <param name="mivevoCommand"></param>
        public void Send(MivevoCommand mivevoCommand)
        {
            // A null command is ignored; null UserIds goes to every client, while an empty id list
            // still takes the targeted path with an empty destination string.
            if (mivevoCommand == null)
            {
                return;
            }
            if (mivevoCommand.UserIds == null)
            {
                Send(mivevoCommand.Cmd, mivevoCommand.Msg, null);
            }
            else
            {
                Send(mivevoCommand.UserIds, mivevoCommand.Cmd, mivevoCommand.Msg, null);
            }

        }



        /// <summary>
        /// 向所有学生发送消息
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="msg"></param>
        /// <param name="data"></param>
        public void Send(string cmd, JObject msg, byte[] data = null)
        {

            // No CheckServer here: cmd and the serialized msg are copied into unmanaged UTF-8
            // buffers, sent, and freed after the call returns, so native code must copy anything
            // it needs during the call.
            IntPtr cmdPtr = ToNative(cmd);
            IntPtr msgPtr = ToNative(JsonUtil.SerializeObject(msg));
            // Without data the native call gets a zero pointer and length 0.
            if (data == null)
            {
                Log.Debug($"hSrv:{hSrv},cmdPtr:{cmdPtr},msgPtr:{msgPtr}");
                SendToAll(hSrv, cmdPtr, msgPtr, IntPtr.Zero, 0);
            }
            else
            {

                IntPtr dataPtr = ToNative(data);
                // The length is taken from the managed array, matching the buffer ToNative
                // allocated.
                var dataLen = (UInt32)data.Length;

                Log.Debug($"hSrv:{hSrv},cmdPtr:{cmdPtr},msgPtr:{msgPtr},dataPtr:{dataPtr},dataLen:{dataLen},data.Length{data.Length}");
                SendToAll(hSrv, cmdPtr, msgPtr, dataPtr, dataLen);

                Marshal.FreeHGlobal(dataPtr);
            }

            Marshal.FreeHGlobal(cmdPtr);
            Marshal.FreeHGlobal(msgPtr);

            Log.Debug(msg.ToString());
        }

        /// <summary>
        /// 生成视频参数
        /// </summary>
        /// <returns></returns>
        private JObject PrepareVideoParams()
        {
            // Nine fields taken from videoParam; bitrate and pixel format are included even though
            // the VideoParam setter never changes them.
            var videoParams =
                new JObject()
                {
                    ["inWidth"] = videoParam.InWidth,
                    ["inHeight"] = videoParam.InHeight,
                    ["outWidth"] = videoParam.OutWidth,
                    ["outHeight"] = videoParam.OutHeight,
                    ["fps"] = videoParam.Fps,
                    ["vBitrate"] = videoParam.VBitrate,
                    ["inPixelFormat"] = videoParam.InPixelFormat,
                    ["iFrameInterval"] = videoParam.IFrameInterval,
                    ["maxBframes"] = videoParam.MaxBframes
                };
            return videoParams;
        }
        /// <summary>
        /// Sends the current video parameters as JSON to the listed clients, with no binary
        /// payload.
        /// </summary>
        public void SendMediaParamsToMany(IEnumerable<string> dst, string cmd)
        {
            IntPtr cmdPtr = ToNative(cmd);
            IntPtr msgPtr = ToNative(JsonUtil.SerializeObject(PrepareVideoParams()));
            IntPtr dataPtr = IntPtr.Zero;
            // Ids are joined with commas and the trailing comma is removed. For example, a, b
            // becomes "a,b"; an empty source gives an empty string.
            var destinationString = new StringBuilder();
            foreach (var item in dst)
            {
                destinationString.Append(item).Append(",");

            }
            IntPtr destinationIdsPtr = ToNative(destinationString.ToString().Substring(0, Math.Max(0, destinationString.Length - 1)));


            // The data pointer is zero and the length 0 because only the JSON message is sent.
            SendToMany(hSrv, destinationIdsPtr, cmdPtr, msgPtr, dataPtr, 0);

            // Each ToNative buffer is freed after SendToMany returns.
            Marshal.FreeHGlobal(cmdPtr);
            Marshal.FreeHGlobal(msgPtr);
            Marshal.FreeHGlobal(destinationIdsPtr);
        }

        /// <summary>
        /// 发送命令请求码流参数给所有接收端
        /// </summary>
        /// <param name="cmd"></param>
        public void SendMediaParamsToAll(string cmd)
        {
            IntPtr cmdPtr = ToNative(cmd);
            IntPtr msgPtr = ToNative(JsonUtil.SerializeObject(PrepareVideoParams()));
            IntPtr dataPtr = IntPtr.Zero;
            // Same payload as SendMediaParamsToMany, sent to every client with no destination
            // list.
            SendToAll(hSrv, cmdPtr, msgPtr, dataPtr, 0);


            Marshal.FreeHGlobal(cmdPtr);
            Marshal.FreeHGlobal(msgPtr);
        }

        public void Send(IEnumerable<string> dst, string cmd, JObject msg, byte[] data = null)
        {
            // Targeted send: the same buffer handling as the broadcast overload, with dst joined
            // into a comma-separated id string.
            IntPtr cmdPtr = ToNative(cmd);
            IntPtr msgPtr = ToNative(JsonUtil.SerializeObject(msg));
            IntPtr dataPtr = IntPtr.Zero;
            if (data != null)
            {
                dataPtr = ToNative(data);
            }
            JArray destination = new JArray();
            var destinationString = new StringBuilder();
            foreach (var item in dst)
            {
                destinationString.Append(item).Append(",");

            }
            // Same comma join as SendMediaParamsToMany; an empty dst yields an empty destination
            // string.
            IntPtr destinationIdsPtr = ToNative(destinationString.ToString().Substring(0, Math.Max(0, destinationString.Length - 1)));

            // The length is 0 when there is no data, matching the zero data pointer.
            var dataLength = (uint)(data == null ? 0 : data.Length);
            SendToMany(hSrv, destinationIdsPtr, cmdPtr, msgPtr, dataPtr, dataLength);

            Marshal.FreeHGlobal(cmdPtr);
            Marshal.FreeHGlobal(msgPtr);
            Marshal.FreeHGlobal(destinationIdsPtr);
            // The data buffer is freed only when one was allocated.
            if (dataPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(dataPtr);
            }
            Log.Debug(msg.ToString());
        }

        /// <summary>
        /// Sends to a single client; userId is copied into its own UTF-8 buffer and passed as the
        /// destination.
        /// </summary>
        public void Send(string userId, string cmd, JObject msg, byte[] data = null)
        {
            IntPtr cmdPtr = ToNative(cmd);
            IntPtr msgPtr = ToNative(JsonUtil.SerializeObject(msg));
            IntPtr dataPtr = IntPtr.Zero;
            if (data != null)
            {
                dataPtr = ToNative(data);
            }
            IntPtr destinationIdsPtr = ToNative(userId);
            var dataLength = (uint)(data == null ? 0 : data.Length);
            SendToOne(hSrv, destinationIdsPtr, cmdPtr, msgPtr, dataPtr, dataLength);

            Marshal.FreeHGlobal(cmdPtr);
            Marshal.FreeHGlobal(msgPtr);
            Marshal.FreeHGlobal(destinationIdsPtr);
            if (dataPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(dataPtr);
            }
            // Logs the message at Info level, where the other send overloads use Debug.
            Log.Info(msg.ToString());
        }


        /// <summary>
        /// 获取所有在线学生id
        /// </summary>
        /// <returns></returns>
        public List<string> GetOnlineUniqueIds()
        {
            List<string> uniqueIds = new List<string>();
            int clientCount = 0;
            //获取客户端数量
            IntPtr ptrUniqueIds = Marshal.StringToHGlobalAnsi(uniqueIds.ToString());
            IntPtr ptrClientCount = Marshal.StringToHGlobalAnsi(clientCount.ToString());
            // After this call the count and the id list are read back from the two buffers as ANSI
            // text.
            GetClientInfo(hSrv, ptrUniqueIds, ptrClientCount);
            // int.Parse throws FormatException if the count text is not a number.
            clientCount = int.Parse(Marshal.PtrToStringAnsi(ptrClientCount));
            if (clientCount > 0)
            {
                string uniqueIdStr = Marshal.PtrToStringAnsi(ptrUniqueIds);
                Marshal.FreeHGlobal(ptrUniqueIds);
                Marshal.FreeHGlobal(ptrClientCount);
                if (uniqueIdStr != null)
                {
                    // Ids are split on commas with empty entries dropped, e.g. "a,,b," gives a and
                    // b; a zero count returns an empty list.
                    return new List<string>(uniqueIdStr.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                }
            }
            Marshal.FreeHGlobal(ptrUniqueIds);
            Marshal.FreeHGlobal(ptrClientCount);
            return uniqueIds;
        }

        /// <summary>
        /// 断开指定学生的连接
        /// </summary>
        /// <param name="userId"></param>
        public void Disconnect(string userId)
        {
            // Null or empty ids are ignored without calling native code.
            if (!string.IsNullOrEmpty(userId))
            {
                Disconnect(hSrv, userId);
            }

        }

        /// <summary>
        /// 关闭所有与client的链接
        /// </summary>
        public void DisconnectClients()
        {
            // Closes every client connection; no handle check is made.
            DisconnectClients(hSrv);
        }

        private void SetVideoParams()
        {
            // Properties cannot be passed by ref, so each value is copied into a local first;
            // anything native code writes back is discarded, and VBitrate is not passed.
            int inWidth = videoParam.InWidth;
            int inHeight = videoParam.InHeight;
            int outWidth = videoParam.OutWidth;
            int outHeight = videoParam.OutHeight;
            int fps = videoParam.Fps;
            int inPixelFormat = videoParam.InPixelFormat;
            int iFrameInterval = videoParam.IFrameInterval;
            int maxBframes = videoParam.MaxBframes;

            SetVideoParams(hSrv, ref inWidth, ref inHeight, ref inPixelFormat, ref outWidth, ref outHeight, ref fps, ref iFrameInterval, ref maxBframes);
        }

        #region 回调方法
        static void ConnectCallback(IntPtr ptrUniqueId, IntPtr connInfo, IntPtr args)
        {
            // Static because native code calls it through a function pointer; the args pointer is
            // ignored and the instance is reached through Inst.
            string uniqueId = NativeToManaged(ptrUniqueId);

            Log.Debug("student connected:" + uniqueId);
            // A null connInfo pointer becomes an empty string, and JObject.Parse throws on that or
            // on any text that is not a JSON object.
            JObject connInfoJson = JObject.Parse(NativeToManaged(connInfo));

            MivevoNetServer.Inst.OnConnect(uniqueId, connInfoJson);
        }

        static void DisconnectCallback(IntPtr ptrUniqueId, IntPtr args)
        {
            string uniqueId = NativeToManaged(ptrUniqueId);
            // Forwards the decoded id to OnDisconnect; the args pointer is unused.
            MivevoNetServer.Inst.OnDisconnect(uniqueId);



        }
        static void RecvCallback(IntPtr ptrUniqueId, IntPtr ptrCmd, IntPtr ptrMsg, IntPtr ptrData, uint len, IntPtr userdata, IntPtr args)
        {

            string uniqueId = NativeToManaged(ptrUniqueId);

            string cmd = NativeToManaged(ptrCmd);

            string msg = NativeToManaged(ptrMsg);
            byte[] data = null;
            // The payload is copied into a managed array only when len is positive, so handlers
            // get null rather than an empty array for messages without data; userdata and args are
            // ignored.
            if (len > 0)
            {
                data = new byte[(int)len];
                Marshal.Copy(ptrData, data, 0, (int)len);
            }

            MivevoNetServer.Inst.OnRecv(uniqueId, cmd, msg, data);
        }

        /// <summary>
        /// 指针转换为字符串
        /// </summary>
        /// <param name="pNative">字符指针</param>
        /// <param name="utf8">是否是utf8编码</param>
        /// <returns></returns>
        public static string NativeToManaged(IntPtr pNative, bool utf8 = true)
        {
            // A zero pointer gives an empty string instead of null.
            if (pNative == IntPtr.Zero)
            {
                return "";
            }

            List<byte> array = new List<byte>();
            if (utf8)
            {
                // UTF-8 mode reads single bytes until a zero byte, e.g. 0x41 0x42 0x00 gives "AB".
                for (int i = 0; ; ++i)
                {
                    var c = Marshal.ReadByte(pNative, i);
                    if (c == 0)
                        break;
                    array.Add(c);
                }
                return Encoding.UTF8.GetString(array.ToArray(), 0, array.Count);
            }
            else
            {
                // Otherwise reads 16-bit units until a zero unit and decodes them as little-endian
                // UTF-16; BitConverter uses machine byte order, which matches on little-endian
                // hosts.
                for (int i = 0; ; i += 2)
                {
                    var c = Marshal.ReadInt16(pNative, i);
                    if (c == 0)
                        break;
                    array.AddRange(BitConverter.GetBytes(c));
                }
                return Encoding.Unicode.GetString(array.ToArray(), 0, array.Count);
            }
        }

        static IntPtr ToNative(byte[] byteArray)
        {
            // Allocates exactly Length bytes with no terminator; the caller owns the buffer and
            // must free it with FreeHGlobal.
            var dataPtr = Marshal.AllocHGlobal(byteArray.Length);
            Marshal.Copy(byteArray, 0, dataPtr, byteArray.Length);
            return dataPtr;
        }

        static IntPtr ToNative(string str)
        {

            // Encodes as UTF-8 and appends one zero byte so native code sees a C string, e.g. "ab"
            // becomes 0x61 0x62 0x00; a null string makes GetBytes throw.
            byte[] utf8Bytes = Encoding.UTF8.GetBytes(str);
            byte[] gb2312Bytes = new byte[utf8Bytes.Length + 1];
            gb2312Bytes[utf8Bytes.Length] = 0x00;
            utf8Bytes.CopyTo(gb2312Bytes, 0);
            return ToNative(gb2312Bytes);
        }
        #endregion

        #region MivevoNetServer

        //typedef void(__stdcall* ConnectDelegate)(const char* uniqueId, const char* connInfo, void* inst);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void ConnectDelegate(IntPtr uniqueId, IntPtr connInfo, IntPtr inst);

        //typedef void(__stdcall* DisconnectDelegate)(const char* uniqueId, void* inst);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void DisconnectDelegate(IntPtr uniqueId, IntPtr inst);

        //typedef void(__stdcall* RecvDelegate)(const char* uniqueId, const char* cmd, const char* msg, const char* data, unsigned int len,void* userdata, void* inst);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void RecvDelegate(IntPtr uniqueId, IntPtr ptrCmd, IntPtr ptrMsg, IntPtr ptrData, uint len, IntPtr userdata, IntPtr inst);

        public IntPtr CreateServer(IntPtr fnConnect, IntPtr fnDisconnect, IntPtr fnRecv, IntPtr appPtr, IntPtr userdata)
        {
            // Each method from here to the end forwards its arguments unchanged to NetServer; the
            // comment above each gives the native signature it mirrors.
            return NetServer.CreateServer(fnConnect, fnDisconnect, fnRecv, appPtr, userdata);
        }

        //void ReleaseResource(void* server);
        public void ReleaseResource(IntPtr server)
        {
            NetServer.ReleaseResource(server);
        }

        //void SetServerInfo(void* server, const char* serverInfo);
        public void SetServerInfo(IntPtr server, string serverInfo)
        {
            NetServer.SetServerInfo(server, serverInfo);
        }

        //DECLDIR int StartBroadcastInformation(void* server, unsigned short& udpPort, const char* groupAddress);
        public void StartBroadcastInformation(IntPtr server, ref UInt16 udpPort, string groupAddress, int msec)
        {
            NetServer.StartBroadcastInformation(server, ref udpPort, groupAddress, msec);
        }

        //DECLDIR int StopBroadcastInformation(void* server);
        public void StopBroadcastInformation(IntPtr server)
        {
            NetServer.StopBroadcastInformation(server);
        }
        //DECLDIR int StartTcpServer(void* server, char* serverIp, unsigned short& tcpPort);
        public void StartTcpServer(IntPtr server, string serverIp, ref UInt16 tcpPort)
        {
            NetServer.StartTcpServer(server, serverIp, ref tcpPort);
        }

        // void CloseTcpServer(void* server);
        public void CloseTcpServer(IntPtr server)
        {
            NetServer.CloseTcpServer(server);
        }

        //bool IsListening(void* server);
        public bool IsListening(IntPtr server)
        {
            return NetServer.IsListening(server);
        }
        //void Disconnect(void* server, const char* name);
        public void Disconnect(IntPtr server, string userId)
        {
            NetServer.Disconnect(server, userId);
        }

        //void DisconnectClients(void* server);
        public void DisconnectClients(IntPtr server)
        {
            NetServer.DisconnectClients(server);
        }


        //unsigned short GetClientList(void* server, char*** clientList);
        public UInt16 GetClientList(IntPtr server, IntPtr clientList)
        {
            return NetServer.GetClientList(server, clientList);
        }


        //int GetClientInfo(void* srv, char* clientList, char* clientCount);
        public int GetClientInfo(IntPtr srv, IntPtr clientList, IntPtr clientCount)
        {
            // Both buffers are handed to native code, and GetOnlineUniqueIds reads them back after
            // this call.
            return NetServer.GetClientInfo(srv, clientList, clientCount);
        }

        //void SendToOne(void* server, const char* dst, const char* cmd, const char* msg, const void* data, unsigned int len);
        public void SendToOne(IntPtr server, IntPtr dst, IntPtr cmd, IntPtr msg, IntPtr data, uint len)
        {
            NetServer.SendToOne(server, dst, cmd, msg, data, len);
        }

        //void SendToAll(void* server, const char* cmd, const char* msg, const void* data, unsigned int len);
        public void SendToAll(IntPtr server, IntPtr cmd, IntPtr msg, IntPtr data, uint len)
        {
            NetServer.SendToAll(server, cmd, msg, data, len);
        }

        //void SendToMany(void* server, char* dst, const char* cmd, const char* msg, const void* data, unsigned int len);
        public void SendToMany(IntPtr server, IntPtr dst, IntPtr cmd, IntPtr msg, IntPtr data, uint len)
        {
            NetServer.SendToMany(server, dst, cmd, msg, data, len);
        }

        //void GetVideoResolution(void* server, int& inWidth, int& inHeight);
        public void GetVideoResolution(IntPtr server, ref int inWidth, ref int inHeight)
        {
            NetServer.GetVideoResolution(server, ref inWidth, ref inHeight);
        }

        //void SetVideoParams(void* server, int& inWidth, int& inHeight, int& inPixelFmt, int& outWidth, int& outHeight, int& fps, int& iFrameInterval, int& maxBframes);
        public void SetVideoParams(IntPtr server, ref int inWidth, ref int inHeight, ref int inPixelFmt, ref int outWidth, ref int outHeight, ref int fps, ref int iFrameInterval, ref int maxBframes)
        {
            // All nine values are passed by reference, so the caller's variables receive whatever
            // native code writes back.
            NetServer.SetVideoParams(server, ref inWidth, ref inHeight, ref inPixelFmt, ref outWidth, ref outHeight, ref fps, ref iFrameInterval, ref maxBframes);
        }

        //void GetVideoParams(void* server, int& inWidth, int& inHeight, int& inPixelFmt, int& outWidth, int& outHeight, int& fps, int& iFrameInterval, int& maxBframes);
        public void GetVideoParams(IntPtr server, ref int inWidth, ref int inHeight, ref int inPixelFmt, ref int outWidth, ref int outHeight, ref int fps, ref int iFrameInterval, ref int maxBframes)
        {
            NetServer.GetVideoParams(server, ref inWidth, ref inHeight, ref inPixelFmt, ref outWidth, ref outHeight, ref fps, ref iFrameInterval, ref maxBframes);
        }

        //void StartSendFrame(void* server, int& mediaPort, const char* cmd, const char* msg);
        public void StartSendFrame(IntPtr server, ref int mediaPort, IntPtr cmd, IntPtr msg)
        {
            // mediaPort travels by reference so native code can write back to the caller's
            // variable.
            NetServer.StartSendFrame(server, ref mediaPort, cmd, msg);
        }

        //bool IsMediaThreadStatus(void* server);
        public bool IsMediaThreadStatus(IntPtr server)
        {
            return NetServer.IsMediaThreadStatus(server);
        }

        //void StopSendFrame(void* server);
        public void StopSendFrame(IntPtr server)
        {
            // Ends frame sending; StopTcpServer also calls this before closing the server.
            NetServer.StopSendFrame(server);
        }
        #endregion
    }
}
