/*
 * Drives the in-game UI. It wires button callbacks once in Awake, slides the level-up panel in and
 * out, fades the upgrade panel and lays out its upgrade or buff choices, and shows native alert
 * dialogs through NPBinding.UI. Choosing an upgrade or buff closes the panel, plays a sound and
 * passes the choice to the player's upgradeManager. stateClose is the only record of where the
 * level-up panel sits, so ResetLevelUpPanel should run before the first toggle so the flag matches
 * the panel. Rating opens the store page chosen by packagesManager.whichStore.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins.UI;

public class GameUi_Manager : MonoBehaviour
{
	[Header("References")]
	public GameController gameController;

	public PackagesManager packagesManager;

	public Audio_Manager audio_Manager;

	public ConnectionScreen connectionScreen;

	[Header("Main Guis")]
	public Game_Gui game_Gui;

	public int Consumables { get; set; }

	public int Score { get; set; }

	public bool stateClose { get; set; }

	private void Awake()
	{
		Consumables = 0;
		Score = 0;
		CanvasInitialize();
	}

	private void CanvasInitialize()
	{
		game_Gui.InitializeValues();
		game_Gui.InitializeUpgradeButtons();
		game_Gui.InitializeBuffsButtons();
		for (int i = 0; i < game_Gui.UpgradeButtons.Length; i++)
		{
			// Copying i gives each listener its own index. Without the copy, every lambda would
			// capture the one loop variable and read its final value, which is past the end of the
			// array.
			int index = i;
			game_Gui.UpgradeButtons[i].btn.onClick.AddListener(delegate
			{
				CloseUpgradePanel();
				audio_Manager.Upgrade();
				gameController.playerReferencesManager.upgradeManager.SetBaseUpgrade(game_Gui.UpgradeButtons[index].baseUpgrade);
			});
		}
		for (int j = 0; j < game_Gui.BuffsButtons.Length; j++)
		{
			int index = j;
			game_Gui.BuffsButtons[j].btn.onClick.AddListener(delegate
			{
				CloseUpgradePanel();
				audio_Manager.Upgrade();
				gameController.playerReferencesManager.upgradeManager.SetBuff(game_Gui.BuffsButtons[index].baseBuff);
			});
		}
		game_Gui.levelUpPanel_Btn.onClick.AddListener(delegate
		{
			LevelUpPanelAnimation();
		});
		// The close button is optional: when it is unassigned no listener is added, and when
		// pressed it aborts the connection before hiding the screen.
		if (game_Gui.closeConnect_Btn)
		{
			game_Gui.closeConnect_Btn.onClick.AddListener(delegate
			{
				connectionScreen.Abort();
				CloseConnectScreen();
			});
		}
	}

	public void ResetEnergyBars()
	{
		game_Gui.maxHealthBar.value = 0f;
		game_Gui.healthRegenBar.value = 0f;
		game_Gui.bodyDamageBar.value = 0f;
		game_Gui.bulletSpeedBar.value = 0f;
		game_Gui.bulletDamageBar.value = 0f;
		game_Gui.reloadBar.value = 0f;
		game_Gui.movementSpeedBar.value = 0f;
		game_Gui.penetrationBar.value = 0f;
		game_Gui.maxHealthButton.interactable = true;
		game_Gui.healthRegenButton.interactable = true;
		game_Gui.bodyDamageButton.interactable = true;
		game_Gui.bulletSpeedButton.interactable = true;
		game_Gui.bulletDamageButton.interactable = true;
		game_Gui.reloadButton.interactable = true;
		game_Gui.movementSpeedButton.interactable = true;
		game_Gui.penetrationButton.interactable = true;
	}

	public void ResetLevelUpPanel()
	{
		stateClose = true;
		game_Gui.levelUpPanelRect.localPosition = game_Gui.TopOutPosition;
	}

	/// <summary>
	/// Each call flips the panel between StartPosition and TopOutPosition. DOKill first stops any
	/// slide still running, so a quick second tap reverses from the current spot instead of two
	/// tweens fighting.
	/// </summary>
	public void LevelUpPanelAnimation()
	{
		float duration = 0.5f;
		if (stateClose)
		{
			game_Gui.levelUpPanelRect.DOKill();
			game_Gui.levelUpPanelRect.DOLocalMove(game_Gui.StartPosition, duration).SetEase(Ease.OutCirc);
			stateClose = false;
		}
		else
		{
			game_Gui.levelUpPanelRect.DOKill();
			game_Gui.levelUpPanelRect.DOLocalMove(game_Gui.TopOutPosition, duration).SetEase(Ease.OutCirc);
			stateClose = true;
		}
	}

	/// <summary>
	/// Centres count buttons in a row. span is the distance from the first centre to the last, and
	/// button i sits at -span/2 plus i steps of width+spacing. With width 200 and 3 buffs, span is
	/// 420, giving x = -210, 0, 210. Button 0 must exist to supply the width, and there must not be
	/// more buffs than BuffsButtons.
	/// </summary>
	public void OpenBuffsButtons(BuffInfo[] buffs)
	{
		int count = buffs.Length;
		// The panel opener hides every button, so it must run before this loop turns the chosen
		// ones back on.
		OpenUpgradePanelAnimation();
		float width = game_Gui.BuffsButtons[0].btnRect.rect.size.x;
		float spacing = 10f;
		float span = width * (count - 1) + spacing * (count - 1);
		for (int i = 0; i < count; i++)
		{
			float x = -span / 2f + i * (width + spacing);
			game_Gui.BuffsButtons[i].btn.gameObject.SetActive(true);
			game_Gui.BuffsButtons[i].btnRect.localPosition = new Vector3(x, 0f, 0f);
			game_Gui.BuffsButtons[i].btnImg.sprite = buffs[i].sprite;
			game_Gui.BuffsButtons[i].btnText.text = buffs[i].title;
			game_Gui.BuffsButtons[i].baseBuff = buffs[i];
		}
	}

	/// <summary>
	/// Uses the same layout as OpenBuffsButtons, applied to the upgrade buttons and their
	/// BaseUpgrade.
	/// </summary>
	public void OpenUpgradesButtons(BaseUpgrade[] upgradesList)
	{
		int count = upgradesList.Length;
		OpenUpgradePanelAnimation();
		float width = game_Gui.UpgradeButtons[0].btnRect.rect.size.x;
		float spacing = 10f;
		float span = width * (count - 1) + spacing * (count - 1);
		for (int i = 0; i < count; i++)
		{
			float x = -span / 2f + i * (width + spacing);
			game_Gui.UpgradeButtons[i].btn.gameObject.SetActive(true);
			game_Gui.UpgradeButtons[i].btnRect.localPosition = new Vector3(x, 0f, 0f);
			game_Gui.UpgradeButtons[i].btnImg.sprite = upgradesList[i].sprite;
			game_Gui.UpgradeButtons[i].btnText.text = upgradesList[i].title;
			game_Gui.UpgradeButtons[i].baseUpgrade = upgradesList[i];
		}
	}

	public void OpenUpgradePanelAnimation()
	{
		float duration = 0.5f;
		game_Gui.upgradeCanvasGroup.DOKill();
		game_Gui.upgradeCanvasGroup.interactable = true;
		game_Gui.upgradeCanvasGroup.DOFade(1f, duration).SetEase(Ease.OutCirc);
		for (int i = 0; i < game_Gui.UpgradeButtons.Length; i++)
		{
			game_Gui.UpgradeButtons[i].btn.gameObject.SetActive(false);
		}
		for (int j = 0; j < game_Gui.BuffsButtons.Length; j++)
		{
			game_Gui.BuffsButtons[j].btn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fades out over half a second. interactable goes false at once, so no choice can be clicked
	/// while the panel fades.
	/// </summary>
	public void CloseUpgradePanel()
	{
		float duration = 0.5f;
		game_Gui.upgradeCanvasGroup.DOKill();
		game_Gui.upgradeCanvasGroup.interactable = false;
		game_Gui.upgradeCanvasGroup.DOFade(0f, duration).SetEase(Ease.OutCirc);
	}

	/// <summary>
	/// Hides the panel at once, with no tween.
	/// </summary>
	public void ResetUpgradePanel()
	{
		game_Gui.upgradeCanvasGroup.DOKill();
		game_Gui.upgradeCanvasGroup.interactable = false;
		game_Gui.upgradeCanvasGroup.alpha = 0f;
	}

	/// <summary>
	/// Only the three listed stores open a page; any other whichStore value does nothing.
	/// </summary>
	public void Rate()
	{
		switch (packagesManager.whichStore)
		{
		case App_Stores.Amazon:
			Application.OpenURL(packagesManager.AmazonUrlRate);
			break;
		case App_Stores.Google:
			Application.OpenURL(packagesManager.GoogleUrlRate);
			break;
		case App_Stores.IOS:
			Application.OpenURL(packagesManager.IOSUrlRate);
			break;
		}
	}

	public void OpenRatePopUp(int Level)
	{
		// The dialog shows only once Level reaches rateLevel and the saved setting still allows
		// it.
		if (Level >= game_Gui.rateLevel && PlayerPrefs_Settings.LoadShowRatePopUp())
		{
			NativeRatePopUp();
		}
	}

	public void NativeRatePopUp()
	{
		string title = "Do you Like this Game?";
		string message = "Please take a moment to rate it.\nThank you!";
		string[] buttons = new string[3] { "Rate App", "Later", "No,Thanks" };
		NPBinding.UI.ShowAlertDialogWithMultipleButtons(title, message, buttons, RatePopUpClosed);
	}

	public void MessagePopUp()
	{
		NPBinding.UI.ShowAlertDialogWithSingleButton("Not Available !", "Coming Soon !", "Ok", delegate
		{
		});
	}

	private void RatePopUpClosed(string _buttonPressed)
	{
		// The cases must match the labels in NativeRatePopUp exactly. All three buttons save
		// false, so after any answer OpenRatePopUp stops showing the dialog.
		switch (_buttonPressed)
		{
		case "Rate App":
			PlayerPrefs_Settings.SaveCanShowRatePopUp(false);
			Rate();
			break;
		case "No,Thanks":
			PlayerPrefs_Settings.SaveCanShowRatePopUp(false);
			break;
		case "Later":
			PlayerPrefs_Settings.SaveCanShowRatePopUp(false);
			break;
		}
	}

	private void UpdateRequiredPopUpClosed(string _buttonPressed)
	{
		switch (_buttonPressed)
		{
		// Updating reuses Rate, which opens the same store page.
		case "Update Now":
			Rate();
			break;
		case "Later":
			break;
		}
	}

	public void OpenConnectScreen()
	{
		game_Gui.connectScreen.SetActive(true);
	}

	public void CloseConnectScreen()
	{
		game_Gui.connectScreen.SetActive(false);
	}

	public void UpdateRequiredPopUp()
	{
		NPBinding.UI.ShowAlertDialogWithMultipleButtons("Update found!", "You need to update the app first!", new string[2] { "Update Now", "Later" }, UpdateRequiredPopUpClosed);
	}

	public void ServerDownPopUp()
	{
		NPBinding.UI.ShowAlertDialogWithSingleButton("Server is down", "The server is down for maintenance.\nPlease try again later.", "OK", delegate
		{
		});
	}

	public void UnknownErrorPopUp()
	{
		NPBinding.UI.ShowAlertDialogWithSingleButton("Unknown error", "Please check your internet connection or try again later.", "OK", delegate
		{
		});
	}

	public void WrongDataPopUp()
	{
		NPBinding.UI.ShowAlertDialogWithSingleButton("Wrong data", "Username and password don't match, try again.", "OK", delegate
		{
		});
	}

	public void CustomPopUp(string title, string message)
	{
		NPBinding.UI.ShowAlertDialogWithSingleButton(title, message, "OK", delegate
		{
		});
	}
}
