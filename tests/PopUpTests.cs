/*
 * Checks the pop-ups raised by GameUi_Manager: the rate prompt and its saved answer, the store
 * address Rate opens, the update-required prompt and the connect screen. NPBinding.UI records each
 * dialog and presses a button by its label. Application.openedURLs records every address opened.
 */
using UnityEngine;
using VoxelBusters.NativePlugins.UI;
using Xunit;

public class PopUpTests
{
	[Fact]
	public void RatePopUpShowsFromRateLevelWhileAllowedAndEachAnswerIsSaved()
	{
		GameUi_Manager ui = Scenes.Single().gameUi_Manager;
		ui.OpenRatePopUp(4);
		// The prompt needs level 5, so level 4 shows nothing.
		Assert.Empty(NPBinding.UI.dialogs);
		ui.OpenRatePopUp(5);
		Assert.Equal(new[] { "Rate App", "Later", "No,Thanks" }, NPBinding.UI.dialogs[0].buttons);
		NPBinding.UI.Press("Rate App");
		Assert.Equal(new[] { "market://details?id=com.example.arena" }, Application.openedURLs);
		Assert.False(PlayerPrefs_Settings.LoadShowRatePopUp());
		// Once any answer is saved, the prompt stays hidden even at higher levels.
		ui.OpenRatePopUp(9);
		Assert.Empty(NPBinding.UI.dialogs);
		foreach (string answer in new[] { "Later", "No,Thanks" })
		{
			// The flag is set again before each answer, so each answer is tested alone.
			PlayerPrefs_Settings.SaveCanShowRatePopUp(true);
			ui.OpenRatePopUp(5);
			NPBinding.UI.Press(answer);
			Assert.False(PlayerPrefs_Settings.LoadShowRatePopUp());
		}
		// Only "Rate App" opened an address; "Later" and "No,Thanks" do not.
		Assert.Single(Application.openedURLs);
	}

	[Fact]
	public void RateOpensTheChosenStoresAddress()
	{
		GameScene scene = Scenes.Single();
		foreach (App_Stores store in new[] { App_Stores.Amazon, App_Stores.IOS })
		{
			// The selected store decides which rate address Rate opens.
			scene.packagesManager.whichStore = store;
			scene.gameUi_Manager.Rate();
		}
		Assert.Equal(new[] { scene.packagesManager.AmazonUrlRate, scene.packagesManager.IOSUrlRate }, Application.openedURLs);
	}

	[Fact]
	public void UpdateRequiredPopUpUpdateNowRates()
	{
		GameUi_Manager ui = Scenes.Single().gameUi_Manager;
		ui.UpdateRequiredPopUp();
		NPBinding.UI.Press("Later");
		Assert.Empty(Application.openedURLs);
		ui.UpdateRequiredPopUp();
		NPBinding.UI.Press("Update Now");
		Assert.Single(Application.openedURLs);
	}

	[Fact]
	public void ClosingTheConnectScreenEndsTheConnection()
	{
		GameScene scene = Scenes.Single();
		NetworkUtils.connection.Connect("localhost", 9933);
		scene.gameUi_Manager.OpenConnectScreen();
		Assert.True(scene.game_Gui.connectScreen.activeSelf);
		// Closing the screen both disconnects and hides it.
		scene.game_Gui.closeConnect_Btn.onClick.Invoke();
		Assert.False(NetworkUtils.connection.IsConnected);
		Assert.False(scene.game_Gui.connectScreen.activeSelf);
	}
}
