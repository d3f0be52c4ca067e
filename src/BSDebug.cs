using UnityEngine;

/// <summary>
/// Debug printing: say prints its two parts on one line through Debug.Log.
/// </summary>
public static class BSDebug
{
	public static void say(object first, object second)
	{
		Debug.Log(first + " " + second);
	}
}
