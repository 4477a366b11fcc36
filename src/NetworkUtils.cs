using System.Collections.Generic;
using Sfs2X;

/// <summary>
/// The connection to the game server and who is in the room.
/// </summary>
public static class NetworkUtils
{
	/// <summary>
	/// Never null; whoever logs in connects it.
	/// </summary>
	public static SmartFox connection = new SmartFox();

	public static int localPlayerID;

	public static string localPlayerName;

	/// <summary>
	/// The other players in the room, by id.
	/// </summary>
	public static Dictionary<int, PlayerInfo> PlayersInRoom = new Dictionary<int, PlayerInfo>();

	public static void Disconnect()
	{
		connection.Disconnect();
		PlayersInRoom.Clear();
	}
}
