/*
 * Broadcasts messageName on every entry of a Player-tagged collider, passing messageParameter
 * along only when it is not empty.
 */
using UnityEngine;

public class RepeatableTriggerBehaviour : MonoBehaviour {
	public string messageName = string.Empty;
	public string messageParameter = string.Empty;

	private void OnTriggerEnter(Collider col) {
		if ( col.tag == "Player" ) {

			if ( messageParameter == string.Empty ) {
				MessageSystem.Broadcast( messageName );
			}
			else {
				MessageSystem.Broadcast( messageName, messageParameter );
			}
		}
	}
}
