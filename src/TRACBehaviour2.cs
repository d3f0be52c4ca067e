/*
 * Drives a carrier that circles a level centre, picks up objects carrying a TRACHandle and lets
 * them go again. Commands arrive as MessageSystem broadcasts registered in Awake. Each FixedUpdate
 * runs the active action state (orbit or follow), which writes orbitAngle and angularSpeed; the
 * carrier then derives angular acceleration, moves its rigidbody onto the circle and picks
 * thruster effects from those values. Catching and releasing run as a chain of StateMover
 * animations: each mover's end event reaches StateMoverOnEnd, which starts the next step.
 * Initialize has to run first, since it sets the radius, orbital speeds and start pose that
 * everything else reads.
 */
using UnityEngine;
using TeamUtility.IO;

public class TRACBehaviour2 : MonoBehaviour
{
	/// <summary>
	/// Holds the current action state; its states read and write orbitAngle, angularSpeed and
	/// direction directly.
	/// </summary>
	private StateMachine<TRACBehaviour2> stateMachine;
	
	#region State properties
	
	/// <summary>
	/// Rate factor the orbit state feeds to SmoothStep, multiplied by the step time, so a larger
	/// value reaches the orbital angular speed sooner.
	/// </summary>
	internal const float orbitStateAcceleration = 4;

	private GameObject transportedObject;
	public GameObject LastCathcedObject { get { return this.lastCatchedObject; } }
	/// <summary>
	/// Object the follow state tracks; ReleasePlayer sets it from handles marked follow, and Reset
	/// clears it.
	/// </summary>
	private GameObject followedObject;
	
	public float OrbitSpeed { get { return orbitSpeed; } }
	public float OrbitAngularSpeed { get { return orbitAngularSpeed; } }
	public GameObject FollowedObject { get { return followedObject; } }
	public Vector3 LevelCenter { get { return levelCenter; } }
	/// <summary>
	/// True while an object is held, from a catch or SetObjectInside until ReleasePlayer or Reset
	/// clears it.
	/// </summary>
	public bool isCarrying { get { return transportedObject != null; } }

	#endregion
	
	#region Transforms
	
	public GameObject claw;

	#endregion
	
	#region Movers
	
	public StateMover flightMover;
	public StateMover rightShellMover;
	public StateMover leftShellMover;
	public StateMover armMover;
	public StateMover clawMover;

	/// <summary>
	/// Collected in Awake including inactive children, so Hide and Show also cover parts that are
	/// currently disabled.
	/// </summary>
	private Renderer[] renderers;
	#endregion
	
	#region Animators
	
	public tk2dSpriteAnimator clawAnimator;
	
	public tk2dSpriteAnimator leftFlameAnimator1;
	public tk2dSpriteAnimator leftFlameAnimator2;
	public tk2dSpriteAnimator leftFlameAnimator3;
	
	public tk2dSpriteAnimator rightFlameAnimator1;
	public tk2dSpriteAnimator rightFlameAnimator2;
	public tk2dSpriteAnimator rightFlameAnimator3;
	
	public tk2dSpriteAnimator topFlameAnimator1;
	public tk2dSpriteAnimator topFlameAnimator2;
	
	public tk2dSpriteAnimator bottomFlameAnimator1;
	public tk2dSpriteAnimator bottomFlameAnimator2;
	
	public ParticleSystem rightFlameParticles1;
	public ParticleSystem rightFlameParticles2;
	public ParticleSystem rightFlameParticles3;
	
	public ParticleSystem leftFlameParticles1;
	public ParticleSystem leftFlameParticles2;
	public ParticleSystem leftFlameParticles3;
	
	public ParticleSystem topFlameParticles1;
	public ParticleSystem topFlameParticles2;
	
	public ParticleSystem bottomFlameParticles1;
	public ParticleSystem bottomFlameParticles2;
	
	#endregion
	
	#region Audio
	
	public AudioSource audioSource;
	
