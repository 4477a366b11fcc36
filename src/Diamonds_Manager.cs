/*
 * Places collectible diamonds on the floor. In single-player scenes Awake builds startDiamond
 * copies, and SetDiamond scatters each one to a random free spot inside the spawn bounds read from
 * GameValues_Manager. In the scene named MultiplayerScene nothing is spawned at start;
 * MPInitDiamonds instead builds one diamond per ServerDiamond and indexes it by ID. The
 * GameValues_Manager lookup by tag in Awake must succeed before any of this runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Diamonds_Manager : MonoBehaviour
{
	private bool isMulti;

	private GameObject DiamondsParent;

	private GameValues_Manager gameValues_Manager;

	public Dictionary<string, MPDiamondLogic> MPDiamondsLogic = new Dictionary<string, MPDiamondLogic>();

	[Header("Values")]
	public GameObject Diamond;

	public GameObject MPDiamond;

	public int startDiamond;

	private void Awake()
	{
		DiamondsParent = new GameObject("Diamonds Parent");
		isMulti = SceneManager.GetActiveScene().name.Equals("MultiplayerScene");
		gameValues_Manager = GameObject.FindWithTag("GameValues_Manager").GetComponent<GameValues_Manager>();
		if (!isMulti)
		{
			InitDiamonds();
		}
	}

	private void InitDiamonds()
	{
		GameObject localDiamondsParent = new GameObject("Diamonds Parent");
		GameObject[] diamonds = new GameObject[startDiamond];
		for (int i = 0; i < startDiamond; i++)
		{
			GameObject diamond = Instantiate(Diamond);
			diamond.name = "Diamond_" + i;
			diamond.transform.SetParent(localDiamondsParent.transform);
			diamond.SetActive(false);
			diamonds[i] = diamond;
		}
		// Every copy is created inactive before any is placed, so unplaced copies have no active
		// collider for the overlap check in SetDiamond. Only diamonds that are already placed can
		// block a spot.
		for (int j = 0; j < startDiamond; j++)
		{
			SetDiamond(diamonds[j]);
		}
	}

	/// <summary>
	/// Retries with a new random spot until a 6-unit box at the spot overlaps nothing on spawnMask;
	/// it loops with no limit, so a floor with no free spot never returns.
	/// </summary>
	public void SetDiamond(GameObject diamond)
	{
		do
		{
			float x = Random.Range(-gameValues_Manager.ReturnLevelBounds().x, gameValues_Manager.ReturnLevelBounds().x);
			float y = diamond.transform.position.y;
			float z = Random.Range(-gameValues_Manager.ReturnLevelBounds().z, gameValues_Manager.ReturnLevelBounds().z);
			diamond.transform.position = new Vector3(x, y, z);
		}
		while (Physics.CheckBox(diamond.transform.position, Vector3.one * 3f, Quaternion.identity, gameValues_Manager.spawnMask, QueryTriggerInteraction.Collide));
		diamond.SetActive(true);
	}

	public void MPInitDiamonds(ServerDiamond serverDiamond)
	{
		GameObject diamond = Instantiate(MPDiamond);
		// The ID text becomes the dictionary key, so a repeated ID makes Add throw.
		diamond.name = serverDiamond.ID + string.Empty;
		diamond.transform.SetParent(DiamondsParent.transform);
		MPDiamondsLogic.Add(diamond.name, diamond.GetComponent<MPDiamondLogic>());
		MPDiamondsLogic[diamond.name].serverDiamond = serverDiamond;
		MPDiamondsLogic[diamond.name].InitSetPosition();
	}
}
