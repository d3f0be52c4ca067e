/*
 * A machine gun on the eagle: while isFiring is set, it spawns pooled bullets every bulletDelay
 * seconds and ejects pooled shells every shellDelay seconds, both starting at eagleRigidbody's
 * velocity. Two looping reel AudioSources start with each fired sound. When fire stops, the first
 * reel stops at once and the second winds its pitch down before stopping. MachineGunOn and
 * MachineGunOff switch the animation, the muzzle renderer and the firing flag. Explode gives the
 * gun its own Rigidbody, fires it rapidly, and after explosionDelay spawns an explosion and
 * deactivates it.
 */
using UnityEngine;
using System;

public class TheEagleGunBehaviour : MonoBehaviour{
	tk2dSpriteAnimator gunAnimator;
	tk2dSpriteAnimator muzzleAnimator;

	public AudioSource gunAudio;

	public AudioClip fireSound;
	public AudioClip reelSound;
	public AudioClip reelSound2;
	public AudioClip clickSound;

	AudioSource reelAudio;
	AudioSource reelAudio2;

	/// <summary>
	/// Makes the first reel's Stop happen once per pause in fire; each firing frame clears it.
	/// </summary>
	bool stoppingFire;

	float reelSoundPitchMin;

	internal Action fireEvent;

	public bool shellsLeft = false;

	float shellTimer;
	public GameObject BulletShell;
	GameObjectPoolHandle shellPool;

	internal Rigidbody eagleRigidbody;

	public Transform ShellExit;

	float bulletTimer;
	public float shellDelay = 0.1f;

	public float bulletDelay = 0.3f;

	bool isFiring;
	
	RaycastHit hitInfo;

	bool exploding = false;
	float explosionTimer;

	public float explosionDelay = 2f;
	public GameObject explosion;

	GameObjectPoolHandle explosionPool;

	public GameObject bulletPrefab;
	GameObjectPoolHandle bulletPool;
	public Transform bulletExit;

	public float bulletSpeed;

	public bool debugMe;

	void Awake(){
		gunAnimator = GetComponent<tk2dSpriteAnimator>();
		muzzleAnimator = transform.FindChild("Muzzle").GetComponent<tk2dSpriteAnimator>();
		muzzleAnimator.GetComponent<Renderer>().enabled = false;

		if(BulletShell){
			shellPool = GameObjectPool.SetUpPool(BulletShell);
		}

		if(explosion){
			explosionPool = GameObjectPool.SetUpPool(explosion);
		}

		if(bulletPrefab){
			bulletPool = GameObjectPool.SetUpPool(bulletPrefab, 20, 10);
		}
	}

	void Start(){
		reelAudio = gameObject.AddComponent<AudioSource>();
		reelAudio.playOnAwake = false;
		reelAudio.loop = true;
		reelAudio.rolloffMode = AudioRolloffMode.Linear;
		reelAudio.pitch = reelSoundPitchMin;

		if(reelSound){
			reelAudio.clip = reelSound;
			reelAudio.volume = 0.7f;
		}

		//second reel sound
		reelAudio2 = gameObject.AddComponent<AudioSource>();
		reelAudio2.playOnAwake = false;
		reelAudio2.loop = true;
		reelAudio2.rolloffMode = AudioRolloffMode.Linear;
		reelAudio2.pitch = reelSoundPitchMin;

		if(reelSound2){
			reelAudio2.clip = reelSound2;
			reelAudio2.volume = 0.7f;
		}

		gunAudio.volume = 0.7f;
	}

