/*
 * Status a client reports to its peer; Closed is the default value 0.
 */
namespace JalleRen.IPC.Model
{
    public enum IPCChannelStatus
    {
        Closed,
        Ready,
    }
}
