using System;
using System.Runtime.InteropServices;
using WrapperPlayer;

/// <summary>
/// The native new/delete calls of the wrapper (global, so WrapperPlayer and msclr.interop both reach them). A player
/// is a handle to the engine (alivc_player.PlayerEngine); native blocks are HGlobal memory.
/// </summary>
internal static unsafe class NativeMethods
{
	internal static alivc_player.AliPlayer* NewPlayer()
	{
		return (alivc_player.AliPlayer*)GCHandle.ToIntPtr(GCHandle.Alloc(new alivc_player.PlayerEngine()));
	}

	internal static alivc_player.PlayerEngine Engine(alivc_player.AliPlayer* player)
	{
		return (alivc_player.PlayerEngine)GCHandle.FromIntPtr((IntPtr)player).Target;
	}

	internal static void DeletePlayer(alivc_player.AliPlayer* player)
	{
		GCHandle handle = GCHandle.FromIntPtr((IntPtr)player);
		((alivc_player.PlayerEngine)handle.Target).Dispose();
		handle.Free();
	}

	/// <summary>
	/// The callback holds nothing to release before its block is deleted.
	/// </summary>
	internal static void DestroyCallback(PlayerCallback* callback)
	{
	}

	internal static void Delete(void* block, uint size)
	{
		Marshal.FreeHGlobal((IntPtr)block);
	}

	internal static void DeleteArray(sbyte* array)
	{
		Marshal.FreeHGlobal((IntPtr)array);
	}
}