	public AudioSource topThrusterAudioSource;
	public AudioSource bottomThrusterAudioSource;
	public AudioSource leftThrusterAudioSource;
	public AudioSource rightThrusterAudioSource;
	
	// claw
	public AudioClip shellOpenSound;
	public AudioClip shellCloseSound;
	public AudioClip armDownSound;
	public AudioClip armUpSound;
	public AudioClip clawDownSound;
	public AudioClip clawUpSound;
	public AudioClip clawOpenSound;
	public AudioClip clawCloseSound;
	
	#endregion

	/// <summary>
	/// Local point under the child named Sprite that Update eases a freshly caught object toward
	/// while the hull and arm are still moving.
	/// </summary>
	private Vector2 grabPosition = new Vector2(0f, -3.95f);
	/// <summary>
	/// Local point under the claw where held objects are placed.
	/// </summary>
	private Vector2 clawCenter = new Vector2(0f, -1.15f);
	
	/// <summary>
	/// Orbit radius from the level centre, fixed by Initialize.
	/// </summary>
	private float distance = 0;
	private float orbitSpeed = 0;
	private float orbitAngularSpeed = 0;

	/// <summary>
	/// Only the sign is used, and Mathf.Sign returns 1 for 0, so zero counts as positive; a
	/// negative value reverses the orbit, the arrival side and the release direction.
	/// </summary>
	internal float direction = 0;
	/// <summary>
	/// orbitAngle is in degrees and angularSpeed in degrees per second; the active action state
	/// writes both.
	/// </summary>
	internal float orbitAngle = 0;
	internal float angularSpeed = 0;
	private float previousAngularSpeed = 0;
	private float angularAcceleration = 0;
	
	/// <summary>
	/// Set by Arrive and Leave so those methods control the thrusters; UpdateThrusters does nothing
	/// while it is set. Cleared by the MoveCenter end event, a trigger catch or Reset.
	/// </summary>
	private bool transitioning = false;
	/// <summary>
	/// True from a trigger catch until the ArmDown end event; it decides whether ArmDown grips or
	/// lets go.
	/// </summary>
	private bool catching = false;
	
	private GameObject lastCatchedObject = null;
	
	/// <summary>
	/// Toggled by TRACLock and TRACUnlock; it gates only the trigger catch, not SetObjectInside.
	/// </summary>
	private bool allowEntering = true;
	
	private Vector3 startPosition = Vector3.zero;
	private Vector3 levelCenter = Vector3.zero;


	/// <summary>
	/// Listeners are registered here rather than in Start, so a TRACInitialize broadcast from
	/// another object's Start finds them. Only the right shell mover is subscribed, so each shell
	/// open or close is reported once, not once per half.
	/// </summary>
	private void Awake()
	{
		MessageSystem.AddListener<Vector2, Vector3, float, float, float>("TRACInitialize", Initialize);
		
		MessageSystem.AddListener<GameObject>("TRACCatchObject", SetObjectInside);
		MessageSystem.AddListener("TRACOrbit", Orbit);
		MessageSystem.AddListener("TRACFollow", Follow);
		MessageSystem.AddListener("TRACArrive", Arrive);
		MessageSystem.AddListener("TRACLeave", Leave);
		MessageSystem.AddListener("TRACRelease", StartRelease);
		
		MessageSystem.AddListener("TRACHide", Hide);
		MessageSystem.AddListener("TRACShow", Show);
		
		MessageSystem.AddListener("TRACLock", Lock);
		MessageSystem.AddListener("TRACUnlock", Unlock);
		
		MessageSystem.AddListener("TRACClawDown", MoveClawDown);
		MessageSystem.AddListener("TRACClawUp", MoveClawUp);

		this.stateMachine = new StateMachine<TRACBehaviour2>(this);
		
		this.flightMover.OnStateEnd += StateMoverOnEnd;
		this.rightShellMover.OnStateEnd += StateMoverOnEnd;
		this.armMover.OnStateEnd += StateMoverOnEnd;
		this.clawMover.OnStateEnd += StateMoverOnEnd;
		
		this.renderers = this.gameObject.GetComponentsInChildren<Renderer>(true);
	}

