/*
 * Reporter enemy that copies the astronaut's jump input every frame and uses the same initial jump
 * speed, so it jumps whenever the player does. When it dies it frees Z rotation, disables its
 * motion damper and hurt box, broadcasts ReporterDeath, removes its motor, spins, and launches a
 * pooled hat from its head.
 */
using UnityEngine;

public class ReporterBehaviour : EntityBase
{
	private tk2dSpriteAnimator animator;
	private CharacterMotor myMotor;

	private AstronautBehaviour astronaut;
	private CharacterMotor4 astronautsMotor;

	private GameObjectPoolHandle hatPool;
	
	// Use this for initialization
	void Start () 
	{
		alliance = Alliance.EVIL;
		animator = GetComponent<tk2dSpriteAnimator>();		
		// Requires an object named Astronaut that has both AstronautBehaviour and CharacterMotor4.
		astronaut = GameObject.Find("Astronaut").GetComponent<AstronautBehaviour>();
		astronautsMotor = astronaut.GetComponent<CharacterMotor4>();
		myMotor = GetComponent<CharacterMotor>();

		hatPool = GameObjectPool.SetUpPool("Prefabs/Enemies/ReporterHat");
		transform.FindChild("HurtBox").GetComponent<HurtBox>().hurtEvent += ProcessDamage;
		
		myMotor.initialJumpSpeed = astronautsMotor.initialJumpSpeed;
		
	}
	
	// Update is called once per frame
	protected override void Update () 
	{
				if (!isDead)
		{
			if (astronautsMotor.controlJump)
			{
				myMotor.controlJump = true;
			}
			else
			{
				myMotor.controlJump = false;
			}
		}
		
		// Shows the jump clip while airborne and the idle clip on the ground. After death neither
		// is played, so the death clip stays.
		if (!isDead)
		{
			if (!myMotor.OnGround)
			{
				animator.Play("ReporterJump");
			}
			else
			{
				animator.Play("ReporterIdle");
			}
			
		}
	}

	
	public override void ProcessDamage(DamageData dData)
	{
		Rigidbody rbody = GetComponent<Rigidbody>();
		// Frees Z rotation before damage is applied, so the spin set in ReactDeath can turn the
		// body.
		rbody.constraints &= ~RigidbodyConstraints.FreezeRotationZ;
		
		base.ProcessDamage(dData);
		if (isDead)
		{
			// In case health is already zero, extra attacks would kill character twice.
			transform.FindChild("MotionDamper").gameObject.SetActive(false);
			transform.FindChild("HurtBox").gameObject.SetActive(false);
			
			MessageSystem.Broadcast("ReporterDeath");
		}
	}
	
	protected override void ReactDeath (DamageData dData)
	{
		base.ReactDeath (dData);
		Destroy(GetComponent<CharacterMotor>());
		animator.Play("ReporterDead");
		// Spins the body at -5 on Z, which the freed rotation constraint allows.
		GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, -5);
		GameObject hatClone = hatPool.Generate();
		hatClone.transform.position = transform.position + transform.up*0.4f;
		// The hat keeps half the horizontal speed and gains 3 upward. For example, a reporter
		// moving at (4, 1) throws its hat at (2, 4, 0).
		hatClone.GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x*0.5f,
																	GetComponent<Rigidbody>().velocity.y+3,
																	0);
		hatClone.GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,Random.Range(-5f, 5f));
	}
	
}
