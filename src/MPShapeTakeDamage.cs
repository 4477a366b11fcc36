using UnityEngine;

public class MPShapeTakeDamage : MonoBehaviour
{
	[HideInInspector]
	public ServerShape serverShape;

	/// <summary>
	/// Puts the shape at the server's x and z, keeping its height, and switches it on.
	/// </summary>
	public void InitSetPosition()
	{
		transform.position = new Vector3(serverShape.x, transform.position.y, serverShape.z);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// With no health left the shape is switched off until it is placed again.
	/// </summary>
	public void SetHealth(float healthPercent)
	{
		serverShape.healthPercent = healthPercent;
		if (healthPercent <= 0f)
		{
			gameObject.SetActive(false);
		}
	}
}
