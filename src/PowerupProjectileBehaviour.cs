/*
 * Gives a character a limited number of boosted punches, each of which also fires a pooled
 * projectile. Awake subscribes to the death, board and eject messages, caches both strike boxes
 * and their starting damage and force, attaches the power-up effect and sets up the bullet pool.
 * AddPowerup fills the shot count and raises both strike boxes to 1000 damage and force 10. Each
 * Fire spends one shot, and the last shot calls EndPowerup, which restores the cached values,
 * unsubscribes and destroys this component. If AddPowerup(int, bool) runs before Awake, the
 * initialized and inVehicle flags let Awake apply the boost afterwards.
 */
using UnityEngine;

public class PowerupProjectileBehaviour : AbstractPunchPowerup {
	
	/// <summary>
	/// Refill size for the shot count; AddPowerup(int, bool) overwrites it.
	/// </summary>
	private int MAX_SHOTS = 3;
	private int shots = 3;
	private int lastShots = 3;
	
	/// <summary>
	/// The setter changes the count only and leaves the strike boxes alone.
	/// </summary>
	public override int Shots {
		get {return shots;}
		set {shots = value;}
	}
	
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
		
		// The prefab's own position acts as an offset from the character: a prefab at (0,1,0) and
		// a character at (5,2,0) give (5,3,0), and parenting keeps it there as the character
		// moves.
		powerupAnimation = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/PowerupAnimation")) as GameObject;
		powerupAnimation.transform.eulerAngles = transform.eulerAngles;
		Vector3 temp = powerupAnimation.transform.position;
		
		temp = temp + transform.position;
		
		powerupAnimation.transform.position = temp;
		powerupAnimation.transform.parent = transform;
		
		bullets = GameObjectPool.SetUpPool(Resources.Load<GameObject>("Prefabs/Bullets/PunchBullet"));
		astronaut =  GetComponent<AstronautBehaviour>();
		characterStrike = GetComponent<CharacterStrike>();
		
		audioSource = GetComponent<AudioSource>();
		initialized = true;
		
		// The strike boxes were not cached when the earlier AddPowerup call ran, so the boost is
		// applied now, and the effect is hidden just as boarding would hide it.
		if(inVehicle){
			AddPowerup(MAX_SHOTS, true);
			CharacterBoard(gameObject);
		}
	}
	
	private void Update(){
		// While shots are used up, the base values come back only once the current strike is over,
		// so a punch already in progress keeps the boosted values.
		if(shots <= 0 && !characterStrike.IsStriking){
			strikeBoxLeft.damage = damageAmount;
			strikeBoxLeft.strikeForce = strikeForceAmount;
			
			strikeBoxRight.damage = damageAmount;
			strikeBoxRight.strikeForce = strikeForceAmount;
		}
	}
	
	public override void Fire(float direction){	
		GameObject bullet = bullets.Generate();
		bullet.transform.position = transform.position;
		Vector3 charVelocity = astronaut.GetComponent<CharacterMotor4>().RelativeVelocity;
		Vector3 refVelocity = Vector3.zero;
		// The character's speed is added only when it moves toward the shot. With direction 1 and
		// velocity (3,0,0) the dot product is 3, so refVelocity is transform.right * 3; with
		// (-3,0,0) it stays zero.
		if(Vector3.Dot(new Vector3(direction, 0), charVelocity) > 0)
			refVelocity = direction * transform.right * charVelocity.magnitude;
		
		// A positive direction shoots along transform.right with an unflipped sprite; any other
		// value, zero included, shoots the other way with a flipped sprite.
		if(direction > 0){
			bullet.GetComponent<BulletBehaviour>().Fire(transform.right, transform.position, 6.0f, refVelocity, astronaut.gameObject);
			bullet.GetComponent<tk2dSprite>().FlipY = false; 
		}else{
			bullet.GetComponent<BulletBehaviour>().Fire(-transform.right, transform.position, 6.0f, refVelocity, astronaut.gameObject);
			bullet.GetComponent<tk2dSprite>().FlipY = true; 
		}
		
		shots--;
		
		// The last shot ends the whole power-up and removes this component, so no Fire call can
		// follow it.
		if(shots <= 0)
			EndPowerup(new DamageData());
	}
	
	/// <summary>
	/// Boosts the strike values; the values to restore were taken in Awake.
	/// </summary>
	public override void AddPowerup(ResourceData rdata){
		// rdata is not read; this only refills to MAX_SHOTS and applies the boost.
		shots = MAX_SHOTS;
		
		strikeBoxLeft.damage = 1000;
		strikeBoxLeft.strikeForce = 10f;
		
		strikeBoxRight.damage = 1000;
		strikeBoxRight.strikeForce = 10f;
	}
	
	public override void AddPowerup(int maxShots, bool inVehicle){
		// Stored so that Awake can reapply the boost when this call comes before it.
		this.inVehicle = inVehicle;
		
		MAX_SHOTS = maxShots;
		
		shots = MAX_SHOTS;
		
		if(initialized){
			strikeBoxLeft.damage = 1000;
			strikeBoxLeft.strikeForce = 10f;
		
			strikeBoxRight.damage = 1000;
			strikeBoxRight.strikeForce = 10f;
		}
	}
	
	/// <summary>
	/// Also the PlayerDeath handler, and dData is ignored. Destroy(this) removes only this
	/// component; the effect object is left to PowerupEffectScaler.EndEffect.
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
		// The effect is found by its instantiated clone name among the direct children.
		transform.FindChild("PowerupAnimation(Clone)").gameObject.SetActive(false);
	}
	
	private void CharacterEject(GameObject player){
		transform.FindChild("PowerupAnimation(Clone)").gameObject.SetActive(true);
	}
	
	private void CheckBullets(){
		// Rescales the effect only when the count crosses between zero and nonzero. For example,
		// lastShots 3 and shots 0 shrink it from Vector3.one to (1, 0.1, 1), while 3 to 2 changes
		// nothing.
		if((shots > 0) != (lastShots > 0)){
			if (shots <= 0){
				powerupAnimation.GetComponent<PowerupEffectScaler>().StartEffect(Vector3.one, new Vector3(1f, 0.1f, 1f));
			}else{
				powerupAnimation.GetComponent<PowerupEffectScaler>().StartEffect(new Vector3(1f, 0.1f, 1f), Vector3.one);
			}
			lastShots = shots;
		}
	}
}
