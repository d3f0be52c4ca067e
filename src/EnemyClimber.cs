/*
 * Controls a wall-crawling enemy that walks on a ClimberMotor2, checks its distance to the player
 * named Astronaut on a timer and plays a timed strike when close. Taking damage stops the motor
 * for hurtDelay seconds, and death hands the body over to physics and gravity.
 */
using System;
using UnityEngine;

public class EnemyClimber : EntityBase {

	#region Member Variables
	private ClimberMotor2 climberMotor;
	private tk2dSpriteAnimator animator;
	private bool enemyIgnore = false;
	private float sqrLosDistance;
	private float sightCheckTimer = 0;
	public float sightCheckDelay = 0;
	private GameObject target;
	private float attackTimer = 0;
	public float attackDelay = 1;
	private bool isAttacking = false;
	private GameObject strikeBox;
	private float hurtTimer;
	private bool isHurt;
	public float losDistance = 1;
	public float hurtDelay = 1;
	public AudioClip soundHurt;
	public AudioClip soundAttack;
	public AudioClip soundDead;
	#endregion

	#region Unity Methods
	protected override void Awake() {
		base.Awake();
		climberMotor = GetComponent<ClimberMotor2>();
		animator = GetComponent<tk2dSpriteAnimator>();
		alliance = Alliance.EVIL;
		useInvincibility = true;
		strikeBox = transform.FindChild("StrikeBox").gameObject;
		strikeBox.SetActive(false);
		HurtBox hb = transform.FindChild("HurtBox").GetComponent<HurtBox>();
		hb.hurtEvent += ProcessDamage;
		sqrLosDistance = losDistance * losDistance;
	}

	private void Start() {
		// Random start direction and size: dividing the scale by 0.8 to 1.2 leaves it between
		// about 0.83 and 1.25 times its original value, and the motor's ground height follows the
		// new x scale plus 0.15.
		climberMotor.ControlAxis = UnityEngine.Random.Range(-1f, 1f);
		transform.localScale /= UnityEngine.Random.Range(0.8f, 1.2f);
		ClimberMotor2 motor = gameObject.GetComponent<ClimberMotor2>();
		motor.heightFromGround = transform.localScale.x + 0.15f;
	}

	protected override void Update() {
		base.Update();
		if(!isDead) {
			if(!isHurt) {
				// With the default sightCheckDelay of 0, the check runs on every frame after the
				// first.
				if(sightCheckTimer > sightCheckDelay) {
					sightCheckTimer = 0f;
					if(target == null) {
						target = GameObject.Find("Astronaut");
					} else {
						Vector3 delta = target.transform.position - transform.position;
						if(!enemyIgnore && delta.sqrMagnitude < sqrLosDistance) {
							Attack();
						}
					}
				}
				sightCheckTimer += Time.deltaTime;

				// The strike box stays active for attackDelay seconds and then the walk resumes;
				// Attack ignores calls while this runs.
				if(isAttacking) {
					if(attackTimer > attackDelay) {
						attackTimer = 0f;
						isAttacking = false;
						animator.Play("ClimberWalk");
						animator.AnimationEventTriggered = null;
						strikeBox.SetActive(false);
					}
					attackTimer += Time.deltaTime;
				}
			} else {
				// While hurt, sight checks and attacks pause until hurtDelay passes and the motor
				// is turned back on.
				if(hurtTimer > hurtDelay) {
					hurtTimer = 0;
					isHurt = false;
					animator.Play("ClimberWalk");
					climberMotor.enabled = true;
				}
				hurtTimer += Time.deltaTime;
			}
		}
		// The sprite faces the walking direction by the sign of ControlAxis.
		if(climberMotor.ControlAxis < 0f) {
			animator.Sprite.FlipX = true;
		} else {
			animator.Sprite.FlipX = false;
		}
	}
	#endregion

	#region Behaviour Methods
	private void Attack() {
		if(!isAttacking) {
			isAttacking = true;
			animator.Play("ClimberAttack");
			animator.AnimationEventTriggered = PlayAttackSound;
			strikeBox.SetActive(true);
		}
	}

	private void PlayAttackSound(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frame) {
		if(soundAttack) {
			GetComponent<AudioSource>().PlayOneShot(soundAttack);
		}
	}
	#endregion

	#region Life Methods
	protected override void ReactDamage(DamageData dData) {
		// Any running strike is cut off, and the climber is detached and its motor stopped, before
		// the base damage handling runs.
		isHurt = true;
		isAttacking = false;
		strikeBox.SetActive(false);
		animator.Play("ClimberHurt");
		climberMotor.SendMessage("Delatch");
		climberMotor.enabled = false;
		base.ReactDamage(dData);
		if(soundHurt) {
			GetComponent<AudioSource>().PlayOneShot(soundHurt);
		}
	}
	protected override void ReactDeath(DamageData dData) {
		base.ReactDeath(dData);
		animator.Play("ClimberDead");
		MessageSystem.Broadcast<GameObject, DamageData>("EnemyDeath", gameObject, dData);
		UnityEngine.Object.Destroy(climberMotor);
		// With the motor destroyed and the body no longer kinematic, the rigidbody is moved by
		// physics; the EnterGravityKeep message passes the object along with three flags.
		GetComponent<Rigidbody>().isKinematic = false;
		isAttacking = false;
		strikeBox.SetActive(false);
		if(soundDead) {
			GetComponent<AudioSource>().PlayOneShot(soundDead);
		}
		MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", gameObject, true, false, true);
	}
	#endregion
}
