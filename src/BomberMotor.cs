/*
 * Drives a bomber vehicle's rotation and bomb drops each physics step. Torque is computed from
 * controlAxis, applied once, then cleared. Pressing thrust drops a pooled thruster bomb that
 * inherits the vehicle's velocity plus a push along -up, and releasing thrust detonates that bomb.
 * After each drop, thrust handling pauses for thrustDelay.
 */
using UnityEngine;

public class BomberMotor : MonoBehaviour {
	public float controlAxis;

	public float maxTorque = 1.5f;

	/// <summary>
	/// Cleared after each application, so a zero axis applies no torque.
	/// </summary>
	float torque;
	
	private bool allowThrust = true;

	public bool controlThrust;
	public bool lastControlThrust;

	public float thrustDelay = 0.3f;
	float thrustTimer;

	public GameObject bombPrefab;
	GameObjectPoolHandle bombPool;

	public GameObject bombThrusterSpawn;
	public ThrusterBombBehaviour lastBomb;
	public float bombStartSpeed = 1f;

	public System.Action OnThrust;

	public bool AllowThrust { get { return allowThrust; } }

	void Start () {
		bombPool = GameObjectPool.SetUpPool(bombPrefab);
	}

	void FixedUpdate () {
		UpdateRotation();
		ApplyRotation();

		if(allowThrust) {
			ApplyThrust();
		}
		// With thrustDelay 0.3 and a fixed step of 0.02, thrust is re-enabled on the 16th step, at
		// 0.32 seconds.
		if(!allowThrust) {
			thrustTimer += Time.fixedDeltaTime;
			if(thrustTimer > thrustDelay) {
				thrustTimer = 0;
				allowThrust = true;	
			}
		}
	}

	void UpdateRotation() {
		if(controlAxis != 0) {
			torque = -maxTorque * controlAxis;
		}
	}

	void ApplyThrust() {
		// Only the press edge drops a bomb; holding the button does not repeat.
		if(controlThrust && !lastControlThrust) {
			allowThrust = false;

			GameObject bombObj = bombPool.Generate();
			lastBomb = bombObj.GetComponent<ThrusterBombBehaviour>();
			//If the bomb has a specific spawn.. use it
			if(bombThrusterSpawn != null) {
				bombObj.transform.position = bombThrusterSpawn.transform.position;
			}
			else {
				//Else spawn it under the vehicle
				bombObj.transform.position = transform.position - transform.up;
			}
			//Transfers velocity to the ThrusterBomb
			bombObj.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity;
			bombObj.GetComponent<Rigidbody>().AddForce(-transform.up * bombStartSpeed, ForceMode.VelocityChange);
			bombObj.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 5f);

			if(OnThrust != null) {
				OnThrust();
			}
		}

		// lastControlThrust is not updated during the cooldown, so a release during it detonates
		// the bomb once thrust is re-enabled.
		if(!controlThrust && lastControlThrust) {
			if(lastBomb != null) {		
				lastBomb.Explode();
				lastBomb = null;
			}
		}

		lastControlThrust = controlThrust;
	}

	void ApplyRotation() {
		GetComponent<Rigidbody>().AddTorque(new Vector3(0, 0, torque));
		torque = 0;
	}
}
