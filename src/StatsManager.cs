using UnityEngine;

public class StatsManager : MonoBehaviour
{
	[Header("Values")]
	public float bulletSpeed;

	public int stars;

	public float maxHealth;

	public float health;
}
