using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's exp, stat levels, upgrade and buff. For the local player each stat level shows on
/// its bar, and the stat's button turns off at the top level.
/// </summary>
public class UpgradeManager : MonoBehaviour
{
	[Header("Values")]
	public float exp;

	[Header("References")]
	public AllReferencesManager referencesManager;

	public GameController gameController;

	/// <summary>
	/// Set on the local player only.
	/// </summary>
	public Game_Gui game_Gui;

	[HideInInspector]
	public int[] upgradeLevels = new int[8];

	[HideInInspector]
	public BaseUpgrade currentUpgrade;

	[HideInInspector]
	public BuffInfo currentBuff;

	public void Upgrade(UpgradeType type)
	{
		int index = (int)type;
		if (upgradeLevels[index] >= gameController.maxUpgradeStats)
		{
			return;
		}
		upgradeLevels[index]++;
		if (referencesManager.isPlayer)
		{
			Slider[] bars = { game_Gui.maxHealthBar, game_Gui.healthRegenBar, game_Gui.bodyDamageBar, game_Gui.bulletSpeedBar, game_Gui.bulletDamageBar, game_Gui.reloadBar, game_Gui.movementSpeedBar, game_Gui.penetrationBar };
			Button[] buttons = { game_Gui.maxHealthButton, game_Gui.healthRegenButton, game_Gui.bodyDamageButton, game_Gui.bulletSpeedButton, game_Gui.bulletDamageButton, game_Gui.reloadButton, game_Gui.movementSpeedButton, game_Gui.penetrationButton };
			bars[index].value = (float)upgradeLevels[index] / gameController.maxUpgradeStats;
			if (upgradeLevels[index] >= gameController.maxUpgradeStats)
			{
				buttons[index].interactable = false;
			}
		}
	}

	public void SetBaseUpgrade(BaseUpgrade baseUpgrade)
	{
		currentUpgrade = baseUpgrade;
	}

	public void SetBuff(BuffInfo buff)
	{
		currentBuff = buff;
	}
}
