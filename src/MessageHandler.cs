/*
 * Connects the already-open SmartFox connection to the multiplayer game. Begin attaches listeners
 * for extension responses, users leaving, connection loss and ping-pong, turns on the lag monitor,
 * and sends the local player's join data through the multiplayer controller. Update then pumps the
 * client's event queue every frame, and that is when those listeners run. HandleMessage routes
 * extension responses by their command string, unpacks the fields each command carries, and passes
 * them to a matching Receive_ method on the multiplayer controller. A lost connection disconnects
 * and reloads the main scene, while quitting or pausing calls the UI manager's Menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

using UnityEngine.UI;
using TMPro;

using Sfs2X.Entities;


/// <summary>
/// This class handles all direct interaction with the SmartFox Server Client API.
/// It uses the existing connection to the server, registers event listeners and decides
/// what to do with received messages.
/// </summary>
///
public class MessageHandler : MonoBehaviour {

    /// <summary>
    /// Target of Menu calls when the application quits or is paused.
    /// </summary>
    public MPUi_Manager mpuimanager;
    /// <summary>
    /// Label that shows the latest lag monitor reading.
    /// </summary>
    public TextMeshProUGUI latencyText;

    /// <summary>
    /// Every decoded server message, and the initial join, goes through this controller.
    /// </summary>
    public MultiplayerController mc;
    /// <summary>
    /// Read only in Begin, to gather the local player's spawn transform, experience and stars for
    /// the join message.
    /// </summary>
    public GameController gc;

    /// <summary>
    /// Stays null until Begin finds a live connection, so Update does no event processing before
    /// that or after a failed Begin.
    /// </summary>
    private SmartFox sfs;
    /// <summary>
    /// Set by other code while the game-over UI is showing, so that a pause then does not call
    /// Menu.
    /// </summary>
    [HideInInspector]
    public bool isGameOverUI;

    /// <summary>
    /// Must run once after the scene is set up. Calling it twice would register every listener a
    /// second time, and each event would then be handled twice.
    /// </summary>
    public void Begin()
    {
        // connecting event listeners to SmartFox delegated events
        if (NetworkUtils.connection.IsConnected)
        {
            sfs = NetworkUtils.connection;
            
        }
        else
        {
            // Without a connection, no listeners are added and no join is sent; the client goes
            // back to the main scene instead.
            SceneManager.LoadScene("MainScene");
            return;
        }

        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, new EventListenerDelegate(OnExtensionResponce));
        sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, new EventListenerDelegate(OnUserLeft));
        sfs.AddEventListener(SFSEvent.CONNECTION_LOST, new EventListenerDelegate(OnConnectionLost));
        sfs.AddEventListener(SFSEvent.PING_PONG, new EventListenerDelegate(OnPingPong));
        
        // With lag monitoring on, the client raises PING_PONG events, and OnPingPong reads their
        // lagValue.
        sfs.EnableLagMonitor(true);

        // Only X, Z and the Y rotation are meaningful later, since receivers rebuild positions
        // from POSX and POSZ with a fixed height.
        Vector3 spawnPosition = gc.playerReferencesManager.thisTr.position;
        float spawnRotationY = gc.playerReferencesManager.thisTr.rotation.eulerAngles.y;
        // The cast drops any fractional part, so a value of 12.9 would be sent as 12.
        int exp = (int)gc.playerReferencesManager.upgradeManager.exp;
        
        // The join always goes out with these fixed upgrade and buff values rather than anything
        // read from the player's current state.
        string currentParentUpgrade = string.Empty;
        int currentBuffId = -1;
        string bodyName = PlayerPrefs_Players.LoadSelectedPlayer_Name();
        int stars = gc.playerReferencesManager.statsManager.stars;

        mc.Send_UserJoined(NetworkUtils.localPlayerName, spawnPosition, spawnRotationY, exp, currentParentUpgrade, currentBuffId, bodyName, stars);
    }
    // Use this for continuous processing
    void Update() {
        // Guards against frames that run before Begin has stored the connection, or after Begin
        // bailed out.
        if (this.sfs != null)
        {
            // Queued SmartFox events are dispatched here, so every handler below runs on Unity's
            // main thread during Update.
            this.sfs.ProcessEvents();
        }
    }

    private void OnApplicationQuit()
    {
        mpuimanager.Menu();
    }

    /// <summary>
    /// Unity calls this with true when the app is paused and with false when it resumes; only the
    /// pause case reaches Menu.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        if (isGameOverUI)
            return;

        if (isPaused)
        {
           mpuimanager.Menu();
        }
    }
    
    private void OnPingPong(BaseEvent evt)
    {
        // The lag value is cast to int and suffixed with ms, so a reading of 87 shows as "87ms".
        latencyText.text = (int)evt.Params["lagValue"] + "ms";
    }
   
    /// <summary>
    /// Called when the connection to the Server is lost.
    /// </summary>
    private void OnConnectionLost(BaseEvent e)
    {
        // clear sfs client connection
        NetworkUtils.Disconnect();
        // NetworkUtils.Disconnect runs before the scene load, so the shared connection is cleared
        // before the main scene starts.
        SceneManager.LoadScene("MainScene");
    }
    /// <summary>
    /// Called when Client receives extension responce from Server.
    /// </summary>
    private void OnExtensionResponce(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        // The payload is cast to the concrete SFSObject type before it is used through the
        // ISFSObject interface.
        ISFSObject objIn = (SFSObject)e.Params["params"];

        HandleMessage(cmd, objIn);
    }

    private void OnUserLeft(BaseEvent e)
    {
        User user = (User)e.Params["user"];
        // The leaving user's Id is passed to the controller as the enemy id to remove.
        mc.Receive_RemoveEnemie(user.Id);
    }

    /// <summary>
    /// Handles messages received from server.
    /// </summary>
    private void HandleMessage(string evt, ISFSObject objIn)
    {
        // A command string with no matching case falls through the switch and is silently ignored.
        switch (evt)
        {          
            case "SERVER.USER.JOINED":
                {
                    int enemieId = objIn.GetInt("ENEMY.ID");
                    // Messages about the local player are skipped, so only remote players are
                    // added as enemies.
                    if (enemieId != NetworkUtils.localPlayerID)
                    {
                        string enemieName = objIn.GetUtfString("NAME");
                        // Only X and Z travel over the wire; height is fixed per message type, 0
                        // here but 2 for position updates and bullets.
                        Vector3 spawnPosition = new Vector3(objIn.GetFloat("POSX"), 0, objIn.GetFloat("POSZ"));
                        // The rotation is passed as Euler angles around Y, so a ROTY of 90 becomes
                        // (0, 90, 0).
                        Vector3 spawnRotation = Vector3.up * objIn.GetFloat("ROTY");
                        float healthPercent = objIn.GetFloat("HEALTH.PERCENT");
                        
                        int exp = objIn.GetInt("EXP");
                        bool isProtected = objIn.GetBool("IS.PROTECTED");
                        string upgradeName = objIn.GetUtfString("UPGRADE.NAME");
                        int bufId = objIn.GetInt("BUFF.ID");
                        string bodyName = objIn.GetUtfString("BODY.NAME");
                        int stars = objIn.GetInt("STARS");

                        mc.Receive_AddEnemie(enemieId, enemieName, spawnPosition, spawnRotation, healthPercent, exp, isProtected, upgradeName, bufId, bodyName, stars);
                    }
                    break;
                }
            case "SERVER.UPDATE.ENEMIE_POSITION":
                {
                    int enemieId = objIn.GetInt("ENEMY.ID");
                    if (enemieId != NetworkUtils.localPlayerID)
                    {
                        // Moving enemies are placed at height 2, unlike the height 0 used when
                        // they join or respawn.
                        Vector3 newPos = new Vector3(objIn.GetFloat("POSX"), 2, objIn.GetFloat("POSZ"));
                        float rotationY = objIn.GetFloat("ROTY");                    
                        mc.Receive_UpdateEnemiePosition(enemieId, newPos, new Vector3(0, rotationY, 0));
                    }
                    break;
                }
            case "SERVER.UPDATE.ENEMIE_INFO":
                {
                    int enemieId = objIn.GetInt("ENEMY.ID");
                    if (enemieId != NetworkUtils.localPlayerID)
                    {
                        float healthPercent = objIn.GetFloat("HEALTH.PERCENT");
                        int exp = objIn.GetInt("EXP");
                        bool isProtected = objIn.GetBool("IS.PROTECTED");
                        mc.Receive_UpdateEnemieInfo(enemieId, healthPercent, exp, isProtected);
                    }
                    break;
                }
            case "SERVER.SPAWN.BULLET":
                {
                    int ownerId = objIn.GetInt("OWNER.ID");
                    // Bullets are filtered by their owner, so the local player's own shots are not
                    // spawned a second time.
                    if (ownerId != NetworkUtils.localPlayerID)
                    {
                        int bulletId = objIn.GetInt("BULLET.ID");
                        Vector3 spawnPosition = new Vector3(objIn.GetFloat("POSX"), 2, objIn.GetFloat("POSZ"));
                        float spawnRotationY = objIn.GetFloat("ROTY");
                        float speed = objIn.GetFloat("SPEED");
                        float scale = objIn.GetFloat("SCALE");
                        // The scalar scale becomes a uniform vector, so 1.5 gives (1.5, 1.5, 1.5),
                        // and the yaw is turned into a Quaternion.
                        mc.Receive_SpawnBullet(ownerId, bulletId, spawnPosition, Quaternion.Euler(Vector3.up * spawnRotationY), speed, Vector3.one * scale);
                    }
                    
                    break;
                }
            // Damage is not filtered by the local id, so the controller gets both sender and
            // receiver and works out the relevant side itself.
            case "SERVER.RECEIVE.DAMAGE":
                {
                    int senderId = objIn.GetInt("SENDER.ID");
                    int receiverId = objIn.GetInt("RECEIVER.ID");
                    float damage = objIn.GetFloat("DAMAGE");
                    Vector3 dir = new Vector3(objIn.GetFloat("DIR.X"), 0, objIn.GetFloat("DIR.Z"));
                    mc.Receive_ReceiveDamage(senderId, receiverId, damage, dir);
                    break;
                }
            case "SERVER.ENEMY.DIED":
                {
                    int enemieId = objIn.GetInt("ENEMY.ID");
                    int ownerId = objIn.GetInt("OWNER.ID");
                    // Only the dead enemy's id reaches the controller.
                    mc.Receive_EnemyDied(enemieId);
                    break;
                }
            case "SERVER.ENEMY.UPGRADE":
                {
                    int enemieId = objIn.GetInt("ENEMY.ID");
                    if (enemieId != NetworkUtils.localPlayerID)
                    {
                        string upgradeName = objIn.GetUtfString("UPGRADE.NAME");
                        mc.Receive_EnemyUpgrade(enemieId, upgradeName);
                    }
                    break;
                }
            case "SERVER.ENEMY.BUFF":
                {
                    int enemieId = objIn.GetInt("ENEMY.ID");
                    if (enemieId != NetworkUtils.localPlayerID)
                    {
                        int bufId = objIn.GetInt("BUFF.ID");
                        mc.Receive_EnemyBuff(enemieId, bufId);
                    }
                    break;
                }
            case "SERVER.ENEMY.SPAWN.MOB":
                {
                    int enemieId = objIn.GetInt("ENEMY.ID");
                    if (enemieId != NetworkUtils.localPlayerID)
                    {
                        int mobId = objIn.GetInt("MOB.ID");
                        int mobType = objIn.GetInt("MOB.TYPE");
                        // A mob spawn position is flattened to height 0.
                        Vector3 spawnPosition = new Vector3(objIn.GetFloat("POSX"), 0, objIn.GetFloat("POSZ"));
                        mc.Receive_EnemySpawnMob(enemieId, mobId, mobType, spawnPosition);
                    }
                    break;
                }
            case "SERVER.ENEMY.UPDATE.MOB.TARGET":
                {
                    int enemieId = objIn.GetInt("ENEMY.ID");
                    if (enemieId != NetworkUtils.localPlayerID)
                    {                       
                        Vector3 mobPosition = new Vector3(objIn.GetFloat("POSX"), 0, objIn.GetFloat("POSZ"));
                        float mobSpeed = objIn.GetFloat("SPEED");
                        mc.Receive_EnemyUpdateMobTarget(enemieId, mobPosition, mobSpeed);
                    }
                    break;
                }
            case "SERVER.ENEMY.STOP.SHOOTING.MOBS":
                {
                    int enemieId = objIn.GetInt("ENEMY.ID");
                    if (enemieId != NetworkUtils.localPlayerID)
                    {
                        mc.Receive_EnemyStopShootingMobs(enemieId);
                    }
                    break;
                }
            // The bullet is disabled by id alone, whoever owns it.
            case "SERVER.DISABLE.BULLET":
                {
                    int bulletId = objIn.GetInt("BULLET.ID");
                    mc.Receive_DisableBullet(bulletId);
                    break;
                }
            // This case carries no player id and is passed straight to the controller, as are the
            // diamond and shape cases below.
            case "SERVER.USER.EARN.EXP":
                {
                    int exp = objIn.GetInt("EXP");
                    mc.Receive_Exp(exp);

                    break;
                }
            case "SERVER.SPAWN.DIAMONDS":
                {
                    int diamondId = objIn.GetInt("DIAMOND.ID");
                    float posx = objIn.GetFloat("POSX");
                    float posz = objIn.GetFloat("POSZ");
                    mc.Receive_SpawnDiamond(diamondId, posx, posz);

                    break;
                }
            case "SERVER.CHANGE.DIAMOND":
                {
                    int diamondId = objIn.GetInt("DIAMOND.ID");
                    float posx = objIn.GetFloat("POSX");
                    float posz = objIn.GetFloat("POSZ");
                    mc.Receive_ChangeDiamond(diamondId, posx, posz);
                    break;
                }
            // This message has no payload fields to read.
            case "SERVER.USER.GOT.DIAMOND":
                {
                    mc.Receive_Diamond();
                    break;
                }
            case "SERVER.SPAWN.SHAPE":
                {
                    int shapeId = objIn.GetInt("SHAPE.ID");
                    int shapeType = objIn.GetInt("SHAPE.TYPE");
                    float posx = objIn.GetFloat("POSX");
                    float posz = objIn.GetFloat("POSZ");
                    mc.Receive_SpawnShape(shapeId, shapeType, posx, posz);
                    break;
                }
            case "SERVER.CHANGE.SHAPE":
                {
                    int shapeId = objIn.GetInt("SHAPE.ID");
                    float posx = objIn.GetFloat("POSX");
                    float posz = objIn.GetFloat("POSZ");
                    mc.Receive_ChangeShape(shapeId, posx, posz);
                    break;
                }
            case "SERVER.CHANGE.SHAPE.HEALTH":
                {
                    int shapeId = objIn.GetInt("SHAPE.ID");
                    float healthPercent = objIn.GetFloat("HEALTH.PERCENT");
                    mc.Receive_ChangeShapeHealth(shapeId, healthPercent);
                    break;
                }
            // Respawn is not filtered by the local id, so the controller also gets respawns whose
            // id is the local player's. The height is fixed at 0, as on join.
            case "SERVER.ENEMY.RESPAWN":
                {
                    int enemieId = objIn.GetInt("ENEMY.ID");
                    Vector3 spawnPosition = new Vector3(objIn.GetFloat("POSX"), 0, objIn.GetFloat("POSZ"));
                    Vector3 spawnRotation = Vector3.up * objIn.GetFloat("ROTY");
                    int exp = objIn.GetInt("EXP");
                    string upgradeName = objIn.GetUtfString("UPGRADE.NAME");
                    int bufId = objIn.GetInt("BUFF.ID");

                    mc.Receive_EnemyRespawn(enemieId, spawnPosition, spawnRotation, exp, upgradeName, bufId);
                    break;
                }              
        }
    }
}
