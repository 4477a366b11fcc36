/*
 * Builds a playable game scene entirely in code for one mode and keeps a reference to every part
 * it made, so a driver can read them afterwards. Build loads the named scene, has Fill create the
 * managers, the local player, the prefab templates and the UI, and finally switches the whole tree
 * on. Fill runs in a fixed order because later steps read fields that earlier steps set. Children
 * and Server are static helpers: the first reads the built hierarchy back, and the second feeds
 * server messages into the connection.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the scene that the engine would load (objects, tags, layers,
/// components, inspector values, and the prefabs as assets under an inactive holder), then
/// switches it on. Art is a blank placeholder.
/// </summary>
public class GameScene
{
	/// <summary>
	/// Shapes, diamonds and the bot template are put on this layer. GameValues_Manager.spawnMask is
	/// built from it as 1 &lt;&lt; 8 = 256, a mask with only this layer's bit set.
	/// </summary>
	public const int SpawnLayer = 8;

	/// <summary>
	/// Parent of every live object. It stays inactive while Fill runs, and Build switches it on.
	/// </summary>
	public GameObject root;
	/// <summary>
	/// Inactive holder for the templates that other code copies. Nothing here switches it on, so
	/// the templates' own scripts never run.
	/// </summary>
	public GameObject prefabs;
	public GameValues_Manager gameValues_Manager;
	public GameController gameController;
	public Audio_Manager audio_Manager;
	public Particles_Manager particles_Manager;
	public Shapes_Manager shapes_Manager;
	public Diamonds_Manager diamonds_Manager;
	/// <summary>
	/// Set only in the single-player scene.
	/// </summary>
	public AIEnemies_Manager aiEnemies_Manager;
	/// <summary>
	/// The local player's references, made by Player with isPlayer true.
	/// </summary>
	public AllReferencesManager player;
	public Game_Gui game_Gui;
	public GameUi_Manager gameUi_Manager;
	public PackagesManager packagesManager;
	/// <summary>
	/// One entry for each UpgradeType value from 0 to 7, set in BuildUi.
	/// </summary>
	public ClickableButton[] clickableButtons;
	public GameObject bulletPrefab;
	/// <summary>
	/// These three are set only for the multiplayer scene and stay null in single-player, which
	/// BuildUi checks.
	/// </summary>
	public MessageHandler messageHandler;
	public MultiplayerController multiplayerController;
	public MPUi_Manager mpUi_Manager;

	/// <summary>
	/// Creates a named object under parent; rect gives it a RectTransform for UI. SetParent with
	/// worldPositionStays false keeps the new object's identity local transform, so it sits at the
	/// parent's origin with unit scale.
	/// </summary>
	static GameObject Make(string name, Transform parent, bool rect = false)
	{
		GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// Template for something spawnable: it is on SpawnLayer, scaled by 2 on each axis, and gets
	/// the given component types in order. With no types it holds only a Transform.
	/// </summary>
	static GameObject Shape(string name, Transform parent, params Type[] components)
	{
		GameObject go = Make(name, parent);
		go.layer = SpawnLayer;
		go.transform.localScale = Vector3.one * 2f;
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	/// <summary>
	/// Makes three children, each with a ParticleSystem; for example, "ShapeParticle" gives
	/// ShapeParticle_0, ShapeParticle_1 and ShapeParticle_2.
	/// </summary>
	static GameObject[] Particles(string name, Transform parent)
	{
		GameObject[] list = new GameObject[3];
		for (int i = 0; i < list.Length; i++)
		{
			list[i] = Make(name + "_" + i, parent);
			list[i].AddComponent<ParticleSystem>();
		}
		return list;
	}

	/// <summary>
	/// Adds a Protection_Manager with a particle child and a text child; the text starts switched
	/// off.
	/// </summary>
	static Protection_Manager Protection(GameObject owner)
	{
		Protection_Manager protection = owner.AddComponent<Protection_Manager>();
		protection.neverDieParticle = Make("NeverDie Particle", owner.transform).AddComponent<ParticleSystem>();
		protection.neverDieText = Make("NeverDie Text", owner.transform).AddComponent<TextMeshPro>();
		protection.neverDieText.text = "PROTECTED";
		protection.neverDieText.gameObject.SetActive(false);
		return protection;
	}

	/// <summary>
	/// A player's parts, for the local player and the enemy and bot prefabs.
	/// </summary>
	AllReferencesManager Player(GameObject go, bool isPlayer)
	{
		AllReferencesManager references = go.AddComponent<AllReferencesManager>();
		references.isPlayer = isPlayer;
		references.statsManager = go.AddComponent<StatsManager>();
		references.statsManager.bulletSpeed = 20f;
		// Health starts equal to maxHealth, which is 100, so a server health percent p becomes 100
		// * p health, as in MultiplayerController.Receive_AddEnemie.
		references.statsManager.maxHealth = 100f;
		references.statsManager.health = 100f;
		references.upgradeManager = go.AddComponent<UpgradeManager>();
		references.upgradeManager.referencesManager = references;
		// gameController and multiplayerController are read from this instance's fields at call
		// time, so Player must run after they are assigned. In single-player,
		// multiplayerController is still null here.
		references.upgradeManager.gameController = gameController;
		references.playerMovement = go.AddComponent<PlayerMovement>();
		references.protection_Manager = Protection(go);
		references.multiplayerController = multiplayerController;
		return references;
	}

	static Button UiButton(string name, Transform parent)
	{
		return Make(name, parent, true).AddComponent<Button>();
	}

	/// <summary>
	/// Makes three 100x100 buttons. Each has a Button, an Image and a child named "Text" with a
	/// TextMeshProUGUI, which is the layout that Game_Gui.InitializeUpgradeButtons and
	/// InitializeBuffsButtons look up.
	/// </summary>
	static GameObject[] PanelButtons(string name, Transform parent)
	{
		GameObject[] list = new GameObject[3];
		for (int i = 0; i < list.Length; i++)
		{
			list[i] = Make(name + "_" + i, parent, true);
			((RectTransform)list[i].transform).sizeDelta = new Vector2(100f, 100f);
			list[i].AddComponent<Button>();
			list[i].AddComponent<Image>();
			Make("Text", list[i].transform, true).AddComponent<TextMeshProUGUI>();
		}
		return list;
	}

	/// <summary>
	/// The title is the name upper-cased with the invariant culture, so "Machine Gun" gives
	/// "MACHINE GUN". The parent names the node this one grows from.
	/// </summary>
	static BaseUpgrade Upgrade(string name, string parent)
	{
		return new BaseUpgrade { name = name, parent = parent, title = name.ToUpperInvariant(), sprite = new Sprite() };
	}

	/// <summary>
	/// Builds the single-player scene, or with multi the scene named "MultiplayerScene", and
	/// switches it on. NetworkUtils must be logged in before a multiplayer scene is built.
	/// </summary>
	public static GameScene Build(bool multi)
	{
		Engine.Reset();
		SceneManager.LoadScene(multi ? "MultiplayerScene" : "SinglePlayerScene");
		GameScene scene = new GameScene();
		scene.Fill(multi);
		// Switching the root on is what starts the Awake calls of the components below it, so it
		// must come after Fill.
		scene.root.SetActive(true);
		return scene;
	}

	void Fill(bool multi)
	{
		root = new GameObject("Scene");
		// Components added under the root while it is inactive hold their Awake until Build
		// switches it on; by then every reference below is set.
		root.SetActive(false);
		prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		Transform assets = prefabs.transform;

		// GameValues_Manager comes first: the others read its bounds in their Awake.
		GameObject level = Make("Level", root.transform);
		gameValues_Manager = Make("GameValues_Manager", root.transform).AddComponent<GameValues_Manager>();
		gameValues_Manager.gameObject.tag = "GameValues_Manager";
		gameValues_Manager.floor = Make("Floor", level.transform).transform;
		gameValues_Manager.floor.rotation = Quaternion.Euler(90f, 0f, 0f);
		gameValues_Manager.floor.gameObject.AddComponent<MeshRenderer>();
		gameValues_Manager.floorSize = 100f;
		gameValues_Manager.heightSpawn = 1f;
		gameValues_Manager.spawnMask = 1 << SpawnLayer;
		// Wall template whose four side quads all start switched off; Program later lists which
		// quads are on for each child of Level.
		gameValues_Manager.wall = Make("Wall", assets);
		foreach (string side in new[] { "Left", "Right", "Top", "Bottom" })
		{
			Make("Quad_" + side, gameValues_Manager.wall.transform).SetActive(false);
		}

		gameController = Make("GameController", root.transform).AddComponent<GameController>();
		gameController.gameObject.tag = "GameController";
		// Seven nodes: Basic is the root, Twin, Sniper and Machine Gun grow from it, and each of
		// those three has one child.
		gameController.baseUpgrades = new[]
		{
			Upgrade("Basic", string.Empty),
			Upgrade("Twin", "Basic"), Upgrade("Sniper", "Basic"), Upgrade("Machine Gun", "Basic"),
			Upgrade("Triple Shot", "Twin"), Upgrade("Assassin", "Sniper"), Upgrade("Destroyer", "Machine Gun")
		};
		// Buff ids are 1, 2 and 3. Each buff sets one stat field and leaves the others at their
		// defaults.
		gameController.buffs = new[]
		{
			new BuffInfo { ID = 1, title = "Speed", sprite = new Sprite(), movementSpeed = 1.2f },
			new BuffInfo { ID = 2, title = "Armor", sprite = new Sprite(), maxHealth = 1.5f },
			new BuffInfo { ID = 3, title = "Rapid Fire", sprite = new Sprite(), reload = 0.7f }
		};
		gameController.shootY = 2f;

		audio_Manager = Make("Audio_Manager", root.transform).AddComponent<Audio_Manager>();
		audio_Manager.gameObject.tag = "Audio_Manager";
		audio_Manager.upgradeSound = audio_Manager.gameObject.AddComponent<AudioSource>();

		particles_Manager = Make("Particles_Manager", root.transform).AddComponent<Particles_Manager>();
		particles_Manager.LoseParticles = Particles("LoseParticle", particles_Manager.transform);
		particles_Manager.ShapeParticles = Particles("ShapeParticle", particles_Manager.transform);
		particles_Manager.DiamondParticles = Particles("DiamondParticle", particles_Manager.transform);

		shapes_Manager = Make("Shapes_Manager", root.transform).AddComponent<Shapes_Manager>();
		// Single-player shapes get ShapeLogic and ShapeTakeDamage. The MP templates below carry
		// only MPShapeTakeDamage, whose position and health come from the server.
		shapes_Manager.Cube = Shape("Cube", assets, typeof(ShapeLogic), typeof(ShapeTakeDamage));
		shapes_Manager.Pyramid = Shape("Pyramid", assets, typeof(ShapeLogic), typeof(ShapeTakeDamage));
		shapes_Manager.IcoSphere = Shape("IcoSphere", assets, typeof(ShapeLogic), typeof(ShapeTakeDamage));
		shapes_Manager.MPCube = Shape("MPCube", assets, typeof(MPShapeTakeDamage));
		shapes_Manager.MPPyramid = Shape("MPPyramid", assets, typeof(MPShapeTakeDamage));
		shapes_Manager.MPIcoSphere = Shape("MPIcoSphere", assets, typeof(MPShapeTakeDamage));
		shapes_Manager.startShapes = 30;

		diamonds_Manager = Make("Diamonds_Manager", root.transform).AddComponent<Diamonds_Manager>();
		diamonds_Manager.Diamond = Shape("Diamond", assets);
		diamonds_Manager.MPDiamond = Shape("MPDiamond", assets, typeof(MPDiamondLogic));
		// Both diamond templates start at height y = 1. MPDiamondLogic.InitSetPosition keeps that
		// height and takes only x and z from the server.
		diamonds_Manager.Diamond.transform.position = diamonds_Manager.MPDiamond.transform.position = Vector3.up;
		diamonds_Manager.startDiamond = 20;

		// These objects are made before the local player so that multiplayerController is already
		// set when Player reads it.
		if (multi)
		{
			messageHandler = Make("MessageHandler", root.transform).AddComponent<MessageHandler>();
			multiplayerController = Make("MultiplayerController", root.transform).AddComponent<MultiplayerController>();
			mpUi_Manager = Make("MPUi_Manager", root.transform).AddComponent<MPUi_Manager>();
		}

		// The player comes after GameController, which switches it off in its Awake.
		GameObject playerGO = Make("Player", root.transform);
		player = Player(playerGO, true);
		player.playerMovement.displayName = "You";
		player.statsManager.stars = 3;
		gameController.player = playerGO.transform;
		gameController.playerReferencesManager = player;

		// BulletMovement is added first so that the mode-specific bullet component can be pointed
		// at it.
		bulletPrefab = Make("Bullet", assets);
		BulletMovement bulletMovement = bulletPrefab.AddComponent<BulletMovement>();
		if (multi)
		{
			bulletPrefab.AddComponent<BulletMovement_Multiplayer>().bulletMovement = bulletMovement;
			// BulletInfo is what MultiplayerController.Receive_SpawnBullet reads and registers
			// with GameController.
			bulletPrefab.AddComponent<BulletInfo>();
			// The enemy template gets the same parts as the local player, with isPlayer false;
			// Receive_AddEnemie makes copies of it.
			GameObject enemy = Make("Enemy", assets);
			Player(enemy, false);
			// There are two mob templates, so the only valid server MOB.TYPE values are 0 and 1.
			GameObject[] mobs = { Make("Mob_0", assets), Make("Mob_1", assets) };
			foreach (GameObject mob in mobs)
			{
				mob.AddComponent<MobInfo>();
			}
			// The links go both ways: the controller reaches the managers and the handler, and the
			// handler reaches the controller back.
			multiplayerController.gc = gameController;
			multiplayerController.messageHandler = messageHandler;
			multiplayerController.gameValues_Manager = gameValues_Manager;
			multiplayerController.shapes_Manager = shapes_Manager;
			multiplayerController.diamonds_Manager = diamonds_Manager;
			multiplayerController.particles_Manager = particles_Manager;
			multiplayerController.enemyPlayer = enemy;
			multiplayerController.bullet = bulletPrefab;
			multiplayerController.mobs = mobs;
			messageHandler.mc = multiplayerController;
			messageHandler.gc = gameController;
			messageHandler.mpuimanager = mpUi_Manager;
		}
		else
		{
			bulletPrefab.AddComponent<BulletMovement_Singleplayer>().bulletMovement = bulletMovement;
			// In single-player, every bullet copied from this template starts out owned by the
			// local player.
			bulletMovement.localReferencesManager = player;
			GameObject bot = Make("Bot", assets);
			bot.layer = SpawnLayer;
			bot.AddComponent<AIMovement>().referencesManager = Player(bot, false);
			aiEnemies_Manager = Make("AIEnemies_Manager", root.transform).AddComponent<AIEnemies_Manager>();
			aiEnemies_Manager.gameObject.tag = "AIEnemies_Manager";
			aiEnemies_Manager.EnemyAI = bot;
			// AIEnemies_Manager makes this many bot copies in its Awake and names each one with
			// GameController.GetNextBulletID.
			aiEnemies_Manager.startAI = 8;
		}

		// BuildUi comes last because it reads player and messageHandler.
		BuildUi();
	}

	void BuildUi()
	{
		// The canvas also carries Game_Gui, PackagesManager, GameUi_Manager and ConnectionScreen.
		GameObject canvas = Make("Canvas", root.transform, true);
		game_Gui = canvas.AddComponent<Game_Gui>();
		player.upgradeManager.game_Gui = game_Gui;
		GameObject board = Make("Leaderboard", canvas.transform, true);
		// Ten leaderboard rows; Program prints only the ones that are not empty.
		gameController.playersTexts = new TextMeshProUGUI[10];
		for (int i = 0; i < 10; i++)
		{
			gameController.playersTexts[i] = Make("Row_" + i, board.transform, true).AddComponent<TextMeshProUGUI>();
		}
		// messageHandler exists only when multi is true, so the latency text is made only for the
		// multiplayer scene.
		if (messageHandler != null)
		{
			messageHandler.latencyText = Make("Latency", canvas.transform, true).AddComponent<TextMeshProUGUI>();
		}

		Slider[] bars = new Slider[8];
		Button[] buttons = new Button[8];
		clickableButtons = new ClickableButton[8];
		// Each index i is both the UpgradeType used for the object names and ClickableButton.type,
		// and the slot assigned below. Entry 0 becomes the maxHealth bar and button, and entry 7
		// becomes penetration.
		for (int i = 0; i < 8; i++)
		{
			UpgradeType type = (UpgradeType)i;
			bars[i] = Make(type + "Bar", canvas.transform, true).AddComponent<Slider>();
			buttons[i] = UiButton(type + "Button", canvas.transform);
			clickableButtons[i] = buttons[i].gameObject.AddComponent<ClickableButton>();
			clickableButtons[i].type = type;
		}
		game_Gui.maxHealthBar = bars[0];
		game_Gui.healthRegenBar = bars[1];
		game_Gui.bodyDamageBar = bars[2];
		game_Gui.bulletSpeedBar = bars[3];
		game_Gui.bulletDamageBar = bars[4];
		game_Gui.reloadBar = bars[5];
		game_Gui.movementSpeedBar = bars[6];
		game_Gui.penetrationBar = bars[7];
		game_Gui.maxHealthButton = buttons[0];
		game_Gui.healthRegenButton = buttons[1];
		game_Gui.bodyDamageButton = buttons[2];
		game_Gui.bulletSpeedButton = buttons[3];
		game_Gui.bulletDamageButton = buttons[4];
		game_Gui.reloadButton = buttons[5];
		game_Gui.movementSpeedButton = buttons[6];
		game_Gui.penetrationButton = buttons[7];

		GameObject levelUpPanel = Make("LevelUpPanel", canvas.transform, true);
		game_Gui.levelUpPanelRect = (RectTransform)levelUpPanel.transform;
		game_Gui.levelUpPanelRect.sizeDelta = new Vector2(400f, 300f);
		// With sizeDelta 400x300 and the default centred anchors, the rect height is 300.
		// Game_Gui.InitializeValues then gives StartPosition (0, -200, 0) and TopOutPosition (0,
		// 100, 0).
		game_Gui.levelUpPanelRect.localPosition = new Vector3(0f, -200f, 0f);
		game_Gui.levelUpPanel_Btn = UiButton("LevelUpPanelButton", levelUpPanel.transform);

		GameObject upgradePanel = Make("UpgradePanel", canvas.transform, true);
		game_Gui.upgradeCanvasGroup = upgradePanel.AddComponent<CanvasGroup>();
		// The upgrade panel starts invisible and does not take input.
		game_Gui.upgradeCanvasGroup.alpha = 0f;
		game_Gui.upgradeCanvasGroup.interactable = false;
		game_Gui.upgradeButtonsGO = PanelButtons("UpgradeButton", upgradePanel.transform);
		game_Gui.buffsButtonsGO = PanelButtons("BuffButton", upgradePanel.transform);
		game_Gui.rateLevel = 5;
		game_Gui.connectScreen = Make("ConnectScreen", canvas.transform, true);
		// The connect screen starts switched off; its close button lives inside it.
		game_Gui.connectScreen.SetActive(false);
		game_Gui.closeConnect_Btn = UiButton("CloseConnectButton", game_Gui.connectScreen.transform);

		packagesManager = canvas.AddComponent<PackagesManager>();
		packagesManager.whichStore = App_Stores.Google;
		packagesManager.AmazonUrlRate = "amzn://apps/android?p=com.example.arena";
		packagesManager.GoogleUrlRate = "market://details?id=com.example.arena";
		packagesManager.IOSUrlRate = "itms-apps://itunes.apple.com/app/id000000000";

		// GameUi_Manager gets direct references rather than looking them up by tag.
		gameUi_Manager = canvas.AddComponent<GameUi_Manager>();
		gameUi_Manager.gameController = gameController;
		gameUi_Manager.packagesManager = packagesManager;
		gameUi_Manager.audio_Manager = audio_Manager;
		gameUi_Manager.connectionScreen = canvas.AddComponent<ConnectionScreen>();
		gameUi_Manager.game_Gui = game_Gui;
	}

	/// <summary>
	/// The objects named so under a parent of that name, as the managers make them.
	/// </summary>
	public static List<GameObject> Children(string parentName)
	{
		// Looks only at root objects of the active scene and returns their direct children, not
		// deeper ones. Every root with that name contributes, and no match gives an empty list.
		List<GameObject> list = new List<GameObject>();
		foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects())
		{
			if (go.name == parentName)
			{
				for (int i = 0; i < go.transform.childCount; i++)
				{
					list.Add(go.transform.GetChild(i).gameObject);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// The server's side: an extension response with the given keys and values queued on the
	/// connection, for MessageHandler to handle on its next Update.
	/// </summary>
	public static void Server(string cmd, params object[] keysAndValues)
	{
		ISFSObject data = SFSObject.NewInstance();
		// keysAndValues alternates a string key and a value. Int, float and bool keep their type,
		// and anything else is cast to string. A double such as 10.0 without the f suffix would
		// throw InvalidCastException, and an odd count reads past the end of the array.
		for (int i = 0; i < keysAndValues.Length; i += 2)
		{
			string key = (string)keysAndValues[i];
			object value = keysAndValues[i + 1];
			if (value is int)
			{
				data.PutInt(key, (int)value);
			}
			else if (value is float)
			{
				data.PutFloat(key, (float)value);
			}
			else if (value is bool)
			{
				data.PutBool(key, (bool)value);
			}
			else
			{
				data.PutUtfString(key, (string)value);
			}
		}
		// The command and the packed values go under "cmd" and "params" of an EXTENSION_RESPONSE
		// event.
		NetworkUtils.connection.QueueEvent(new SFSEvent(SFSEvent.EXTENSION_RESPONSE, new Dictionary<string, object> { { "cmd", cmd }, { "params", data } }));
	}
}