	private void Start()
	{
		
	}

	private void Update()
	{
		// While catching, the object moves a fraction 0.8 × deltaTime of the remaining gap each
		// frame (about 1.3% at 60 fps) and keeps its own z.
		if (catching)
		{
			if (transportedObject != null)
			{
				Vector3 currentPosition = transportedObject.transform.localPosition;
				transportedObject.transform.localPosition = Vector3.Lerp(currentPosition, new Vector3(grabPosition.x, grabPosition.y, currentPosition.z), 0.8f * Time.deltaTime);
			}
		}
	}
	private void FixedUpdate()
	{
		// There is no state until Orbit, Follow, a catch or a release picks one, nor after Reset
		// clears it; the orbit angle then stays where it is.
		if (this.stateMachine.CurrentState != null)
		{
			this.stateMachine.Update();
		}
		
		// The order matters: the state sets angularSpeed first, the acceleration compares it with
		// the previous step, and the thrusters read both.
		this.CalculateAcceleration();
		this.UpdatePosition();
		this.UpdateAnimations();
	}
	
	/// <summary>
	/// Finite-difference angular acceleration in degrees per second squared. Example: a speed going
	/// from 10 to 10.5 over a 0.02 s step gives 25. The two-sided comparison yields zero for an
	/// unchanged speed and also for NaN.
	/// </summary>
	private void CalculateAcceleration()
	{
		float acceleration = this.angularSpeed - this.previousAngularSpeed;
		
		if (acceleration > 0 || acceleration < 0)
		{
			this.angularAcceleration = acceleration / Time.deltaTime;
		}
		else
		{
			this.angularAcceleration = 0;
		}

		this.previousAngularSpeed = angularSpeed;
	}
	
