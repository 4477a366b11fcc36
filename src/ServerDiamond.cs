/// <summary>
/// A diamond as the server has it.
/// </summary>
public class ServerDiamond
{
	public int ID;

	public float x;

	public float z;
}
