/*
 * Broadcasts message, with this component as sender, while a Vehicle-tagged collider sits in the
 * trigger nearly at rest and still has health. With oneShot set, only the first such frame fires.
 */
using UnityEngine;

public class LandingTriggerBehaviour : MonoBehaviour {

	internal bool isSpent;
	
	public bool oneShot = true;
	public string message = string.Empty;
	
	private Vector3 compare = new Vector3( 0.05f, 0.05f );
	
	private void OnTriggerStay(Collider col) {
		if ( col.tag == "Vehicle" && !isSpent ) {
			// Multiplying by the value's own sign gives its absolute size, so an x velocity of
			// -0.03 passes the 0.05 limit and 0.06 does not.
			if ( col.GetComponent<Rigidbody>().velocity.x * Mathf.Sign( col.GetComponent<Rigidbody>().velocity.x ) < compare.x ) {
				if ( col.GetComponent<Rigidbody>().velocity.y * Mathf.Sign( col.GetComponent<Rigidbody>().velocity.y ) < compare.y ) {
					if ( col.GetComponent<EntityBase>().Health > 0 ) {
						if ( oneShot ) {
							MessageSystem.Broadcast( message, this );
							isSpent = true;
						}
						else {
							MessageSystem.Broadcast( message, this );
						}
					}
				}
			}
		}
	}
}
