using UnityEngine;

/// <summary>
/// One node of the upgrade tree; the root has an empty parent.
/// </summary>
[System.Serializable]
public class BaseUpgrade
{
	public string name;
	public string parent;
	public string title;
	public Sprite sprite;
}
