/*
 * Rotating defense satellite that, between the PlayerReleased and GameStateBriefingEnter messages,
 * fires four pooled bullets at right angles every decisionDelay seconds while visible. It returns
 * its four cannon sprites to idle when the first cannon's fire animation ends.
 */
using UnityEngine;

public class EnemyDefenseSatelite : EntityBase {

	#region Member Variables

	public tk2dSpriteAnimator canonAnimation1;
	public tk2dSpriteAnimator canonAnimation2;
	public tk2dSpriteAnimator canonAnimation3;
	public tk2dSpriteAnimator canonAnimation4;
	internal float decisionTimer = 0;
	public float decisionDelay = 1.5f;
	private bool isGameState = false;
	private GameObjectPoolHandle bulletPool;

	public AudioClip soundAttack;
	public int bulletDamage = 1;
	public float bulletSrikeForce = 1;
	public float bulletSpeed = 1;
	public float turnSpeed = 1;
	#endregion

	#region Unity Methods
	protected override void Awake() {
		base.Awake();
		MessageSystem.AddListener("PlayerReleased", OnRelease);
		MessageSystem.AddListener("GameStateBriefingEnter", OnBriefing);
		alliance = Alliance.EVIL;
		useInvincibility = true;
		// The HurtBox is looked up under the parent, not under this object, so damage to the
		// sibling hitbox reaches ProcessDamage.
		HurtBox hb = transform.parent.FindChild("HurtBox").GetComponent<HurtBox>();
		hb.hurtEvent += ProcessDamage;
	}

	private void Start() {
		// Bullets are pooled under the shadow plane when the grandparent has a ShadowPlaneHandle,
		// and without a parent otherwise.
		if(transform.parent.parent.GetComponent<ShadowPlaneHandle>() != null) {
			Transform shadow = transform.parent.parent.GetComponent<ShadowPlaneHandle>().shadowPlane.transform;
			bulletPool = GameObjectPool.SetUpPool("Prefabs/Bullets/DSBullet", 10, 10, false, 100, shadow);
		} else {
			bulletPool = GameObjectPool.SetUpPool("Prefabs/Bullets/DSBullet", 10, 10, false, 100, null);
		}
	}

	protected override void Update() {
		base.Update();
		transform.transform.Rotate(0, 0, turnSpeed * Time.deltaTime);
		// The satellite keeps turning even when dead or outside game state; only firing is gated.
		if(!isDead && isGameState) {
			if(decisionTimer>decisionDelay) {
				decisionTimer = 0;
				if(IsVisible) {
					Shoot();
				}
			}
			decisionTimer += Time.deltaTime;
		}
	}
	#endregion

	#region MessageSystem Methods
	private void OnRelease() {
		isGameState = true;
	}

	private void OnBriefing() {
		isGameState = false;
	}
	#endregion

	#region Behaviour Methods
	private void Shoot() {
		canonAnimation1.AnimationCompleted = FireAnimationEnd;
		canonAnimation1.Play("DefSatFire");
		canonAnimation2.Play("DefSatFire");
		canonAnimation3.Play("DefSatFire");
		canonAnimation4.Play("DefSatFire");
		for(int i = 1; i<5; i++) {
			// Offsets for i from 1 to 4 are 135, 225, 315 and 405 degrees past the current z; at z
			// = 0 the last becomes 45 after the wrap, so the shots leave along the four diagonals.
			float angle = transform.eulerAngles.z + 45 + (90 * i);
			if(angle >= 360) {
				angle = angle - 360;
			}
			FireAShot(angle);
		}
		if(soundAttack) {
			MessageSystem.Broadcast<AudioClip, Vector3, float>("PlaySoundFrom2", soundAttack, transform.localPosition, 0.3f);
		}
	}

	private void FireAShot(float angle) {
		Vector3 direction = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
		GameObject bullet = bulletPool.Generate();
		BulletBehaviour bb = bullet.GetComponent<BulletBehaviour>();
		bb.setStrikeBox(alliance, bulletDamage, bulletSrikeForce);
		// Each bullet starts 2.75 units out along its direction from the satellite's centre.
		bb.Fire(direction, transform.position + direction * 2.75f, bulletSpeed);
	}

	private void FireAnimationEnd(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip) {
		// Only cannon 1 carries the completion callback, so the end of its clip resets all four
		// cannons; unhooking it first keeps the idle clip from firing it again.
		canonAnimation1.AnimationCompleted = null;
		canonAnimation1.Play("DefSatIdle");
		canonAnimation2.Play("DefSatIdle");
		canonAnimation3.Play("DefSatIdle");
		canonAnimation4.Play("DefSatIdle");
	}
	#endregion

	#region Life Methods
	protected override void ReactDamage(DamageData dData) {
		base.ReactDamage(dData);
	}

	private void HurtAnimationEnd(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip) {
	}

	protected override void ReactDeath(DamageData dData) {
		base.ReactDeath(dData);
		MessageSystem.Broadcast<GameObject, DamageData>("EnemyDeath", gameObject, dData);
	}
	#endregion
}
