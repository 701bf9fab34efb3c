/*
 * Wraps a native network server, reached through an INetServer, behind the single static instance
 * Inst, which the static constructor builds over EmptyNetServer. The private constructor hands
 * three callback function pointers to CreateServer, keeps the returned handle in hSrv and reads
 * the input video resolution into a VideoParam. Native connect, disconnect and receive events
 * enter the static callbacks, which turn pointers into strings and raise the OnConnect,
 * OnDisconnect and OnRecv delegates on Inst. Outgoing calls copy strings and bytes into HGlobal
 * buffers, pass them with hSrv to native send or media functions, then free them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using JalleRen.Core.Helpers;
using JalleRen.Core.Model.Network;
using JalleRen.Core.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalleRen.Core.Native
{
    public sealed class MivevoNetServer : INetServer
    {
        /// <summary>
        /// Native-facing callback signatures using the cdecl convention; the pointers given to
        /// CreateServer are built from fields of these types.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void ConnectDelegate(IntPtr uniqueId, IntPtr connInfo, IntPtr inst);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void DisconnectDelegate(IntPtr uniqueId, IntPtr inst);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void RecvDelegate(IntPtr uniqueId, IntPtr ptrCmd, IntPtr ptrMsg, IntPtr ptrData, uint len, IntPtr userdata, IntPtr inst);

        /// <summary>
        /// Managed signatures the static callbacks raise after converting native pointers to
        /// strings and, for received data, to a byte array.
        /// </summary>
        public delegate void OnDisconnectDelegate(string uniqueId);

        public delegate void OnConnectDelegate(string uniqueId, JObject connInfo);

        public delegate void OnRecvDelegate(string uniqueId, string cmd, string msg, byte[] data);

        /// <summary>
        /// Assign these on Inst before clients connect, because the callbacks invoke them directly.
        /// </summary>
        public OnDisconnectDelegate OnDisconnect;
        public OnConnectDelegate OnConnect;
        public OnRecvDelegate OnRecv;

        /// <summary>
        /// Single instance the static callbacks route to, since a function pointer handed to native
        /// code carries no managed instance; it is set once in the static constructor.
        /// </summary>
        public static MivevoNetServer Inst;

        /// <summary>
        /// Implementation that every IntPtr-taking public method at the end of the class forwards
        /// to.
        /// </summary>
        private readonly INetServer NetServer;
        /// <summary>
        /// Native server handle; zero means creation failed, which CheckServer reports.
        /// </summary>
        private IntPtr hSrv = IntPtr.Zero;
        /// <summary>
        /// Kept in fields for the object's lifetime so the delegates stay reachable while native
        /// code holds the function pointers made from them; a collected delegate would leave the
        /// native side calling into freed code.
        /// </summary>
        private ConnectDelegate ConnectHandler = ConnectCallback;
        private DisconnectDelegate DisconnectHandler = DisconnectCallback;
        private RecvDelegate RecvHandler = RecvCallback;
        private IntPtr fnPtrConnect;
        private IntPtr fnPtrDisconnect;
        private IntPtr fnPtrRecv;
        /// <summary>
        /// Created in the constructor with the server's input resolution, updated through the
        /// VideoParam setter, and read by SetVideoParams and PrepareVideoParams.
        /// </summary>
        private VideoParam videoParam;
        private NetworkAdapter currentNetworkAdapter;

        /// <summary>
        /// Builds Inst the first time the type is used, before any instance call can reach the
        /// native server.
        /// </summary>
        static MivevoNetServer()
        {
            if (Inst == null)
                Inst = new MivevoNetServer(new EmptyNetServer());
        }

        public VideoParam VideoParam
        {
            // Write-only: copies output size, Fps, IFrameInterval and MaxBframes into the existing
            // videoParam and leaves the input size read from the server untouched; null is
            // ignored.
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

        public NetworkAdapter CurrentNetworkAdapter
        {
            // Looks the adapter up once and caches it; a null lookup result is not cached, so the
            // next get tries again.
            get
            {
                if (currentNetworkAdapter == null)
                    currentNetworkAdapter = NetworkAdapterHelper.GetDynamicNetwork();
                return currentNetworkAdapter;
            }
        }
        public string CurrentNetworkAdapterIPV4
        {
            get { return CurrentNetworkAdapter?.IPV4; }
        }

        /// <summary>
        /// Releases the native handle only if creation succeeded and clears it so the release
        /// happens once.
        /// </summary>
        ~MivevoNetServer()
        {
            if (hSrv != IntPtr.Zero)
            {
                this.ReleaseResource(hSrv);
                hSrv = IntPtr.Zero;
            }
        }

        private MivevoNetServer(INetServer netServer)
        {
            Log.Info("enter MivevoNetServer()");
            NetServer = netServer;
            // Function pointers are made before CreateServer so the native server can call back as
            // soon as it exists.
            this.fnPtrConnect = Marshal.GetFunctionPointerForDelegate(ConnectHandler);
            this.fnPtrDisconnect = Marshal.GetFunctionPointerForDelegate(DisconnectHandler);
            this.fnPtrRecv = Marshal.GetFunctionPointerForDelegate(RecvHandler);
            var gcHandle = GCHandle.Alloc(Inst);
            var appPtr = GCHandle.ToIntPtr(gcHandle);
            gcHandle.Free();
            // The handle stays in hSrv for the object's lifetime; every public operation passes it
            // to native code.
            hSrv = this.CreateServer(fnPtrConnect, fnPtrDisconnect, fnPtrRecv, appPtr, IntPtr.Zero);
            if (videoParam == null)
            {
                videoParam = new VideoParam();
            }

            int width = 0;
            int height = 0;
            // The native server reports the capture size through ref parameters, which start at 0
            // and stay 0 if nothing is written.
            this.GetVideoResolution(hSrv, ref width, ref height);
            videoParam.InWidth = width;
            videoParam.InHeight = height;
        }

        #region MivevoNetServer service
        /// <summary>
        /// Drops the cached adapter so the getter performs a fresh lookup.
        /// </summary>
        public NetworkAdapter ReloadCurrentNetworkAdapter()
        {
            currentNetworkAdapter = null;
            return CurrentNetworkAdapter;
        }

        private void GetVideoResolution(int m_inWidth, int m_inHeight)
        {
            this.GetVideoResolution(hSrv, ref m_inWidth, ref m_inHeight);
        }

        /// <summary>
        /// Logs the outcome on every call; the callers decide whether to go on.
        /// </summary>
        private bool CheckServer()
        {
            if (hSrv == IntPtr.Zero)
            {
                Log.Error("服务初始化失败");
                return false;
            }
            Log.Info("服务初始化成功");
            return true;
        }
        /// <summary>
        /// Serializes serverInfo with JObject.ToString before passing it to native code.
        /// </summary>
        public void SetServerInfo(JObject serverInfo)
        {
            CheckServer();
            this.SetServerInfo(hSrv, serverInfo.ToString());
        }
        /// <summary>
        /// Passes the port, group address and msec unchanged to StartBroadcastInformation.
        /// </summary>
        public void StartBroadcast(ushort udpPort, string groupAddress, int msec)
        {
            if (CheckServer())
            {
                this.StartBroadcastInformation(hSrv, ref udpPort, groupAddress, msec);
                Log.Info(groupAddress + "开始启动组播服务");
            }
            else
            {
                Log.Info(groupAddress + "开始启动组播服务失败");
            }
        }
        /// <summary>
        /// Stops only the broadcast; the TCP server and frame sending keep running.
        /// </summary>
        public void StopBroadcast()
        {
            if (CheckServer())
            {
                this.StopBroadcastInformation(hSrv);
            }
            else
            {
                Log.Info("关闭组播服务失败");
            }
        }

        /// <summary>
        /// tcpPort is passed by ref to native code, and the logged value is read after that call.
        /// </summary>
        public void StartTcpServer(string serverIp, ushort tcpPort)
        {
            if (CheckServer())
            {
                this.StartTcpServer(hSrv, serverIp, ref tcpPort);
                Log.Info($"{tcpPort}启动tcp服务成功");
            }
            else
            {
                Log.Info($"{tcpPort}启动tcp服务失败");
            }
        }

        /// <summary>
        /// Stops broadcast and frame sending before closing the TCP server, so one call shuts all
        /// three down.
        /// </summary>
        public void StopTcpServer()
        {
            if (CheckServer())
            {
                this.StopBroadcastInformation(hSrv);
                this.StopSendFrame(hSrv);
                this.CloseTcpServer(hSrv);
            }
            else
            {
                Log.Info("关闭tcp服务失败");
            }
        }

        /// <summary>
        /// Returns false without asking native code when the handle is zero.
        /// </summary>
        public bool IsListening()
        {
            if (CheckServer())
            {
                return this.IsListening(hSrv);
            }
            else
            {
                Log.Info("tcp服务器已经不在监听");
                return false;
            }
        }

        /// <summary>
        /// Pushes the current videoParam to the native server before starting, so frames use the
        /// latest settings given through VideoParam; cmd is passed as a UTF-8 buffer.
        /// </summary>
        public void StartSendFrame(int mediaPort, string cmd)
        {
            if (CheckServer())
            {
                IntPtr ntvCmd = ToNative(cmd);
                if(videoParam != null)
                    this.SetVideoParams();
                this.StartSendFrame(hSrv, ref mediaPort, ntvCmd, IntPtr.Zero);
            }
            else
            {
                Log.Info("StartSendFrame服务器启动失败");
            }
        }

        /// <summary>
        /// Reports the native media thread state, or false when the handle is zero.
        /// </summary>
        public bool IsMediaThreadStatus()
        {
            if (CheckServer())
            {
                return this.IsMediaThreadStatus(hSrv);
            }
            else
            {
                Log.Info("IsMediaThreadStatus服务器失败");
                return false;
            }
        }

        /// <summary>
        /// Stops frame sending only; the TCP server stays open.
        /// </summary>
        public void StopSendFrame()
        {
            if (CheckServer())
            {
                this.StopSendFrame(hSrv);
            }
            else
            {
                Log.Info("StopSendFrame服务器失败");
            }
        }
        /// <summary>
        /// A null command is ignored; null UserIds sends to every client, otherwise only to the
        /// listed ids.
        /// </summary>
        public void Send(MivevoCommand mivevoCommand)
        {
            if (mivevoCommand == null)
            {
                return;
            }
            if (mivevoCommand.UserIds == null)
            {
                this.Send(mivevoCommand.Cmd, mivevoCommand.Msg);
            }
            else
            {
                this.Send(mivevoCommand.UserIds, mivevoCommand.Cmd, mivevoCommand.Msg);
            }
        }
        /// <summary>
        /// Sends to all clients. Each buffer is freed right after the native call returns, so it is
        /// valid only during that call; without data a zero pointer and length 0 are passed.
        /// </summary>
        public void Send(string cmd, JObject msg, byte[] data = null)
        {
            IntPtr ntvCmd = ToNative(cmd);
            IntPtr ntvMsg = ToNative(JsonUtil.SerializeObject(msg));
            if (data == null)
            {
                Log.Debug($"hSrv:{hSrv},cmdPtr:{ntvCmd},msgPtr:{ntvMsg}");
                this.SendToAll(hSrv, ntvCmd, ntvMsg, IntPtr.Zero, 0);
            }
            else
            {
                IntPtr ntvData = ToNative(data);
                uint len = Convert.ToUInt32(data.Length);
                Log.Debug($"hSrv:{hSrv},cmdPtr:{ntvCmd},msgPtr:{ntvMsg},dataPtr:{ntvData},dataLen:{len},data.Length{data.Length}");
                this.SendToAll(hSrv, ntvCmd, ntvMsg, ntvData, len);
                Marshal.FreeHGlobal(ntvData);
            }
            Marshal.FreeHGlobal(ntvCmd);
            Marshal.FreeHGlobal(ntvMsg);
            Log.Debug(msg.ToString());
        }

        /// <summary>
        /// Builds the JSON sent to clients; unlike the native SetVideoParams call it also carries
        /// the fixed VBitrate.
        /// </summary>
        private JObject PrepareVideoParams()
        {
            JObject param = new JObject {
                {"inWidth", videoParam.InWidth },
                {"inHeight", videoParam.InHeight},
                {"outWidth", videoParam.OutWidth},
                {"outHeight", videoParam.OutHeight},
                {"fps", videoParam.Fps},
                {"vBitrate", videoParam.VBitrate},
                {"inPixelFormat", videoParam.InPixelFormat},
                {"iFrameInterval", videoParam.IFrameInterval },
                {"maxBframes", videoParam.MaxBframes }
            };
                
            return param;
        }

        /// <summary>
        /// Sends the current video parameters as JSON to the listed clients, with no binary
        /// payload.
        /// </summary>
        public void SendMediaParamsToMany(IEnumerable<string> dst, string cmd)
        {
            IntPtr ntvCmd = ToNative(cmd);
            IntPtr ntvMsg = ToNative(JsonUtil.SerializeObject(this.PrepareVideoParams()));
            IntPtr ntvData = IntPtr.Zero;
            StringBuilder userIdsBuilder = new StringBuilder();
            foreach (var id in dst)
            {
                userIdsBuilder.Append(id).Append(",");
            }
            // Ids are joined with commas and the trailing comma is removed. For example, "a","b"
            // becomes "a,b"; an empty dst gives an empty string.
            IntPtr ntvDst = ToNative(userIdsBuilder.ToString().Substring(0, Math.Max(0, userIdsBuilder.Length - 1)));
            SendToMany(hSrv, ntvDst, ntvCmd, ntvMsg, ntvData, 0);
            Marshal.FreeHGlobal(ntvCmd);
            Marshal.FreeHGlobal(ntvMsg);
            Marshal.FreeHGlobal(ntvDst);
        }

        /// <summary>
        /// Sends the same video parameter JSON to every client.
        /// </summary>
        public void SendMediaParamsToAll(string cmd)
        {
            IntPtr ntvCmd = ToNative(cmd);
            IntPtr ntvMsg = ToNative(JsonUtil.SerializeObject(this.PrepareVideoParams()));
            IntPtr ntvData = IntPtr.Zero;
            this.SendToAll(hSrv, ntvCmd, ntvMsg, ntvData, 0);
            Marshal.FreeHGlobal(ntvCmd);
            Marshal.FreeHGlobal(ntvMsg);
        }

        /// <summary>
        /// Sends to the listed ids, joined as in SendMediaParamsToMany; data is copied to unmanaged
        /// memory only when present, and its length is 0 otherwise.
        /// </summary>
        public void Send(IEnumerable<string> dst, string cmd, JObject msg, byte[] data = null)
        {
            IntPtr ntvCmd = ToNative(cmd);
            IntPtr ntvMsg = ToNative(JsonUtil.SerializeObject(msg));
            IntPtr ntvData = IntPtr.Zero;
            if (data != null)
                ntvData = ToNative(data);
            StringBuilder userIdsBuilder = new StringBuilder();
            foreach (var id in dst)
            {
                userIdsBuilder.Append(id).Append(",");
            }
            IntPtr ntvDst = ToNative(userIdsBuilder.ToString().Substring(0, Math.Max(0, userIdsBuilder.Length - 1)));
            uint dataLen = Convert.ToUInt32(data == null?0:data.Length);

            SendToMany(hSrv, ntvDst, ntvCmd, ntvMsg, ntvData, dataLen);
            Marshal.FreeHGlobal(ntvCmd);
            Marshal.FreeHGlobal(ntvMsg);
            Marshal.FreeHGlobal(ntvDst);
            if (ntvData != IntPtr.Zero)
                Marshal.FreeHGlobal(ntvData);
            Log.Debug(msg.ToString());
        }

        /// <summary>
        /// Single-recipient form; userId is converted like cmd, so a null userId throws inside
        /// Encoding.UTF8.GetBytes.
        /// </summary>
        public void Send(string userId, string cmd, JObject msg, byte[] data = null)
        {
            IntPtr ntvCmd = ToNative(cmd);
            IntPtr ntvMsg = ToNative(JsonUtil.SerializeObject(msg));
            IntPtr ntvData = IntPtr.Zero;
            if (data != null)
                ntvData = ToNative(data);
            IntPtr ntvDst = ToNative(userId);
            uint dataLen = Convert.ToUInt32(data == null ? 0 : data.Length);

            SendToOne(hSrv, ntvDst, ntvCmd, ntvMsg, ntvData, dataLen);
            Marshal.FreeHGlobal(ntvCmd);
            Marshal.FreeHGlobal(ntvMsg);
            Marshal.FreeHGlobal(ntvDst);
            if (ntvData != IntPtr.Zero)
                Marshal.FreeHGlobal(ntvData);
            Log.Info(msg.ToString());
        }


        /// <summary>
        /// Asks the native server for the connected client ids and returns them as a list, which is
        /// empty when the reported count is zero.
        /// </summary>
        public List<string> GetOnlineUniqueIds()
        {
            List<string> ids = new List<string>();
            int idCount = 0;
            IntPtr pIds = Marshal.StringToHGlobalAnsi(ids.ToString());
            IntPtr pIdCnt = Marshal.StringToHGlobalAnsi(idCount.ToString());
            this.GetClientInfo(hSrv, pIds, pIdCnt);
            if (int.Parse(Marshal.PtrToStringAnsi(pIdCnt)) > 0)
            {
                string ids2 = Marshal.PtrToStringAnsi(pIds);
                Marshal.FreeHGlobal(pIds);
                Marshal.FreeHGlobal(pIdCnt);
                // Ids arrive comma-separated and empty entries are dropped, so "a,,b," yields a
                // and b.
                if (ids2 != null)
                    return new List<string>(ids2.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries));
            }
            Marshal.FreeHGlobal(pIds);
            Marshal.FreeHGlobal(pIdCnt);
            return ids;
        }

        /// <summary>
        /// Null or empty ids are ignored rather than passed to native code.
        /// </summary>
        public void Disconnect(string userId)
        {
            if (!String.IsNullOrEmpty(userId))
            {
                this.Disconnect(hSrv, userId);
            }
            
        }

        /// <summary>
        /// Disconnects every client at once.
        /// </summary>
        public void DisconnectClients()
        {
            this.DisconnectClients(hSrv);
        }
        #endregion

        /// <summary>
        /// Copies the values into locals because properties cannot be passed by ref; anything the
        /// native side writes back to them is discarded.
        /// </summary>
        private void SetVideoParams()
        {
            int inWidth = videoParam.InWidth;
            int inHeight = videoParam.InHeight;
            int outWidth = videoParam.OutWidth;
            int outHeight = videoParam.OutHeight;
            int fps = videoParam.Fps;
            int inPixelFormat = videoParam.InPixelFormat;
            int iFrameInterval = videoParam.IFrameInterval;
            int maxBframes = videoParam.MaxBframes;
            this.SetVideoParams(hSrv, ref inWidth,
                ref inHeight,
                ref inPixelFormat,
                ref outWidth,
                ref outHeight,
                ref fps, ref iFrameInterval,
                ref maxBframes);
        }

        /// <summary>
        /// Converts the client id, parses the connection info as a JSON object, then raises
        /// OnConnect on Inst.
        /// </summary>
        private static void ConnectCallback(IntPtr ptrUniqueId, IntPtr connInfo, IntPtr args)
        {
            var destId = NativeToManaged(ptrUniqueId);
            Log.Debug("student connected:" + destId);
            JObject connInfoJObject = JObject.Parse(NativeToManaged(connInfo));
            Inst.OnConnect(destId, connInfoJObject);
        }

        /// <summary>
        /// Converts the client id and raises OnDisconnect on Inst.
        /// </summary>
        private static void DisconnectCallback(IntPtr ptrUniqueId, IntPtr args)
        {
            var destId = NativeToManaged(ptrUniqueId);
            Inst.OnDisconnect(destId);
        }

        /// <summary>
        /// Copies len bytes from the native buffer into a managed array before raising OnRecv; a
        /// len of 0 gives null data.
        /// </summary>
        private static void RecvCallback(IntPtr ptrUniqueId, IntPtr ptrCmd, IntPtr ptrMsg, IntPtr ptrData, uint len, IntPtr userdata, IntPtr args)
        {
            string srcId = NativeToManaged(ptrUniqueId);
            string cmd = NativeToManaged(ptrCmd);
            string msg = NativeToManaged(ptrMsg);
            byte[] data = null;
            if (len > 0)
            {
                data = new byte[len];
                Marshal.Copy(ptrData, data, 0, (int)len);   
            }

            Inst.OnRecv(srcId, cmd, msg, data);
        }

        /// <summary>
        /// Reads a zero-terminated native string, byte by byte as UTF-8 or, when utf8 is false, as
        /// UTF-16 in 2-byte units. A zero pointer gives an empty string.
        /// </summary>
        public static string NativeToManaged(IntPtr pNative, bool utf8 = true)
        {
            if (pNative == IntPtr.Zero)
                return "";
            var byteList = new List<byte>();
            int offset;
            byte b;
            if (utf8)
            {
                offset = 0;
                // Example: the bytes 48 69 00 stop at the zero and decode to "Hi".
                while ((b = Marshal.ReadByte(pNative, offset)) != 0)
                {
                    byteList.Add(b);
                    offset++;
                }
                return Encoding.UTF8.GetString(byteList.ToArray(), 0, byteList.Count);
            }
            else
            {
                offset = 0;
                Int16 w;
                // Units are turned back into bytes in machine order and decoded as little-endian
                // UTF-16, so the two match on little-endian platforms.
                while ((w = Marshal.ReadInt16(pNative, offset)) != 0)
                {
                    byteList.AddRange(BitConverter.GetBytes(w));
                    offset += 2;
                }
                return Encoding.Unicode.GetString(byteList.ToArray(), 0, byteList.Count);

            }
        }

        /// <summary>
        /// Copies the array into new unmanaged memory, which the caller must free with
        /// Marshal.FreeHGlobal.
        /// </summary>
        private static IntPtr ToNative(byte[] byteArray)
        {
            var ptr = Marshal.AllocHGlobal(byteArray.Length);
            Marshal.Copy(byteArray, 0, ptr, byteArray.Length);
            return ptr;
        }

        /// <summary>
        /// Encodes as UTF-8 and appends a zero byte so native code sees a terminated string; "ab"
        /// becomes 61 62 00.
        /// </summary>
        private static IntPtr ToNative(string str)
        {
            var utf8Byte = Encoding.UTF8.GetBytes(str);
            var input = new byte[utf8Byte.Length + 1];
            input[utf8Byte.Length] = 0;
            utf8Byte.CopyTo(input, 0);
            return ToNative(input);
        }

        /// <summary>
        /// From here on each method forwards unchanged to the wrapped INetServer, passing along the
        /// handle it is given.
        /// </summary>
        public IntPtr CreateServer(IntPtr fnConnect, IntPtr fnDisconnect, IntPtr fnRecv,IntPtr appPtr, IntPtr userdata)
        {
            return NetServer.CreateServer(fnConnect, fnDisconnect, fnRecv, appPtr, userdata);
        }

        public void ReleaseResource(IntPtr server)
        {
            NetServer.ReleaseResource(server);
        }

        public void SetServerInfo(IntPtr server, string serverInfo)
        {
            NetServer.SetServerInfo(server, serverInfo);
        }

        public void StartBroadcastInformation(IntPtr server, ref ushort udpPort, string groupAddress, int msec)
        {
            NetServer.StartBroadcastInformation(server, ref udpPort, groupAddress, msec);
        }

        public void StopBroadcastInformation(IntPtr server)
        {
            NetServer.StopBroadcastInformation(server);
        }

        public void StartTcpServer(IntPtr server, string serverIp, ref ushort tcpPort)
        {
            NetServer.StartTcpServer(server, serverIp, ref tcpPort);
        }

        public void CloseTcpServer(IntPtr server)
        {
            NetServer.CloseTcpServer(server);
        }

        public bool IsListening(IntPtr server)
        {
            return NetServer.IsListening(server);
        }

        public void Disconnect(IntPtr server, string userId)
        {
            NetServer.Disconnect(server, userId);
        }

        public void DisconnectClients(IntPtr server)
        {
            NetServer.DisconnectClients(server);
        }

        public ushort GetClientList(IntPtr server, IntPtr clientList)
        {
            return NetServer.GetClientList(server, clientList);
        }

        public int GetClientInfo(IntPtr srv, IntPtr clientList, IntPtr clientCount)
        {
            return NetServer.GetClientInfo(srv, clientList, clientCount);
        }

        public void SendToOne(IntPtr server, IntPtr dst, IntPtr cmd, IntPtr msg, IntPtr data, uint len)
        {
            NetServer.SendToOne(server, dst, cmd, msg, data, len);
        }

        public void SendToAll(IntPtr server, IntPtr cmd, IntPtr msg, IntPtr data, uint len)
        {
            NetServer.SendToAll(server, cmd, msg, data, len);
        }

        public void SendToMany(IntPtr server, IntPtr dst, IntPtr cmd, IntPtr msg, IntPtr data, uint len)
        {
            NetServer.SendToMany(server, dst, cmd, msg, data, len);
        }

        public void GetVideoResolution(IntPtr server, ref int inWidth, ref int inHeight)
        {
            NetServer.GetVideoResolution(server, ref inWidth, ref inHeight);
        }

        public void SetVideoParams(IntPtr server, ref int inWidth, ref int inHeight, ref int inPixelFmt, ref int outWidth, ref int outHeight, ref int fps, ref int iFrameInterval, ref int maxBframes)
        {
            NetServer.SetVideoParams(server, ref inWidth, ref inHeight, ref inPixelFmt, ref outWidth, ref outHeight, ref fps, ref iFrameInterval, ref maxBframes);
        }

        public void GetVideoParams(IntPtr server, ref int inWidth, ref int inHeight, ref int inPixelFmt, ref int outWidth, ref int outHeight, ref int fps, ref int iFrameInterval, ref int maxBframes)
        {
            NetServer.GetVideoParams(server, ref inWidth, ref inHeight, ref inPixelFmt, ref outWidth, ref outHeight, ref fps, ref iFrameInterval, ref maxBframes);
        }

        public void StartSendFrame(IntPtr server, ref int mediaPort, IntPtr cmd, IntPtr msg)
        {
            NetServer.StartSendFrame(server, ref mediaPort, cmd, msg);
        }

        public bool IsMediaThreadStatus(IntPtr server)
        {
            return NetServer.IsMediaThreadStatus(server);
        }

        public void StopSendFrame(IntPtr server)
        {
            NetServer.StopSendFrame(server);
        }
    }
}
