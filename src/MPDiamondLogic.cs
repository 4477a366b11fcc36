using UnityEngine;

public class MPDiamondLogic : MonoBehaviour
{
	[HideInInspector]
	public ServerDiamond serverDiamond;

	/// <summary>
	/// Puts the diamond at the server's x and z, keeping its height, and switches it on.
	/// </summary>
	public void InitSetPosition()
	{
		transform.position = new Vector3(serverDiamond.x, transform.position.y, serverDiamond.z);
		gameObject.SetActive(true);
	}
}
