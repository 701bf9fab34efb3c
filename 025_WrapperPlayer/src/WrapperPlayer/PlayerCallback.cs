namespace WrapperPlayer
{
	/// <summary>
	/// The native listener a Player hands to the engine. The Player subscribes to the engine's events instead, so
	/// none is created.
	/// </summary>
	internal struct PlayerCallback
	{
	}
}
