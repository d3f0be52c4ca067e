using UnityEngine;

/// <summary>
/// Marks where a level object touches the ground. position is the local offset of that point
/// from the pivot; useNormal turns the object to the surface normal instead of away from the
/// level centre.
/// </summary>
public class SpawnPoint : MonoBehaviour {

	public Vector2 position;
	public bool useNormal;
}
