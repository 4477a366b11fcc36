using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
	[HideInInspector]
	public string displayName;
}
