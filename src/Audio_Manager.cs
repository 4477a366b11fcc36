/*
 * Plays the upgrade sound through its assigned AudioSource.
 */
using UnityEngine;

public class Audio_Manager : MonoBehaviour
{
	[Header("Sounds")]
	public AudioSource upgradeSound;

	public void Upgrade()
	{
		upgradeSound.Play();
	}
}
