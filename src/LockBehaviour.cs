/*
 * A lock that breaks when hit by an object with the same tag. The collision unlocks it once, plays
 * the bubble break animation, damages the hitting object, plays a break sound and broadcasts
 * "LockBreak". When the animation completes, EndBreakAnimation hides the lock, disables its
 * collider, breaks the linked node ring and fires pooled sparks outward. While still locked, the
 * lock and its ring are hidden on briefing entry and shown again when the player is released.
 */
using UnityEngine;

public class LockBehaviour : MonoBehaviour
{
	internal bool isLocked = true;
	tk2dSpriteAnimator bubbleAnimator;
	GameObject bubble;
	
	public tk2dSpriteAnimator markerFace;
	public NodeRingBehaviour nodeRing;
	
	GameObjectPoolHandle sparkPool;

	public AudioClip soundBreak;

	void Awake()
	{
		MessageSystem.AddListener("GameStateBriefingEnter", OnBriefingEnter);
		MessageSystem.AddListener("PlayerReleased", OnPlayerReleased);

		bubble = transform.FindChild("Bubble").gameObject;
		bubbleAnimator = bubble.GetComponent<tk2dSpriteAnimator>();
	}

	void Start ()
	{
		GetComponent<AudioSource>().clip = soundBreak;

		sparkPool = GameObjectPool.SetUpPool("Prefabs/Effects/GravitySpark");
	}

	void Update ()
	{
	
	}

	void OnCollisionEnter(Collision collision)
	{
		// isLocked is cleared first, so later hits from the same tag do nothing.
		if(isLocked && collision.gameObject.tag == tag)
		{
			isLocked = false;
			bubbleAnimator.AnimationCompleted = EndBreakAnimation;
			bubbleAnimator.Play("Lock1Break");
			
			// The hitting object gets a ProcessDamage message carrying this lock as the source.
			collision.gameObject.SendMessage("ProcessDamage", new DamageData(gameObject, Alliance.EVIL, 1, 0, DamageType.GENERAL));
			
			if(soundBreak)
			{
				GetComponent<AudioSource>().PlayOneShot(soundBreak);
				// With a sound, the object stays active but hidden until the clip length plus 0.2
				// s has passed; without one, EndBreakAnimation deactivates it at once.
				Invoke("DisableThis", soundBreak.length+0.2f);
			}

			MessageSystem.Broadcast<GameObject>("LockBreak", gameObject);
		}
	}

	void EndBreakAnimation(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		bubble.SetActive(false);
		GetComponent<Renderer>().enabled = false;


		if(markerFace != null)
		{
			markerFace.Play("Idle");
		}

		GetComponent<Collider>().enabled = false;

		if(soundBreak == null)
		{
			gameObject.SetActive(false);
		}
		
		if(nodeRing != null)
			nodeRing.BreakRing();
		
		// Each pooled spark starts at a sphere point and moves away from the lock at twice its
		// offset, so points farther out fly faster.
		Vector3[] sphereVectors = Wireframes.CalculateSphere(transform.position,8,2,transform.eulerAngles.z);
		foreach(Vector3 point in sphereVectors)
		{
			GameObject go = sparkPool.Generate();
			
			go.transform.position = point;
			go.GetComponent<Rigidbody>().velocity = (point-transform.position)*2;
		}

	}

	void DisableThis()
	{
		gameObject.SetActive(false);
	}

	void OnBriefingEnter()
	{
		if( isLocked)
		{
			GetComponent<Renderer>().enabled = false;
			bubble.GetComponent<Renderer>().enabled = false;
			nodeRing.gameObject.SetActive(false);
		}
	}

	void OnPlayerReleased()
	{
		if( isLocked)
		{
			GetComponent<Renderer>().enabled = true;
			bubble.GetComponent<Renderer>().enabled = true;
			nodeRing.gameObject.SetActive(true);
		}
	}
}
