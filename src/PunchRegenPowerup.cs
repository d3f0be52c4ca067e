/*
 * Gives a character boosted punches that fire pooled projectiles, with a shot count that refills
 * after a delay instead of ending the power-up. Awake subscribes to the death, board and eject
 * messages, caches the strike boxes and their base damage and force, and attaches both the
 * power-up effect and a recharge particle system. Fire spends shots and CheckBullets keeps the
 * visuals in step. Update counts regenTimer while below MAX_SHOTS and refills every shot at once
 * when regenDelay passes; when the count is empty, it drops the strike boxes to base values once
 * the current strike ends. Only EndPowerup, reached through the PlayerDeath message, removes the
 * component.
 */
using UnityEngine;

public class PunchRegenPowerup : AbstractPunchPowerup {
	
	private int MAX_SHOTS = 3;
	private int shots = 3;
	
	private int lastShots = 3;
	
	public override int Shots {
		get {return shots;}
		set {shots = value;}
	}
	
	/// <summary>
	/// Seconds spent below the full count before all shots return together.
	/// </summary>
	public float regenDelay = 20f;
	
	private StrikeBox strikeBoxLeft;
	private StrikeBox strikeBoxRight;
	
	private int damageAmount;
	private float strikeForceAmount;
	
	private AstronautBehaviour astronaut;
	private CharacterStrike characterStrike;
	
	private GameObject powerupAnimation;
	
	private GameObjectPoolHandle bullets;
	
	private bool inVehicle;
	private bool initialized;
	
	protected ParticleSystem recharge;
	/// <summary>
	/// Time accumulated toward regenDelay; it advances only while shots are below MAX_SHOTS.
	/// </summary>
	public float regenTimer;
	
	private AudioSource audioSource;
	public AudioClip fireSound;
	
	private void Awake(){
		MessageSystem.AddListener<DamageData>("PlayerDeath", EndPowerup);
		MessageSystem.AddListener<GameObject>("CharacterBoard", CharacterBoard);
		MessageSystem.AddListener<GameObject>("CharacterEject", CharacterEject);
		strikeBoxLeft = transform.FindChild("LeftStrikeBox").GetComponent<StrikeBox>();
		strikeBoxRight = transform.FindChild("RightStrikeBox").GetComponent<StrikeBox>();
		// The strike boxes' own values, restored when the power-up runs out or ends.
		damageAmount = strikeBoxLeft.damage;
		strikeForceAmount = strikeBoxLeft.strikeForce;
		
		powerupAnimation = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/PowerupAnimation")) as GameObject;
		powerupAnimation.transform.eulerAngles = transform.eulerAngles;
		Vector3 temp = powerupAnimation.transform.position;
		// Parenting comes before the offset is applied, so the prefab's original position becomes
		// an offset in the character's local space and turns with it.
		powerupAnimation.transform.parent = transform;
		powerupAnimation.transform.localPosition = Vector3.zero;
		powerupAnimation.transform.localPosition += temp;
		
		// The particle system sits on the prefab's first child, so its parent is the instance
		// root. That root is attached to the character at zero local position and rotation.
		recharge = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/FistRecharge")).transform.GetChild(0).GetComponent<ParticleSystem>();
		recharge.transform.parent.parent = transform;
		recharge.transform.parent.localPosition = Vector3.zero;
		recharge.transform.parent.localRotation = Quaternion.identity;
		
		bullets = GameObjectPool.SetUpPool(Resources.Load<GameObject>("Prefabs/Bullets/PunchBullet"));
		astronaut =  GetComponent<AstronautBehaviour>();
		characterStrike = GetComponent<CharacterStrike>();
		
		audioSource = GetComponent<AudioSource>();
		initialized = true;
		
		// The strike boxes were not available when the earlier AddPowerup call ran, so the boost
		// is applied here, and the effect starts hidden as if on board.
		if(inVehicle){
			AddPowerup(MAX_SHOTS, true);
			CharacterBoard(gameObject);
		}
	}
	
	private void Update(){
		if(shots < MAX_SHOTS){
			regenTimer += Time.deltaTime;
			
			// Everything refills at once rather than one shot at a time. With regenDelay 20, a
			// shot fired at time 0 is back, along with any others, on the first frame after 20
			// seconds.
			if(regenTimer > regenDelay){
				regenTimer = 0;
				shots = MAX_SHOTS;
				
				strikeBoxLeft.damage = 1000;
				strikeBoxLeft.strikeForce = 10f;
				
				strikeBoxRight.damage = 1000;
				strikeBoxRight.strikeForce = 10f;
				
				// Grows the effect back if the count was zero and stops the recharge particles now
				// that the count is full.
				CheckBullets();
			}
		}
		
		// An empty count leaves punches at base values until the refill above boosts them again.
		if(shots <= 0 && !characterStrike.IsStriking){
			strikeBoxLeft.damage = damageAmount;
			strikeBoxLeft.strikeForce = strikeForceAmount;
			
			strikeBoxRight.damage = damageAmount;
			strikeBoxRight.strikeForce = strikeForceAmount;
		}
	}
	
