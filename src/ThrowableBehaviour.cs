/*
 * Implements an entity that a carrier can pick up, throw or drop, and that damages things through
 * a child StrikeBox only while in flight. Picking up turns off its colliders, destroys its
 * Rigidbody and gives the strike damage the carrier's alliance. Throw and Drop add a new
 * constrained Rigidbody and broadcast EnterGravityKeep again. After a throw, the damage becomes
 * NEUTRAL once armDelay has passed, and the first collision or damaging strike sets the state back
 * to IDLE. Off-screen and at rest with zero gravity, the body becomes kinematic until
 * ReactVisibility wakes it, and on death it spawns a vanish effect and destroys itself.
 */
using UnityEngine;

/// <summary>
/// Throwable behaviour.
/// </summary>
public class ThrowableBehaviour : EntityBase
{
	/// <summary>
	/// ChangeState acts only on IDLE and THROWN; other states just record the value and leave the
	/// strike box as it was.
	/// </summary>
	public ThrowableStates state;
    public bool isKeepUpRightOn;
	public GameObject strikeEffect;
	public Vector2 carryOffset;

	/// <summary>
	/// Action called after carrier picks object up
	/// </summary>
	public System.Action onCarry;
	/// <summary>
	/// Action called after object was thrown by the carrier
	/// </summary>
	public System.Action onThrow;
	/// <summary>
	/// Action called after object was dropped by the carrier
	/// </summary>
	public System.Action onDrop;

	GameObject strikeBox;
	GameObjectPoolHandle vanishHandle;
	Rigidbody rigidBody;
    /// <summary>
    /// Set when the body is parked off-screen; ReactVisibility clears it so Update can check again.
    /// </summary>
    bool isSleeping;

	public AudioClip soundBreak;
	public AudioClip soundPunch;
	public AudioClip soundPickup;
	public float armDelay = 1f;

	public GameObject lightSprite;

	/// <summary>
	/// Each get and set goes through the StrikeBox component, so strikeBox must be set (in Awake)
	/// before use. Callers read into a local, change it and assign it back.
	/// </summary>
	public DamageData damageData
	{
		get
		{ return strikeBox.GetComponent<StrikeBox>().dData; }
		set
		{ strikeBox.GetComponent<StrikeBox>().dData = value; }
	}

    public bool KeepUpRight
    {
        set
        {
            isKeepUpRightOn = value;
            // Besides the broadcast, the flag takes effect only when Throw or Drop sets the next
            // Rigidbody's constraints.
            MessageSystem.Broadcast<GameObject, bool, bool, bool>("ChangeGravitySettings", this.gameObject, true, isKeepUpRightOn, true);
        }
    }

	protected override void Awake()
    {
        base.Awake();
        //Finding strikebox and setting it as strikebox
        this.strikeBox = transform.FindChild("StrikeBox").gameObject;
        transform.FindChild("StrikeBox").gameObject.SetActive(false);

        //Configure initial values
		ChangeState(ThrowableStates.IDLE);

        vanishHandle = GameObjectPool.SetUpPool("Prefabs/Effects/StandartVanish");
        rigidBody = GetComponent<Rigidbody>();
	}

