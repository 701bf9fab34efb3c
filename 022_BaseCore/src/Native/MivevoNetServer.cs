/*
 * Wraps a native server library behind a process-wide singleton. The static constructor creates
 * the one instance, whose constructor registers three static callbacks, creates the native server
 * on a local IPv4 address and reads the input video resolution. Public methods check the native
 * handle hSrv and forward to the exported functions, converting strings into UTF-8 zero-terminated
 * buffers with ToNative and freeing them after each call. Connect, disconnect and receive events
 * arrive on the static callbacks, which decode the native strings and raise the OnConnect,
 * OnDisconnect and OnRecv delegates of Inst. Video settings held in videoParam are pushed to the
 * native side before frames are sent, and the finalizer releases the server.
 */
using Newtonsoft.Json.Linq;
using BaseCore.Util;
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Net;
using System.Windows;
using System.Linq;
using Newtonsoft.Json;

namespace BaseCore.Native
{
    public sealed class MivevoNetServer
    {
        /// <summary>
        /// Single shared instance, assigned by the static constructor. The static callbacks invoke
        /// its OnConnect, OnDisconnect and OnRecv directly, so subscribers should be attached
        /// before clients can connect.
        /// </summary>
        public static MivevoNetServer Inst = null;
        /// <summary>
        /// Unmanaged entry points made from the handler delegates below and handed to CreateServer;
        /// they stay usable only while those delegates are alive.
        /// </summary>
        private IntPtr fnPtrConnect = default(IntPtr);
        private IntPtr fnPtrDisconnect = default(IntPtr);
        private IntPtr fnPtrRecv = default(IntPtr);

        public delegate void OnDisconnectDelegate(string uniqueId);
        public OnDisconnectDelegate OnDisconnect;

        public delegate void OnConnectDelegate(string uniqueId, JObject connInfo);
        public OnConnectDelegate OnConnect;

        public delegate void OnRecvDelegate(string uniqueId, string cmd, string msg, byte[] data);
        /// <summary>
        /// data is null when the incoming message carries no binary payload (length 0); otherwise
        /// it is a managed copy of the bytes.
        /// </summary>
        public OnRecvDelegate OnRecv;

        /// <summary>
        /// Created in the constructor. InWidth and InHeight come from the native resolution, and
        /// the output settings come from the VideoParam setter.
        /// </summary>
        private VideoParam videoParam;

