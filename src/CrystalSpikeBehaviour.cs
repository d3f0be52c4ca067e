/*
 * Hides the object's renderer when the briefing game state begins and shows it again once the
 * player is released.
 */
using UnityEngine;

public class CrystalSpikeBehaviour : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		MessageSystem.AddListener ("GameStateBriefingEnter", GameStateBriefingEnter);
		MessageSystem.AddListener ("PlayerReleased", OnPlayerRelease);
	}

	void GameStateBriefingEnter()
	{
		GetComponent<Renderer> ().enabled = false;
	}

	void OnPlayerRelease()
	{
		GetComponent<Renderer> ().enabled = true;
	}
}
