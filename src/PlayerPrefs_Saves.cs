using UnityEngine;

public static class PlayerPrefs_Saves
{
	private const string DifficultyKey = "Difficulty";

	/// <summary>
	/// The saved difficulty, BEGINNER when none is saved.
	/// </summary>
	public static string LoadDifficulty()
	{
		return PlayerPrefs.GetString(DifficultyKey, Difficutly.BEGINNER);
	}
}
