/*
 * Carries the network side of the multiplayer game. Start places the local player, switches it on
 * and calls messageHandler.Begin. After that, the Send_ methods pack values into an SFSObject and
 * send them as extension requests, and the Receive_ methods take values that are already unpacked
 * and change the scene. Players are found through GetPlayer by id, and shapes and diamonds by
 * their id as a string key. Bullets and mobs are registered with GameController under their names,
 * which are their ids. Each Receive_ method that looks up a player, shape or diamond does nothing
 * when it is not found.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

/// <summary>
/// Starts the multiplayer game, sends the client's requests to the server and applies the
/// server's messages, handed on by MessageHandler, to the scene.
/// </summary>
public class MultiplayerController : MonoBehaviour
{
	[Header("References")]
	public GameController gc;

	public MessageHandler messageHandler;

	public GameValues_Manager gameValues_Manager;

	public Shapes_Manager shapes_Manager;

	public Diamonds_Manager diamonds_Manager;

	public Particles_Manager particles_Manager;

	[Header("Prefabs")]
	public GameObject enemyPlayer;

	public GameObject bullet;

	/// <summary>
	/// Indexed by the server's MOB.TYPE.
	/// </summary>
	public GameObject[] mobs;

	/// <summary>
	/// SetPlayer is retried with no limit until it returns true, so this frame blocks until a spot
	/// is found. Only then is the player switched on and the handler started.
	/// </summary>
	void Start()
	{
		GameObject player = gc.player.gameObject;
		while (!gameValues_Manager.SetPlayer(player))
		{
		}
		// GameController.Awake switched the player off.
		player.SetActive(true);
		messageHandler.Begin();
	}

	#region SEND
	/// <summary>
	/// Only x and z of the position are sent; the height is left out.
	/// </summary>
	public void Send_UserJoined(string name, Vector3 position, float rotationY, int exp, string parentUpgrade, int buffId, string bodyName, int stars)
	{
		ISFSObject objOut = SFSObject.NewInstance();
		objOut.PutUtfString("NAME", name);
		objOut.PutFloat("POSX", position.x);
		objOut.PutFloat("POSZ", position.z);
		objOut.PutFloat("ROTY", rotationY);
		objOut.PutInt("EXP", exp);
		objOut.PutUtfString("UPGRADE.NAME", parentUpgrade);
		objOut.PutInt("BUFF.ID", buffId);
		objOut.PutUtfString("BODY.NAME", bodyName);
		objOut.PutInt("STARS", stars);
		NetworkUtils.connection.Send(new ExtensionRequest("USER.JOINED", objOut));
	}

	public void Send_DisableBullet(int id)
	{
		ISFSObject objOut = SFSObject.NewInstance();
		objOut.PutInt("BULLET.ID", id);
		NetworkUtils.connection.Send(new ExtensionRequest("DISABLE.BULLET", objOut));
	}
	#endregion

	#region RECEIVE
	/// <summary>
	/// The local player for its own id, else the room's player; null for an id that is not there.
	/// </summary>
	private AllReferencesManager GetPlayer(int id)
	{
		// The local id is checked first, so a PlayersInRoom entry under the local id would never
		// be returned.
		if (id == NetworkUtils.localPlayerID)
		{
			return gc.playerReferencesManager;
		}
		PlayerInfo playerInfo;
		return NetworkUtils.PlayersInRoom.TryGetValue(id, out playerInfo) ? playerInfo.referencesManager : null;
	}

	/// <summary>
	/// The body name chooses the enemy's art, which is a blank placeholder here.
	/// </summary>
	public void Receive_AddEnemie(int id, string name, Vector3 position, Vector3 rotation, float healthPercent, int exp, bool isProtected, string upgradeName, int buffId, string bodyName, int stars)
	{
		GameObject enemy = Instantiate(enemyPlayer, position, Quaternion.Euler(rotation));
		enemy.name = id + string.Empty;
		AllReferencesManager referencesManager = enemy.GetComponent<AllReferencesManager>();
		referencesManager.upgradeManager.exp = exp;
		referencesManager.statsManager.stars = stars;
		// Health is maxHealth times the server percent; with GameScene's maxHealth of 100, a
		// percent of 0.8 gives 80.
		referencesManager.statsManager.health = referencesManager.statsManager.maxHealth * healthPercent;
		referencesManager.upgradeManager.SetBaseUpgrade(gc.GetUpgradeByName(upgradeName));
		referencesManager.upgradeManager.SetBuff(gc.GetBuffByID(buffId));
		// The copy is switched on before protection starts and before it joins the room.
		enemy.SetActive(true);
		if (isProtected)
		{
			referencesManager.protection_Manager.StartProtection();
		}
		PlayerInfo playerInfo = new PlayerInfo();
		playerInfo.referencesManager = referencesManager;
		playerInfo.displayName = name;
		// Dictionary.Add throws for an id already in the room, which leaves the new copy in the
		// scene but unregistered.
		NetworkUtils.PlayersInRoom.Add(id, playerInfo);
	}

	public void Receive_RemoveEnemie(int id)
	{
		PlayerInfo playerInfo;
		if (NetworkUtils.PlayersInRoom.TryGetValue(id, out playerInfo))
		{
			// Destroy takes effect at the end of the frame, but the entry is removed right away,
			// so GetPlayer stops finding it at once.
			Destroy(playerInfo.referencesManager.gameObject);
			NetworkUtils.PlayersInRoom.Remove(id);
		}
	}

	public void Receive_UpdateEnemiePosition(int id, Vector3 position, Vector3 rotation)
	{
		AllReferencesManager referencesManager = GetPlayer(id);
		if (referencesManager != null)
		{
			// Through GetPlayer, the local id lands here too, so this can move the local player.
			referencesManager.thisTr.position = position;
			referencesManager.thisTr.rotation = Quaternion.Euler(rotation);
		}
	}

	public void Receive_UpdateEnemieInfo(int id, float healthPercent, int exp, bool isProtected)
	{
		AllReferencesManager referencesManager = GetPlayer(id);
		if (referencesManager == null)
		{
			return;
		}
		referencesManager.statsManager.health = referencesManager.statsManager.maxHealth * healthPercent;
		referencesManager.upgradeManager.exp = exp;
		// Protection changes only when the flag differs from the current state, so a repeated true
		// does not restart it.
		if (isProtected && !referencesManager.protection_Manager.isProtected)
		{
			referencesManager.protection_Manager.StartProtection();
		}
		else if (!isProtected && referencesManager.protection_Manager.isProtected)
		{
			referencesManager.protection_Manager.StopProtection();
		}
	}

	public void Receive_SpawnBullet(int ownerId, int bulletId, Vector3 position, Quaternion rotation, float speed, Vector3 scale)
	{
		AllReferencesManager owner = GetPlayer(ownerId);
		if (owner == null)
		{
			return;
		}
		GameObject newBullet = Instantiate(bullet, position, rotation);
		// The name is the id as a string, so the key passed to gc.AddBullet matches what
		// Receive_DisableBullet looks up; for example, 2101 becomes "2101".
		newBullet.name = bulletId + string.Empty;
		newBullet.transform.localScale = scale;
		BulletMovement bulletMovement = newBullet.GetComponent<BulletMovement>();
		bulletMovement.ID = bulletId;
		bulletMovement.localReferencesManager = owner;
		BulletInfo bulletInfo = newBullet.GetComponent<BulletInfo>();
		bulletInfo.ID = bulletId;
		gc.AddBullet(newBullet.name, bulletInfo);
		newBullet.SetActive(true);
		// Begin is called after the bullet is switched on, and it takes the speed the server sent.
		newBullet.GetComponent<BulletMovement_Multiplayer>().Begin(speed);
	}

	public void Receive_DisableBullet(int bulletId)
	{
		gc.DisableBullet(bulletId + string.Empty);
	}

	public void Receive_ReceiveDamage(int senderId, int receiverId, float damage, Vector3 direction)
	{
		AllReferencesManager receiver = GetPlayer(receiverId);
		if (receiver != null)
		{
			// The damage is subtracted directly, and the direction is added to the position as
			// given, so (0, 0, -1) moves the receiver one unit along -z.
			receiver.statsManager.health -= damage;
			receiver.thisTr.position += direction;
		}
	}

	public void Receive_EnemyDied(int id)
	{
		AllReferencesManager referencesManager = GetPlayer(id);
		if (referencesManager != null)
		{
			// The player is switched off, not destroyed, so Receive_EnemyRespawn can switch the
			// same object back on; the particle plays at its last position.
			referencesManager.gameObject.SetActive(false);
			particles_Manager.PlayLoseParticle(referencesManager.thisTr.position);
		}
	}

	public void Receive_EnemyRespawn(int id, Vector3 position, Vector3 rotation, int exp, string upgradeName, int buffId)
	{
		AllReferencesManager referencesManager = GetPlayer(id);
		if (referencesManager == null)
		{
			return;
		}
		referencesManager.thisTr.position = position;
		referencesManager.thisTr.rotation = Quaternion.Euler(rotation);
		referencesManager.upgradeManager.exp = exp;
		referencesManager.upgradeManager.SetBaseUpgrade(gc.GetUpgradeByName(upgradeName));
		referencesManager.upgradeManager.SetBuff(gc.GetBuffByID(buffId));
		referencesManager.gameObject.SetActive(true);
	}

	public void Receive_EnemyUpgrade(int id, string upgradeName)
	{
		AllReferencesManager referencesManager = GetPlayer(id);
		if (referencesManager != null)
		{
			referencesManager.upgradeManager.SetBaseUpgrade(gc.GetUpgradeByName(upgradeName));
		}
	}

	public void Receive_EnemyBuff(int id, int buffId)
	{
		AllReferencesManager referencesManager = GetPlayer(id);
		if (referencesManager != null)
		{
			referencesManager.upgradeManager.SetBuff(gc.GetBuffByID(buffId));
		}
	}

	public void Receive_EnemySpawnMob(int id, int mobId, int mobType, Vector3 position)
	{
		if (GetPlayer(id) == null)
		{
			return;
		}
		// mobType indexes mobs directly, so a value outside the array throws. The target is set to
		// the spawn point and speed keeps its default, so the mob stays put until a target update
		// arrives.
		GameObject mob = Instantiate(mobs[mobType], position, Quaternion.identity);
		mob.name = mobId + string.Empty;
		MobInfo mobInfo = mob.GetComponent<MobInfo>();
		mobInfo.ownerID = id;
		mobInfo.target = position;
		gc.AddMob(mob.name, mobInfo);
		mob.SetActive(true);
	}

	public void Receive_EnemyUpdateMobTarget(int id, Vector3 position, float speed)
	{
		// Every mob of that owner gets the same target and speed.
		foreach (MobInfo mobInfo in gc.mobsInRoom.Values)
		{
			if (mobInfo.ownerID == id)
			{
				mobInfo.target = position;
				mobInfo.speed = speed;
			}
		}
	}

	public void Receive_EnemyStopShootingMobs(int id)
	{
		foreach (MobInfo mobInfo in gc.mobsInRoom.Values)
		{
			if (mobInfo.ownerID == id)
			{
				// The mobs are switched off but stay in mobsInRoom.
				mobInfo.gameObject.SetActive(false);
			}
		}
	}

	public void Receive_Exp(int exp)
	{
		// Adds to the local player's exp rather than replacing it.
		gc.playerReferencesManager.upgradeManager.exp += exp;
	}

	public void Receive_Diamond()
	{
		particles_Manager.PlayDiamondParticle(gc.playerReferencesManager.thisTr.position);
	}

	public void Receive_SpawnDiamond(int id, float x, float z)
	{
		ServerDiamond serverDiamond = new ServerDiamond();
		serverDiamond.ID = id;
		serverDiamond.x = x;
		serverDiamond.z = z;
		diamonds_Manager.MPInitDiamonds(serverDiamond);
	}

	public void Receive_ChangeDiamond(int id, float x, float z)
	{
		MPDiamondLogic diamondLogic;
		// Diamonds are keyed by their id as a string; an unknown id is ignored.
		if (diamonds_Manager.MPDiamondsLogic.TryGetValue(id + string.Empty, out diamondLogic))
		{
			diamondLogic.serverDiamond.x = x;
			diamondLogic.serverDiamond.z = z;
			diamondLogic.InitSetPosition();
		}
	}

	public void Receive_SpawnShape(int id, int shapeType, float x, float z)
	{
		ServerShape serverShape = new ServerShape();
		serverShape.ID = id;
		// The int is cast to Shapes without a range check.
		serverShape.shapeType = (Shapes)shapeType;
		serverShape.x = x;
		serverShape.z = z;
		// New shapes start at full health, 1.
		serverShape.healthPercent = 1f;
		shapes_Manager.MPInitSpawnShapes(serverShape);
	}

	public void Receive_ChangeShape(int id, float x, float z)
	{
		MPShapeTakeDamage shapeTakeDamage;
		if (shapes_Manager.MPShapesTakeDamage.TryGetValue(id + string.Empty, out shapeTakeDamage))
		{
			shapeTakeDamage.serverShape.x = x;
			shapeTakeDamage.serverShape.z = z;
			shapeTakeDamage.InitSetPosition();
		}
	}

	public void Receive_ChangeShapeHealth(int id, float healthPercent)
	{
		MPShapeTakeDamage shapeTakeDamage;
		if (shapes_Manager.MPShapesTakeDamage.TryGetValue(id + string.Empty, out shapeTakeDamage))
		{
			shapeTakeDamage.SetHealth(healthPercent);
		}
	}
	#endregion
}
