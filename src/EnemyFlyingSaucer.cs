/*
 * Flying saucer enemy that patrols, winds up and fires a laser, and breaks apart when killed.
 * Awake builds the state machine, finds child objects and pools, and sets up attackTimer for the
 * windup; Update advances the base entity, the timer and the state machine in that order. The
 * attack loops through Windup, OnAttack and OnEndAttack, each swapping the timer's delay and
 * handler. OnBecameVisible and ReactVisibility switch AI, physics and the hurt box on and off, and
 * ReactDeath stops everything and schedules debris and a gray alien.
 */
using UnityEngine;

public class EnemyFlyingSaucer : EntityBase
{
    /// <summary>
    /// The global state is set in OnBecameVisible and cleared in ReactVisibility and ReactDeath.
    /// </summary>
    internal StateMachine<EnemyFlyingSaucer> stateMachine;
    internal float sightCheckDelay = 0.2f;                  //How often the enemy checks for the player.
    public float decisionDelay = 2f;                        //How long this enemy remains undesisive with it's movement.
    internal Vector3 direction = new Vector3(1, 0, 0);
    public int damage = 1;
    public float strikeForce = 1f;
    public float windupDelay = 1.5f;                        //How long it takes for the attack to occur.
    public float attackDelay = 1f;                          //How long the enemy stays in the attack animation.
    public float attackDistance = 3.5f;                     //The distance that is considered close enough for the enemy to attack.
    /// <summary>
    /// Degrees counterclockwise from the saucer's local right axis, 0 to 360; 225 to 315 is a
    /// 90-degree cone centred straight below the saucer.
    /// </summary>
    internal float attackZoneLeft = 225f;                   //The left point at which this enemy will attemmpt to attack.
    internal float attackZoneRight = 315f;                  //The right point at which this enemy will attemmpt to attack.
    /// <summary>
    /// Set from debug settings; while true the global state does not switch to the aggressive
    /// state.
    /// </summary>
    internal bool enemyIgnore = false;

    #region Trivial Variables
    internal float sightCheckTimer = 0f;                    //When this timer reaches the delay, the enemy checks for the player.
    internal tk2dSpriteAnimator animator;
    internal float decisionTimer = 0f;
    #endregion

    #region Components
    internal CharacterFloater characterFloater;             //Used movement.
    internal GameObject laser;                              //The raycast laser.
    internal bool isAttacking = false;                      //Used by the state machine.
    #endregion

    #region Attack
    internal EventTimer attackTimer;                        //Times the attack animation.

    #endregion

    internal GameObject target;                             //The target of this enemy.
    internal bool targetFound = false;
    /// <summary>
    /// attackDistance squared, compared against squared distances so no square root is needed; 3.5
    /// gives 12.25.
    /// </summary>
    internal float sqrAttDist;

	internal tk2dTextMesh debugTextbox;

	//Drop
	private Transform dynamicParent;
	internal GameObjectPoolHandle shardPool;
	internal GameObjectPoolHandle liquidPool;
	internal GameObjectPoolHandle explosionPool;
	internal GameObjectPoolHandle smokePool;
	/// <summary>
	/// Counts of liquid and smoke drops spawned after death; CreateLiquid stops at 40 and
	/// CreateSmoke at 20.
	/// </summary>
	internal int liquidCounter = 0;
	internal int smokeCounter = 0;

    //Temporary audio
    public AudioClip soundIdle;
    public AudioClip soundWindup;
    public AudioClip deathSound;

