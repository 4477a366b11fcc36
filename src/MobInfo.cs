using UnityEngine;

/// <summary>
/// An enemy's mob: it heads for its target at its speed.
/// </summary>
public class MobInfo : MonoBehaviour
{
	[HideInInspector]
	public int ownerID;

	[HideInInspector]
	public Vector3 target;

	[HideInInspector]
	public float speed;

	void Update()
	{
		transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
	}
}
