/*
 * Three xUnit tests run a bullet made from the scene's prefab through Engine frames and scene-name
 * changes. They check how far it moves each frame, that it switches off after a set time and when
 * it leaves view, and that in multiplayer the switch-off goes out as a DISABLE.BULLET message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BulletTests
{
	[Fact]
	public void SinglePlayerBulletStartsFastEasesToTheStatsSpeedAndGoesOffAfterItsTime()
	{
		GameScene scene = Scenes.Single();
		// Euler(0, 90, 0) turns forward (0, 0, 1) onto +x, so the bullet should travel along x and
		// keep z at 0.
		GameObject bullet = Object.Instantiate(scene.bulletPrefab, Vector3.zero, Quaternion.Euler(0f, 90f, 0f));
		Engine.RunFrames(1);
		Assert.InRange(bullet.transform.position.x, 1.46f, 1.48f);
		Engine.RunFrames(39);
		float x = bullet.transform.position.x;
		Engine.RunFrames(1);
		Assert.Equal(20f * Engine.Step, bullet.transform.position.x - x, 3);
		Assert.Equal(0f, bullet.transform.position.z, 3);
		// After 99 frames in all the bullet is still on, and by frame 101 it is off. Re-enabling
		// it must bring back the fast first step.
		Engine.RunFrames(58);
		Assert.True(bullet.activeSelf);
		Engine.RunFrames(2);
		Assert.False(bullet.activeSelf);
		bullet.SetActive(true);
		x = bullet.transform.position.x;
		Engine.RunFrames(1);
		Assert.InRange(bullet.transform.position.x - x, 1.46f, 1.48f);
	}

	[Fact]
	public void SinglePlayerBulletGoesOffOutOfViewOnlyOffline()
	{
		GameScene scene = Scenes.Single();
		GameObject bullet = Object.Instantiate(scene.bulletPrefab);
		SceneManager.LoadScene("MultiplayerScene");
		Engine.Send("OnBecameInvisible", bullet);
		Assert.True(bullet.activeSelf);
		SceneManager.LoadScene("SinglePlayerScene");
		Engine.Send("OnBecameInvisible", bullet);
		Assert.False(bullet.activeSelf);
	}

	[Fact]
	public void MultiplayerLocalBulletGoesOffThroughTheServer()
	{
		GameScene scene = Scenes.Multi();
		Engine.RunFrames(1);
		GameObject bullet = Object.Instantiate(scene.bulletPrefab);
		BulletMovement movement = bullet.GetComponent<BulletMovement>();
		movement.ID = 1105;
		movement.localReferencesManager = scene.player;
		movement.DisableBullet();
		Assert.Equal("DISABLE.BULLET", Scenes.LastSent().Command);
		Assert.Equal(1105, Scenes.LastSent().Parameters.GetInt("BULLET.ID"));
		Assert.True(bullet.activeSelf);
		scene.player.isPlayer = false;
		movement.DisableBullet();
		Assert.False(bullet.activeSelf);
	}
}
