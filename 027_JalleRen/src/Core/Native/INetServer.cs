/*
 * Declares the internal contract for a network server reached through an IntPtr handle.
 * CreateServer takes pointers for connect, disconnect and receive callbacks plus two context
 * pointers and returns the handle, and every other member, ReleaseResource included, takes a
 * server handle as its first argument. The other members cover UDP broadcast of server info, a TCP
 * listener, listing and disconnecting clients, sending to one, many or all clients, and video
 * frame parameters. Ports and video sizes pass by ref, so the implementation can write values back
 * into the caller's variables.
 */
using System;

namespace JalleRen.Core.Native
{
    internal interface INetServer
    {
        IntPtr CreateServer(IntPtr fnConnect, IntPtr fnDisconnect, IntPtr fnRecv, IntPtr appPtr, IntPtr userdata);
        void ReleaseResource(IntPtr server);
        void SetServerInfo(IntPtr server, string serverInfo);
        void StartBroadcastInformation(IntPtr server, ref ushort udpPort, string groupAddress, int msec);
        void StopBroadcastInformation(IntPtr server);
        void StartTcpServer(IntPtr server, string serverIp, ref ushort tcpPort);
        void CloseTcpServer(IntPtr server);
        bool IsListening(IntPtr server);
        void Disconnect(IntPtr server, string userId);
        void DisconnectClients(IntPtr server);
        ushort GetClientList(IntPtr server, IntPtr clientList);
        int GetClientInfo(IntPtr srv, IntPtr clientList, IntPtr clientCount);
        void SendToOne(IntPtr server, IntPtr dst, IntPtr cmd, IntPtr msg, IntPtr data, uint len);
        void SendToAll(IntPtr server, IntPtr cmd, IntPtr msg, IntPtr data, uint len);
        void SendToMany(IntPtr server, IntPtr dst, IntPtr cmd, IntPtr msg, IntPtr data, uint len);
        void GetVideoResolution(IntPtr server, ref int inWidth, ref int inHeight);
        void SetVideoParams(IntPtr server, ref int inWidth, ref int inHeight, ref int inPixelFmt, ref int outWidth, ref int outHeight, ref int fps, ref int iFrameInterval, ref int maxBframes);
        void GetVideoParams(IntPtr server, ref int inWidth, ref int inHeight, ref int inPixelFmt, ref int outWidth, ref int outHeight, ref int fps, ref int iFrameInterval, ref int maxBframes);
        void StartSendFrame(IntPtr server, ref int mediaPort, IntPtr cmd, IntPtr msg);
        bool IsMediaThreadStatus(IntPtr server);
        void StopSendFrame(IntPtr server);
    }
}
