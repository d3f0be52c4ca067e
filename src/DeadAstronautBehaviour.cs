/*
 * Animates a thrown or dropped body. Each frame it turns the sprite toward its sideways velocity
 * once that velocity has opposed the facing for over half a second. It then picks the rising,
 * falling or idle clip from the throwable state, the vertical velocity and the ground sensor
 * events wired in Start.
 */
using UnityEngine;

public class DeadAstronautBehaviour : MonoBehaviour {

	public ThrowableBehaviour throwableBehaviour;

	public tk2dSpriteAnimator animator;
	public TriggerSensorEnter sensorEnter;
	public TriggerSensorExit sensorExit;

	bool onGround = false;

	float flipTimer;
	float direction = 1f;

	public float Direction{
		set{ direction = value; }
	}

	void Start(){
		sensorEnter.OnTriggerEnterEvent += new System.Action<Collider>( TriggerEnter );
		sensorExit.OnTriggerExitEvent += new System.Action<Collider>( TriggerExit );
		// The body's own collider is kept from colliding with the enter sensor.
		Physics.IgnoreCollision( GetComponent<Collider>() , sensorEnter.GetComponent<Collider>() );
	}

	void Update(){
		float up = 0f;
		float forwardVelocity = 0f;
		// Without a rigidbody both velocities stay 0, so no flip occurs and neither rising nor
		// falling starts.
		if( GetComponent<Rigidbody>() != null ){
			up = Vector3.Dot( transform.up , GetComponent<Rigidbody>().velocity );
			forwardVelocity = Vector3.Dot( transform.right , GetComponent<Rigidbody>().velocity );
		} 
		if( forwardVelocity > 0 && direction < 0f )
		{
			// flipTimer is not reset when the velocity agrees again, so short reversals add up
			// toward a flip.
			flipTimer += Time.deltaTime;
			if( flipTimer > 0.5f )
			{
				direction = 1f;
				flipTimer = 0f;
			}
		}
		else if( forwardVelocity < 0 && direction > 0f )
		{
			flipTimer += Time.deltaTime;
			if( flipTimer > 0.5f )
			{
				direction = -1f;
				flipTimer = 0f;
			}
		}
		if( direction > 0f )
		{
			// FlipX is true while facing positive x.
			animator.Sprite.FlipX = true;
		}
		else if( direction < 0f )
		{
			animator.Sprite.FlipX = false;
		}
		// Any state other than IDLE clears onGround, so the ground flag only holds while idle.
		if( throwableBehaviour.state != ThrowableStates.IDLE )
		{
			onGround = false;
		}
		if( throwableBehaviour.state != ThrowableStates.CARRIED )
		{
			if( !onGround ){
				// At zero vertical velocity, whatever clip played last keeps running.
				if( up > 0f )
				{
					animator.Play("DeadRising");
				}
				else if( up < 0f )
				{
					animator.Play("DeadFalling");
				}
			} else {
				animator.Play("DeadIdle");
			}
		} else {
			animator.Play("DeadIdle");
		}
	}

	void TriggerEnter( Collider col ){
		onGround = true;
	}

	void TriggerExit( Collider col ){
		onGround = false;
	}
}