    protected override void Awake ()
    {
        base.Awake();

        stateMachine = new StateMachine<EnemyFlyingSaucer>(this);

		#region Debug Textbox
		debugTextbox = transform.FindChild("DebugTextbox").GetComponent<tk2dTextMesh>();
		debugTextbox.text = "H: " + Health;
		debugTextbox.gameObject.SetActive(false);
		// The listener keeps the debug health text, immortality and enemyIgnore in step with debug
		// settings broadcasts.
		MessageSystem.AddListener<DebugSettingsData>("MSGDebugSettings", HandleDebugData);
		#endregion
		
		alliance = Alliance.EVIL;
		useInvincibility = true;
		animator = GetComponent<tk2dSpriteAnimator>();

		//Added components
		characterFloater = GetComponent<CharacterFloater>();

		laser = transform.FindChild("Laser").gameObject;

		//Attack
		attackTimer = new EventTimer(windupDelay, OnAttack);
		// The timer starts out holding windupDelay with OnAttack as its handler; the laser stays
		// hidden until OnAttack.
		laser.SetActive(false);

		aia = transform.FindChild("HurtBox").GetComponent<HurtBox>();
		// Hits on the hurt box child go through ProcessDamage, which also refreshes the debug
		// health text.
		aia.hurtEvent += ProcessDamage;

		sqrAttDist = attackDistance * attackDistance;

		//Drop
		shardPool = GameObjectPool.SetUpPool("Prefabs/Enemies/RingCannonShard");
		liquidPool = GameObjectPool.SetUpPool("Prefabs/Enemies/RingCannonLiquid");
		explosionPool = GameObjectPool.SetUpPool("Prefabs/Effects/Explosion");
		smokePool = GameObjectPool.SetUpPool("Prefabs/Effects/BigSmokeSaucer");
	}

    void Start ()
    {
		// The starting parent is kept so the gray alien spawned after death joins the same parent.
		dynamicParent = transform.parent;

        //Set a random horizontal direction
        float rand = Random.value;
        // A coin flip picks the first patrol direction; ControlAxis and direction.x get the same
        // sign.
        if(rand <= 0.5f)
        {
            characterFloater.ControlAxis = 1f;
            direction.x = 1f;
        }
        else
        {
            characterFloater.ControlAxis = -1f;
            direction.x = -1f;
        }

		MessageSystem.Broadcast("EnterGravityKeep", gameObject, false, true, true);

		//Temporary audio
		if(soundIdle)
		{
			GetComponent<AudioSource>().clip = soundIdle;
			GetComponent<AudioSource>().Play();
		}
    }
	
    protected override void Update ()
    {
        base.Update();

        attackTimer.Update();

        stateMachine.Update();
    }

	private void HandleDebugData(DebugSettingsData dData)
	{
		debugTextbox.gameObject.SetActive(dData.visibleEnemyHealth);
		immortality = dData.invincibleEnemies;
		enemyIgnore = dData.enemyIgnore;
	}

	public override void ProcessDamage (DamageData dData)
	{
		base.ProcessDamage (dData);
		debugTextbox.text = "H: " + Health;
	}

    /// <summary>
    /// Stops movement, plays the windup clip and sets isAttacking so the global state leaves the
    /// animation alone, then starts the timer, which holds windupDelay and OnAttack at this point.
    /// </summary>
    public void Windup()
    {
        characterFloater.ControlAxis = 0f;
        animator.Play("FlyingSaucerWindup");
        isAttacking = true;
        attackTimer.Start();

		//Temporary audio
		if(soundWindup != null)
		{
			GetComponent<AudioSource>().PlayOneShot(soundWindup);
		}
    }

    public void OnAttack()
    {
        // Doubled for the dash; OnEndAttack halves it, so each OnAttack must be matched by one
        // OnEndAttack to keep the base force.
        characterFloater.moveForce *= 2f;

        Vector3 tVec = target.transform.position - transform.position;
        // A zero or positive dot keeps the current heading; a negative one reverses both the input
        // and direction.x. Example: direction.x 1 with the target on the saucer's local left gives
        // a dot near -1, so the saucer dashes left and now faces left.
        float dot = Vector3.Dot(transform.TransformDirection(direction), tVec.normalized);
        if (dot >= 0f)
        {
            characterFloater.ControlAxis = direction.x;
        }
        else
        {
            characterFloater.ControlAxis = -direction.x;
            direction.x = -direction.x;
        }
        laser.SetActive(true);
        animator.Play("FlyingSaucerAttack");
        // Re-arms the timer for the attack phase: attackDelay with OnEndAttack as the only
        // handler.
        attackTimer.Stop();
        attackTimer.delay = attackDelay;
        attackTimer.ClearEvents();
        attackTimer.eventHandlers += OnEndAttack;
        attackTimer.Start();
    }

