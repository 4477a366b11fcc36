/*
 * Tests of GameController: difficulty settings, id counters, room bookkeeping for bullets and
 * mobs, upgrade-tree and buff look-ups, and the experience curve. Each test uses a controller from
 * a freshly built or a shared scene.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameControllerTests
{
	[Fact]
	public void DifficultyIsLoadedAndSetsStatsRunSpeedLookAndUpgradeLevel()
	{
		Scenes.Reset();
		PlayerPrefs.SetString("Difficulty", Difficutly.RANKED);
		GameController gc = GameScene.Build(false).gameController;
		Assert.Equal(Difficutly.RANKED, gc.ReturnDifficulty());
		Assert.Equal(Difficutly.BEGINNER, Scenes.Single().gameController.ReturnDifficulty());
		gc = GameScene.Build(false).gameController;
		// Each row gives the stats multiplier and the run-speed multiplier at speeds 6, 12, 13, 20
		// and 21, rounded to two places. It also gives the widest random look yaw and how many
		// upgrade levels can be drawn. An unknown name falls back to 1, all 1s, 0 and a single
		// level.
		var expected = new[]
		{
			new { name = Difficutly.BEGINNER, stats = 0.75f, speeds = new[] { 0.7f, 0.7f, 0.5f, 0.5f, 0.5f }, yaw = 20f, levels = 1 },
			new { name = Difficutly.INTERMEDIATE, stats = 1f, speeds = new[] { 0.8f, 0.7f, 0.6f, 0.6f, 0.5f }, yaw = 10f, levels = 3 },
			new { name = Difficutly.RANKED, stats = 1.25f, speeds = new[] { 1f, 1f, 1f, 1f, 1f }, yaw = 0f, levels = 5 },
			new { name = "UNKNOWN", stats = 1f, speeds = new[] { 1f, 1f, 1f, 1f, 1f }, yaw = 0f, levels = 1 }
		};
		foreach (var d in expected)
		{
			gc.SetDifficulty(d.name);
			Assert.Equal(d.stats, gc.GetDifficulty_StatsMultiplayer());
			Assert.Equal(d.speeds, new[] { 6f, 12f, 13f, 20f, 21f }.Select(gc.GetDifficulty_RunSpeedMultiplier).Select(m => (float)Math.Round(m, 2)));
			// Two hundred draws sample the random level and look direction. eulerAngles wraps yaw
			// into [0, 360), so a turn of -15 degrees reads as 345, and the check accepts both
			// ends.
			for (int i = 0; i < 200; i++)
			{
				Assert.InRange(gc.GetDifficulty_StatsUpgradeLevel(), 0, d.levels - 1);
				float yaw = gc.GetDifficulty_RandomLookDir().eulerAngles.y;
				Assert.True(yaw <= d.yaw + 0.01f || yaw >= 360f - d.yaw - 0.01f);
			}
		}
		Assert.Equal(Difficutly.BEGINNER, gc.ReturnDifficultyUI());
	}

	[Fact]
	public void IdsCountOnFromTheBotsAndJoinThePlayerIdInMultiplayer()
	{
		GameController gc = Scenes.Single().gameController;
		Assert.Equal(108, gc.GetNextBulletID());
		gc = Scenes.Multi().gameController;
		Assert.Equal(1100, gc.GetNextBulletID());
		Assert.Equal(1101, gc.GetNextBulletID());
		Assert.Equal(1, gc.GetNextMultiplayerBulletID());
		Assert.Equal(2, gc.GetNextMultiplayerBulletID());
		// With this player id the next bullet id must overflow an int (largest 2,147,483,647) and
		// throw.
		NetworkUtils.localPlayerID = 99999999;
		Assert.Throws<OverflowException>(() => gc.GetNextBulletID());
	}

	/// <summary>
	/// Builds a bare object named after the id, holding a new T. For BulletInfo, the id is also
	/// stored.
	/// </summary>
	static T Make<T>(int id) where T : MonoBehaviour
	{
		T info = new GameObject(id.ToString()).AddComponent<T>();
		if (info is BulletInfo)
		{
			(info as BulletInfo).ID = id;
		}
		return info;
	}

	[Fact]
	public void BulletsAndMobsAreAddedOnceAndDisabledByKeyOrId()
	{
		GameController gc = Scenes.Single().gameController;
		BulletInfo first = Make<BulletInfo>(7);
		gc.AddBullet("a", first);
		gc.AddBullet("a", Make<BulletInfo>(8));
		MobInfo mob = Make<MobInfo>(9);
		gc.AddMob("a", mob);
		// Key "a" already holds the bullet, so the combined map keeps the bullet's object even
		// though mobsInRoom gets the mob. Re-adding an existing key keeps the first entry.
		gc.AddMob("m", mob);
		Assert.Same(first, gc.bulletsInRoom["a"]);
		Assert.Same(mob, gc.mobsInRoom["a"]);
		Assert.Same(first.gameObject, gc.bulletsAndMobsInRoom["a"]);
		gc.DisableBullet("m");
		Assert.False(mob.gameObject.activeSelf);
		BulletInfo second = Make<BulletInfo>(42);
		gc.AddBullet("b", second);
		// No entry has key "42", so this reaches the bullet through its ID 42. "999" matches
		// nothing and is ignored, while "x" is not a number and throws FormatException.
		gc.DisableBullet("42");
		Assert.False(second.gameObject.activeSelf);
		Assert.True(first.gameObject.activeSelf);
		gc.DisableBullet("999");
		Assert.Throws<FormatException>(() => gc.DisableBullet("x"));
	}

	[Fact]
	public void UpgradeTreeAndBuffLookUps()
	{
		GameController gc = Scenes.Single().gameController;
		BaseUpgrade[] tree = gc.baseUpgrades;
		// Reversing the array shows that the first upgrade is not picked by its position.
		gc.baseUpgrades = tree.Reverse().ToArray();
		Assert.Same(tree[0], gc.GetFirstUpgrade());
		Assert.Equal(new[] { "Machine Gun", "Sniper", "Twin" }, gc.GetAvailableUpgrades(tree[0]).Select(u => u.name));
		Assert.Null(gc.GetAvailableUpgrades(null));
		Assert.Same(tree[4], gc.GetRandomUpgrade(tree[1]));
		Assert.Null(gc.GetRandomUpgrade(tree[4]));
		Assert.Same(tree[1], gc.GetUpgradeParent(tree[4]));
		Assert.Null(gc.GetUpgradeParent(tree[0]));
		Assert.Same(tree[5], gc.GetUpgradeByName("Assassin"));
		Assert.Null(gc.GetUpgradeByName("Nope"));
		gc.baseUpgrades = tree.Skip(1).ToArray();
		Assert.Same(tree[1], gc.GetFirstUpgrade());
		Assert.Same(gc.buffs[1], gc.GetBuffByID(2));
		Assert.Null(gc.GetBuffByID(9));
		Assert.Contains(gc.GetRandomBuff(), gc.GetAvailableBuffs());
	}

	[Fact]
	public void ExpCurveGrowsWithinEachTierAndAddsUpToItsTotals()
	{
		GameController gc = Scenes.Single().gameController;
		// The values fit a per-level share that grows linearly inside each tier. Spreading 250
		// over weights 0 to 9 (sum 45) gives level 9 250·9/45 = 50. Spreading 1500 − 250 = 1250
		// over weights 1 to 10 (sum 55) gives level 10 1250/55.
		Assert.Equal(0f, gc.ExpPerLevel(0));
		Assert.Equal(50f, gc.ExpPerLevel(9), 3);
		Assert.Equal(1250f / 55f, gc.ExpPerLevel(10), 3);
		Assert.Equal(250f, gc.GetTotalExpForLevel(10), 2);
		Assert.Equal(1500f, gc.GetTotalExpForLevel(20), 2);
		Assert.Equal(60000f, gc.GetTotalExpForLevel(70), 1);
	}
}