        // Import DLL function
        /// <summary>
        /// 创建服务器
        /// </summary>
        /// <param name="server_ip">服务器ip</param>
        /// <param name="fn_connect">用户连接回调函数指针</param>
        /// <param name="fn_disconnect">用户连接断开回调函数指针</param>
        /// <param name="fn_recv">数据回调函数指针</param>
        /// <param name="app_ptr">通知clip此函数指针被调用</param>
        /// <param name="userdata">透传的respond到recv函数的第6个参数里</param>
        /// <returns></returns>
        [DllImport("flyover_server", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CreateServer(
            [MarshalAs(UnmanagedType.LPStr)] string serverIp,
            IntPtr fnConnect,
            IntPtr fnDisconnect,
            IntPtr fnRecv,
            IntPtr appPtr, //when handler is called, it will be sent to each handler with object GCHandle.target
            IntPtr userdata);//when recv() is called, respond will send to recv's final arg

        /// <summary>
        /// Frees the native server; it is called only from the finalizer.
        /// </summary>
        [DllImport("flyover_server", CallingConvention = CallingConvention.Cdecl)]
        static extern void ReleaseResource(IntPtr server);

        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void SetServerInfo(IntPtr server,
            [MarshalAs(UnmanagedType.LPStr)] string serverInfo);

        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void StartBroadcastInformation(IntPtr server, ref ushort udpPort,
            [MarshalAs(UnmanagedType.LPStr)] string groupAddress, int msec);

        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void StopBroadcastInformation(IntPtr server);

        /// <summary>
        /// 启动tcp
        /// </summary>
        /// <param name="server"></param>
        /// <param name="tcpPort"></param>
        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void StartTcpServer(IntPtr server, ref ushort tcpPort);

        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void CloseTcpServer(IntPtr server);

        /// <summary>
        /// The return value is marshalled as a one-byte bool (I1), matching a C++ bool rather than
        /// the four-byte Win32 BOOL.
        /// </summary>
        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool IsListening(IntPtr server);
        /// <summary>
        /// 主动断开某个连接
        /// </summary>
        /// <param name="server"></param>
        /// <param name="userId"></param>
        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void Disconnect(IntPtr server, 
            [MarshalAs(UnmanagedType.LPStr)] string userId);


        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void DisconnectClients(IntPtr server);

        /// <summary>
        /// 获取客户端列表
        /// 输入：server对象
        /// 输出：clientList客户端列表，返回客户端数量
        /// </summary>
        /// <param name="server"></param>
        /// <param name="clientList"></param>
        /// <returns></returns>
        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern ushort GetClientList(IntPtr server, IntPtr clientList);

        //获取clientList
        //clientList 是uniqueId列表，用,分割
        //clientCount 返回clientList的大小
        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetClientInfo(IntPtr srv, IntPtr clientList, IntPtr clientCount);

        /// <summary>
        /// 发消息
        /// </summary>
        /// <param name="server"></param>
        /// <param name="dst"></param>
        /// <param name="cmd"></param>
        /// <param name="msg">必须是json格式，否则客户端无法解析</param>
        /// <param name="data"></param>
        /// <param name="len"></param>
        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void SendToOne(IntPtr server, IntPtr dst, IntPtr cmd, IntPtr msg, IntPtr data, uint len);

        /// <summary>
        /// Strings reach this and the other send functions as IntPtr, so CharSet.Ansi does not
        /// apply to them; the wrappers build UTF-8 zero-terminated buffers with ToNative instead.
        /// </summary>
        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void SendToAll(IntPtr server, IntPtr cmd, IntPtr msg, IntPtr data, uint len);

        /// <summary>
        /// dst is one comma-separated string of unique ids, joined by the managed wrappers.
        /// </summary>
        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void SendToMany(IntPtr server, IntPtr dst, IntPtr cmd, IntPtr msg, IntPtr data, uint len);

        /// <summary>
        /// 获取视频分辨率
        /// </summary>
        /// <param name="server"></param>
        /// <param name="inWidth"></param>
        /// <param name="inHeight"></param>
        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void GetVideoResolution(IntPtr server, ref int inWidth, ref int inHeight);
        /// <summary>
        /// 设置视频参数
        /// </summary>
        /// <param name="server"></param>
        /// <param name="inWidth"></param>
        /// <param name="inHeight"></param>
        /// <param name="inPixelFmt"></param>
        /// <param name="outWidth"></param>
        /// <param name="outHeight"></param>
        /// <param name="fps"></param>
        /// <param name="iFrameInterval"></param>
        /// <param name="maxBframes"></param>
        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void SetVideoParams(IntPtr server, ref int inWidth, ref int inHeight, ref int inPixelFmt, ref int outWidth, ref int outHeight, ref int fps, ref int iFrameInterval, ref int maxBframes);

        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void GetVideoParams(IntPtr server, ref int inWidth, ref int inHeight, ref int inPixelFmt, ref int outWidth, ref int outHeight, ref int fps, ref int iFrameInterval, ref int maxBframes);

        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void StartSendFrame(IntPtr server, ref int mediaPort, IntPtr cmd, IntPtr msg);

        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool IsMediaThreadStatus(IntPtr server);

        [DllImport("flyover_server", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void StopSendFrame(IntPtr server);

        /// <summary>
        /// Native server handle returned by CreateServer. IntPtr.Zero means creation failed or the
        /// finalizer has released it, and CheckServer tests for exactly that.
        /// </summary>
        IntPtr hSrv = IntPtr.Zero;



        //保存当前回调句柄

        private ConnectDelegate ConnectHandler = new ConnectDelegate(ConnectCallback);

        /// <summary>
        /// The handler delegates are kept in instance fields so they stay reachable for the garbage
        /// collector while native code holds function pointers to them; a collected delegate would
        /// leave those pointers dangling.
        /// </summary>
        private DisconnectDelegate DisconnectHandler = new DisconnectDelegate(DisconnectCallback);

        private RecvDelegate RecvHandler = new RecvDelegate(RecvCallback);

        /// <summary>
        /// Runs once, from the static constructor. The order matters: the function pointers must
        /// exist before CreateServer registers them, and GetVideoResolution needs the handle that
        /// CreateServer returns. A null serverIp falls back to GetCurrentActiveIp.
        /// </summary>
        private MivevoNetServer(string serverIp=null)
        {
            Log.Info("enter MivevoNetServer()");
            fnPtrConnect = Marshal.GetFunctionPointerForDelegate(ConnectHandler);
            fnPtrDisconnect = Marshal.GetFunctionPointerForDelegate(DisconnectHandler);
            fnPtrRecv = Marshal.GetFunctionPointerForDelegate(RecvHandler);
            string ipaddress= serverIp==null?GetCurrentActiveIp():serverIp;
            Log.Info(ipaddress+"初始化服务");
            GCHandle inst = GCHandle.Alloc(Inst);
            IntPtr inst_ptr = GCHandle.ToIntPtr(inst);
            inst.Free();
            hSrv = CreateServer(ipaddress, fnPtrConnect, fnPtrDisconnect, fnPtrRecv, inst_ptr, IntPtr.Zero);
            if (videoParam == null)
            {
                videoParam = new VideoParam();
            }
            var inWidth = 0;
            var inHeight = 0;
            // The input width and height are read once here from the native server, and the
            // VideoParam setter never overwrites them.
            GetVideoResolution(hSrv, ref inWidth, ref inHeight);
            videoParam.InWidth = inWidth;
            videoParam.InHeight = inHeight;

        }

        /// <summary>
        /// Runs once, before the type is first used, so Inst already exists when any caller reads
        /// it.
        /// </summary>
        static MivevoNetServer()
        {
            if (Inst == null)
            {
                Inst = new MivevoNetServer();
            }
        }

        /// <summary>
        /// Write-only. It copies just the output size, fps, I-frame interval and max B-frames into
        /// the existing videoParam, keeping the input resolution, and ignores null. The values
        /// reach the native side only when StartSendFrame calls SetVideoParams.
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

        private void GetVideoResolution(int m_inWidth, int m_inHeight)
        {
            GetVideoResolution(hSrv, ref m_inWidth, ref m_inHeight);
        }

        /// <summary>
        /// Releases the native server when the instance is finalized; nothing is released when
        /// CreateServer returned a zero handle.
        /// </summary>
        ~MivevoNetServer()
        {
            if (hSrv != IntPtr.Zero)
            {
                ReleaseResource(hSrv);
                hSrv = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns true when hSrv is non-zero and logs the outcome on every call, so each wrapped
        /// operation adds a log line.
        /// </summary>
        private bool CheckServer()
        {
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

        /// <summary>
        /// JObject.ToString produces indented JSON text, and that text is what the native side
        /// receives.
        /// </summary>
        public void SetServerInfo(JObject serverInfo)
        {
            CheckServer();
            SetServerInfo(hSrv, serverInfo.ToString());
        }

        /// <summary>
        /// udpPort is this method's own copy, so any value the native call writes back through ref
        /// is not returned to the caller. msec is passed through unchanged.
        /// </summary>
        public void StartBroadcast(ushort udpPort, string groupAddress, int msec)
        {
            if (CheckServer())
            {
                StartBroadcastInformation(hSrv, ref udpPort, groupAddress, msec);
                Log.Info(groupAddress+"开始启动组播服务");
            }
            else
            {
                Log.Info(groupAddress+"开始启动组播服务失败");
            }

        }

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
        /// The log prints tcpPort after the native call, which receives it by ref, so the log shows
        /// any value written back; the caller's variable is not changed.
        /// </summary>
        public void StartTcpServer(ushort tcpPort)
        {
            if (CheckServer())
            {
                StartTcpServer(hSrv, ref tcpPort);
                Log.Info($"{tcpPort}启动tcp服务成功");
            }
            else
            {
                Log.Info($"{tcpPort}启动tcp服务失败");
            }

        }

        /// <summary>
        /// Tears down in a fixed order: it stops the broadcast and the frame sending before closing
        /// the TCP server, so one call stops all three.
        /// </summary>
        public void StopTcpServer()
        {
            if (CheckServer())
            {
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
        /// Returns false without calling native code when there is no handle.
        /// </summary>
        public bool IsListening()
        {
            if (CheckServer())
            {
                return IsListening(hSrv);
            }
            Log.Info("tcp服务器已经不在监听");
            return false;
        }

        /// <summary>
        /// Pushes the current videoParam to the native side before starting, so output settings
        /// given through the VideoParam property take effect here. cmd is encoded with ToNative,
        /// and no message is passed (IntPtr.Zero). mediaPort is passed by ref, and any value
        /// written back stays local.
        /// </summary>
        public void StartSendFrame(int mediaPort, string cmd)
        {
            if (CheckServer())
            {
                IntPtr cmdPtr = ToNative(cmd);
                if (videoParam != null)
                {
                    SetVideoParams();
                }
                StartSendFrame(hSrv, ref mediaPort, cmdPtr, IntPtr.Zero);
            }
            else
            {
                Log.Info("StartSendFrame服务器启动失败");
            }


        }

        /// <summary>
        /// Returns false when there is no handle.
        /// </summary>
        public bool IsMediaThreadStatus()
        {
            if (CheckServer())
            {
                return IsMediaThreadStatus(hSrv);
            }
            else
            {
                Log.Info("IsMediaThreadStatus服务器失败");
            }

            return false;
        }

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
        /// mivevoCommand 消息实体
        /// </summary>
        /// <param name="mivevoCommand"></param>
        public void Send(MivevoCommand mivevoCommand)
        {
            // Null commands are ignored, and no binary data is sent on either path below.
            if (mivevoCommand == null)
                return;
            Log.Info("before send:" + JsonConvert.SerializeObject(mivevoCommand));
            // A null UserIds sends Cmd and Msg to every connected client; otherwise they go only
            // to the recipients in UserIds.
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
        /// Broadcasts to every connected client. cmd and the serialized msg are copied into UTF-8
        /// zero-terminated native buffers, which are freed right after SendToAll returns; without
        /// data the payload pointer is zero and the length is 0.
        /// </summary>
        public void Send(string cmd, JObject msg, byte[] data = null)
        {
            IntPtr cmdPtr = ToNative(cmd);

            IntPtr msgPtr = ToNative(JsonUtil.SerializeObject(msg));
            if (data == null)
            {
                Log.Debug($"hSrv:{hSrv},cmdPtr:{cmdPtr},msgPtr:{msgPtr}");
                SendToAll(hSrv, cmdPtr, msgPtr, IntPtr.Zero, 0);
            }
            else
            {
                IntPtr dataPtr = ToNative(data);
                // ToNative(byte[]) adds no terminator, so the length passed is exactly the array
                // size; a 1024-byte array is sent with length 1024.
                uint dataLen = (uint)data.Length;
                Log.Debug($"hSrv:{hSrv},cmdPtr:{cmdPtr},msgPtr:{msgPtr},dataPtr:{dataPtr},dataLen:{dataLen},data.Length{data.Length}");
                SendToAll(hSrv, cmdPtr, msgPtr, dataPtr, dataLen);
                Marshal.FreeHGlobal(dataPtr);
            }

            Marshal.FreeHGlobal(cmdPtr);
            Marshal.FreeHGlobal(msgPtr);

            Log.Debug(msg.ToString());
        }

        /// <summary>
        /// Snapshots all nine videoParam fields into a JSON object for clients. This includes
        /// vBitrate, which SetVideoParams does not pass to the native call.
        /// </summary>
        private JObject PrepareVideoParams () {
        	JObject res = new JObject();
        	res["inWidth"] = videoParam.InWidth;
        	res["inHeight"] = videoParam.InHeight;
        	res["outWidth"] = videoParam.OutWidth;
        	res["outHeight"] = videoParam.OutHeight;
        	res["fps"] = videoParam.Fps;
        	res["vBitrate"] = videoParam.VBitrate;
        	res["inPixelFormat"] = videoParam.InPixelFormat;
        	res["iFrameInterval"] = videoParam.IFrameInterval;
        	res["maxBframes"] = videoParam.MaxBframes;
        	return res;
        }
        /// <summary>
        /// Sends the video parameters as the message for cmd to the listed ids, with no binary
        /// payload.
        /// </summary>
        public void SendMediaParamsToMany(IEnumerable<string> dst, string cmd)
        {
	        IntPtr cmdPtr = ToNative(cmd);
	        IntPtr ptr = ToNative(JsonUtil.SerializeObject(PrepareVideoParams()));
					StringBuilder stringBuilder = new StringBuilder();

	        foreach (var item in dst)
	        {
	        	stringBuilder.Append(item).Append(",");
	        }
	        // Ids a and b build "a,b,", and the Substring drops the trailing comma to leave "a,b".
	        // An empty dst leaves the builder empty, so Substring(0, -1) throws
	        // ArgumentOutOfRangeException before anything is sent.
	        IntPtr dstPtr = ToNative(stringBuilder.ToString().Substring(0, stringBuilder.Length - 1));
	        SendToMany(hSrv, dstPtr, cmdPtr, ptr, IntPtr.Zero, 0);

	        Marshal.FreeHGlobal(cmdPtr);
	        Marshal.FreeHGlobal(ptr);
	        Marshal.FreeHGlobal(dstPtr);
        }

        /// <summary>
        /// Sends the same parameter JSON as SendMediaParamsToMany to every connected client.
        /// </summary>
        public void SendMediaParamsToAll(string cmd)
        {
	        IntPtr cmdPtr = ToNative(cmd);
	        IntPtr ptr = ToNative(JsonUtil.SerializeObject(PrepareVideoParams()));
	        SendToAll(hSrv, cmdPtr, ptr, IntPtr.Zero, 0);
	        Marshal.FreeHGlobal(cmdPtr);
	        Marshal.FreeHGlobal(ptr);
        }

        /// <summary>
        /// Targets the ids in dst, joined with commas as in SendMediaParamsToMany, so an empty list
        /// throws in the same way. The data buffer is allocated and freed only when data is given,
        /// and length 0 marks no payload.
        /// </summary>
        public void Send(IEnumerable<string> dst, string cmd, JObject msg, byte[] data = null)
        {
            IntPtr cmdPtr = ToNative(cmd);

            IntPtr msgPtr = ToNative(JsonUtil.SerializeObject(msg));

            IntPtr dataPtr = IntPtr.Zero;
            if (data != null)
            {
                dataPtr = ToNative(data);
            }

            StringBuilder stringBuilder = new StringBuilder();

            foreach (var item in dst)
            {
                stringBuilder.Append(item).Append(",");
            }
            IntPtr dstPtr = ToNative(stringBuilder.ToString().Substring(0, stringBuilder.Length - 1));

            uint dataLen = (uint)((data == null) ? 0 : data.Length);

            SendToMany(hSrv, dstPtr, cmdPtr, msgPtr, dataPtr, dataLen);

            Marshal.FreeHGlobal(cmdPtr);
            Marshal.FreeHGlobal(msgPtr);
            Marshal.FreeHGlobal(dstPtr);
            if (dataPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(dataPtr);
            }

            Log.Debug(msg.ToString());
        }

        /// <summary>
        /// Targets a single client by its unique id, with the buffers freed after SendToOne
        /// returns. Unlike the other send overloads, it logs msg at Info level.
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

            IntPtr dstPtr = ToNative(userId);

            uint dataLen = (uint)((data == null) ? 0 : data.Length);

            SendToOne(hSrv, dstPtr, cmdPtr, msgPtr, dataPtr, dataLen);

            Marshal.FreeHGlobal(cmdPtr);
            Marshal.FreeHGlobal(msgPtr);
            Marshal.FreeHGlobal(dstPtr);
            if (dataPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(dataPtr);
            }

            Log.Info(msg.ToString());
        }

        //查询在线人的uniqueIDs
        public List<string> GetOnlineUniqueIds()
        {

            // Stays empty when the native side reports no clients.
            List<string> source = new List<string>();
            int clientCount = 0;
            IntPtr clientList = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(source.ToString());
            IntPtr cPtr = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(clientCount.ToString());
            // GetClientInfo writes through both pointers. The code reads the count back as ANSI
            // text and parses it with int.Parse, then reads clientList only when that count is
            // positive.
            GetClientInfo(hSrv, clientList, cPtr);

            if (int.Parse(Marshal.PtrToStringAnsi(cPtr)) > 0)
            {
                string strClientList = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(clientList);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(clientList);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(cPtr);
                // Empty segments are dropped, so a trailing comma in "a,b," still yields just a
                // and b.
                if (strClientList != null)
                    source = new List<string>(strClientList.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries));
            }
            else
            {
                // Both buffers are freed on this path as well, so neither branch keeps native
                // memory.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(clientList);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(cPtr);
            }

            return source;
        }

        /// <summary>
        /// Null or empty ids are ignored, and no native call is made for them.
        /// </summary>
        public void Disconnect(string userId)
        {
            if (!string.IsNullOrEmpty(userId))
            {
                Disconnect(hSrv, userId);
            }
        }

        /// <summary>
        /// Drops every connected client, without a CheckServer call first.
        /// </summary>
        public void DisconnectClients()
        {
            DisconnectClients(hSrv);
        }

        /// <summary>
        /// Copies videoParam into locals because properties cannot be passed by ref; values the
        /// native call writes back stay in these locals and are not copied into videoParam.
        /// </summary>
        private void SetVideoParams()
        {
            int inWidth = videoParam.InWidth;
            int inHeight = videoParam.InHeight;
            int outWidth = videoParam.OutWidth;
            int outHeight = videoParam.OutHeight;
            int fps = videoParam.Fps;
            int inPixelFmt = videoParam.InPixelFormat;
            int iFrameInterval = videoParam.IFrameInterval;
            int maxBframes = videoParam.MaxBframes;
            SetVideoParams(hSrv, ref inWidth, ref inHeight, ref inPixelFmt,
                ref outWidth, ref outHeight, ref fps, ref iFrameInterval, ref maxBframes);
        }

        /// <summary>
        /// Static because its delegate is created in a field initializer, which cannot refer to
        /// instance members. The trailing args pointer is ignored, and the event is raised on Inst.
        /// connInfo must hold JSON text, because JObject.Parse throws otherwise; a null pointer
        /// becomes an empty string, which also fails to parse.
        /// </summary>
        private static void ConnectCallback(IntPtr ptrUniqueId, IntPtr connInfo, IntPtr args)
        {
            string uniqueId = NativeToManaged(ptrUniqueId);
            Log.Debug("student connected:" + uniqueId);
            var info = JObject.Parse(NativeToManaged(connInfo));
            Inst.OnConnect(uniqueId, info);
        }

        /// <summary>
        /// Decodes the id as UTF-8 and raises OnDisconnect on Inst.
        /// </summary>
        private static void DisconnectCallback(IntPtr ptrUniqueId, IntPtr args)
        {
            string uniqueId = NativeToManaged(ptrUniqueId);
            Inst.OnDisconnect(uniqueId);
        }

        /// <summary>
        /// The three strings are decoded as UTF-8. The payload is copied into a managed array only
        /// when len is above zero; len 16 gives a 16-byte array, and len 0 leaves data null.
        /// </summary>
        private static void RecvCallback(IntPtr ptrUniqueId, IntPtr ptrCmd, IntPtr ptrMsg, IntPtr ptrData,
            uint len, IntPtr userdata, IntPtr args)
        {
            string uniqueID = NativeToManaged(ptrUniqueId);
            string cmd = NativeToManaged(ptrCmd);
            string msg = NativeToManaged(ptrMsg);
            Log.Debug("student recv callback:" + uniqueID + " cmd:" + cmd + " msg:" + msg);
            byte[] data = null;
            if (len > 0)
            {
                data = new byte[len];
                Marshal.Copy(ptrData, data, 0, (int)len);
            }
            Inst.OnRecv(uniqueID, cmd, msg, data);
        }

        /// <summary>
        /// 指针转为String
        /// </summary>
        /// <param name="pNative"></param>
        /// <param name="utf8">文件编码格式</param>
        /// <returns></returns>
        public static string NativeToManaged(IntPtr pNative, bool utf8 = true)
        {
            // A null pointer yields an empty string rather than null.
            if (pNative == IntPtr.Zero) return "";
            List<byte> bfList = new List<byte>();
            // With utf8 false, the text is read as 16-bit units up to the first zero unit and
            // decoded as UTF-16 little-endian (Encoding.Unicode).
            if (!utf8)
            {
                int i = 0;
                while (true)
                {
                    short b = System.Runtime.InteropServices.Marshal.ReadInt16(pNative, i);
                    if (b == 0) break;
                    bfList.AddRange(BitConverter.GetBytes(b));
                    i += 2;
                }
                return System.Text.Encoding.Unicode.GetString(bfList.ToArray(), 0, bfList.Count);
            }
            // Default path: it reads bytes up to the first zero byte and decodes them as UTF-8, so
            // 0x68 0x69 0x00 gives "hi".
            int n = 0;
            while (true)
            {
                byte b = System.Runtime.InteropServices.Marshal.ReadByte(pNative, n);
                if (b == 0) break;
                bfList.Add(b);
                n++;
            }
            return System.Text.Encoding.UTF8.GetString(bfList.ToArray(), 0, bfList.Count);
        }

        /// <summary>
        /// 指针转换（byte[]转为指针）
        /// </summary>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        private static IntPtr ToNative(byte[] byteArray)
        {
            // Copies the bytes into unmanaged memory without adding a terminator. The caller owns
            // the block and must release it with Marshal.FreeHGlobal.
            var nativeInt = Marshal.AllocHGlobal(byteArray.Length);
            Marshal.Copy(byteArray, 0, nativeInt, byteArray.Length);

            return nativeInt;
        }
        /// <summary>
        /// 指针转换（string转为指针）
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static IntPtr ToNative(string str)
        {
            // Produces the UTF-8 bytes plus one trailing zero, so "ab" becomes a 3-byte block that
            // native code can read as a C string. A null str makes GetBytes throw
            // ArgumentNullException.
            var byteArray1 = Encoding.UTF8.GetBytes(str);
            var byteArray = new byte[byteArray1.Length + 1];
            byteArray[byteArray1.Length] = (byte)0;
            byteArray1.CopyTo(byteArray, 0);
            return ToNative(byteArray);
        }
        /// <summary>
        /// 获取ip地址
        /// </summary>
        /// <returns>当前ip地址</returns>
        public static string GetCurrentActiveIp()
        {
            // Keeps the last IPv4 (InterNetwork) address in the host's DNS entry, so with several
            // adapters the one listed last wins; it returns an empty string when there is none.
            string res = string.Empty;
            IPAddress[] addressList = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            foreach (var item in addressList)
            {
                if (item.AddressFamily.ToString() == "InterNetwork")
                {
                    res = item.ToString();
                }
            }
            return res;
        }

        /// <summary>
        /// These callback signatures must mirror the native callback layouts exactly and use Cdecl,
        /// like the imports, or the arguments would be read from the wrong places.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void ConnectDelegate(IntPtr uniqueId, IntPtr connInfo, IntPtr inst);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void DisconnectDelegate(IntPtr uniqueId, IntPtr inst);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void RecvDelegate(IntPtr uniqueId, IntPtr ptrCmd, IntPtr ptrMsg, IntPtr ptrData,
            uint len, IntPtr userdata, IntPtr inst);
    }
}
