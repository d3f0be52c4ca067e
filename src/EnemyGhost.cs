/*
 * Ghost enemy that trails the object it is attached to and switches to chasing the player. Start
 * plays the appear clip, after which swaying begins. Each frame the state machine updates the
 * target vector, and the sway moves the child sprite along the body's up axis. FixedUpdate moves
 * the rigidbody along that vector while following is on. DoDeath stops all of this; when the death
 * clip ends, the ghost broadcasts "EnemyDeath" and deactivates itself.
 */
using UnityEngine;

public class EnemyGhost : EntityBase
{
	internal StateMachine<EnemyGhost> stateMachine;
	internal Vector3 direction = new Vector3(1, 0, 0);
	public float swayMax = 3f;
	public float swayMin = 2f;
	internal tk2dSpriteAnimator animator;
	internal bool enemyIgnore = false;

	//Child object
	internal GameObject ghostChild;
	
	//Attach object
	internal GameObject attachedObject;
	internal EntityBase target;
	internal EntityBase playerTarget;

	//Sway
	private float swayPoint;
	private float lastY;
	private float goalY;
	internal bool isSwaying = false;

	internal float sightCheckTimer = 0f;
	internal float sightCheckDelay = 0.2f;
	public float lineOfSight = 5.5f;
	internal float sqrLineOfSight;
	public float speed = 1f;
	internal Vector3 vec = Vector3.zero;
	internal bool isFollowing = false;

	//Audio
	private AudioSource audioSource;
	public AudioClip soundIdle;
	public AudioClip soundSway;
	public AudioClip soundDeath;
	public AudioClip soundAppear;

	protected override void Awake ()
	{
		stateMachine = new StateMachine<EnemyGhost>(this);
		ghostChild = transform.FindChild("GhostChild").gameObject;
		animator = transform.FindChild("GhostChild").GetComponent<tk2dSpriteAnimator>();

		sqrLineOfSight = lineOfSight * lineOfSight;

		//Transform
		transform.parent = GameObject.Find("DynamicEnemies").transform;
	}

	void Start ()
	{
		MessageSystem.Broadcast("EnterGravityKeep", ghostChild, false, true, true);
		animator.AnimationCompleted = AppearAnimationEnd;
		animator.Play("GhostAppear");
		stateMachine.ChangeActionState(ActionStateGhostIdle.GetInstance());

		//Sounds
		audioSource = gameObject.GetComponent<AudioSource>();
		if(soundAppear)
		{
			audioSource.PlayOneShot(soundAppear);
		}
	}
	
	protected override void Update ()
	{
		base.Update();

		stateMachine.Update();
		SwayYourBrainsOut();
	}
	void FixedUpdate ()
	{
		HandleMovement();
	}

	private void AppearAnimationEnd(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		animator.Play("GhostIdle");
		animator.AnimationCompleted = null;
	
		isSwaying = true;

		//Sounds
		if(soundIdle)
		{
			audioSource.PlayOneShot(soundIdle);
		}
	}

	//Attach itself to this object.
	private void AttachObject(GameObject go)
	{
		// Reached through SendMessage from GhostSpawner; setting target is what lets the idle
		// state start working.
		attachedObject = go;
		target = go.GetComponent<EntityBase>();
	}

	private void SwayYourBrainsOut()
	{
		if(isSwaying)
		{
			// swayPoint climbs 0.4 per second, so one leg from lastY to goalY takes 2.5 s, easing
			// at both ends.
			float pos = Mathf.SmoothStep(lastY, goalY, swayPoint += Time.deltaTime * 0.4f);
			Vector3 swayGoal = transform.position + (transform.up * pos);
			swayGoal.z = ghostChild.transform.position.z;
			ghostChild.transform.position = swayGoal;

			if(swayPoint >= 1.0f)
			{
				swayPoint = 0f;
				lastY = goalY;
				// The next goal has the opposite sign and a size between swayMin and swayMax.
				// goalY starts at 0 and Mathf.Sign(0) is 1, so after a still first leg the ghost
				// moves down, for example to -2.4, then up to between 2 and 3.
				goalY = -1f * Mathf.Sign(goalY) * Random.Range(swayMin, swayMax);
			}

			if(!audioSource.isPlaying && soundSway)
			{
				audioSource.clip = soundSway;
				audioSource.Play();
			}
		}
	}

	internal void DoDeath()
	{
		if(soundDeath)
		{
			audioSource.PlayOneShot(soundDeath);
		}
		
		animator.AnimationCompleted = DeathAnimationEnd;
		animator.Play("GhostDead");
		isSwaying = false;
		stateMachine.ChangeActionState(null);
		isFollowing = false;
	}

	private void DeathAnimationEnd(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		MessageSystem.Broadcast<GameObject, DamageData>("EnemyDeath", gameObject, new DamageData());
		animator.AnimationCompleted = null;
		gameObject.SetActive(false);
	}

	private void HandleMovement()
	{
		if(isFollowing)
		{
			// At 0.5 units or more, the step is speed units per second along vec. Closer in, the
			// step scales with the remaining distance, so at 0.3 units and speed 1 it moves 0.3
			// per second and eases in.
			if(vec.sqrMagnitude >= 0.25f)
			{
				GetComponent<Rigidbody>().MovePosition (GetComponent<Rigidbody>().position + vec.normalized * speed * Time.fixedDeltaTime);
			}
			if(vec.sqrMagnitude < 0.25f)
			{
				GetComponent<Rigidbody>().MovePosition (GetComponent<Rigidbody>().position + (vec.normalized * vec.magnitude) * speed * Time.fixedDeltaTime);
			}
		}	
	}
}
