using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// Thin wrappers around Analytics.CustomEvent. Event names and parameter keys are what appears in
/// analytics, so renaming one starts a separate series and splits the data.
/// </summary>
public static class CustomEventsManager 
{
	/// <summary>
	/// Rate button on the game over screen clicked by player.
	/// </summary>
	/// <param name="isMulti">If set to <c>true</c> is in Multiplayer game.</param>
	public static void Send_RateGameOverButton(bool isMulti)
	{
		string eventName = "Rate_GameOverButton";

		Analytics.CustomEvent(eventName, new Dictionary<string, object>
			{
				{ "isMulti", isMulti}
			});
	}

	/// <summary>
	/// Rate Pop-Up panel review. State can be YES, NO, LATER.
	/// </summary>
	/// <param name="state">State of rating.</param>
	/// <param name="isMulti">If set to <c>true</c> is in Multiplayer game.</param>
	public static void Send_RatePopUpPanel(string state, bool isMulti)
	{
		string eventName = "Rate_PopUpPanel";

		// Pass a value from PopUpRatePanelState as state, so that every report of the same answer
		// uses the same string.
		Analytics.CustomEvent(eventName, new Dictionary<string, object>
			{
				{"state", state},
				{ "isMulti", isMulti}
			});
	}

	/// <summary>
	/// Video watched to Revive. Video Completed.
	/// </summary>
	/// <param name="isMulti">If set to <c>true</c> is in Multiplayer game.</param>
	public static void Send_VideoRevive(bool isMulti)
	{
		string eventName = "Video_Revive";

		Analytics.CustomEvent(eventName, new Dictionary<string, object>
			{
				{ "isMulti", isMulti}
			});
	}

	/// <summary>
	/// Consumables help reward given for watching video. Video Completed.
	/// </summary>
	/// <param name="amount">Amount in hearts.</param>
	/// <param name="isMulti">If set to <c>true</c> if Multiplayer game.</param>
	public static void Send_VideoConsumables(int amount, bool isMulti)
	{
		string eventName = "Video_Consumables";

		Analytics.CustomEvent(eventName, new Dictionary<string, object>
			{
				{"amount", amount},
				{ "isMulti", isMulti}
			});
	}

	/// <summary>
	/// Pop-Up panel with video to Revive. Accepted or Refused.
	/// </summary>
	/// <param name="accepted">If set to <c>true</c> accepted.</param>
	/// <param name="isMulti">If set to <c>true</c> is in Multiplayer game.</param>
	public static void Send_PopUpVideoRevive(bool accepted, bool isMulti)
	{
		string eventName = "PopUp_VideoRevive";

		Analytics.CustomEvent(eventName, new Dictionary<string, object>
			{
				{"accepted", accepted},
				{ "isMulti", isMulti}
			});
	}

	/// <summary>
	/// Pop-Up panel with video for Consumables. Accepted or Refused.
	/// </summary>
	/// <param name="accepted">If set to <c>true</c> accepted.</param>
	/// <param name="isMulti">If set to <c>true</c> is in Multiplayer game.</param>
	public static void Send_PopUpVideoConsumables(bool accepted, bool isMulti)
	{
		string eventName = "PopUp_VideoConsumables";

		Analytics.CustomEvent(eventName, new Dictionary<string, object>
			{
				{"accepted", accepted},
				{ "isMulti", isMulti}
			});
	}

	public static void Send_PlayOnline()
	{
		// This event name keeps the Send_ prefix, unlike the rate and video events. Reports filter
		// on the name exactly as it is written here.
		Analytics.CustomEvent("Send_PlayOnline");
	}

	public static void Send_PlayOffline()
	{
		Analytics.CustomEvent("Send_PlayOffline");
	}

	public static void Send_ShareGameOverButton(bool isMulti)
	{
		string eventName = "Send_ShareGameOverButton";

		Analytics.CustomEvent(eventName, new Dictionary<string, object>
			{
				{ "isMulti", isMulti}
			});
	}

	/// <summary>
	/// Sends a gameOver event with fixed sample values. Nothing here comes from the game state.
	/// </summary>
	public static void Test()
	{
		var wepName 			= "Weapon_102";
		var numberPotions 		= 5;
		var numberCoins 		= 100;
		var eventName 			= "gameOver";

		Analytics.CustomEvent(eventName, new Dictionary<string, object>
			{
				{"potions", numberPotions},
				{"coins", numberCoins},
				{"activeWeapon", wepName},
			});
	}
}

/// <summary>
/// The allowed state values for Send_RatePopUpPanel.
/// </summary>
public static class PopUpRatePanelState
{
	public static string YES = "YES";
	public static string NO = "NO";
	public static string LATER = "LATER";
}
