namespace WrapperPlayer
{
	/// <summary>
	/// The native listener a Player hands to the engine. With the stand-in engine the Player subscribes to its events
	/// instead, so none is created.
	/// </summary>
	internal struct PlayerCallback
	{
	}
}