	void OnEnable()
    {
        // Objects whose tag contains "Key" skip the physics restart on enable.
        if (!gameObject.tag.Contains("Key"))
        {
            this.OnBecameVisible();

            // While carried the Rigidbody has been destroyed, and Unity's null check then treats
            // the field as null.
            if (rigidBody != null)
            {
                rigidBody.isKinematic = false;
                MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep",
                                                                      this.gameObject, true, isKeepUpRightOn, true);
            }
        }
	}

	void OnDisable()
	{
		MessageSystem.Broadcast<GameObject>("ExitGravityKeep", gameObject);
	}

	protected override void Update()
	{
		if (strikeEffect != null)
		{
			Vector3 effectRotationEuler = transform.rotation.eulerAngles;
			// Subtracting z from itself zeroes it: a rotation of (0, 0, 45) leaves the effect at
			// (0, 0, 0), keeping only x and y.
			effectRotationEuler.z -= effectRotationEuler.z;
			strikeEffect.transform.rotation = Quaternion.Euler(effectRotationEuler);
		}

        if (!IsVisible && !isSleeping && rigidBody != null)
        {
            // Parks only an off-screen body moving slower than 0.01 units per second (squared
            // 0.0001), and only while global gravity is zero.
            if (rigidBody.velocity.sqrMagnitude < 0.0001f && Physics.gravity == Vector3.zero)
            {
                isSleeping = true;
                MessageSystem.Broadcast<GameObject>("ExitGravityKeep", this.gameObject);
                rigidBody.isKinematic = true;
                rigidBody.Sleep();
            }
        }
	}

	/// <summary>
	/// Assigns throwable state to itself and sets proper alliance, then fires on pickup action when isn't null
	/// </summary>
	/// <param name="carrierAlliance">Carrier's alliance.</param>
	public void PickUp(Alliance carrierAlliance)
	{
        // Colliders stay off for the whole carry; Throw and Drop turn them back on.
        SetCollidersActive(false);

		DamageData damageData = this.damageData;

		damageData.alliance = carrierAlliance;

		this.damageData = damageData;

		MessageSystem.Broadcast<GameObject>("ExitGravityKeep", this.gameObject);
		// DestroyImmediate removes the body at once, so later checks in this frame already see no
		// Rigidbody.
		DestroyImmediate(GetComponent<Rigidbody>());

        strikeBox.SetActive(false);

		if (soundPickup)
		{
			// Music is muted for the pickup sound and is restored when the light reaches full
			// height, or when the sound ends if there is no light.
			MessageSystem.Broadcast("SetMusicVolume", 0f);
			GetComponent<AudioSource>().PlayOneShot(soundPickup);
			// With a light present, SetHeavenlyLight restores the music instead of this timer.
			if (!lightSprite)
				Invoke("SetMusicBack", soundPickup.length);
		}

		if (lightSprite)
		{
			lightSprite.SetActive(true);
			InvokeRepeating("SetHeavenlyLight", 0.1f, 0.1f);
		}

		ChangeState(ThrowableStates.CARRIED);

		if (onCarry != null)
			onCarry();
	}

	void SetHeavenlyLight()
	{
		// Grows the light 5% per 0.1 s tick. Starting from the 1.5 it is reset to, it passes 3.5
		// after 18 ticks, about 1.8 s, then resets, stops repeating and restores music.
		if (lightSprite.transform.localScale.y < 3.5f)
		{
			Vector3 sportsCarScale = lightSprite.transform.localScale;
			sportsCarScale.y *= 1.05f;
			lightSprite.transform.localScale = sportsCarScale;
		}
		else
		{
			lightSprite.transform.localScale = new Vector3(1, 1.5f, 1f);
			CancelInvoke("SetHeavenlyLight");
			SetMusicBack();
		}
	}

	void SetMusicBack()
	{
		MessageSystem.Broadcast("SetMusicVolume", 1f);
        if (lightSprite)
        {
            lightSprite.SetActive(false);
        }
	}

	/// <summary>
	/// Sets the throwable state to thrown, gives it back a rigidbody and arms it after a delay
	/// </summary>
	public void Throw()
	{
		SetCollidersActive(true);

        rigidBody = gameObject.AddComponent<Rigidbody>();
		// Allows rotation only around z and keeps the body in its z plane; keeping upright also
		// freezes z rotation.
		rigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;
        if (isKeepUpRightOn)
        {
            rigidBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
        }

        MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep",
                                                              this.gameObject, true, isKeepUpRightOn, true);
 
        ChangeState(ThrowableStates.THROWN);
		// Until DelayedArm runs, the strike damage keeps the carrier's alliance set in PickUp.
		Invoke("DelayedArm", armDelay);

        if (lightSprite)
        {
            lightSprite.SetActive(false);
        }

        if (onThrow != null)
            onThrow();
	}

	void DelayedArm()
	{
		DamageData d = damageData;
		d.alliance = Alliance.NEUTRAL;
		damageData = d;
	}

	/// <summary>
	/// Sets the throwable state to idle and gives it back a rigidbody
	/// </summary>
	public void Drop()
	{
		SetCollidersActive(true);

		gameObject.AddComponent<Rigidbody>(); 
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;

        if (isKeepUpRightOn)
        {
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
        }

        MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", this.gameObject, true, isKeepUpRightOn, true);
		ChangeState(ThrowableStates.IDLE);

        if (lightSprite)
        {
            lightSprite.SetActive(false);
        }

        if (onDrop != null)
            onDrop();
	}

    public void ChangeState(ThrowableStates state)
	{
		// CARRIED has no case, so picking up relies on PickUp having already disabled the strike
		// box.
		this.state = state;

		switch (state)
		{
			case ThrowableStates.IDLE:
				{
					strikeBox.SetActive(false);

					if (strikeEffect != null)
						strikeEffect.SetActive(false);
					break;
				}
			case ThrowableStates.THROWN:
				{
					strikeBox.SetActive(true);

					if (strikeEffect != null)
						strikeEffect.SetActive(true);
					break;
				}
		}
	}

	void StrikeOccurred(DamageResult hit)
	{
		// Only a hit that did damage while in flight stops the object; it then sets itself to IDLE
		// and applies a neutral DamageData to itself through ProcessDamage.
		if (hit.didDamage)
			if (state == ThrowableStates.THROWN)
			{
				GetComponent<Rigidbody>().velocity = Vector3.zero;

				strikeBox.SetActive(false);
				if (strikeEffect != null)
					strikeEffect.SetActive(false);

				ChangeState(ThrowableStates.IDLE);

				if (soundPunch)
				{
					GetComponent<AudioSource>().PlayOneShot(soundPunch);
				}
                ProcessDamage(new DamageData(gameObject, Alliance.NEUTRAL, 1, 0f));
			}
	}

	void OnCollisionEnter()
	{
		if (state == ThrowableStates.THROWN)
		{
			// Any collision in flight halves the speed and disarms the strike box, so one bounce
			// ends the throw.
			GetComponent<Rigidbody>().velocity *= 0.5f;
			ChangeState(ThrowableStates.IDLE);
		}
	}

	void OnVanishAnimationEnd(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		// Clearing the callback keeps it from running again on the object being destroyed.
		animator.AnimationCompleted = null;

		Destroy(gameObject);
	}

	protected override void ReactDeath(DamageData dData)
	{
        gameObject.layer = 22;

		base.ReactDeath(dData);

		MessageSystem.Broadcast<GameObject>("ExitGravityKeep", gameObject);

		GameObject vanish = vanishHandle.Generate();
		vanish.transform.position = transform.position;

		// With a break sound, the sprites are hidden and destruction waits for the sound length
		// plus 0.05 s so the clip on this object can finish.
		if (soundBreak)
		{
            GetComponent<AudioSource>().PlayOneShot(soundBreak);
            foreach (tk2dSprite sprite in spriteArray)
            {
               sprite.GetComponent<Renderer>().enabled = false;
            }
			Invoke("DestroyThis", soundBreak.length + 0.05f);
			return;
		}

		Destroy(gameObject);
	}

	void DestroyThis()
	{
		Destroy(gameObject);
	}

    void SetCollidersActive(bool b)
    {
        foreach (Collider c in GetComponents<Collider>())
        {
            c.enabled = b;
        }
    }


    protected override void ReactVisibility()
    {
        base.ReactVisibility();

        isSleeping = false;
        // Wakes a body that was parked off-screen so it takes part in physics and gravity keeping
        // again.
        GetComponent<Rigidbody>().isKinematic = false;

        MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", this.gameObject, true, isKeepUpRightOn, true);
    }
}
