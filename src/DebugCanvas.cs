/*
 * Passes log messages straight on to Unity's Debug.Log.
 */
using UnityEngine;

public static class DebugCanvas
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
