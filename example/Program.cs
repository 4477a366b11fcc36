/*
 * Drives the built scene with no user: the first argument picks the mode, GameScene.Build makes
 * the scene, and some starting values are set. Engine.RunFrames then plays a number of frames, and
 * the resulting state is printed. In multiplayer, NetworkUtils is set up first, and after one
 * frame the program prints what the client sent. It then plays the server by queueing responses
 * through GameScene.Server and runs more frames. Both modes end with the non-empty leaderboard
 * rows.
 */
using System;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays the engine for the single-player scene, or with "multi" for the multiplayer
/// scene, where it also plays the game's server. Prints what came of the frames.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		// Only an exact "multi" as the first argument picks multiplayer; no argument, or any other
		// argument, runs single-player.
		if (args.Length > 0 && args[0] == "multi")
		{
			Multi();
		}
		else
		{
			Single();
		}
	}

	static void Single()
	{
		GameScene scene = GameScene.Build(false);
		// Input of this run: the bots and the player start with some exp.
		int n = 0;
		foreach (AIMovement bot in scene.aiEnemies_Manager.EnemiesAI.Values)
		{
			// Bots get exp 0, 400, 800 and so on, in the dictionary's enumeration order; with 8
			// bots the last one gets 2800.
			bot.referencesManager.upgradeManager.exp = 400f * n++;
		}
		scene.player.upgradeManager.exp = 1250f;
		Engine.RunFrames(60);

		Console.WriteLine("Scene '" + SceneManager.GetActiveScene().name + "' after " + Time.time.ToString("0.00") + " s");
		Console.WriteLine("Walls:");
		// Level is the floor's parent, so its children include Floor itself, which has no quads,
		// and any walls placed under it.
		Transform level = scene.gameValues_Manager.floor.parent;
		for (int i = 0; i < level.childCount; i++)
		{
			Transform wall = level.GetChild(i);
			string quads = string.Empty;
			for (int j = 0; j < wall.childCount; j++)
			{
				// Only quads that are switched on are added to the line.
				quads += wall.GetChild(j).gameObject.activeSelf ? " " + wall.GetChild(j).name : string.Empty;
			}
			Console.WriteLine("  " + wall.name + " at " + wall.position + " scale " + wall.localScale + quads);
		}
		Console.WriteLine("Spawn bounds: " + scene.gameValues_Manager.ReturnLevelBounds());
		Dictionary<string, int> shapes = new Dictionary<string, int>();
		foreach (KeyValuePair<string, ShapeValues> pair in scene.shapes_Manager.ShapesValues)
		{
			// The type is the text before the first underscore, so a key "Cube_3" counts toward
			// "Cube". Only active shapes add 1, so a type whose shapes are all off still appears
			// with 0.
			string type = pair.Key.Split('_')[0];
			shapes[type] = (shapes.ContainsKey(type) ? shapes[type] : 0) + (pair.Value.shapeLogic.gameObject.activeSelf ? 1 : 0);
		}
		foreach (KeyValuePair<string, int> pair in shapes)
		{
			Console.WriteLine("Shapes switched on: " + pair.Value + " " + pair.Key);
		}
		int diamonds = 0;
		foreach (GameObject diamond in GameScene.Children("Diamonds Parent"))
		{
			diamonds += diamond.activeSelf ? 1 : 0;
		}
		Console.WriteLine("Diamonds switched on: " + diamonds);
		Console.WriteLine("Bots:");
		foreach (KeyValuePair<string, AIMovement> pair in scene.aiEnemies_Manager.EnemiesAI)
		{
			Console.WriteLine("  " + pair.Key + " " + pair.Value.displayName + " at " + pair.Value.referencesManager.thisTr.position + (pair.Value.canPlay ? " switched on" : " off"));
		}
		Leaderboard(scene);
	}

	static void Multi()
	{
		NetworkUtils.connection = new SmartFox();
		NetworkUtils.connection.Connect("localhost", 9933);
		// With local id 1, MultiplayerController.GetPlayer returns the local player for id 1.
		NetworkUtils.localPlayerID = 1;
		NetworkUtils.localPlayerName = "Player One";
		// Cleared before Build so that the room starts empty.
		NetworkUtils.PlayersInRoom.Clear();
		GameScene scene = GameScene.Build(true);
		// Stored before the first frame runs, which is the frame in which the join goes out.
		PlayerPrefs.SetString("SelectedPlayer_Name", "Tank");
		// One frame lets MultiplayerController.Start run, so the join is sent before the server
		// answers.
		Engine.RunFrames(1);

		// The server reads the join and answers.
		foreach (IRequest request in NetworkUtils.connection.sent)
		{
			// Every sent request is taken to be an ExtensionRequest; any other kind would make
			// this cast throw.
			ExtensionRequest sent = (ExtensionRequest)request;
			ISFSObject data = sent.Parameters;
			Console.WriteLine("Client sent " + sent.Command + ": NAME=" + data.GetUtfString("NAME") + " POSX=" + data.GetFloat("POSX").ToString("0.00") + " POSZ=" + data.GetFloat("POSZ").ToString("0.00") + " EXP=" + data.GetInt("EXP") + " BODY.NAME=" + data.GetUtfString("BODY.NAME") + " STARS=" + data.GetInt("STARS"));
		}
		// Receive_AddEnemie turns a HEALTH.PERCENT of 0.8 into 100 * 0.8 = 80 health.
		GameScene.Server("SERVER.USER.JOINED", "ENEMY.ID", 2, "NAME", "Rival", "POSX", 10f, "POSZ", -5f, "ROTY", 90f, "HEALTH.PERCENT", 0.8f, "EXP", 2400, "IS.PROTECTED", true, "UPGRADE.NAME", "Twin", "BUFF.ID", 2, "BODY.NAME", "Tank", "STARS", 4);
		GameScene.Server("SERVER.USER.JOINED", "ENEMY.ID", 3, "NAME", "Newcomer", "POSX", -20f, "POSZ", 15f, "ROTY", 0f, "HEALTH.PERCENT", 1f, "EXP", 10, "IS.PROTECTED", false, "UPGRADE.NAME", "Basic", "BUFF.ID", -1, "BODY.NAME", "Scout", "STARS", 0);
		GameScene.Server("SERVER.UPDATE.ENEMIE_POSITION", "ENEMY.ID", 2, "POSX", 12f, "POSZ", -4f, "ROTY", 45f);
		GameScene.Server("SERVER.SPAWN.SHAPE", "SHAPE.ID", 500, "SHAPE.TYPE", 0, "POSX", 5f, "POSZ", 5f);
		GameScene.Server("SERVER.SPAWN.SHAPE", "SHAPE.ID", 501, "SHAPE.TYPE", 1, "POSX", -7f, "POSZ", 3f);
		GameScene.Server("SERVER.SPAWN.SHAPE", "SHAPE.ID", 502, "SHAPE.TYPE", 2, "POSX", 0f, "POSZ", -9f);
		// A health percent of 0 is the value at which MPShapeTakeDamage.SetHealth switches a shape
		// off.
		GameScene.Server("SERVER.CHANGE.SHAPE.HEALTH", "SHAPE.ID", 502, "HEALTH.PERCENT", 0f);
		GameScene.Server("SERVER.SPAWN.DIAMONDS", "DIAMOND.ID", 700, "POSX", 3f, "POSZ", -3f);
		GameScene.Server("SERVER.SPAWN.DIAMONDS", "DIAMOND.ID", 701, "POSX", -15f, "POSZ", 8f);
		// Receive_Exp adds to the local player's exp rather than replacing it.
		GameScene.Server("SERVER.USER.EARN.EXP", "EXP", 300);
		GameScene.Server("SERVER.SPAWN.BULLET", "OWNER.ID", 2, "BULLET.ID", 2101, "POSX", 12f, "POSZ", -4f, "ROTY", 45f, "SPEED", 20f, "SCALE", 1f);
		// A ping-pong event carrying a lag value of 87, which feeds the latency text.
		NetworkUtils.connection.QueueEvent(new SFSEvent(SFSEvent.PING_PONG, new Dictionary<string, object> { { "lagValue", 87 } }));
		// Thirty frames give MessageHandler's Update the chance to handle the queued events.
		Engine.RunFrames(30);

		Console.WriteLine("Scene '" + SceneManager.GetActiveScene().name + "' after " + Time.time.ToString("0.00") + " s");
		Console.WriteLine("Latency: " + scene.messageHandler.latencyText.text);
		Console.WriteLine("Local player " + NetworkUtils.localPlayerName + " at " + scene.player.thisTr.position + " exp " + scene.player.upgradeManager.exp);
		Console.WriteLine("Players in the room:");
		foreach (KeyValuePair<int, PlayerInfo> pair in NetworkUtils.PlayersInRoom)
		{
			AllReferencesManager enemy = pair.Value.referencesManager;
			Console.WriteLine("  " + pair.Key + " " + pair.Value.displayName + " at " + enemy.thisTr.position + " exp " + enemy.upgradeManager.exp + " health " + enemy.statsManager.health + " upgrade " + enemy.upgradeManager.currentUpgrade.name + (enemy.protection_Manager.isProtected ? " protected" : string.Empty));
		}
		foreach (KeyValuePair<string, MPShapeTakeDamage> pair in scene.shapes_Manager.MPShapesTakeDamage)
		{
			Console.WriteLine("Shape " + pair.Key + " " + pair.Value.serverShape.shapeType + " at " + pair.Value.transform.position + (pair.Value.gameObject.activeSelf ? " on" : " off"));
		}
		foreach (KeyValuePair<string, MPDiamondLogic> pair in scene.diamonds_Manager.MPDiamondsLogic)
		{
			Console.WriteLine("Diamond " + pair.Key + " at " + pair.Value.transform.position + (pair.Value.gameObject.activeSelf ? " on" : " off"));
		}
		foreach (KeyValuePair<string, BulletInfo> pair in scene.gameController.bulletsInRoom)
		{
			Console.WriteLine("Bullet " + pair.Key + " at " + pair.Value.transform.position + (pair.Value.gameObject.activeSelf ? " flying" : " off"));
		}
		Leaderboard(scene);

		// The quit message is sent and one more frame runs before the scene and connection state
		// are printed.
		Engine.Send("OnApplicationQuit", null);
		Engine.RunFrames(1);
		Console.WriteLine("After quitting: scene '" + SceneManager.GetActiveScene().name + "', connected " + NetworkUtils.connection.IsConnected);
	}

	static void Leaderboard(GameScene scene)
	{
		Console.WriteLine("Leaderboard:");
		// Empty rows are skipped, but the printed number keeps the row index, so an empty row in
		// the middle leaves a gap in the numbering.
		for (int i = 0; i < scene.gameController.playersTexts.Length; i++)
		{
			if (scene.gameController.playersTexts[i].text != string.Empty)
			{
				Console.WriteLine("  " + (i + 1) + ". " + scene.gameController.playersTexts[i].text);
			}
		}
	}
}
