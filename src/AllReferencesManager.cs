using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The parts of one player, the local one or an enemy, in one place for the other scripts.
/// </summary>
public class AllReferencesManager : MonoBehaviour
{
	/// <summary>
	/// True in the multiplayer scene, by the same scene-name rule as Diamonds_Manager and
	/// Shapes_Manager.
	/// </summary>
	public static bool isMulti
	{
		get { return SceneManager.GetActiveScene().name.Equals("MultiplayerScene"); }
	}

	public bool isPlayer;

	[HideInInspector]
	public Transform thisTr;

	[Header("References")]
	public StatsManager statsManager;

	public UpgradeManager upgradeManager;

	public PlayerMovement playerMovement;

	public MultiplayerController multiplayerController;

	public Protection_Manager protection_Manager;

	void Awake()
	{
		thisTr = transform;
	}
}
