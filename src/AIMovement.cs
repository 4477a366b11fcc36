using UnityEngine;

public class AIMovement : MonoBehaviour
{
	public AllReferencesManager referencesManager;

	/// <summary>
	/// Set by GameController.RefreshAI: only the bots near the player play.
	/// </summary>
	[HideInInspector]
	public bool canPlay;

	[HideInInspector]
	public string displayName;
}
