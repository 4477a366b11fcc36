using UnityEngine;

public static class PlayerPrefs_Settings
{
	private const string ShowRatePopUpKey = "ShowRatePopUp";

	/// <summary>
	/// True until SaveCanShowRatePopUp(false).
	/// </summary>
	public static bool LoadShowRatePopUp()
	{
		return PlayerPrefs.GetInt(ShowRatePopUpKey, 1) == 1;
	}

	public static void SaveCanShowRatePopUp(bool canShow)
	{
		PlayerPrefs.SetInt(ShowRatePopUpKey, canShow ? 1 : 0);
	}
}
