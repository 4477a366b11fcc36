/*
 * Moves a bullet forward, easing its speed down to a target, and retires it after a fixed
 * five-second lifetime. Init must run before NextMove, which a driver component calls once per
 * frame.
 */
using UnityEngine;

public class BulletMovement : MonoBehaviour 
{
	public AllReferencesManager localReferencesManager;
	[HideInInspector]
	public int ID = -1;
	private float bulletTime = 5.0f;
	private float startTime;
	private float speed;
	private float endSpeed;
	private float startSpeed;
	private float timePassed;
	private Transform thisTr;

	void Awake()
	{
		thisTr = transform;
	}

	public void Init(float endSpeed)
	{
		startTime = Time.time;
		this.endSpeed = endSpeed;
		speed = endSpeed + 10.0f;
		startSpeed = speed;
		timePassed = 0.0f;
	}

	public void NextMove()
	{
		timePassed += Time.deltaTime;
		// Lerp clamps its fraction, so speed falls from endSpeed+10 to endSpeed over the first 5/6
		// s and then holds; for endSpeed 20 it is 25 after about 0.42 s.
		speed = Mathf.Lerp(startSpeed, endSpeed, timePassed/(bulletTime/6.0f));

		if(Time.time - startTime <= bulletTime) 
		{
			thisTr.Translate(Vector3.forward * speed * Time.deltaTime);
		}
		else 
		{
			DisableBullet();
		}
	}

	public void DisableBullet()
	{
		if(localReferencesManager != null)
		{
			// A player-owned bullet in multiplayer is not hidden here; its ID is sent through the
			// multiplayer controller instead.
			if(AllReferencesManager.isMulti && localReferencesManager.isPlayer) 
			{
				localReferencesManager.multiplayerController.Send_DisableBullet(ID);
			}
			else 
			{
				gameObject.SetActive(false);
			}
		} 
		else 
		{
			gameObject.SetActive(false);
		}
	}
}
