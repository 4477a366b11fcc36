using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests
{
	[Fact]
	public void FloorIsSizedAndWalledWithSpawnBounds()
	{
		GameScene scene = GameScene.Build(false);
		Assert.Equal(new Vector3(100f, 100f, 1f), scene.gameValues_Manager.floor.localScale);
		Assert.Equal(new Vector3(49f, 0.5f, 49f), scene.gameValues_Manager.ReturnLevelBounds());
	}
}
