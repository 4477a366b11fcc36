/*
 * Scales the floor, fences it with four walls and exposes the area where things may spawn. All of
 * this is built once in Awake, so ReturnLevelBounds is valid only after Awake runs. Spawn code
 * picks random points inside those bounds and rejects any that overlap spawnMask. Names are handed
 * out from a static pool, and each one is removed until it is returned.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameValues_Manager : MonoBehaviour
{
	[Header("Values")]
	public Transform floor;

	public GameObject wall;

	public float floorSize;

	public float heightSpawn;

	public LayerMask spawnMask;

	private float offset = 1f;

	private Vector3 Bounds;

	private Vector3 SpawnBounds;

	private Vector3 LevelSize;

	/// <summary>
	/// Because it is static, the pool is shared by every instance and keeps its changes across
	/// scene loads.
	/// </summary>
	public static List<string> Names = new List<string>
	{
		"Johny Hou", "Fonat", "Hi", "Come And Get Me", "Ha Ha Ha", "Jeny 2000", "Power Gun", "Soldier Pro", "Pro Guns", "Andy",
		"Tony Ty", "NoN33d", "Diamond Power", "How Oh", "Boom Boom", "Ja Ja Ja", "Hello!!!", "What", "Lucky Boy", "Bolt",
		"Counter", "Apiko", "Herta", "Lambodi", "MbaM", "Ch1cken", "Smart", "Sm4arto", "You Lose I Win", "Booom",
		"James", "Hooba", "PRO", "Team = Spin", "Dark Power", "asd", "Dafuq", "GOD", "team bro", "lalalal",
		"Little Bee", "Tank", "qwesdfui", "no ks!", "trump", "obama", "putin", "USA", "Jack", "Luci",
		"Go Go", "Montana2000", "Bemba", "Liong5k", "Jou", "Jo Jo", "Mouaaa", "123456", "Fish", "Blue",
		"chios", "go or dont go", "Boom Boom", "I am super", "Bat", "Greek Power", "Snow", "Black", "Sun", "Solar Sytem ",
		"2017", "Loading", "Fast Guns", "IP", "Geni 1986", "Java", "home alone", "Gr8", "Sniperrrr", "Super girl",
		"Im the top", "Dark power", "Extreme", "Biker", "gamer", "newbie", "dont kill me please", "overloard!!", "YOLO", "zero time",
		"plzzzzz", "BRAZIL", "br", "afk", "dont know"
	};

	public PlayerMovement playerMovement { get; set; }

	private void Awake()
	{
		SetLevelBounds();
	}

	/// <summary>
	/// Makes a single random try: it returns false when a box of half-size 5 around the spot
	/// touches spawnMask. The player is moved even when the result is false, so callers must retry
	/// until it returns true.
	/// </summary>
	public bool SetPlayer(GameObject player)
	{
		playerMovement = player.GetComponent<PlayerMovement>();
		float x = Random.Range(-ReturnLevelBounds().x, ReturnLevelBounds().x);
		float z = Random.Range(-ReturnLevelBounds().z, ReturnLevelBounds().z);
		player.transform.position = new Vector3(x, heightSpawn, z);
		if (Physics.CheckBox(player.transform.position, Vector3.one * 5f, Quaternion.identity, spawnMask, QueryTriggerInteraction.Collide))
		{
			return false;
		}
		return true;
	}

	public Vector3 ReturnLevelBounds()
	{
		return SpawnBounds;
	}

	private void SetLevelBounds()
	{
		float cornerOverlap = 4f;
		floor.localScale = new Vector3(floorSize, floorSize, 1f);
		MeshRenderer floorRenderer = floor.GetComponent<MeshRenderer>();
		// Extents are half the floor's world size, and SpawnBounds trims offset from each side.
		// For example, extents of 50 give spawn x and z between -49 and 49.
		Bounds = floorRenderer.bounds.extents;
		SpawnBounds = Bounds - new Vector3(offset, 0f, offset);
		LevelSize = new Vector3(floorSize, 0f, floorSize);
		GameObject leftWall = Instantiate(wall);
		leftWall.name = "Left Wall";
		leftWall.transform.SetParent(floor.transform.parent);
		// The side walls are 2 thick and centred 1 beyond the floor edge. They run cornerOverlap
		// longer than the floor so they cover the corners, while the top and bottom walls span
		// only the floor width.
		leftWall.transform.localScale = new Vector3(2f, 1f, LevelSize.z + cornerOverlap);
		leftWall.transform.position = new Vector3(-Bounds.x - leftWall.transform.localScale.x / 2f, 0f, 0f);
		leftWall.transform.Find("Quad_Left").gameObject.SetActive(true);
		GameObject rightWall = Instantiate(wall);
		rightWall.name = "Right Wall";
		rightWall.transform.SetParent(floor.transform.parent);
		rightWall.transform.localScale = new Vector3(2f, 1f, LevelSize.z + cornerOverlap);
		rightWall.transform.position = new Vector3(Bounds.x + rightWall.transform.localScale.x / 2f, 0f, 0f);
		rightWall.transform.Find("Quad_Right").gameObject.SetActive(true);
		GameObject topWall = Instantiate(wall);
		topWall.name = "Top Wall";
		topWall.transform.SetParent(floor.transform.parent);
		topWall.transform.localScale = new Vector3(LevelSize.x, 1f, 2f);
		topWall.transform.position = new Vector3(0f, 0f, Bounds.z + topWall.transform.localScale.z / 2f);
		topWall.transform.Find("Quad_Top").gameObject.SetActive(true);
		GameObject bottomWall = Instantiate(wall);
		bottomWall.name = "Bottom Wall";
		bottomWall.transform.SetParent(floor.transform.parent);
		bottomWall.transform.localScale = new Vector3(LevelSize.x, 1f, 2f);
		bottomWall.transform.position = new Vector3(0f, 0f, -Bounds.z - bottomWall.transform.localScale.z / 2f);
		bottomWall.transform.Find("Quad_Bottom").gameObject.SetActive(true);
	}

	/// <summary>
	/// A non-null previous name goes back into the pool before the draw, and the drawn name is then
	/// removed, so it cannot come out again until it is returned. Remove drops only one copy, so a
	/// name listed twice can be handed out twice. An empty pool with no name to return makes
	/// Names[0] throw.
	/// </summary>
	public string GetName(string previousName)
	{
		if (previousName != null)
		{
			Names.Add(previousName);
		}
		string newName = Names[Random.Range(0, Names.Count)];
		Names.Remove(newName);
		return newName;
	}
}