    /// <summary>
    /// Restores the force, hides the laser and re-arms the timer with windupDelay and OnAttack
    /// without starting it; Windup starts it again.
    /// </summary>
    internal void OnEndAttack()
    {
        characterFloater.moveForce *= 0.5f;
        isAttacking = false;
        animator.Play("FlyingSaucerMove");
        laser.SetActive(false);
        attackTimer.Stop();
        attackTimer.delay = windupDelay;
        attackTimer.ClearEvents();
        attackTimer.eventHandlers += OnAttack;
    }

	protected override void ReactDeath (DamageData dData)
	{
		base.ReactDeath (dData);

		// Ending the attack here hides the laser and clears isAttacking before both states are
		// cleared.
		OnEndAttack ();

		//Disable components
		characterFloater.enabled = false;

		//Change state
		stateMachine.ChangeActionState(null);
		stateMachine.ChangeGlobalState(null);

		//Change to normal gravity
		MessageSystem.Broadcast("ChangeGravitySettings", gameObject, true, false, true);

		//Release the z-axis rotation restraint
		Rigidbody rBod = GetComponent<Rigidbody>();
		// Subtracting the flag value drops the Z rotation freeze so the falling wreck can spin.
		rBod.constraints = rBod.constraints - (int)RigidbodyConstraints.FreezeRotationZ;

		//Events
		CreateShards ();
		CreateExplosion ();
		// Liquid starts at once, every 0.05 s, and stops after 40 drops, about 2 s; smoke starts
		// after 1 s, every 0.1 s, and stops after 20, near 3 s; the gray alien appears at 0.4 s.
		InvokeRepeating ("CreateLiquid", 0.0f, 0.05f);
		InvokeRepeating ("CreateSmoke", 1.0f, 0.1f);
		Invoke ("GenerateGrey", 0.4f);

		//Animation
		animator.Play("FlyingSaucerDead");

		//Broadcast a message for enemy death events.
		MessageSystem.Broadcast<GameObject, DamageData>("EnemyDeath", gameObject, dData);

		//Temporary audio
		if(soundIdle)
		{
			GetComponent<AudioSource>().Stop();
		}
		if(deathSound)
		{
			GetComponent<AudioSource>().clip = deathSound;
			GetComponent<AudioSource>().loop = false;
			GetComponent<AudioSource>().PlayOneShot(deathSound);
		}
	}

	private void CreateShards()
	{
		// Five shards start above the centre, each with the saucer's velocity plus a velocity
		// change of 5 along its own local axes: left, right, up, and two diagonals of 2.5 per
		// axis, each with a random z spin.
		float force = 5;

		GameObject pshard = shardPool.Generate ();
		pshard.transform.position = transform.position + transform.up * 0.7f + transform.right * -0.3f;
		pshard.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity;
		pshard.GetComponent<Rigidbody>().AddRelativeForce (new Vector3 (-force, 0, 0), ForceMode.VelocityChange);
		pshard.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, Random.Range (-180f, 180f));

