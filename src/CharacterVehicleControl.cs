/*
 * Moves a character into and out of vehicles through a request and a reply. ActionBoard sends
 * AttemptBoarding to the nearest Vehicle-tagged collider, and BoardingOk, registered in Awake,
 * parents the character to the vehicle, makes it kinematic and hides it. While aboard,
 * UpdateControls forwards input to the vehicle's AbstractVehicle if control is enabled.
 * ActionEject reverses boarding, and VehicleDestroyed deals 100 damage before a forced eject.
 */
using UnityEngine;

public class CharacterVehicleControl : MonoBehaviour {
	
	public bool Controlled{
		set{ controlled = value; }
	}
	
	public bool InVehicle{
		get{ 
			if( vehicle != null ){ return true; } 
			return false;
		}
	}
	
	public GameObject Vehicle{
		get{ return vehicle; }
	}
	
	public AbstractVehicle VehicleControl{
		get{ return vehicleControl; }
	}
	
	AbstractVehicle vehicleControl;
	GameObject vehicle;
	float radius;
	bool controlled = true;
	
	void Awake() {
		MessageSystem.AddListener<GameObject, GameObject, AbstractVehicle>("BoardingOk", BoardingOk);
	}
	
	void Start () {
		// The search radius is the larger of the x and y scale, so scale (1, 2) gives 2.
		if( transform.localScale.y > transform.localScale.x ){
			radius = transform.localScale.y;
		} else {
			radius = transform.localScale.x;
		}
	}
	
	void Update () {
	
	}
	
	public void UpdateControls( Vector2 controlAxis , bool[] actions ){
		if( controlled && vehicleControl != null ){
			vehicleControl.UpdateControls( controlAxis , actions );
		}		
	}
	
	public void ActionBoard(){
		if( vehicle == null ){
			float distanceClosest = 0f;
			Collider vehicleClosest = null;
			Collider[] colliders = Physics.OverlapSphere( transform.position , radius );
			if( colliders != null ){
				for( int i = 0 ; i < colliders.Length ; i++ ){
					// Only Vehicle-tagged colliders count, and the nearest one by distance wins.
					if( colliders[i].tag == "Vehicle" ){
						float distance = (colliders[i].transform.position - transform.position).magnitude;
						if( vehicleClosest == null ){
							distanceClosest = distance;
							vehicleClosest = colliders[i];
						} else if( distance < distanceClosest ) {
							distanceClosest = distance;
							vehicleClosest = colliders[i];
						}
					}
				}
				if( vehicleClosest != null ){
					// Boarding is only requested here, and the character changes nothing until
					// BoardingOk arrives.
					vehicleClosest.SendMessage("AttemptBoarding", gameObject , SendMessageOptions.DontRequireReceiver);
				}
			}
			
		}
	}
	
	public void ActionEject(){
		ActionEject(false);
	}
	
	public void ActionEject( bool forceEject ){
		if( controlled && vehicle != null ){
			// Locked doors block a normal eject and show a dialog, while a forced eject ignores
			// the lock.
			if( !forceEject && vehicleControl && vehicleControl.DoorsLocked ){
				MessageSystem.Broadcast<string>("DisplayDialogDontInterrupt", "CannotEject");
				return;
			}
			
			transform.parent = vehicle.transform.parent;
			GetComponent<Rigidbody>().isKinematic = false;
			// The character leaves with 1.2 times the vehicle's velocity, so 10 becomes 12.
			GetComponent<Rigidbody>().velocity = vehicle.GetComponent<Rigidbody>().velocity*1.2f;
			
			GetComponent<Renderer>().enabled = true;
			
			transform.rotation = Quaternion.identity;
			gameObject.SendMessage("VehicleEject", SendMessageOptions.DontRequireReceiver );
			vehicle.SendMessage("Eject", SendMessageOptions.DontRequireReceiver );
			MessageSystem.Broadcast<GameObject>("CharacterEject", gameObject);
			// Clearing both references lets InVehicle report false and allows a new boarding.
			vehicle = null;
			vehicleControl = null;
		}
	}
	
	public void BoardingOk(GameObject sender, GameObject receiver, AbstractVehicle vehicleControl ){
		// Replies aimed at another receiver, or arriving while already in a vehicle, are ignored.
		if( vehicle == null && receiver == gameObject ){
			vehicle = sender;
			this.vehicleControl = vehicleControl;
			transform.parent = vehicle.transform;
			// Centres the character on the vehicle in x and y but keeps its own z depth.
			transform.localPosition = new Vector3( 0f , 0f , transform.localPosition.z );
			GetComponent<Rigidbody>().isKinematic = true;
			
			GetComponent<Renderer>().enabled = false;
			
			gameObject.SendMessage( "VehicleBoard" , SendMessageOptions.DontRequireReceiver );
			MessageSystem.Broadcast<GameObject>("CharacterBoard", gameObject);
		}
	}
	
	public void ForceBoardVehicle( GameObject vehicle ){
		// Skips the radius search and the in-vehicle check, though the reply still passes through
		// BoardingOk's checks.
		vehicle.SendMessage("AttemptBoarding", gameObject , SendMessageOptions.DontRequireReceiver );
	}
	
	void VehicleDestroyed(){
		// The vehicle is passed as the damage source with a neutral alliance.
		DamageData dData = new DamageData( vehicle , Alliance.NEUTRAL , 100 , 0f );
		// RequireReceiver means this object is expected to handle ProcessDamage.
		gameObject.SendMessage( "ProcessDamage" , dData , SendMessageOptions.RequireReceiver );
		// Forcing the eject keeps locked doors from trapping the character, though control must
		// still be enabled.
		ActionEject( true );
	}
}
