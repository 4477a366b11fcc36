/*
 * Serializable record for one buff, holding its identifier, title, icon and type plus a set of
 * float stat fields editable in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class BuffInfo
{
	#region PROPERTIES
	public int ID;
	public string title;
	public Sprite sprite;
	public BuffType type;
	#endregion

	#region STATS
	[Header("STATS")]
	public float maxHealth;
	public float healthRegen;
	public float bodyDamange;
	public float bulletSpeed;
	public float bulletDamage;
	public float reload;
	public float movementSpeed;
	public float penetration;
	#endregion
}
