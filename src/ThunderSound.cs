using UnityEngine;

/// <summary>
/// Behaviour with no logic.
/// </summary>
public class ThunderSound : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
