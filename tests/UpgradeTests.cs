/*
 * Checks the upgrade UI: the stat buttons with their bars, sound and cap, and the upgrade and buff
 * choice panel with its fade. It also checks that a reset mid-fade keeps the panel hidden, and
 * that the level-up panel slides down and back. Each test builds a fresh single-player scene and
 * advances frames so fades and slides can finish.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class UpgradeTests
{
	[Fact]
	public void ClickableButtonRaisesItsStatAndBarToTheTopAndPlaysTheSound()
	{
		GameScene scene = Scenes.Single();
		Game_Gui gui = scene.game_Gui;
		ClickableButton reload = scene.clickableButtons[(int)UpgradeType.Reload];
		reload.OnPointerDown(new PointerEventData());
		// One press raises the bar to 0.2, a fifth of the way to the 5-level maximum.
		Assert.Equal(0.2f, gui.reloadBar.value, 3);
		Assert.True(gui.reloadButton.interactable);
		// Five more presses make six, but the level caps at 5 and the button turns off.
		for (int i = 0; i < 5; i++)
		{
			reload.OnPointerDown(new PointerEventData());
		}
		Assert.Equal(5, scene.player.upgradeManager.upgradeLevels[(int)UpgradeType.Reload]);
		Assert.Equal(1f, gui.reloadBar.value, 3);
		Assert.False(gui.reloadButton.interactable);
		// Only the pressed stat's bar moves.
		Assert.Equal(0f, gui.penetrationBar.value);
		// The upgrade sound counts all six presses, including the one made at the cap.
		Assert.Equal(6, scene.audio_Manager.upgradeSound.timesPlayed);
		// Resetting empties the bars and enables the buttons again.
		scene.gameUi_Manager.ResetEnergyBars();
		Assert.Equal(0f, gui.reloadBar.value);
		Assert.True(gui.reloadButton.interactable);
	}

	[Fact]
	public void ABotsUpgradeLeavesThePlayersBars()
	{
		GameScene scene = Scenes.Single();
		UpgradeManager bot = scene.aiEnemies_Manager.EnemiesAI["100"].referencesManager.upgradeManager;
		// A bot's upgrade changes only its own levels. The player's levels and bars stay at 0.
		bot.Upgrade(UpgradeType.MaxHealth);
		Assert.Equal(1, bot.upgradeLevels[0]);
		Assert.Equal(0, scene.player.upgradeManager.upgradeLevels[0]);
		Assert.Equal(0f, scene.game_Gui.maxHealthBar.value);
	}

	[Fact]
	public void UpgradePanelLaysOutFillsAndAClickSetsTheChoiceAndCloses()
	{
		GameScene scene = Scenes.Single();
		GameController gc = scene.gameController;
		Game_Gui gui = scene.game_Gui;
		scene.gameUi_Manager.OpenUpgradesButtons(gc.GetAvailableUpgrades(gc.GetFirstUpgrade()));
		// After 11 frames the fade-in is complete.
		Engine.RunFrames(11);
		Assert.Equal(1f, gui.upgradeCanvasGroup.alpha, 3);
		Assert.True(gui.upgradeCanvasGroup.interactable);
		// Three upgrade buttons sit 110 apart, centred on 0.
		Assert.Equal(new[] { -110f, 0f, 110f }, gui.UpgradeButtons.Select(b => b.btnRect.localPosition.x));
		Assert.Equal(new[] { "TWIN", "SNIPER", "MACHINE GUN" }, gui.UpgradeButtons.Select(b => b.btnText.text));
		Assert.All(gui.BuffsButtons, b => Assert.False(b.btn.gameObject.activeSelf));
		// The second button picks baseUpgrades[2]. The panel stops taking input at once and then
		// fades out.
		gui.UpgradeButtons[1].btn.onClick.Invoke();
		Assert.Same(gc.baseUpgrades[2], scene.player.upgradeManager.currentUpgrade);
		Assert.False(gui.upgradeCanvasGroup.interactable);
		Engine.RunFrames(11);
		Assert.Equal(0f, gui.upgradeCanvasGroup.alpha, 3);

		scene.gameUi_Manager.OpenBuffsButtons(new[] { gc.buffs[0], gc.buffs[2] });
		Assert.Equal(new[] { true, true, false }, gui.BuffsButtons.Select(b => b.btn.gameObject.activeSelf));
		Assert.All(gui.UpgradeButtons, b => Assert.False(b.btn.gameObject.activeSelf));
		// Two buff buttons sit at ±55, the third stays hidden, and the upgrade buttons are hidden
		// too.
		Assert.Equal(new[] { -55f, 55f }, gui.BuffsButtons.Take(2).Select(b => b.btnRect.localPosition.x));
		Assert.Same(gc.buffs[2].sprite, gui.BuffsButtons[1].btnImg.sprite);
		gui.BuffsButtons[1].btn.onClick.Invoke();
		Assert.Same(gc.buffs[2], scene.player.upgradeManager.currentBuff);
		// The sound played once for each choice, two in all.
		Assert.Equal(2, scene.audio_Manager.upgradeSound.timesPlayed);
	}

	[Fact]
	public void AResetDuringTheFadeInLeavesThePanelHidden()
	{
		GameScene scene = Scenes.Single();
		scene.gameUi_Manager.OpenBuffsButtons(scene.gameController.GetAvailableBuffs());
		Engine.RunFrames(2);
		// A reset two frames into the fade-in hides the panel, and the later frames must not bring
		// the fade back.
		scene.gameUi_Manager.ResetUpgradePanel();
		Engine.RunFrames(12);
		Assert.Equal(0f, scene.game_Gui.upgradeCanvasGroup.alpha);
		Assert.False(scene.game_Gui.upgradeCanvasGroup.interactable);
	}

	[Fact]
	public void LevelUpPanelTogglesBetweenItsStartAndTheTop()
	{
		GameScene scene = Scenes.Single();
		Game_Gui gui = scene.game_Gui;
		Vector3 start = new Vector3(0f, -200f, 0f);
		Vector3 top = new Vector3(0f, 100f, 0f);
		Assert.Equal(top, gui.TopOutPosition);
		// A reset snaps the level-up panel to the top position.
		scene.gameUi_Manager.ResetLevelUpPanel();
		Assert.Equal(top, gui.levelUpPanelRect.localPosition);
		gui.levelUpPanel_Btn.onClick.Invoke();
		Engine.RunFrames(2);
		// Two frames after the click, the panel is partway down from the top toward its start.
		Assert.InRange(gui.levelUpPanelRect.localPosition.y, -199f, 99f);
		Engine.RunFrames(9);
		Assert.Equal(start, gui.levelUpPanelRect.localPosition);
		// A second click slides it back up to the top.
		gui.levelUpPanel_Btn.onClick.Invoke();
		Engine.RunFrames(11);
		Assert.Equal(top, gui.levelUpPanelRect.localPosition);
	}
}
