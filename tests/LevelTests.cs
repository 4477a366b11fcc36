/*
 * Checks the single-player level from Scenes.Single: the floor, its walls and bounds, player
 * placement against the spawn mask, the bot name pool, the scattering of shapes, diamonds and
 * bots, and the periodic AI switch-on and score ranking. Every test starts a fresh scene, so the
 * fixed seed set in Scenes.Reset makes random placement repeat from run to run. Frame-driven
 * checks advance time with Engine.RunFrames and read the result afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void FloorIsSizedWalledAndBounded()
	{
		GameValues_Manager level = Scenes.Single().gameValues_Manager;
		Assert.Equal(new Vector3(100f, 100f, 1f), level.floor.localScale);
		// On x and z the expected bounds stay 1 unit inside the floor's 50-unit half-width, since
		// 100 / 2 - 1 = 49.
		Assert.Equal(new Vector3(49f, 0.5f, 49f), level.ReturnLevelBounds());
		// The wall centres sit at ±51, just outside the 50-unit half-width. Each wall is found
		// under the floor's parent by its key plus " Wall".
		Dictionary<string, Vector3> walls = new Dictionary<string, Vector3>
		{
			{ "Left", new Vector3(-51f, 0f, 0f) }, { "Right", new Vector3(51f, 0f, 0f) },
			{ "Top", new Vector3(0f, 0f, 51f) }, { "Bottom", new Vector3(0f, 0f, -51f) }
		};
		foreach (KeyValuePair<string, Vector3> wall in walls)
		{
			Transform tr = level.floor.parent.Find(wall.Key + " Wall");
			Assert.Equal(wall.Value, tr.position);
			// Side walls are 104 long, which is 100 plus the 2-unit thickness of the top and
			// bottom walls at each end, so the corners are closed.
			Assert.Equal(wall.Key == "Left" || wall.Key == "Right" ? new Vector3(2f, 1f, 104f) : new Vector3(100f, 1f, 2f), tr.localScale);
			foreach (string side in walls.Keys)
			{
				// Each wall carries one quad per side name, and only the quad named after its own
				// side may be active.
				Assert.Equal(side == wall.Key, tr.Find("Quad_" + side).gameObject.activeSelf);
			}
		}
	}

	[Fact]
	public void SetPlayerRefusesASpotTheSpawnMaskCovers()
	{
		GameValues_Manager level = Scenes.Single().gameValues_Manager;
		// A spawn-layer blocker scaled to 200 by 200 is twice the floor's size, so it covers every
		// spot the spawn mask tests.
		GameObject blocker = new GameObject("Blocker");
		blocker.layer = GameScene.SpawnLayer;
		blocker.transform.localScale = new Vector3(200f, 1f, 200f);
		GameObject probe = new GameObject("Probe");
		// SetPlayer returns false when it finds no free spot, but it still moves the probe, as the
		// next assert shows.
		Assert.False(level.SetPlayer(probe));
		Vector3 spot = probe.transform.position;
		// The failed placement still lands inside the 49-unit bounds at height 1.
		Assert.True(System.Math.Abs(spot.x) <= 49f && System.Math.Abs(spot.z) <= 49f && spot.y == 1f);
		// With the mask at 0 the blocker no longer counts, so the same call succeeds.
		level.spawnMask = 0;
		Assert.True(level.SetPlayer(probe));
	}

	[Fact]
	public void GetNameDrawsFromThePoolAndPutsThePreviousBack()
	{
		GameValues_Manager level = Scenes.Single().gameValues_Manager;
		// Names is a static pool that Scenes.Reset refills before each test, so this count is the
		// full list.
		int pool = GameValues_Manager.Names.Count;
		// A null previous name draws one name and shrinks the pool by one.
		string first = level.GetName(null);
		Assert.Equal(pool - 1, GameValues_Manager.Names.Count);
		// Passing the previous name puts it back before drawing again, so the count stays at pool
		// - 1. The redraw may return the same name. Otherwise the first name must be back in the
		// pool.
		string second = level.GetName(first);
		Assert.Equal(pool - 1, GameValues_Manager.Names.Count);
		Assert.True(second == first || GameValues_Manager.Names.Contains(first));
	}

	[Fact]
	public void ShapesDiamondsAndBotsAreScatteredInsideTheBoundsClearOfEachOther()
	{
		GameScene scene = Scenes.Single();
		List<GameObject> shapes = scene.shapes_Manager.ShapesValues.Values.Select(v => v.shapeLogic.gameObject).ToList();
		List<GameObject> diamonds = GameScene.Children("Diamonds Parent");
		Dictionary<string, AIMovement> bots = scene.aiEnemies_Manager.EnemiesAI;
		Assert.Equal(30, shapes.Count(s => s.activeInHierarchy));
		Assert.Equal(20, diamonds.Count(d => d.activeInHierarchy));
		// Bots are keyed by the strings "100" to "107", in order.
		Assert.Equal(Enumerable.Range(100, 8).Select(i => i.ToString()), bots.Keys);
		Assert.All(bots.Values, b => Assert.True(b.gameObject.activeInHierarchy && b.name == b.referencesManager.thisTr.name));
		// All eight display names must differ and come from the original list that Scenes saved
		// before any draws.
		Assert.Equal(8, bots.Values.Select(b => b.displayName).Distinct().Count(n => Scenes.names.Contains(n)));
		List<Vector3> spots = shapes.Concat(diamonds).Concat(bots.Values.Select(b => b.gameObject)).Select(o => o.transform.position).ToList();
		for (int i = 0; i < spots.Count; i++)
		{
			Assert.True(System.Math.Abs(spots[i].x) <= 49f && System.Math.Abs(spots[i].z) <= 49f);
			for (int j = 0; j < i; j++)
			{
				// The gap is tested per axis, not as a distance. For example, (0, 0) and (3, 5)
				// pass because z differs by 5 > 4.
				Assert.True(System.Math.Abs(spots[i].x - spots[j].x) > 4f || System.Math.Abs(spots[i].z - spots[j].z) > 4f);
			}
		}

		// A crowded floor: only a strip about 0.002 wide along two edges is free, so placing takes
		// thousands of tries, on a small stack.
		GameObject blocker = new GameObject("Blocker");
		blocker.layer = 30;
		blocker.transform.localScale = new Vector3(200f, 1f, 200f);
		blocker.transform.position = new Vector3(-54.002f, 0f, -54.002f);
		// The mask now holds only layer 30, so the blocker is the only thing that can reject a
		// spot.
		scene.gameValues_Manager.spawnMask = 1 << 30;
		GameObject shape = shapes[0], diamond = diamonds[0];
		// Deactivating one shape and one diamond lets SetShape and SetDiamond place them again,
		// and the final assert expects them active.
		shape.SetActive(false);
		diamond.SetActive(false);
		System.Threading.Thread thread = new System.Threading.Thread(() =>
		{
			scene.shapes_Manager.SetShape(shape);
			scene.diamonds_Manager.SetDiamond(diamond);
		}, 256 * 1024);
		thread.Start();
		// Join blocks until both placements finish, so the asserts below see their outcome.
		thread.Join();
		// A larger coordinate above 48.99 means each object landed in the free strip along the +x
		// or +z edge.
		Assert.All(new[] { shape, diamond }, o => Assert.True(o.activeSelf && System.Math.Max(o.transform.position.x, o.transform.position.z) > 48.99f));
	}

	[Fact]
	public void RefreshAISwitchesOnTheNearestBots()
	{
		GameScene scene = Scenes.Single();
		// The eight bots are set along the z axis at these distances from the player at the
		// origin, in the order of EnemiesAI.Values.
		float[] distances = { 10f, 20f, 35f, 40f, 45f, 48f, 49f, 55f };
		List<AIMovement> bots = scene.aiEnemies_Manager.EnemiesAI.Values.ToList();
		for (int i = 0; i < bots.Count; i++)
		{
			bots[i].referencesManager.thisTr.position = new Vector3(0f, 1f, distances[i]);
		}
		scene.gameController.player.position = Vector3.up;
		Engine.RunFrames(21);
		// The bots at 10 to 45 switch on and those at 48, 49 and 55 stay off, so the cut-off falls
		// between 45 and 48.
		Assert.Equal(new[] { true, true, true, true, true, false, false, false }, bots.Select(b => b.canPlay));
	}

	[Fact]
	public void RefreshScoresAIRanksThePlayerAmongTheBots()
	{
		GameScene scene = Scenes.Single();
		List<AIMovement> bots = scene.aiEnemies_Manager.EnemiesAI.Values.ToList();
		for (int i = 0; i < bots.Count; i++)
		{
			// Bot i gets 100 * i exp, which runs from 0 to 700.
			bots[i].referencesManager.upgradeManager.exp = 100f * i;
		}
		scene.player.upgradeManager.exp = 300f;
		Engine.RunFrames(21);
		string[] rows = scene.gameController.playersTexts.Select(t => t.text).ToArray();
		// Rows are sorted by exp, highest first, so bot 7 at 700 leads.
		Assert.Equal(bots[7].displayName + " [700]", rows[0]);
		// Rows 0 to 3 hold 700 to 400. The player's 300 ties bot 3 and is listed ahead of it.
		Assert.Equal("You [300]", rows[4]);
		Assert.Equal(bots[3].displayName + " [300]", rows[5]);
		// The player and eight bots fill rows 0 to 8, which leaves row 9 blank.
		Assert.Equal(string.Empty, rows[9]);
		scene.player.upgradeManager.exp = -1f;
		Engine.RunFrames(20);
		// Negative exp drops the player to the last filled row, printed as -1.
		Assert.Equal("You [-1]", scene.gameController.playersTexts[8].text);
	}
}