	void Update(){

		if(isFiring){

			stoppingFire = false;

			bulletTimer += Time.deltaTime;

			if(bulletTimer > bulletDelay){

				// The timer is zeroed rather than reduced, so any time past bulletDelay in that
				// frame is dropped.
				bulletTimer = 0f;

				GameObject bullet = bulletPool.Generate();

				// Each bullet is shifted up to 0.15 units sideways along bulletExit.right.
				Vector3 bulletOffset = UnityEngine.Random.Range(-0.15f, 0.15f) * bulletExit.right;

				if(bulletExit != null){
					bullet.transform.position = bulletExit.position + bulletOffset;
				}
				bullet.transform.rotation = transform.rotation;
				
				// The bullet first takes the eagle's velocity and then gains bulletSpeed along the
				// gun's -up, so its muzzle speed is relative to the moving eagle.
				bullet.GetComponent<Rigidbody>().velocity = eagleRigidbody.velocity;
				bullet.GetComponent<Rigidbody>().AddForce(-transform.up * bulletSpeed, ForceMode.VelocityChange);

				// The reels start only when both gunAudio and fireSound are set; each shot resets
				// their pitch to 1.
				if(gunAudio && fireSound){
					gunAudio.PlayOneShot(fireSound);

					reelAudio.pitch = 1f;
					reelAudio2.pitch = 1f;

					if(!reelAudio.isPlaying){
						reelAudio.Play();
					}

					if (!reelAudio2.isPlaying){
						reelAudio2.Play();
					}
				}
				if(fireEvent != null){
					fireEvent();
				}

			}

			shellTimer += Time.deltaTime;
			
			if(shellTimer > shellDelay){
				shellTimer = 0f;
				if(shellPool != null){
					GameObject bullet = shellPool.Generate();
				
					if(ShellExit != null){
						bullet.transform.position = ShellExit.position;
					}else{
						bullet.transform.position = transform.position;
					}


					bullet.transform.rotation = transform.rotation;
					
					bullet.GetComponent<Rigidbody>().velocity = eagleRigidbody.velocity;

					// Shells are thrown 3 units per second to the left with spin about +forward,
					// or to the right with the opposite spin.
					if(shellsLeft){
						bullet.GetComponent<Rigidbody>().AddForce(-transform.right * 3f, ForceMode.VelocityChange);
						bullet.GetComponent<Rigidbody>().AddTorque(transform.forward * 7f, ForceMode.VelocityChange);
					}else{
						bullet.GetComponent<Rigidbody>().AddForce(transform.right * 3f, ForceMode.VelocityChange);
						bullet.GetComponent<Rigidbody>().AddTorque(-transform.forward * 7f, ForceMode.VelocityChange);
					}

				}
			}

		}else{
			if(reelAudio.isPlaying && !stoppingFire){
				reelAudio.Stop();
				stoppingFire = true;
			}
			if(reelAudio2.isPlaying){

				// The second reel's pitch drops by 2 per second until it reaches
				// reelSoundPitchMin, and then the reel stops.
				if(reelAudio2.pitch > reelSoundPitchMin){
					reelAudio2.pitch -= Time.deltaTime * 2f;
				}else{
					reelAudio2.Stop();
				}
			}
		}

		if(exploding){
			explosionTimer += Time.deltaTime;
			// The gun deactivates after explosionDelay even without an explosion pool; the
			// explosion itself needs the pool.
			if(explosionTimer > explosionDelay){

				explosionTimer = 0f;
				if(explosionPool != null){
					GameObject explosion = explosionPool.Generate();
					explosion.transform.position = this.transform.position;
				}
				gameObject.SetActive(false);

			}
		}
	}

	public void MachineGunOn(){
		gunAnimator.Play("GunFire");
		muzzleAnimator.GetComponent<Renderer>().enabled = true;

		isFiring = true;
	}

	public void MachineGunOff(){
		gunAnimator.Play("GunIdle");
		muzzleAnimator.GetComponent<Renderer>().enabled = false;

		isFiring = false;
	}

	public void Explode(Transform parent, Vector3 direction, float angularVelocity = 0f){

		transform.parent = parent;

		Rigidbody rigidbody = gameObject.AddComponent<Rigidbody>();
		// Freezing X and Y rotation and Z position keeps the falling gun moving and spinning in
		// the XY plane.
		rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;
		
		rigidbody.AddForce(direction * 7f, ForceMode.VelocityChange);
		rigidbody.AddTorque(new Vector3(0f, 0f, angularVelocity), ForceMode.VelocityChange);

		rigidbody.angularDrag = 0f;

		// Bullets and shells now come every 0.05 s, six times as often as the default 0.3 s bullet
		// delay.
		shellDelay = 0.05f;
		bulletDelay = 0.05f;
		MachineGunOn();

		exploding = true;

		if(reelAudio.isPlaying){
			reelAudio.Stop();
	
		}

		if(reelAudio2.isPlaying){
			reelAudio2.Stop();
		}
	}
}
