using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scenes on a fresh world: bot names, saved prefs and the random seed put
/// back, and for multiplayer a connected client logged in as player 1.
/// </summary>
static class Scenes
{
	public static readonly List<string> names = new List<string>(GameValues_Manager.Names);

	public static void Reset()
	{
		GameValues_Manager.Names = new List<string>(names);
		PlayerPrefs.DeleteAll();
		Random.InitState(7);
		NetworkUtils.connection = new SmartFox();
		NetworkUtils.PlayersInRoom.Clear();
	}

	public static GameScene Single()
	{
		Reset();
		return GameScene.Build(false);
	}

	/// <summary>
	/// The multiplayer scene before its first frame, where MultiplayerController starts the game.
	/// </summary>
	public static GameScene Multi()
	{
		Reset();
		NetworkUtils.connection.Connect("localhost", 9933);
		NetworkUtils.localPlayerID = 1;
		NetworkUtils.localPlayerName = "Player One";
		return GameScene.Build(true);
	}

	public static ExtensionRequest LastSent()
	{
		List<IRequest> sent = NetworkUtils.connection.sent;
		return (ExtensionRequest)sent[sent.Count - 1];
	}
}
