using UnityEngine;

public static class PlayerPrefs_Players
{
	private const string SelectedPlayerNameKey = "SelectedPlayer_Name";

	/// <summary>
	/// The saved body name, empty when none is saved.
	/// </summary>
	public static string LoadSelectedPlayer_Name()
	{
		return PlayerPrefs.GetString(SelectedPlayerNameKey, string.Empty);
	}
}
