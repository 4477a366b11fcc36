using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the single-player bots and keeps them by object name.
/// </summary>
public class AIEnemies_Manager : MonoBehaviour
{
	private GameController gameController;

	private GameValues_Manager gameValues_Manager;

	public Dictionary<string, AIMovement> EnemiesAI = new Dictionary<string, AIMovement>();

	[Header("Values")]
	public GameObject EnemyAI;

	public int startAI;

	private void Awake()
	{
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		gameValues_Manager = GameObject.FindWithTag("GameValues_Manager").GetComponent<GameValues_Manager>();
		InitEnemies();
	}

	private void InitEnemies()
	{
		GameObject enemiesParent = new GameObject("Enemies Parent");
		for (int i = 0; i < startAI; i++)
		{
			GameObject enemy = Instantiate(EnemyAI);
			// The IDs from 100 up go to the bots, made before any bullet or mob.
			enemy.name = gameController.GetNextBulletID() + string.Empty;
			enemy.transform.SetParent(enemiesParent.transform);
			enemy.SetActive(false);
			AIMovement aiMovement = enemy.GetComponent<AIMovement>();
			aiMovement.displayName = gameValues_Manager.GetName(null);
			while (!gameValues_Manager.SetPlayer(enemy))
			{
			}
			enemy.SetActive(true);
			EnemiesAI.Add(enemy.name, aiMovement);
		}
	}
}
