/*
 * Broadcasts messageName the first time a Player-tagged collider enters, adding messageParameter
 * only when it is non-empty; isSpent then blocks every later entry.
 */
using UnityEngine;

public class OneShotTriggerBehaviour : MonoBehaviour {
	private bool isSpent;
	
	public string messageName = string.Empty;
	public string messageParameter = string.Empty;
	
	private void OnTriggerEnter(Collider col) {
		if ( col.tag == "Player" && !isSpent ) {
			isSpent = true;

			if ( messageParameter == string.Empty ) {
				MessageSystem.Broadcast( messageName );
			}
			else {
				MessageSystem.Broadcast( messageName, messageParameter );
			}
		}
	}
}
