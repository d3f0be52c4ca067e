/*
 * Runs a fuel-limited jetpack each physics step. It pushes the rigidbody upward while the jump
 * button is held in the air, drives the jetpack particles and audio, and refuels on the ground or
 * in a vehicle. It also nudges hover strength from gravity values it receives by message.
 */
using UnityEngine;

public class CharacterHover : MonoBehaviour {
	
	//public Reference
	public float fuel;
	public float maxFuel = 100;
	public float fuelConsumption = 10;
	public float hoverAcceleration = 10f;
	public float hoverMaxSpeed = 4f;
	public float reFuelSpeed = 50;
	
	
	//Privates
	private ControlState controlstate;
	private CharacterMotor4 characterMotor;
	private bool isHoverAllowed;
	private bool inVehicle;
	private ParticleSystem jetpackEffect;
	private AudioSource jetpackAudio;
	
	//Properties
	public ControlState Controlstate{
		// Both the control state and the motor must be assigned before physics runs. HandleHover
		// reads characterMotor without a null check.
		set{controlstate = value;}
	}
	public CharacterMotor4 Motor{
		set{characterMotor = value;}
	}
	public bool InVehicle{
		set{inVehicle = value;}
	}
	
	
	
	void Awake () {
		MessageSystem.AddListener<float>("SendGravity",OnSendGravity);
		jetpackEffect = transform.FindChild("FlipEffects/JetpackEffect").GetComponent<ParticleSystem>();
		jetpackEffect.enableEmission = false;
		jetpackAudio = transform.FindChild("FlipEffects/JetpackEffect").GetComponent<AudioSource>();
		jetpackAudio.Stop();
	}
	
	void Start () {
		// The reply to this request arrives through OnSendGravity, registered in Awake.
		MessageSystem.Broadcast("AskGravity");
		fuel = maxFuel;
	}
	
	void FixedUpdate () {
		HandleHover();
	}
	
	private void HandleHover()
	{
		if(!characterMotor.OnGround && !inVehicle)
		{
			// Hovering is armed only after the jump button is released in the air. Holding jump
			// from takeoff therefore does not hover until the button is released and pressed
			// again.
			if(!isHoverAllowed && controlstate != null &&  !controlstate.buttonJumpThrottle){
				isHoverAllowed = true;
			}
		}else{
			isHoverAllowed = false;
		}
		if(fuel > 0 && isHoverAllowed && controlstate != null && controlstate.buttonJumpThrottle){
			// Upward push stops once the character's own vertical speed reaches hoverMaxSpeed, but
			// fuel still drains.
			if(characterMotor.RelativeVelocity.y < hoverMaxSpeed){
				GetComponent<Rigidbody>().AddForce(transform.up * hoverAcceleration, ForceMode.Acceleration);
			}
			// At a consumption of 10 and a fixed step of 0.02, each step costs 0.2, so 100 fuel
			// lasts 10 seconds.
			fuel -= fuelConsumption * Time.fixedDeltaTime;
			jetpackEffect.enableEmission = true;
			if(!jetpackAudio.isPlaying){
				jetpackAudio.Play();
			}
		}
		
		
		if(fuel <= 0 || characterMotor.OnGround || (controlstate != null && !controlstate.buttonJumpThrottle)){
			jetpackEffect.enableEmission = false;
			jetpackAudio.Stop();
		}
		
		if(characterMotor.OnGround || inVehicle){
			if(fuel < maxFuel){
				// Fuel can overshoot by one step before it is clamped. For example, 99.5 plus 50 ×
				// 0.02 gives 100.5, which the next step sets to 100.
				fuel += reFuelSpeed * Time.fixedDeltaTime;
			}else{
				fuel = maxFuel;
			}
			
		}
		
		
	}
	void OnSendGravity(float gravitationalAcceleration){
		// Each message shifts the acceleration by 1, and repeated messages accumulate. A value of
		// exactly 5 changes nothing.
		if(gravitationalAcceleration < 5){
			hoverAcceleration--;
		}else if(gravitationalAcceleration > 5){
			hoverAcceleration++;
		}
			
	}
}
