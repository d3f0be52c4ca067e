using UnityEngine;
using AutumnUtilities;

/// <summary>
/// Launch pad that spawns, places and launches capsules, and applies the upgrade values to them.
/// </summary>
public class RocketCapsulePlatform : MonoBehaviour {

	public GameObject capsulePrefab;
	public AudioClip springSound;
	private AudioSource mopedBackfireSource;
	private RocketCapsuleBehaviour currentCapsule;
	public GameObject spring;
	public GameObject pin;
	public GameObject pinPos;
	public GameObject landingGear;

	private bool boosterActivated;

	private float rocketCapsuleEngineBreak = 0.35f;
	private float rocketCapsuleInpactResistance = 4;
	private int rocketCapsuleHealth = 1;

	private void Awake(){
		MessageSystem.AddListener("PlayerReleased", PlayerReleased);
		MessageSystem.AddListener<DamageData>("PlayerDeath", PlayerDeath);
	}
	/// <summary>
	/// Activates the capsule booster with increased health engine break and inpact resistance
	/// Gets called from the UpgradePack Items
	/// </summary>
	/// <param name="health">Health.</param>
	/// <param name="engineBreak">Engine break.</param>
	/// <param name="inpact">Inpact.</param>
	public void ActivateCapsuleBooster(int health, float engineBreak, float inpact){
		boosterActivated = true;
		transform.gameObject.SetActive(true);
		//create a new stable capsule if no one is there
		if(currentCapsule == null || currentCapsule.IsDead){
			CreateCapsule();
		}
		//set new values
		rocketCapsuleEngineBreak = engineBreak;
		rocketCapsuleInpactResistance = inpact;
		rocketCapsuleHealth = health;
		currentCapsule.engineBreakDelay = rocketCapsuleEngineBreak;
		currentCapsule.impactResistance = rocketCapsuleInpactResistance;
		currentCapsule.SetMaxHealth(rocketCapsuleHealth);
	}
	/// <summary>
	/// Players the released.
	/// </summary>
	private void PlayerReleased(){
		// Below level 5 a capsule is always provided; from level 5 on, only while the upgrade is
		// active, and it is cleared on player death.
		if(boosterActivated || CampaignDataAccess.Level < 5){
			//Create stable capsule if no one is there
			if(currentCapsule == null || currentCapsule.IsDead){
				CreateCapsule();
				if(boosterActivated){
					currentCapsule.engineBreakDelay = rocketCapsuleEngineBreak;
					currentCapsule.impactResistance = rocketCapsuleInpactResistance;
					currentCapsule.SetMaxHealth(rocketCapsuleHealth);
				}
			}
		}else{
			//of level 5 or higher and player hasnt bought it then remove capsule for security
			if(currentCapsule != null){
				Destroy(currentCapsule.gameObject);
			}
		}
	}
	/// <summary>
	/// Players the death. set boosterActivated false to turn off capsule
	/// </summary>
	/// <param name="dData">Death cause data.</param>
	private void PlayerDeath(DamageData dData){
		boosterActivated = false;
	}
	/// <summary>
	/// Creates the capsule.
	/// </summary>
	private void CreateCapsule(){
		currentCapsule = Instantiate(capsulePrefab).GetComponent<RocketCapsuleBehaviour>();
		//make sure parent is correct
		currentCapsule.transform.parent = transform;
		currentCapsule.transform.localRotation = Quaternion.identity;
		currentCapsule.transform.localPosition = Vector3.up * 0.53f;
		//add listener on the thrown event
		currentCapsule.onThrow += ThrowCapsule;
		//pass needed parts as references to the capsule
		currentCapsule.platform = landingGear;
		currentCapsule.pin = pin.GetComponent<Rigidbody>();
		//make sure physics values are correct
		pin.GetComponent<Rigidbody>().isKinematic = true;
		pin.transform.position = pinPos.transform.position;
		pin.transform.localRotation = Quaternion.identity;
		Vector3 scaleTemp = spring.transform.localScale;
		scaleTemp.y = 0.01f;
		spring.transform.localScale = scaleTemp;
	}
	/// <summary>
	/// Throws the capsule.
	/// </summary>
	private void ThrowCapsule(){
		//play the spring sound
		if(springSound){
			// Plays through the capsule's source, so the capsule must be alive when the spring
			// fires.
			currentCapsule.mopedBackfireSource.PlayOneShot(springSound);
		}
		//do animation
		spring.GetComponent<StateScaler3D>().ChangeScalingState("start");
		//set physics values for flying state
		currentCapsule.rigidbody.isKinematic = false;
		currentCapsule.rigidbody.AddForce(transform.up*5.0f, ForceMode.Impulse);
		//start the engine soon after
		Invoke("IgniteEngine", 1.5f);
	}
	/// <summary>
	/// Ignites the engine.
	/// </summary>
	private void IgniteEngine(){
		currentCapsule.IgniteEngine();
	}
}
