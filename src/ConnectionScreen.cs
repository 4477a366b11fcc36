using UnityEngine;

public class ConnectionScreen : MonoBehaviour
{
	/// <summary>
	/// Ends the connection being made.
	/// </summary>
	public void Abort()
	{
		NetworkUtils.Disconnect();
	}
}