	/// <summary>
	/// Places the body on a circle of radius distance about the world origin in x and y, keeping z,
	/// and turns it by orbitAngle − 90 so its local up points outward and its local right along the
	/// clockwise tangent. Example: at 0° the position is (distance, 0), up is +x and right is −y.
	/// </summary>
	private void UpdatePosition()
	{
		Vector3 position = this.transform.position;
		
		position.x = Mathf.Cos(Mathf.Deg2Rad * orbitAngle) * distance;
		position.y = Mathf.Sin(Mathf.Deg2Rad * orbitAngle) * distance;
		
		this.GetComponent<Rigidbody>().MovePosition(position);
		this.GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(0, 0, orbitAngle - 90f));
	}

	/// <summary>
	/// Called from the ArmDown end event when not catching. Moves the object under the carrier's
	/// own parent and gives every handle a launch velocity of orbitSpeed along the direction of
	/// travel, plus the orbit's angular speed in radians, signed the same way.
	/// </summary>
	private void ReleasePlayer()
	{
		if (this.transportedObject != null)
		{
			this.transportedObject.transform.parent = this.transform.parent;
			
			// −right is the counter-clockwise tangent, so with a positive direction, where the
			// orbit angle grows, the object is thrown forward along the orbit.
			Vector3 releaseVelocity = -Mathf.Sign(this.direction) * this.transform.right * this.orbitSpeed;
			Vector3 releaseAngularVelocity = new Vector3(0, 0, Mathf.Sign(this.direction) * Mathf.Deg2Rad * this.orbitAngularSpeed);
			
			TRACHandle[] handles = this.transportedObject.GetComponentsInChildren<TRACHandle>();
			
			foreach (TRACHandle handle in handles)
			{
				handle.OutsideTRAC(releaseVelocity, releaseAngularVelocity);

				// If several handles are marked follow, the last one found becomes the target.
				if (handle.follow)
				{
					this.followedObject = handle.gameObject;
				}
			}
			
			this.transportedObject = null;
			
			// The carrier now tracks the released object instead of orbiting.
			this.stateMachine.ChangeActionState(TRACStateFollow2.GetInstance());

			MessageSystem.Broadcast("PlayerReleased");
		}
	}
	
	private void CatchPlayer()
	{
	}
	
	private void UpdateAnimations()
	{
		this.UpdateThrusters();
	}
	
	/// <summary>
	/// Chooses thrusters from the speed relative to the orbital angular speed: above 1.2× fires the
	/// top pair, below 0.8× the bottom pair, in between neither. Example with orbitAngularSpeed 20:
	/// |speed| 25 fires top, 10 fires bottom, 18 fires none. The side pairs switch off within ±8
	/// and on beyond ±12; between those bounds they keep their last state.
	/// </summary>
	private void UpdateThrusters()
	{
		if (!this.transitioning)
		{
			if (this.angularSpeed > this.orbitAngularSpeed * 1.2f || this.angularSpeed < -this.orbitAngularSpeed * 1.2f)
			{
				this.TopThrustersStart();
			}
			else
			{
				this.TopThrustersStop();
			}
			
			if (this.angularSpeed < this.orbitAngularSpeed * 0.8f && this.angularSpeed > -this.orbitAngularSpeed * 0.8f)
			{
				this.BottomThrustersStart();
			}
			else
			{
				this.BottomThrustersStop();
			}
			
			if (this.angularAcceleration > -8 && this.angularAcceleration < 8)
			{
				this.LeftThrustersStop();
				this.RightThrustersStop();
			}
			
			if (this.angularAcceleration > 12)
			{
				this.LeftThrustersStop();
				this.RightThrustersStart();
			}
			
			if (this.angularAcceleration < -12)
			{
				this.LeftThrustersStart();
				this.RightThrustersStop();
			}
		}
	}

	/// <summary>
	/// Called on every physics step while its condition holds. The first particle system stands for
	/// the group and audio starts only when silent, so repeated calls do not restart effects; the
	/// other Start methods follow the same pattern.
	/// </summary>
	private void LeftThrustersStart()
	{
		this.leftFlameAnimator1.Play("ThrustStart");
		this.leftFlameAnimator2.Play("ThrustStart");
		this.leftFlameAnimator3.Play("ThrustStart");
		
		if (leftFlameParticles1.isStopped)
		{
			this.leftFlameParticles1.Play();
			this.leftFlameParticles2.Play();
			this.leftFlameParticles3.Play();
		}
		
		if (!this.leftThrusterAudioSource.isPlaying)
		{
			this.leftThrusterAudioSource.Play();
		}
	}

	/// <summary>
	/// Stop methods are also called every step; the audio is stopped without a check.
	/// </summary>
	private void LeftThrustersStop()
	{
		this.leftFlameAnimator1.Play("ThrustEnd");
		this.leftFlameAnimator2.Play("ThrustEnd");
		this.leftFlameAnimator3.Play("ThrustEnd");
		
		if (this.leftFlameParticles1.isPlaying)
		{
			this.leftFlameParticles1.Stop();
			this.leftFlameParticles2.Stop();
			this.leftFlameParticles3.Stop();
		}
		
		this.leftThrusterAudioSource.Stop();
	}

	private void RightThrustersStart()
	{
		this.rightFlameAnimator1.Play("ThrustStart");
		this.rightFlameAnimator2.Play("ThrustStart");
		this.rightFlameAnimator3.Play("ThrustStart");
		
		if (this.rightFlameParticles1.isStopped)
		{
			this.rightFlameParticles1.Play();
			this.rightFlameParticles2.Play();
			this.rightFlameParticles3.Play();
		}
		
		if (!this.rightThrusterAudioSource.isPlaying)
		{
			this.rightThrusterAudioSource.Play();
		}
		
		
	}

	private void RightThrustersStop()
	{
		this.rightFlameAnimator1.Play("ThrustEnd");
		this.rightFlameAnimator2.Play("ThrustEnd");
		this.rightFlameAnimator3.Play("ThrustEnd");

		if (this.rightFlameParticles1.isPlaying)
		{
			this.rightFlameParticles1.Stop();
			this.rightFlameParticles2.Stop();
			this.rightFlameParticles3.Stop();
		}
		
		this.rightThrusterAudioSource.Stop();
	}
	
	private void TopThrustersStart()
	{
		this.topFlameAnimator1.Play("ThrustStart");
		this.topFlameAnimator2.Play("ThrustStart");
		
		if (this.topFlameParticles1.isStopped)
		{
			this.topFlameParticles1.Play();
			this.topFlameParticles2.Play();
		}
		
		if (!this.topThrusterAudioSource.isPlaying)
		{
			this.topThrusterAudioSource.Play();
		}
	}
	
	private void TopThrustersStop()
	{
		this.topFlameAnimator1.Play("ThrustEnd");
		this.topFlameAnimator2.Play("ThrustEnd");
		
		if (this.topFlameParticles1.isPlaying)
		{
			this.topFlameParticles1.Stop();
			this.topFlameParticles2.Stop();
		}
		
		this.topThrusterAudioSource.Stop();
	}
	
	private void BottomThrustersStart()
	{
		this.bottomFlameAnimator1.Play("ThrustStart");
		this.bottomFlameAnimator2.Play("ThrustStart");
		
		if (this.bottomFlameParticles1.isStopped)
		{
			this.bottomFlameParticles1.Play();
			this.bottomFlameParticles2.Play();
		}
		
		if (!this.bottomThrusterAudioSource.isPlaying)
		{
			this.bottomThrusterAudioSource.Play();
		}
	}
	
	private void BottomThrustersStop()
	{
		this.bottomFlameAnimator1.Play("ThrustEnd");
		this.bottomFlameAnimator2.Play("ThrustEnd");
		
		if (this.bottomFlameParticles1.isPlaying)
		{
			this.bottomFlameParticles1.Stop();
			this.bottomFlameParticles2.Stop();
		}
		
		this.bottomThrusterAudioSource.Stop();
	}

	/// <summary>
	/// Handler for TRACInitialize. Derives the orbit from the start point: angle and radius
	/// relative to levelCenter, then orbital speed from the gravity values (radii passed squared)
	/// and the matching angular speed. Example: start (0, 5) with the centre at the origin gives
	/// orbitAngle 90 and distance 5.
	/// </summary>
	public void Initialize(Vector2 startPosition, Vector3 levelCenter, float direction, float gravity, float gravityPointRadius)
	{
		// The field keeps the transform's current z, so Reset returns to the same depth.
		this.startPosition = new Vector3(startPosition.x, startPosition.y, transform.position.z);
		this.levelCenter = levelCenter;
		
		Vector2 startDirection = new Vector2(startPosition.x - levelCenter.x, startPosition.y - levelCenter.y);
		
		this.orbitAngle = Mathf.Rad2Deg * Mathf.Atan2(startDirection.y, startDirection.x);
		this.angularSpeed = 0;
		
		distance = startDirection.magnitude;
		
		this.direction = direction;
		this.orbitSpeed = GravitationalMath.SolveOrbitalSpeed(GravitationalMath.SolvePlanetGravity(gravity, gravityPointRadius * gravityPointRadius, distance * distance, false, false), distance);
		this.orbitAngularSpeed = SpecialMath.SolveAngularSpeedFromPeripheral(distance, orbitSpeed);
		
		this.transform.position = startPosition;
		this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, orbitAngle - 90f));
	}
	
	/// <summary>
	/// Returns to the start pose with no action state and nothing held, snapping the flight mover
	/// and hull closed without animation. The radius and orbital speeds from Initialize are kept.
	/// </summary>
	public void Reset()
	{
		Vector2 startDirection = new Vector2(startPosition.x - levelCenter.x, startPosition.y - levelCenter.y);
		
		this.orbitAngle = Mathf.Rad2Deg * Mathf.Atan2(startDirection.y, startDirection.x);
		this.angularSpeed = 0;
		
		this.stateMachine.ChangeActionState(null);
		
		this.transportedObject = null;
		this.followedObject = null;
		this.transitioning = false;
		this.catching = false;
		
		this.transform.position = startPosition;
		this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, orbitAngle - 90f));
		
		this.flightMover.InstantChangeMovementState("MoveCenter");
		this.SetTRACClosed();
	}
	
	public void Hide()
	{
		foreach (Renderer ren in this.renderers)
		{
			ren.GetComponent<Renderer>().enabled = false;
		}
	}
	
	public void Show()
	{
		foreach (Renderer ren in this.renderers)
		{
			ren.GetComponent<Renderer>().enabled = true;
		}
	}
	
	/// <summary>
	/// Handler for TRACCatchObject: puts an object inside at once, without the catch animation or
	/// the catching flag. A null argument is ignored. The object goes under the claw and is
	/// deactivated until StartRelease turns it back on.
	/// </summary>
	public void SetObjectInside(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		
		this.SetTRACClosed();
		this.clawAnimator.Play("ClawClosed");

		this.transportedObject = go;
		
		TRACHandle[] handles = this.transportedObject.GetComponentsInChildren<TRACHandle>();
		
		foreach (TRACHandle handle in handles)
		{
			handle.InsideTRAC();
		}
		
		this.transportedObject.transform.parent = claw.transform;
		this.transportedObject.transform.localPosition = new Vector3(this.clawCenter.x, this.clawCenter.y, this.transportedObject.transform.localPosition.z);
		
		this.transportedObject.SetActive(false);
	}
	
	/// <summary>
	/// Needs a held object that is still under the claw. Reactivates it, orients and notifies each
	/// handle, then snaps the hull closed and starts opening it; that drives the StateMoverOnEnd
	/// chain down to ArmDown, where ReleasePlayer detaches the object.
	/// </summary>
	public void StartRelease()
	{
		if ((this.transportedObject != null) && claw.transform.childCount > 0)
		{
			this.transportedObject.SetActive(true);
			
			TRACHandle[] handles = this.transportedObject.GetComponentsInChildren<TRACHandle>();
			
			foreach (TRACHandle handle in handles)
			{
				// Set new rotation for the obejct
				if (handle.rotateAwayOnRelease)
				{
					Vector3 eulerAngles = handle.gameObject.transform.rotation.eulerAngles;
					// Example: a carrier at 30° gives −60° with a positive direction and 120° with
					// a negative one.
					eulerAngles.z = this.transform.rotation.eulerAngles.z - Mathf.Sign(this.direction) * 90f;
					
					handle.gameObject.transform.rotation = Quaternion.Euler(eulerAngles);
				}
				else
				{
					// Otherwise the object is aligned with the claw it hangs from.
					handle.gameObject.transform.localRotation = Quaternion.identity;
				}
				
				handle.Release();
			}
			
			this.SetTRACClosed();
			this.ShellOpen();
			
			this.flightMover.InstantChangeMovementState("MoveCenter");
		}
	}
	
	public void Orbit()
	{
		this.stateMachine.ChangeActionState(TRACStateOrbit2.GetInstance());
	}
	
	public void Follow()
	{
		this.stateMachine.ChangeActionState(TRACStateFollow2.GetInstance());
	}
	
	/// <summary>
	/// Snaps the carrier to its entry side and animates it to centre, firing the left pair for a
	/// positive direction and the right pair otherwise. Automatic thruster choice stays off until
	/// the MoveCenter end event broadcasts TRACArrived.
	/// </summary>
	public void Arrive()
	{
		if (this.direction >= 0)
		{
			this.flightMover.InstantChangeMovementState("MoveRight");
			this.flightMover.ChangeMovementState("MoveCenter");
			
			this.LeftThrustersStart();
			this.RightThrustersStop();
		}
		else
		{
			this.flightMover.InstantChangeMovementState("MoveLeft");
			this.flightMover.ChangeMovementState("MoveCenter");
			
			this.LeftThrustersStop();
			this.RightThrustersStart();
		}
		
		TopThrustersStop();
		BottomThrustersStop();
		
		this.transitioning = true;
	}
	
	/// <summary>
	/// Animates away to the side opposite Arrive's entry. Only the MoveCenter end clears
	/// transitioning, so after leaving, automatic thruster control stays off until a trigger catch,
	/// Reset or a later arrival.
	/// </summary>
	public void Leave()
	{
		if (this.direction >= 0)
		{
			this.flightMover.ChangeMovementState("MoveLeft");
			
			this.LeftThrustersStop();
			this.RightThrustersStart();
		}
		else
		{
			this.flightMover.ChangeMovementState("MoveRight");
			
			this.LeftThrustersStart();
			this.RightThrustersStop();
		}
		
		TopThrustersStop();
		BottomThrustersStop();
		
		this.transitioning = true;
	}
	

	private void Lock()
	{
		this.allowEntering = false;
	}
	
	private void Unlock()
	{
		this.allowEntering = true;
	}

	/// <summary>
	/// Runs the whole shell-open chain; with catching false the ArmDown step releases the held
	/// object, if any, and opens the claw.
	/// </summary>
	private void MoveClawDown()
	{
		this.ShellOpen();
	}
	
	/// <summary>
	/// Enters the chain at the arm-up step, so it continues through ClawUp and ShellClose.
	/// </summary>
	private void MoveClawUp()
	{
		this.armMover.ChangeMovementState("ArmUp");
	}
	
	/// <summary>
	/// Sequences the claw: ShellOpen starts ClawDown, ClawDown starts ArmDown, ArmDown grips or
	/// releases and starts ArmUp, ArmUp starts ClawUp, and ClawUp starts ShellClose. End states not
	/// listed here, such as MoveLeft, are ignored.
	/// </summary>
	public void StateMoverOnEnd(string state)
	{
		switch (state)
		{
			case "MoveCenter":
				// Only arrivals broadcast TRACArrived; other moves to centre send nothing.
				if (this.transitioning)
				{
					MessageSystem.Broadcast("TRACArrived");
					
					this.transitioning = false;
				}
				break;
			
			case "ShellOpen":
				this.ClawDown();
				
				break;
			
			case "ShellClose":
				// Hides a caught object once the hull has closed around it; after a release
				// nothing is held.
				if (this.transportedObject != null)
				{
					this.transportedObject.SetActive(false);
				}
				
				break;
			
			case "ClawDown":
				this.ArmDown();
				
				break;
			
			case "ArmDown":
				
				// After a trigger catch the object has been drifting under the Sprite child; it
				// now moves onto the claw and the claw closes. The flag is cleared even if the
				// object is gone.
				if (this.catching)
				{
					if (this.transportedObject != null)
					{
						this.transportedObject.transform.parent = claw.transform;
						this.transportedObject.transform.localPosition = new Vector3(this.clawCenter.x, this.clawCenter.y, this.transportedObject.transform.localPosition.z);
						
						this.ClawClose();
					}
					
					this.catching = false;
				}
				else
				{
					this.ReleasePlayer();
					this.ClawOpen();
				}

				// The arm goes back up in both cases, which continues the chain.
				this.ArmUp();
				
				break;
			
			case "ArmUp":
				this.ClawUp();
				
				break;
			
			case "ClawUp":
				this.ShellClose();
				
				break;
		}
	}
	
	/// <summary>
	/// Snaps every part to its closed, retracted pose so a following ShellOpen always starts from
	/// closed.
	/// </summary>
	private void SetTRACClosed()
	{
		this.leftShellMover.InstantChangeMovementState("ShellClose");
		this.rightShellMover.InstantChangeMovementState("ShellClose");
		this.armMover.InstantChangeMovementState("ArmUp");
		this.clawMover.InstantChangeMovementState("ClawUp");
	}
	
	private void ShellOpen()
	{
		this.rightShellMover.ChangeMovementState("ShellOpen");
		this.leftShellMover.ChangeMovementState("ShellOpen");
		
		// Sounds go out as a PlaySound broadcast and are skipped when no clip is assigned.
		if (shellOpenSound)
		{
			MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", shellOpenSound, 1f, 1f);
		}
	}
	
	private void ShellClose()
	{
		this.rightShellMover.ChangeMovementState("ShellClose");
		this.leftShellMover.ChangeMovementState("ShellClose");
		
		if (shellCloseSound)
		{
			MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", shellCloseSound, 1f, 1f);
		}
	}
	
	private void ArmDown()
	{
		this.armMover.ChangeMovementState("ArmDown");
		
		if (armDownSound)
		{
			MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", armDownSound, 0.6f, 1f);
		}
	}
	
	private void ArmUp()
	{
		this.armMover.ChangeMovementState("ArmUp");
		
		if (armUpSound)
		{
			MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", armUpSound, 0.6f, 1f);
		}
	}
	
	private void ClawDown()
	{
		this.clawMover.ChangeMovementState("ClawDown");
		
		if (clawDownSound)
		{
			MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", clawDownSound, 0.6f, 1f);
		}
	}
	
	private void ClawUp()
	{
		this.clawMover.ChangeMovementState("ClawUp");
		
		if (clawUpSound)
		{
			MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", clawUpSound, 0.6f, 1f);
		}
	}
	
	private void ClawOpen()
	{
		this.clawAnimator.Play("ClawOpen");
		
		if (clawOpenSound)
		{
			MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", clawOpenSound, 1f, 1f);
		}
	}

	private void ClawClose()
	{
		this.clawAnimator.Play("ClawClosed");
		
		if (clawCloseSound)
		{
			MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", clawCloseSound, 1f, 1f);
		}
	}

	#region Collisions
	
	/// <summary>
	/// Catches the first overlapping object with an unlocked TRACHandle while entering is allowed
	/// and nothing is held. It runs on every physics step of overlap, so only a lock or a held
	/// object stops repeated catches.
	/// </summary>
	private void OnTriggerStay(Collider col)
	{
		if (allowEntering)
		{
			if (transportedObject == null)
			{
				GameObject go = col.gameObject;
				
				if (go == transportedObject)
				{
					return;
				}
				
				TRACHandle[] handles = go.GetComponentsInChildren<TRACHandle>();
				
				foreach (TRACHandle handle in handles)
				{
					if (!handle.locked)
					{
						this.flightMover.InstantChangeMovementState("MoveCenter");

						this.SetTRACClosed();
						this.ShellOpen();
						this.clawAnimator.Play("ClawOpen");
						
						this.transportedObject = go;
						// Parented to the Sprite child rather than the claw while Update eases it
						// to grabPosition; ArmDown later moves it onto the claw.
						this.transportedObject.transform.parent = this.transform.FindChild("Sprite");
						
						this.catching = true;
						
						// Once one unlocked handle qualifies, every handle on the object is told,
						// locked or not.
						foreach(TRACHandle h in handles)
						{
							h.Catch();
						}
				
						this.transitioning = false;
		
						// Resumes orbiting; the orbit state takes its target speed from direction
						// on entry.
						this.stateMachine.ChangeActionState(TRACStateOrbit2.GetInstance());
						
						lastCatchedObject = go;
						MessageSystem.Broadcast("PlayerCatched");
						MessageSystem.Broadcast<string>("DisplayDialog", "EnteredTRAC");

						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// While empty, pushes against a touching rigidbody's velocity along the carrier's tangent. In
	/// acceleration mode the change per step is that component times the step: 5 along the tangent
	/// at 0.02 s loses 0.1 each step.
	/// </summary>
	private void OnCollisionStay(Collision col)
	{
		if (transportedObject == null && col.gameObject.GetComponent<Rigidbody>() != null)
		{
			Vector3 projection = Vector3.Project(col.gameObject.GetComponent<Rigidbody>().velocity, transform.right);
			
			col.gameObject.GetComponent<Rigidbody>().AddForce(-projection, ForceMode.Acceleration);
		}
	}
	
	#endregion
}
