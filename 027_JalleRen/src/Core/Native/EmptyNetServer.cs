/*
 * Implements INetServer with members that do nothing. Void calls return at once, queries report
 * zero, false or IntPtr.Zero, and ref arguments come back unchanged, so callers run the same code
 * path whether or not a classroom server exists.
 */
using System;

namespace JalleRen.Core.Native
{
    /// <summary>
    /// 没有课堂服务时使用的空服务：不创建句柄，不监听，没有学生端
    /// </summary>
    internal class EmptyNetServer : INetServer
    {
        /// <summary>
        /// Returns IntPtr.Zero instead of a server handle, and neither stores nor calls the
        /// callbacks; every other member ignores the handle it is given.
        /// </summary>
        public IntPtr CreateServer(IntPtr fnConnect, IntPtr fnDisconnect, IntPtr fnRecv, IntPtr appPtr, IntPtr userdata) => IntPtr.Zero;
        public void ReleaseResource(IntPtr server) { }
        public void SetServerInfo(IntPtr server, string serverInfo) { }
        /// <summary>
        /// The ref udpPort is left as passed in, so a caller that reads back the port sees its own
        /// value.
        /// </summary>
        public void StartBroadcastInformation(IntPtr server, ref ushort udpPort, string groupAddress, int msec) { }
        public void StopBroadcastInformation(IntPtr server) { }
        public void StartTcpServer(IntPtr server, string serverIp, ref ushort tcpPort) { }
        public void CloseTcpServer(IntPtr server) { }
        /// <summary>
        /// Reports not listening, and IsMediaThreadStatus likewise reports false, so status checks
        /// never see an active server.
        /// </summary>
        public bool IsListening(IntPtr server) => false;
        public void Disconnect(IntPtr server, string userId) { }
        public void DisconnectClients(IntPtr server) { }
        /// <summary>
        /// Reports zero clients and writes nothing through clientList.
        /// </summary>
        public ushort GetClientList(IntPtr server, IntPtr clientList) => 0;
        public int GetClientInfo(IntPtr srv, IntPtr clientList, IntPtr clientCount) => 0;
        public void SendToOne(IntPtr server, IntPtr dst, IntPtr cmd, IntPtr msg, IntPtr data, uint len) { }
        public void SendToAll(IntPtr server, IntPtr cmd, IntPtr msg, IntPtr data, uint len) { }
        public void SendToMany(IntPtr server, IntPtr dst, IntPtr cmd, IntPtr msg, IntPtr data, uint len) { }
        public void GetVideoResolution(IntPtr server, ref int inWidth, ref int inHeight) { }
        public void SetVideoParams(IntPtr server, ref int inWidth, ref int inHeight, ref int inPixelFmt, ref int outWidth, ref int outHeight, ref int fps, ref int iFrameInterval, ref int maxBframes) { }
        public void GetVideoParams(IntPtr server, ref int inWidth, ref int inHeight, ref int inPixelFmt, ref int outWidth, ref int outHeight, ref int fps, ref int iFrameInterval, ref int maxBframes) { }
        public void StartSendFrame(IntPtr server, ref int mediaPort, IntPtr cmd, IntPtr msg) { }
        public bool IsMediaThreadStatus(IntPtr server) => false;
        public void StopSendFrame(IntPtr server) { }
    }
}