	public override void Fire(float direction){	
		// With no shots left, Fire does nothing and punches land with the base strike values.
		if(shots > 0){
			GameObject bullet = bullets.Generate();
			bullet.transform.position = transform.position;
			Vector3 charVelocity = astronaut.GetComponent<CharacterMotor4>().RelativeVelocity;
			Vector3 refVelocity = Vector3.zero;
			if(Vector3.Dot(new Vector3(direction, 0), charVelocity) > 0)
				refVelocity = direction * transform.right * charVelocity.magnitude;
			
			if(direction > 0){
				bullet.GetComponent<BulletBehaviour>().Fire(transform.right, transform.position, 6.0f, refVelocity, astronaut.gameObject);
				bullet.GetComponent<tk2dSprite>().FlipY = false; 
			}else{
				bullet.GetComponent<BulletBehaviour>().Fire(-transform.right, transform.position, 6.0f, refVelocity, astronaut.gameObject);
				bullet.GetComponent<tk2dSprite>().FlipY = true; 
			}
			
			shots--;
			
			// Shrinks the effect on the last shot and starts the recharge particles whenever the
			// count drops below full.
			CheckBullets();
		}
	}
	
	public override void AddPowerup(ResourceData rdata){
		// rdata is not read; the count is refilled and the boost reapplied.
		shots = MAX_SHOTS;
		
		strikeBoxLeft.damage = 1000;
		strikeBoxLeft.strikeForce = 10f;
		
		strikeBoxRight.damage = 1000;
		strikeBoxRight.strikeForce = 10f;	
		
		CheckBullets();
	}
	
	public override void AddPowerup(int maxShots, bool inVehicle){
		// Stored so that Awake can reapply the boost if this call comes first.
		this.inVehicle = inVehicle;
		
		MAX_SHOTS = maxShots;
		
		shots = MAX_SHOTS;
		
		if(initialized){
			strikeBoxLeft.damage = 1000;
			strikeBoxLeft.strikeForce = 10f;
	
			strikeBoxRight.damage = 1000;
			strikeBoxRight.strikeForce = 10f;
		}
		CheckBullets();
	}
	
	/// <summary>
	/// Unlike an empty count, this removes the power-up for good: it unsubscribes, restores the
	/// base strike values, ends the effect and destroys this component.
	/// </summary>
	public void EndPowerup(DamageData dData){
		MessageSystem.RemoveListener<DamageData>("PlayerDeath", EndPowerup);
		MessageSystem.RemoveListener<GameObject>("CharacterBoard",CharacterBoard);
		MessageSystem.RemoveListener<GameObject>("CharacterEject", CharacterEject);
		
		strikeBoxLeft.damage = damageAmount;
		strikeBoxLeft.strikeForce = strikeForceAmount;
		
		strikeBoxRight.damage = damageAmount;
		strikeBoxRight.strikeForce = strikeForceAmount;
		
		powerupAnimation.GetComponent<PowerupEffectScaler>().EndEffect(true);
		
		Destroy(this);
	}
	
	private void CharacterBoard(GameObject player){
		// Uses the reference kept from Awake to hide and show the effect.
		powerupAnimation.gameObject.SetActive(false);
	}
	
	private void CharacterEject(GameObject player){
		powerupAnimation.gameObject.SetActive(true);
	}
	
	private void CheckBullets(){
		
		// The effect rescales only when the count crosses zero. Going from 1 to 0 shrinks it from
		// (0.9, 0.8, 1) to (0.5, 0, 1), and the refill reverses that; going from 3 to 2 leaves it
		// unchanged.
		if((shots > 0) != (lastShots > 0)){
			if (shots <= 0){
				powerupAnimation.GetComponent<PowerupEffectScaler>().StartEffect(new Vector3(0.9f, 0.8f, 1f), new Vector3(0.5f, 0f, 1f));
			}else{
				powerupAnimation.GetComponent<PowerupEffectScaler>().StartEffect(new Vector3(0.5f, 0f, 1f), new Vector3(0.9f, 0.8f, 1f));
			}
			lastShots = shots;
		}
		
		if(recharge != null){
			// Particles play whenever the count is below full and stop at full; isPlaying keeps
			// Play from restarting the effect on every call.
			if(shots < MAX_SHOTS){
				if(!recharge.isPlaying) recharge.Play();
			}else{
				recharge.Stop();
			}
		}
	}
}
