using UnityEngine;
using UnityEngine.SceneManagement;

public class MPUi_Manager : MonoBehaviour
{
	/// <summary>
	/// Leaves the game for the menu.
	/// </summary>
	public void Menu()
	{
		NetworkUtils.Disconnect();
		SceneManager.LoadScene("MainScene");
	}
}
