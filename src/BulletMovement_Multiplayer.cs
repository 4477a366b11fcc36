/*
 * Steps the bullet every frame, but only once Begin has initialised it with a speed.
 */
using UnityEngine;

public class BulletMovement_Multiplayer : MonoBehaviour 
{
	public BulletMovement bulletMovement;
	private bool canPlay;

	public void Begin(float speed)
	{
		bulletMovement.Init(speed);
		canPlay = true;
	}

	void Update () 
	{
		if(!canPlay) 
		{
			return;
		}

		bulletMovement.NextMove();
	}
}
