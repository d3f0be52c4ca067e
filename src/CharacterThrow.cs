/*
 * Lets a character pick up, throw or drop one object. ActionPickUp parents the nearest layer 20
 * collider to the character at its carry offset and remembers the old parent. ActionThrow and
 * ActionDrop restore that parent and give the object the carrier's velocity plus a push. The
 * alliance read in Start is passed to PickUp.
 */
using UnityEngine;

public class CharacterThrow : MonoBehaviour {
	
	bool isCarrying = false;
	
	float controlAxisPrevious = 0f;
	float controlAxis = 1f;
	float controlAxisY = 1f;
	
	public float throwStrenght = 3f;
	
	public GameObject carryingObject = null;

	Transform carryObjectParent;

	Alliance alliance;
	
	public bool IsCarrying{
		get{ return isCarrying; }
	}
	
	public float ControlAxis{
		set{
			controlAxisPrevious = controlAxis;
			controlAxis = Mathf.Clamp( value , -1f , 1f );
			// Zero input keeps the last horizontal facing, which decides the throw side.
			if( controlAxis == 0f ){
				controlAxis = controlAxisPrevious;
			}
		}
	}
	
	public float ControlAxisY{
		set{
			// The Y value is not held at its last nonzero value, so an input of 0 makes the next
			// throw sideways.
			controlAxisY = Mathf.Clamp( value , -1f , 1f );
		}
	}
	
	void Start(){
		alliance = GetComponent<EntityBase>().Alliance;
	}
	
	public bool ActionPickUp(){
		if( !isCarrying ){
			// The sphere is centred half the up vector below the pivot, with a radius of half the
			// x scale. The mask 1 << 20 limits hits to layer 20.
			Collider[] colliders = Physics.OverlapSphere( transform.position-(transform.up/2) , transform.localScale.x/2 , 1 << 20 );
			float distanceClosest = 0f;
			Collider colliderClosest = null;
			foreach( Collider collider in colliders ){
				if( colliderClosest == null ){
					colliderClosest = collider;
					distanceClosest = (collider.transform.position - transform.position).sqrMagnitude;
				} else {
					// The closest collider wins by squared distance, and each one is expected to
					// carry a ThrowableBehaviour.
					float distance = (collider.transform.position - transform.position).sqrMagnitude;
					if( distance < distanceClosest ){
						colliderClosest = collider;
						distanceClosest = distance;
					}
				}
			}
			if( colliderClosest != null ){
				
				ThrowableBehaviour thrb = colliderClosest.gameObject.GetComponent<ThrowableBehaviour>();
				thrb.PickUp( alliance );
				
				carryObjectParent = colliderClosest.transform.parent;
				// Parenting keeps the object at the offset while carried, and carryObjectParent
				// holds where to return it.
				colliderClosest.transform.parent = transform;
				Vector3 offset = thrb.carryOffset;
				colliderClosest.transform.localPosition = offset;
				colliderClosest.transform.rotation = transform.rotation;
				carryingObject = colliderClosest.gameObject;
				isCarrying = true;
			}
		}
		return isCarrying;
	}
	
	public void ActionThrow(){
		if( isCarrying && carryingObject ){
			carryingObject.transform.parent = carryObjectParent;
			carryingObject.GetComponent<ThrowableBehaviour>().Throw();
			Vector3 vel = GetComponent<Rigidbody>().velocity;
			// Upward input takes priority over sideways. With throwStrenght 3, the object gets the
			// carrier's velocity plus 3 along up, spinning at -90 about z.
			if( controlAxisY > 0f ){
				vel+=transform.up*throwStrenght;
				carryingObject.GetComponent<Rigidbody>().angularVelocity = new Vector3 (0 ,0,-90);
			} else {
				if( controlAxis>0 ){
					vel+=transform.right*throwStrenght;
					carryingObject.GetComponent<Rigidbody>().angularVelocity = new Vector3 (0, 0, -90);
				} 
				// A horizontal axis of exactly 0 never occurs here, because the setter keeps the
				// previous facing.
				if( controlAxis<0 ){
					vel+=-transform.right*throwStrenght;
					carryingObject.GetComponent<Rigidbody>().angularVelocity = new Vector3 (0, 0, 90);
				}
			}
			
			carryingObject.GetComponent<Rigidbody>().velocity = vel;
			isCarrying = false;
			carryingObject = null;
		} else {
			isCarrying = false;
		}
	}
	
	
	public void ActionDrop(){
		if( isCarrying && carryingObject ){
			carryingObject.transform.parent = carryObjectParent;
			carryingObject.GetComponent<ThrowableBehaviour>().Drop();
			Vector3 vel = GetComponent<Rigidbody>().velocity;
			// Dropping adds a downward push of one unit per second along the carrier's up axis.
			vel-=transform.up;
			carryingObject.GetComponent<Rigidbody>().velocity = vel;
			isCarrying = false;
			carryingObject = null;
		}
		isCarrying = false;
	}
}