		pshard = shardPool.Generate ();
		pshard.transform.position = transform.position + transform.up * 0.7f + transform.right * 0.3f;
		pshard.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity;
		pshard.GetComponent<Rigidbody>().AddRelativeForce (new Vector3 (force, 0, 0), ForceMode.VelocityChange);
		pshard.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, Random.Range (-180f, 180f));

		pshard = shardPool.Generate ();
		pshard.transform.position = transform.position + transform.up * 0.8f;
		pshard.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity;
		pshard.GetComponent<Rigidbody>().AddRelativeForce (new Vector3 (0, force, 0), ForceMode.VelocityChange);
		pshard.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, Random.Range (-180f, 180f));

		pshard = shardPool.Generate ();
		pshard.transform.position = transform.position + transform.up * 0.8f + transform.right * -0.15f;
		pshard.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity;
		pshard.GetComponent<Rigidbody>().AddRelativeForce (new Vector3 (-0.5f * force, 0.5f * force, 0), ForceMode.VelocityChange);
		pshard.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, Random.Range (-180f, 180f));

		pshard = shardPool.Generate ();
		pshard.transform.position = transform.position + transform.up * 0.8f + transform.right * 0.15f;
		pshard.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity;
		pshard.GetComponent<Rigidbody>().AddRelativeForce (new Vector3 (0.5f * force, 0.5f * force, 0), ForceMode.VelocityChange);
		pshard.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, Random.Range (-180f, 180f));
	}

	private void CreateLiquid()
	{
		// Each call adds one drop at a random sideways spot 0.6 up, moving with the saucer plus 3
		// units per second upward; the 41st call cancels the repeat.
		if (liquidCounter < 40) 
		{
			liquidCounter++;
			
			float randomX = Random.Range (-0.3f, 0.3f);
			float randomY = 0.6f;
			
			GameObject li = liquidPool.Generate ();
			li.transform.position = transform.position + transform.up * randomY + transform.right * randomX + new Vector3 (0, 0, 0.1f);
			li.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity + transform.up * 3f;
		}
		else
		{
			CancelInvoke("CreateLiquid");
		}
	}

	private void CreateSmoke()
	{
		if (smokeCounter < 20) 
		{
			smokeCounter++;

			GameObject sm = smokePool.Generate ();
			sm.transform.position = transform.position + new Vector3 (0, 0, 0.1f);
			// Smoke moves at 5 units per second along the line from the world origin through the
			// saucer.
			sm.GetComponent<Rigidbody>().velocity = transform.position.normalized * 5;
		}
		else
		{
			CancelInvoke("CreateSmoke");
		}
	}

	private void CreateExplosion()
	{
		GameObject ex = explosionPool.Generate();
		ex.transform.position = transform.position + new Vector3 (0, 0, -0.1f);
	}

	private void GenerateGrey()
	{
		//Generate grey alien
		GameObject grey = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/Enemies/GreyAlien"));
		// Spawned under the saucer's starting parent, with the saucer's current velocity.
		grey.transform.parent = dynamicParent;
		grey.transform.position = transform.position + new Vector3 (0, 0, -0.05f);
		grey.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity;
	}

	/// <summary>
	/// Raises the became visible event.
	/// </summary>
	protected override void OnBecameVisible ()
	{
		base.OnBecameVisible ();

		//The visibility of this object affects its AI and Physics
		if(!isDead && gameObject.activeInHierarchy)
		{
			MessageSystem.Broadcast("EnterGravityKeep", gameObject, false, true, true);
			
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<Rigidbody>().WakeUp();
			characterFloater.enabled = true;

			stateMachine.ChangeActionState(ActionStateFlyingSaucerIdle.GetInstance());
			stateMachine.ChangeGlobalState(ActionStateFlyingSaucerGlobal.GetInstance());

			aia.gameObject.SetActive(true);
		}
	}

	protected override void ReactVisibility ()
	{
		base.ReactVisibility();

		MessageSystem.Broadcast("ExitGravityKeep", gameObject);
		// The reverse of OnBecameVisible: both states are cleared, movement and the hurt box are
		// switched off, and the rigidbody is made kinematic and put to sleep.
		stateMachine.ChangeActionState(null);
		stateMachine.ChangeGlobalState(null);

		characterFloater.enabled = false;
		aia.gameObject.SetActive(false);

		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Rigidbody>().Sleep();
	}
}
