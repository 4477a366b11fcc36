/// <summary>
/// Another player in the room.
/// </summary>
public class PlayerInfo
{
	public AllReferencesManager referencesManager;

	public string displayName;
}
