using System.Runtime.InteropServices;

namespace alivc_player
{
	/// <summary>
	/// Sequential layout lets Player read these fields straight through a native pointer.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct _AVPErrorModel
	{
		public int code;
		public sbyte* msg;
		public sbyte* requestId;
		public sbyte* vid;
	}

	public enum _AVPStatus
	{
	}

	public enum _AVPEventType
	{
	}

	public struct AliPlayer
	{
	}
}
