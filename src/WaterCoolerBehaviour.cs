using UnityEngine;

/// <summary>
/// Breakable water cooler: HurtBox hits feed ProcessDamage with invincibility on, and each reaction
/// plays a splash after half a second.
/// </summary>
public class WaterCoolerBehaviour : EntityBase {
	public HurtBox hurtBox;
	public AudioClip splashSound;

	void Start() {
		useInvincibility = true;
		hurtBox.hurtEvent += ProcessDamage;
	}

	protected override void ReactDamage (DamageData dData) {
		base.ReactDamage(dData);
		Invoke("Splash", 0.5f);
	}

	void Splash() {
		if (splashSound != null) {
			// Volume and pitch are randomised per splash.
			MessageSystem.Broadcast("PlaySound", splashSound, Random.Range(0.2f, 1f), Random.Range(0.7f, 1f));
		}
	}

	protected override void ReactDeath(DamageData dData) {
		base.ReactDeath(dData);
	}
}
