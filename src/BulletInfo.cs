/*
 * Holds the bullet id that the server gave when it was spawned.
 */
using UnityEngine;

public class BulletInfo : MonoBehaviour
{
	[HideInInspector]
	public int ID;
}
