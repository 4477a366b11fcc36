/*
 * Turns a pointer press into an upgrade of the configured type for the controller's player and
 * plays the upgrade sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickableButton : MonoBehaviour, IPointerDownHandler
{
	public UpgradeType type;
	private GameController gameController;
	private Audio_Manager audio_Manager;

	void Awake()
	{
		// Both lookups need objects tagged GameController and Audio_Manager in the scene at Awake,
		// or GetComponent is called on null.
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		audio_Manager = GameObject.FindWithTag("Audio_Manager").GetComponent<Audio_Manager>();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		gameController.playerReferencesManager.upgradeManager.Upgrade(type);
		audio_Manager.Upgrade();
	}
}
