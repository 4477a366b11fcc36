/*
 * Reinitialises the bullet with the owner's current bullet speed on every enable, steps it each
 * frame, and disables it off-screen outside multiplayer.
 */
using UnityEngine;

public class BulletMovement_Singleplayer : MonoBehaviour 
{
	public BulletMovement bulletMovement;

	void OnEnable()
	{
		bulletMovement.Init(bulletMovement.localReferencesManager.statsManager.bulletSpeed);
	}
		
	void Update () 
	{
		bulletMovement.NextMove();
	}

	void OnBecameInvisible()
	{
		if(!AllReferencesManager.isMulti)
		{
			bulletMovement.DisableBullet();
		}
	}
}
