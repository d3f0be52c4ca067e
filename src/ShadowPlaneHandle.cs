using UnityEngine;

/// <summary>
/// Gives a stone ring a child object that moving things of the ring (enemies, bullets) are put
/// under, so they turn with the ring.
/// </summary>
public class ShadowPlaneHandle : MonoBehaviour {

	public GameObject shadowPlane;

	void Awake() {
		// Added at run time, so the plane is made here unless one was assigned.
		if(shadowPlane == null) {
			shadowPlane = new GameObject("ShadowPlane");
			shadowPlane.transform.parent = transform;
			shadowPlane.transform.localPosition = Vector3.zero;
			shadowPlane.transform.localRotation = Quaternion.identity;
		}
	}
}
