/*
 * Central game state: holds the chosen difficulty and turns it into AI stat, aim and speed
 * factors, hands out bullet and mob IDs, and tracks multiplayer bullets and mobs by string key. It
 * walks the upgrade tree, where each upgrade points to its parent by name, picks buffs, and
 * derives the experience curve from tiered level caps. Start launches endless one-second
 * coroutines: in single player one wakes only the AI near the player and another fills a ten-row
 * scoreboard; in multiplayer only the scoreboard runs, using the networked players.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;

public class GameController : MonoBehaviour 
{
	#region MULTIPLAYER
	#region VARIABLES
	/// <summary>
	/// Separate multiplayer counter; GetNextMultiplayerBulletID pre-increments it, so the first ID
	/// it returns is 1.
	/// </summary>
	private int bullet_mob_counter_multi = 0;	
	#endregion

	#region PROPERTIES
	/// <summary>
	/// Bullets registered by AddBullet, keyed by the string the caller supplies.
	/// </summary>
	[HideInInspector]
	public Dictionary<string, BulletInfo> bulletsInRoom = new Dictionary<string, BulletInfo>();
	[HideInInspector]
	public Dictionary<string, MobInfo> mobsInRoom = new Dictionary<string, MobInfo>();
	/// <summary>
	/// Holds the GameObjects of both bullets and mobs under the same keys, so DisableBullet can
	/// deactivate either kind with one lookup.
	/// </summary>
	[HideInInspector]
	public Dictionary<string, GameObject> bulletsAndMobsInRoom = new Dictionary<string, GameObject>();
	#endregion
	#endregion
	#region VARIABLES
	/// <summary>
	/// 99 at the start, because enemies are created first starting from ID 100.
	/// </summary>
	private int bullet_mob_counter = 99;

	/// <summary>
	/// Custom levels with max exp for that level.
	/// </summary>
	private CustomLevel[] customLevels = new CustomLevel[]
	{
		new CustomLevel(9, 250),
		new CustomLevel(19, 1500),
		new CustomLevel(29, 5000),
		new CustomLevel(39, 10000),
		new CustomLevel(49, 20000),
		new CustomLevel(59, 35000),
		new CustomLevel(69, 60000),
	};

	/// <summary>
	/// Basic upgrades
	/// </summary>
	public BaseUpgrade[] baseUpgrades;

	/// <summary>
	/// The maximum upgrade stats.
	/// </summary>
	[HideInInspector]
	public int maxUpgradeStats = 5;

	/// <summary>
	/// Available buffs
	/// </summary>
	public BuffInfo[] buffs;

	/// <summary>
	/// Found by tag in Start and used only in single player by the AI coroutines.
	/// </summary>
	private AIEnemies_Manager aiEnemies_Manager;
	private string currentDifficulty;
	private string currentDifficultyUI;
	/// <summary>
	/// Guards the increment and read of bullet_mob_counter in GetNextBulletID.
	/// </summary>
	private Object lockOBJ = new Object();
	/// <summary>
	/// One cached one-second wait shared by all three refresh coroutines instead of allocating a
	/// new one per tick.
	/// </summary>
	private WaitForSeconds wait_1 = new WaitForSeconds(1.0f);
	/// <summary>
	/// RefreshAI thresholds: AI within minDistance always play, AI within maxDistance play while
	/// fewer than maxAI have been enabled, and minAI forces that many nearest AI on.
	/// </summary>
	private float minDistance			= 30.0f;
	private float maxDistance			= 50.0f;
	private int maxAI					= 5;
	private int minAI					= 0;
	/// <summary>
	/// Last known player position; kept when the player is destroyed so RefreshAI still has a point
	/// to sort by.
	/// </summary>
	private Vector3 targetPos			= Vector3.zero;
	#endregion

	#region UI
	[Header("UI")]
	public TextMeshProUGUI[] playersTexts;
	#endregion

	#region VALUES
	[Header("VALUES")]
	public float shootY;
	public float huntDistance;
	public float shapeDistance;
	public LayerMask shapesLayer;
	#endregion

	#region PLAYER VALUES
	[Header("Player Values")]
	public Transform player;
	public AllReferencesManager playerReferencesManager;
	#endregion

	#region AI ENEMIES
	[HideInInspector]
	public Transform[] Enemies;
	#endregion

	#region OTHERS
	[HideInInspector]
	public float hittedMaxLevelTime;
	[HideInInspector]
	public BaseUpgrade tutorialUpgrade;
	#endregion

	#region BUILD IN FUNCTIONS
	/// <summary>
	/// baseUpgrades is assigned in the inspector, so the tutorial upgrade root can be resolved as
	/// early as Awake; the player starts inactive.
	/// </summary>
	void Awake()
	{
		currentDifficulty = PlayerPrefs_Saves.LoadDifficulty();
		currentDifficultyUI = currentDifficulty;
		player.gameObject.SetActive(false);
		tutorialUpgrade = GetFirstUpgrade();
	}

	/// <summary>
	/// Coroutines are started by name. Single player needs a tagged AIEnemies_Manager before the AI
	/// coroutines run, as both read its EnemiesAI table.
	/// </summary>
	void Start()
	{
		if(!AllReferencesManager.isMulti)
		{
			aiEnemies_Manager = GameObject.FindGameObjectWithTag("AIEnemies_Manager").GetComponent<AIEnemies_Manager>();
			StartCoroutine("RefreshScores_AI");
			StartCoroutine("RefreshAI");
		}
		else 
		{
			StartCoroutine("RefreshScores_Multi");
		}
	}
	#endregion

	#region CUSTOM FUNCTIONS
	public void HittedMaxLevel(bool hitted)
	{
		if(hitted)
		{
			hittedMaxLevelTime = Time.time;
		} 
		else 
		{
			hittedMaxLevelTime = 0;
		}
	}

	#region BULLETS & MOBS - UNIQUE ID
	/// <summary>
	/// The counter starts at 99, so the first ID is 100. In multiplayer the local player ID and
	/// counter are joined as decimal text, e.g. player 3 with counter 100 gives 3100;
	/// Convert.ToInt32 throws OverflowException if the joined digits exceed Int32.MaxValue.
	/// </summary>
	public int GetNextBulletID()
	{
		lock (lockOBJ) 
		{
			bullet_mob_counter++;

			if(AllReferencesManager.isMulti) 
			{
				return System.Convert.ToInt32(string.Format("{0}{1}", NetworkUtils.localPlayerID, bullet_mob_counter));
			} 
			else 
			{
				return bullet_mob_counter;
			}
		}
	}
	#endregion

	#region MULTIPLAYER SPECIFICAL
	public int GetNextMultiplayerBulletID()
	{
		return bullet_mob_counter_multi += 1;
	}

	/// <summary>
	/// A key already present in bulletsInRoom is ignored. The combined map is not checked first,
	/// and Dictionary.Add throws ArgumentException if a mob already holds the same key there.
	/// </summary>
	public void AddBullet(string key, BulletInfo value)
	{
		if(!bulletsInRoom.ContainsKey(key)) 
		{
			bulletsInRoom.Add(key, value);
			lock (bulletsAndMobsInRoom) 
			{
				bulletsAndMobsInRoom.Add(key, value.gameObject);
			}
		}
	}

	/// <summary>
	/// Duplicate keys are ignored in both maps, so calling it twice for one mob is harmless.
	/// </summary>
	public void AddMob(string key, MobInfo value)
	{
		if(!mobsInRoom.ContainsKey(key)) 
		{
			mobsInRoom.Add(key, value);

			if(!bulletsAndMobsInRoom.ContainsKey(key)) 
			{
				lock (bulletsAndMobsInRoom) 
				{
					bulletsAndMobsInRoom.Add(key, value.gameObject);					
				}
			}
		}
	}

	/// <summary>
	/// The key may be a map key or a bullet's numeric ID as text; when it is not a map key, the
	/// bullet whose ID matches is looked up and its map key used instead.
	/// </summary>
	public void DisableBullet(string key)
	{
		if(!bulletsAndMobsInRoom.ContainsKey(key)) 
		{
			// int.Parse throws FormatException if a non-numeric key misses the map.
			int id = int.Parse(key);

			foreach (KeyValuePair<string, BulletInfo> pair in bulletsInRoom) 
			{
				if(pair.Value.ID == id) 
				{
					key = pair.Key;
					break;
				}
			}
		}

		if(bulletsAndMobsInRoom.ContainsKey(key)) 
		{			
			bulletsAndMobsInRoom[key].SetActive(false);
		} 
		else 
		{
			DebugCanvas.Log("GameController DisableBullet does not contail key");
		}
	}
		
	public void SetDifficulty(string difficulty)
	{
		currentDifficulty = difficulty;
	}

	/// <summary>
	/// Stat multiplier for AI by difficulty: 0.75, 1.0 or 1.25; any other string falls back to 1.0.
	/// </summary>
	public float GetDifficulty_StatsMultiplayer()
	{
		float newStat = 1.0f;

		if(currentDifficulty == Difficutly.BEGINNER)
		{		
			newStat = 0.75f;
		}
		else if(currentDifficulty == Difficutly.INTERMEDIATE)
		{
			newStat = 1.0f;
		}
		else if(currentDifficulty == Difficutly.RANKED)
		{
			newStat = 1.25f;
		}

		return newStat;
	}

	/// <summary>
	/// Random yaw error added to AI aim: up to ±20° on beginner, ±10° on intermediate, none on
	/// ranked or an unknown difficulty.
	/// </summary>
	public Quaternion GetDifficulty_RandomLookDir()
	{
		Vector3 randomDir = Vector3.zero;

		if(currentDifficulty == Difficutly.BEGINNER)
		{
			randomDir = new Vector3(0, Random.Range(-20.0f, 20.0f), 0);
		}
		else if(currentDifficulty == Difficutly.INTERMEDIATE)
		{
			randomDir = new Vector3(0, Random.Range(-10.0f, 10.0f), 0);
		}
		else if(currentDifficulty == Difficutly.RANKED)
		{
			randomDir = Vector3.zero;
		}

		return Quaternion.Euler(randomDir);
	}

	/// <summary>
	/// Closer targets get faster AI on the easier levels; e.g. intermediate at distance 15 falls in
	/// the ≤20 band and returns 0.6. Ranked and unknown difficulties return 1.0.
	/// </summary>
	public float GetDifficulty_RunSpeedMultiplier(float distance)
	{
		float multiplier = 1.0f;

		if(currentDifficulty == Difficutly.BEGINNER)
		{
			if(distance <= 12) 
			{
				multiplier = 0.7f;
			} 
			else 
			{
				multiplier = 0.5f;
			}
		} 
		else if(currentDifficulty == Difficutly.INTERMEDIATE)
		{
			if(distance <= 6) 
			{
				multiplier = 0.8f;
			} 
			else if(distance <= 12)
			{
				multiplier = 0.7f;
			}
			else if(distance <= 20)
			{
				multiplier = 0.6f;
			}
			else 
			{
				multiplier = 0.5f;
			}
		}
		else if(currentDifficulty == Difficutly.RANKED)
		{
			return multiplier = 1.0f;
		}

		return multiplier;
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so intermediate gives 0–2 and ranked 0–4
	/// with maxUpgradeStats 5; beginner stays 0.
	/// </summary>
	public int GetDifficulty_StatsUpgradeLevel()
	{
		int newStatUpgradeLevel = 0;

		if(currentDifficulty == Difficutly.INTERMEDIATE)
		{			
			newStatUpgradeLevel = Random.Range(0, 3);
		}
		else if(currentDifficulty == Difficutly.RANKED)
		{
			newStatUpgradeLevel = Random.Range(0, maxUpgradeStats);
		}

		return newStatUpgradeLevel;
	}

	/// <summary>
	/// The gameplay difficulty and the UI label are stored separately, so SetDifficulty can change
	/// behaviour without changing what ReturnDifficultyUI shows.
	/// </summary>
	public string ReturnDifficulty()
	{
		return currentDifficulty;
	}

	public string ReturnDifficultyUI()
	{
		return currentDifficultyUI;
	}

	public void SetDifficultyUI(string difficultyUI)
	{
		currentDifficultyUI = difficultyUI;
	}
	#endregion

	#region BASE UPGRADE
	/// <summary>
	/// The root upgrade is the one whose parent is the empty string; a null parent does not match.
	/// With no root, element 0 is returned, which throws on an empty array.
	/// </summary>
	public BaseUpgrade GetFirstUpgrade()
	{
		for(int i = 0; i < baseUpgrades.Length; i++) 
		{
			if(baseUpgrades[i].parent == string.Empty) 
			{
				return baseUpgrades[i];
			}
		}

		return baseUpgrades[0];
	}

	/// <summary>
	/// Children are the upgrades whose parent equals bu's name; a leaf returns null. bu must be
	/// non-null, since its name is read without a check.
	/// </summary>
	public BaseUpgrade GetRandomUpgrade(BaseUpgrade bu)
	{
		List<BaseUpgrade> buL = new List<BaseUpgrade>();
		string thisName = bu.name;

		for(int i = 0; i < baseUpgrades.Length; i++) 
		{
			if(baseUpgrades[i].parent == thisName) 
			{
				buL.Add(baseUpgrades[i]);
			}
		}

		if(buL.Count == 0) 
		{
			return null;
		} 
		else 
		{
			int random = Random.Range(0, buL.Count);
			return buL[random];
		}
	}

	/// <summary>
	/// Same child search as GetRandomUpgrade but returns all children: null for a null upgrade, an
	/// empty array for a leaf.
	/// </summary>
	public BaseUpgrade[] GetAvailableUpgrades(BaseUpgrade bu)
	{
		if(bu == null) 
		{
			return null;
		}

		List<BaseUpgrade> buL = new List<BaseUpgrade>();
		string thisName = bu.name;

		for(int i = 0; i < baseUpgrades.Length; i++) 
		{
			if(baseUpgrades[i].parent == thisName) 
			{
				buL.Add(baseUpgrades[i]);
			}
		}

		return buL.ToArray();
	}

	/// <summary>
	/// A root's empty parent name matches no upgrade name unless one is named empty, so a root
	/// normally gets null.
	/// </summary>
	public BaseUpgrade GetUpgradeParent(BaseUpgrade bu)
	{
		if(bu == null) 
		{
			return null;
		}

		string parentName = bu.parent;

		if(parentName == null) 
		{
			return null;
		}

		for(int i = 0; i < baseUpgrades.Length; i++) 
		{
			if(baseUpgrades[i].name == parentName) 
			{
				return baseUpgrades[i];
			}
		}

		return null;
	}

	/// <summary>
	/// First upgrade whose name matches exactly; a miss is logged and yields null.
	/// </summary>
	public BaseUpgrade GetUpgradeByName(string name)
	{
		for(int i = 0; i < baseUpgrades.Length; i++) 
		{
			if(baseUpgrades[i].name.Equals(name))
			{
				return baseUpgrades[i];
			}
		}

		DebugCanvas.Log("GetUpgradeByName IS NULL");
		return null;
	}
	#endregion

	#region BUFFS
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so every index can be drawn; an empty buffs
	/// array throws.
	/// </summary>
	public BuffInfo GetRandomBuff()
	{
		return buffs[Random.Range(0, buffs.Length)];
	}

	public BuffInfo[] GetAvailableBuffs()
	{
		return buffs;
	}

	/// <summary>
	/// Linear search on ID; null when no buff has that ID.
	/// </summary>
	public BuffInfo GetBuffByID(int ID)
	{
		for(int i = 0; i < buffs.Length; i++) 
		{
			if(buffs[i].ID == ID) 
			{
				return buffs[i];
			}
		}

		return null;
	}
	#endregion

	#region CALCULATE EXP
	/// <summary>
	/// Experience needed for one level. customLevels holds cumulative exp at each tier's top level;
	/// within a tier the cost rises linearly so the tier's levels add up to its exp gap. Level 15:
	/// tier cap 19, previous cap 9 with 250, gap 1250 over 10 levels, step 1250/55≈22.73, result
	/// 22.73×6≈136.4.
	/// </summary>
	public float ExpPerLevel(int level)
	{
		CustomLevel cl = customLevels[0];
		int index = 0;

		// The first tier whose cap is at least the level wins. Above level 69 no tier matches, so
		// the first tier is kept and level 70 gives 250/45×70≈388.9.
		for(int i = 0; i < customLevels.Length; i++) 
		{
			if(level <= customLevels[i].level) 
			{
				index = i;
				cl = customLevels[i];
				break;
			}
		}

		float exp = 0.0f;
		int tempLevel = 0;

		// For every tier after the first, subtract the previous cap so step and offset are
		// measured from the tier's start.
		if(index > 0) 
		{
			exp += customLevels[index - 1].exp;
			tempLevel += customLevels[index - 1].level;
		}

		float newExp = cl.exp - exp;
		int newLevel = cl.level - tempLevel;
		float magic = GetMagicNumber(newLevel, newExp);

		// Level 0 returns 0, and a tier's top level gets the largest step, magic×n.
		return magic * (level - tempLevel);
	}

	/// <summary>
	/// Divides exp by the triangular number n(n+1)/2, so steps 1..n times the result add up to exp;
	/// e.g. (10, 1250) gives 1250/55.
	/// </summary>
	float GetMagicNumber(int level, float exp)
	{
		return (exp / (((level / 2.0f) * (level + 1))));
	}
		
	/// <summary>
	/// Adds the costs of levels 0 to level−1, so the total at each tier boundary equals that tier's
	/// exp: level 10 gives 250/45×45 = 250, level 20 gives 1500.
	/// </summary>
	public float GetTotalExpForLevel(int level)
	{
		float total = 0.0f;

		for(int i = 0; i < level; i++) 
		{
			total += ExpPerLevel(i);
		}

		return total;
	}

	/// <summary>
	/// One tier: level is the tier's highest level and exp the total experience reached at that
	/// level.
	/// </summary>
	public class CustomLevel
	{
		public int level;
		public float exp;

		public CustomLevel(int level, float exp)
		{
			this.level = level;
			this.exp = exp;
		}
	}		
	#endregion

	#region CORUTINES
	/// <summary>
	/// Once per second wakes the AI nearest the player and idles the rest; each AI is enabled in
	/// ascending distance order.
	/// </summary>
	IEnumerator RefreshAI()
	{
		while (true) 
		{
			yield return wait_1;

			if(player != null) 
			{
				targetPos = player.position;
			}
				
			// Distances are computed twice per AI, once for the sort and once in the loop.
			var items = from pair in aiEnemies_Manager.EnemiesAI
				orderby Vector3.Distance(pair.Value.referencesManager.thisTr.position, targetPos) ascending
					select pair;

			int counter = 0;

			foreach (KeyValuePair<string, AIMovement> pair in items) 
			{
				AIMovement aimove = pair.Value;
				float dist = Vector3.Distance(aimove.referencesManager.thisTr.position, targetPos);

				// E.g. AI at 10, 20, 35, 40, 45, 55: the first two are within 30, then 35, 40 and
				// 45 raise the count to 5, and 55 is beyond 50 and idles. Any number within 30
				// play even past the cap of 5.
				if(dist <= minDistance 
					|| (dist <= maxDistance && counter < maxAI)
					|| counter < minAI)
				{
					aimove.canPlay = true;
					counter += 1;
				} 
				else 
				{
					aimove.canPlay = false;
				}
			}
		}
	}

	/// <summary>
	/// Once per second writes a ten-row scoreboard: AI sorted by exp descending, with the player
	/// inserted before the first AI whose exp is not above theirs, so ties favour the player.
	/// playersTexts must have at least ten entries.
	/// </summary>
	IEnumerator RefreshScores_AI()
	{
		while (true) 
		{
			yield return wait_1;

			var items = from pair in aiEnemies_Manager.EnemiesAI
				orderby pair.Value.referencesManager.upgradeManager.exp descending
					select pair;

			float playerScore = playerReferencesManager.upgradeManager.exp;
			int counter = 0;
			bool playerAdded = false;

			foreach (KeyValuePair<string, AIMovement> pair in items) 
			{
				AIMovement aimove = pair.Value;

				// E.g. AI at 500, 300 and 100 with the player at 300 gives rows AI 500, player, AI
				// 300, AI 100, then six empty rows.
				if(playerScore >= aimove.referencesManager.upgradeManager.exp 
					&& !playerAdded) 
				{
					playerAdded = true;
					playersTexts[counter].text = playerReferencesManager.playerMovement.displayName + " [" + PrettyScore.BeautifyScore(playerScore) + "]";
					counter += 1;

					if(counter >= 10) 
					{
						break;
					}
				}

				playersTexts[counter].text = aimove.displayName + " [" + PrettyScore.BeautifyScore(aimove.referencesManager.upgradeManager.exp) + "]";
				counter += 1;

				if(counter >= 10) 
				{
					break;
				}
			}

			// If the player trails every listed AI, or there is no AI, they go last while a row is
			// free; if ten AI already fill the board the player is not shown.
			if(!playerAdded && counter < 10) 
			{
				playersTexts[counter].text = playerReferencesManager.playerMovement.displayName + " [" + PrettyScore.BeautifyScore(playerScore) + "]";
				counter += 1;
			}

			// Rows not written this tick are blanked so names from a longer earlier list do not
			// linger.
			for(int i = counter; i < 10; i++) 
			{
				playersTexts[i].text = string.Empty;
			}
		}
	}
	#endregion
	#endregion

	#region MULTIPLAYER
	#region CORUTINES
	/// <summary>
	/// Multiplayer version of the scoreboard: same ranking and tie rule, with the local name from
	/// NetworkUtils and the others from PlayersInRoom.
	/// </summary>
	IEnumerator RefreshScores_Multi()
	{
		while(true) 
		{
			yield return wait_1;

			var items = from pair in NetworkUtils.PlayersInRoom
				orderby pair.Value.referencesManager.upgradeManager.exp descending
					select pair;

			float playerScore = playerReferencesManager.upgradeManager.exp;
			int counter = 0;
			bool playerAdded = false;

			foreach (KeyValuePair<int, PlayerInfo> pair in items) 
			{
				PlayerInfo playerIn = pair.Value;

				if(!playerAdded 
					&& playerScore >= playerIn.referencesManager.upgradeManager.exp) 
				{
					playerAdded = true;
					playersTexts[counter].text = NetworkUtils.localPlayerName + " [" + PrettyScore.BeautifyScore(playerScore) + "]";
					counter += 1;
					
					if(counter >= 10) 
					{
						break;
					}
				}

				playersTexts[counter].text = playerIn.displayName + " [" + PrettyScore.BeautifyScore(playerIn.referencesManager.upgradeManager.exp) + "]";
				counter += 1;

				if(counter >= 10) 
				{
					break;
				}
			}
				
			if(!playerAdded && counter < 10) 
			{
				playersTexts[counter].text = NetworkUtils.localPlayerName + " [" + PrettyScore.BeautifyScore(playerScore) + "]";
				counter += 1;
			}

			for(int i = counter; i < 10; i++) 
			{
				playersTexts[i].text = string.Empty;
			}
		}
	}
	#endregion
	#endregion
}
