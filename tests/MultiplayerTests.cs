/*
 * Drives the multiplayer scene over a connected SmartFox client logged in as player 1. The first
 * frame sends the player's join. Each test then feeds server messages through GameScene.Server,
 * advances frames and reads the result. Results are checked in NetworkUtils.PlayersInRoom, the
 * game controller's bullet and mob tables, the diamond and shape managers and the UI. Room exits,
 * pings and disconnects go through the connection's event queue instead, and the last tests check
 * that pause, quit and disconnect return to the main menu.
 */
using System.Collections.Generic;
using System.Linq;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MultiplayerTests
{
	/// <summary>
	/// The started multiplayer scene with player 2 in the room; player 1's own join is ignored.
	/// </summary>
	static GameScene Joined()
	{
		// The first frame runs the game start and sends the local join. After that, a full join
		// for player 2 and an echo of the local id 1 are both processed on the next frame.
		GameScene scene = Scenes.Multi();
		Engine.RunFrames(1);
		GameScene.Server("SERVER.USER.JOINED", "ENEMY.ID", 2, "NAME", "Rival", "POSX", 10f, "POSZ", -5f, "ROTY", 90f, "HEALTH.PERCENT", 0.8f, "EXP", 2400, "IS.PROTECTED", true, "UPGRADE.NAME", "Twin", "BUFF.ID", 2, "BODY.NAME", "Tank", "STARS", 4);
		GameScene.Server("SERVER.USER.JOINED", "ENEMY.ID", 1, "NAME", "Player One", "UPGRADE.NAME", "Basic");
		Engine.RunFrames(1);
		return scene;
	}

	/// <summary>
	/// Wraps one key and value in an SFSEvent and queues it on the connection. It is used for
	/// connection events rather than extension messages, and it takes effect on the next frame.
	/// </summary>
	static void Events(string type, string key, object value)
	{
		NetworkUtils.connection.QueueEvent(new SFSEvent(type, new Dictionary<string, object> { { key, value } }));
	}

	[Fact]
	public void BeginPlacesThePlayerAndSendsTheJoin()
	{
		GameScene scene = Scenes.Multi();
		// Exp is sent as an int, so 12.9 is expected as 12.
		scene.player.upgradeManager.exp = 12.9f;
		PlayerPrefs.SetString("SelectedPlayer_Name", "Tank");
		Engine.RunFrames(1);
		Assert.True(scene.player.gameObject.activeSelf);
		Assert.Equal("USER.JOINED", Scenes.LastSent().Command);
		ISFSObject data = Scenes.LastSent().Parameters;
		Vector3 spot = scene.player.thisTr.position;
		Assert.True(System.Math.Abs(spot.x) <= 49f && System.Math.Abs(spot.z) <= 49f);
		// A fresh join sends rotation 0, an empty upgrade name, buff id -1 for no buff and 3
		// stars, along with the player's own spot.
		Assert.Equal(new object[] { "Player One", spot.x, spot.z, 0f, 12, string.Empty, -1, "Tank", 3 },
			new object[] { data.GetUtfString("NAME"), data.GetFloat("POSX"), data.GetFloat("POSZ"), data.GetFloat("ROTY"), data.GetInt("EXP"), data.GetUtfString("UPGRADE.NAME"), data.GetInt("BUFF.ID"), data.GetUtfString("BODY.NAME"), data.GetInt("STARS") });
		Assert.True(NetworkUtils.connection.IsLagMonitorRunning);
	}

	[Fact]
	public void BeginWithoutAConnectionLoadsTheMenu()
	{
		Scenes.Multi();
		// Replacing the connected client with a new, unconnected one makes the start take the
		// no-connection path: it loads the menu and sends nothing.
		NetworkUtils.connection = new SmartFox();
		Engine.RunFrames(1);
		Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
		Assert.Empty(NetworkUtils.connection.sent);
	}

	[Fact]
	public void PlayerMessagesReachTheRoom()
	{
		GameScene scene = Joined();
		// Only player 2 is added. The echo of the local id 1 is skipped.
		Assert.Equal(new[] { 2 }, NetworkUtils.PlayersInRoom.Keys);
		Assert.Equal("Rival", NetworkUtils.PlayersInRoom[2].displayName);
		AllReferencesManager rival = NetworkUtils.PlayersInRoom[2].referencesManager;
		Assert.Equal("2", rival.name);
		Assert.Equal(new Vector3(10f, 0f, -5f), rival.thisTr.position);
		Assert.Equal(90f, rival.thisTr.rotation.eulerAngles.y, 2);
		// Health percent 0.8 appears as 80 health, and buff id 2 resolves to "Armor".
		Assert.Equal(new object[] { 80f, 2400f, 4, "Twin", "Armor", true },
			new object[] { rival.statsManager.health, rival.upgradeManager.exp, rival.statsManager.stars, rival.upgradeManager.currentUpgrade.name, rival.upgradeManager.currentBuff.title, rival.protection_Manager.isProtected });

		GameScene.Server("SERVER.UPDATE.ENEMIE_POSITION", "ENEMY.ID", 2, "POSX", 12f, "POSZ", -4f, "ROTY", 45f);
		GameScene.Server("SERVER.UPDATE.ENEMIE_INFO", "ENEMY.ID", 2, "HEALTH.PERCENT", 0.5f, "EXP", 2500, "IS.PROTECTED", false);
		GameScene.Server("SERVER.ENEMY.UPGRADE", "ENEMY.ID", 2, "UPGRADE.NAME", "Triple Shot");
		GameScene.Server("SERVER.ENEMY.BUFF", "ENEMY.ID", 2, "BUFF.ID", 3);
		GameScene.Server("SERVER.RECEIVE.DAMAGE", "SENDER.ID", 1, "RECEIVER.ID", 2, "DAMAGE", 10f, "DIR.X", 1f, "DIR.Z", 0f);
		// Damage sent to id 1 hits the local player rather than a room entry.
		GameScene.Server("SERVER.RECEIVE.DAMAGE", "SENDER.ID", 2, "RECEIVER.ID", 1, "DAMAGE", 5f, "DIR.X", 0f, "DIR.Z", 0f);
		// An upgrade for id 9, which is not in the room, is expected to change nothing.
		GameScene.Server("SERVER.ENEMY.UPGRADE", "ENEMY.ID", 9, "UPGRADE.NAME", "Twin");
		Engine.RunFrames(1);
		// x is 12 from the position update plus 1 from DIR.X of the damage.
		Assert.Equal(new Vector3(13f, 2f, -4f), rival.thisTr.position);
		Assert.Equal(45f, rival.thisTr.rotation.eulerAngles.y, 2);
		// Health is 50 from percent 0.5, less the 10 damage, giving 40. Buff 3 is "Rapid Fire",
		// and clearing protection stops the never-die particle.
		Assert.Equal(new object[] { 40f, 2500f, "Triple Shot", "Rapid Fire", false, false },
			new object[] { rival.statsManager.health, rival.upgradeManager.exp, rival.upgradeManager.currentUpgrade.name, rival.upgradeManager.currentBuff.title, rival.protection_Manager.isProtected, rival.protection_Manager.neverDieParticle.IsAlive() });
		// The local player goes from 100 to 95 after the 5 damage.
		Assert.Equal(95f, scene.player.statsManager.health);

		GameScene.Server("SERVER.ENEMY.DIED", "ENEMY.ID", 2, "OWNER.ID", 1);
		Engine.RunFrames(1);
		Assert.False(rival.gameObject.activeSelf);
		// A loss particle plays at the rival's last position.
		Assert.Contains(scene.particles_Manager.LoseParticles, p => p.GetComponent<ParticleSystem>().IsAlive() && p.transform.position == new Vector3(13f, 2f, -4f));
		GameScene.Server("SERVER.ENEMY.RESPAWN", "ENEMY.ID", 2, "POSX", -3f, "POSZ", 4f, "ROTY", 0f, "EXP", 0, "UPGRADE.NAME", "Basic", "BUFF.ID", -1);
		Engine.RunFrames(1);
		Assert.True(rival.gameObject.activeSelf);
		Assert.Equal(new Vector3(-3f, 0f, 4f), rival.thisTr.position);
		// Respawn keeps health at 40, and buff id -1 clears the current buff to null.
		Assert.Equal(new object[] { 40f, 0f, "Basic", null }, new object[] { rival.statsManager.health, rival.upgradeManager.exp, rival.upgradeManager.currentUpgrade.name, rival.upgradeManager.currentBuff });

		Events(SFSEvent.USER_EXIT_ROOM, "user", new User(2, "Rival"));
		Engine.RunFrames(1);
		Assert.Empty(NetworkUtils.PlayersInRoom);
		// Unity objects compare false once destroyed, so the exit destroyed the rival's object as
		// well as its room entry.
		Assert.False(rival);
	}

	[Fact]
	public void BulletsAndMobsFollowTheServer()
	{
		GameScene scene = Joined();
		GameController gc = scene.gameController;
		GameScene.Server("SERVER.SPAWN.BULLET", "OWNER.ID", 2, "BULLET.ID", 2101, "POSX", 0f, "POSZ", 0f, "ROTY", 90f, "SPEED", 20f, "SCALE", 1.5f);
		// A bullet owned by the local id 1 is ignored, so only the rival's bullet exists.
		GameScene.Server("SERVER.SPAWN.BULLET", "OWNER.ID", 1, "BULLET.ID", 1100, "POSX", 0f, "POSZ", 0f, "ROTY", 0f, "SPEED", 20f, "SCALE", 1f);
		Engine.RunFrames(1);
		BulletInfo bullet = gc.bulletsInRoom.Values.Single();
		BulletMovement movement = bullet.GetComponent<BulletMovement>();
		// The bullet's name and both IDs come from BULLET.ID, and it spawns at height 2.
		Assert.Equal(new object[] { "2101", 2101, 2101, Vector3.one * 1.5f, new Vector3(0f, 2f, 0f) },
			new object[] { bullet.name, bullet.ID, movement.ID, bullet.transform.localScale, bullet.transform.position });
		Assert.Same(NetworkUtils.PlayersInRoom[2].referencesManager, movement.localReferencesManager);
		Engine.RunFrames(1);
		// ROTY 90 points the bullet along +x, so one frame at speed 20 carries it about 1.47
		// units.
		Assert.InRange(bullet.transform.position.x, 1.46f, 1.48f);
		GameScene.Server("SERVER.DISABLE.BULLET", "BULLET.ID", 2101);
		Engine.RunFrames(1);
		Assert.False(bullet.gameObject.activeSelf);

		GameScene.Server("SERVER.ENEMY.SPAWN.MOB", "ENEMY.ID", 2, "MOB.ID", 2102, "MOB.TYPE", 1, "POSX", 5f, "POSZ", 5f);
		// A mob for enemy 7, who is not in the room, is dropped.
		GameScene.Server("SERVER.ENEMY.SPAWN.MOB", "ENEMY.ID", 7, "MOB.ID", 7100, "MOB.TYPE", 0, "POSX", 5f, "POSZ", 5f);
		Engine.RunFrames(1);
		MobInfo mob = gc.mobsInRoom.Values.Single();
		Assert.Equal(new object[] { "2102", 2, new Vector3(5f, 0f, 5f), true }, new object[] { mob.name, mob.ownerID, mob.transform.position, mob.gameObject.activeSelf });
		// Mobs are also kept in the shared bulletsAndMobsInRoom table, keyed by name.
		Assert.Same(mob.gameObject, gc.bulletsAndMobsInRoom["2102"]);
		// The target update is keyed by the owner's id and steers that owner's mobs toward (5, 15)
		// at speed 10.
		GameScene.Server("SERVER.ENEMY.UPDATE.MOB.TARGET", "ENEMY.ID", 2, "POSX", 5f, "POSZ", 15f, "SPEED", 10f);
		Engine.RunFrames(2);
		Assert.InRange(mob.transform.position.z, 5.5f, 14.5f);
		Engine.RunFrames(30);
		// After 30 more frames the mob sits exactly on the target.
		Assert.Equal(new Vector3(5f, 0f, 15f), mob.transform.position);
		// Stopping an owner's mobs deactivates them.
		GameScene.Server("SERVER.ENEMY.STOP.SHOOTING.MOBS", "ENEMY.ID", 2);
		Engine.RunFrames(1);
		Assert.False(mob.gameObject.activeSelf);
	}

	[Fact]
	public void ExpDiamondsAndShapesFollowTheServer()
	{
		GameScene scene = Scenes.Multi();
		Engine.RunFrames(1);
		GameScene.Server("SERVER.USER.EARN.EXP", "EXP", 300);
		GameScene.Server("SERVER.SPAWN.DIAMONDS", "DIAMOND.ID", 700, "POSX", 3f, "POSZ", -3f);
		GameScene.Server("SERVER.CHANGE.DIAMOND", "DIAMOND.ID", 700, "POSX", 8f, "POSZ", 9f);
		// Picking up a diamond carries no position; the particle plays at the local player's
		// position.
		GameScene.Server("SERVER.USER.GOT.DIAMOND");
		GameScene.Server("SERVER.SPAWN.SHAPE", "SHAPE.ID", 500, "SHAPE.TYPE", 2, "POSX", 5f, "POSZ", 5f);
		// Shape type 2 maps to IcoSphere, and health percent 0 hides the shape.
		GameScene.Server("SERVER.CHANGE.SHAPE.HEALTH", "SHAPE.ID", 500, "HEALTH.PERCENT", 0f);
		Engine.RunFrames(1);
		Assert.Equal(300f, scene.player.upgradeManager.exp);
		MPDiamondLogic diamond = scene.diamonds_Manager.MPDiamondsLogic["700"];
		Assert.True(diamond.gameObject.activeSelf);
		Assert.Equal(new Vector3(8f, 1f, 9f), diamond.transform.position);
		Assert.Equal(scene.player.thisTr.position, scene.particles_Manager.DiamondParticles[0].transform.position);
		Assert.True(scene.particles_Manager.DiamondParticles[0].GetComponent<ParticleSystem>().IsAlive());
		MPShapeTakeDamage shape = scene.shapes_Manager.MPShapesTakeDamage["500"];
		Assert.Equal(Shapes.IcoSphere, shape.serverShape.shapeType);
		Assert.False(shape.gameObject.activeSelf);
		// Moving a shape to a new spot shows it again, at height 0.
		GameScene.Server("SERVER.CHANGE.SHAPE", "SHAPE.ID", 500, "POSX", -6f, "POSZ", 2f);
		Engine.RunFrames(1);
		Assert.True(shape.gameObject.activeSelf);
		Assert.Equal(new Vector3(-6f, 0f, 2f), shape.transform.position);
	}

	[Fact]
	public void PingShowsTheLagAndALostConnectionPauseOrQuitGoesToTheMenu()
	{
		GameScene scene = Joined();
		// The lag value is shown in milliseconds.
		Events(SFSEvent.PING_PONG, "lagValue", 87);
		Engine.RunFrames(1);
		Assert.Equal("87ms", scene.messageHandler.latencyText.text);
		scene.messageHandler.isGameOverUI = true;
		// Pausing while the game-over UI is up keeps the connection.
		Engine.Send("OnApplicationPause", null, true);
		scene.messageHandler.isGameOverUI = false;
		Engine.Send("OnApplicationPause", null, false);
		Assert.True(NetworkUtils.connection.IsConnected);
		// Pausing during play disconnects, clears the room and loads the menu.
		Engine.Send("OnApplicationPause", null, true);
		Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
		Assert.False(NetworkUtils.connection.IsConnected);
		Assert.Empty(NetworkUtils.PlayersInRoom);

		SceneManager.LoadScene("MultiplayerScene");
		NetworkUtils.connection.Connect("localhost", 9933);
		// Quitting also disconnects and returns to the menu.
		Engine.Send("OnApplicationQuit", null);
		Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
		Assert.False(NetworkUtils.connection.IsConnected);

		Joined();
		NetworkUtils.connection.Disconnect();
		// A disconnect outside the scene's own flow takes effect on the next frame: the menu loads
		// and the room is cleared.
		Engine.RunFrames(1);
		Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
		Assert.Empty(NetworkUtils.PlayersInRoom);
	}

	[Fact]
	public void RefreshScoresMultiRanksTheRoom()
	{
		GameScene scene = Joined();
		GameScene.Server("SERVER.USER.JOINED", "ENEMY.ID", 3, "NAME", "Newcomer", "EXP", 10, "UPGRADE.NAME", "Basic");
		scene.player.upgradeManager.exp = 300f;
		Engine.RunFrames(19);
		// 2400 exp is shortened to "2.4k", and the fourth row is blank because there are only
		// three players.
		Assert.Equal(new[] { "Rival [2.4k]", "Player One [300]", "Newcomer [10]", string.Empty }, scene.gameController.playersTexts.Take(4).Select(t => t.text));
	}
}
