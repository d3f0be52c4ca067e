/*
 * Shared base for damageable entities: it holds health and a death flag, and filters incoming hits
 * by alliance, damage type and a timed invincibility window. After each hit it applies a velocity
 * knockback. Subclasses react through ReactDamage, ReactDeath and ReactVisibility. Update runs the
 * invincibility countdown, the red flash and the off-screen timer in that order, so colours are
 * restored on the frame the window ends and not repainted.
 */
using UnityEngine;

public abstract class EntityBase : MonoBehaviour 
{
	public float invinvibleDelay = 1.5f;
	private float flashDelay = 0.125f;
	protected bool immortality = false;
	protected bool useInvincibility = false;
	protected bool invincible;
	protected float invincibleTimer;
	private float flashTimer = 0;
	protected bool flashToggle = false;
	protected bool isDead = false;
	
	protected tk2dSprite[] spriteArray = new tk2dSprite[0];
	/// <summary>
	/// Start colours of the sprites in spriteArray, in the same order, used to undo the flash; both
	/// stay empty when there are no child sprites.
	/// </summary>
	protected Color[] beginningColors = new Color[0];


	[SerializeField] 
	protected int health = 5;
	public int MaxHealt{get; protected set;}
	public Alliance alliance = Alliance.NEUTRAL;
	private bool isVisible = false;
	private float OutOfScreenDelay = 10;
	private float OutOfScreenTime = 0;

	protected HurtBox aia;

	[HideInInspector]
	public DamageType damageFlags;

	public Alliance Alliance
	{
		get{return this.alliance;}
	}

	public int Health
	{
		get{return this.health;}
		// Health at or below zero clamps to 0 and marks death: with health 5, a hit of 2 leaves 3,
		// and a hit of 7 gives 0 and isDead.
		set{
			health = value;
			if(health <= 0)
			{
				health = 0;
				isDead = true;
			}else{
				isDead = false;
			}
		}
	}

	public bool IsDead
	{
		get{return this.isDead;}
	}

	protected bool IsVisible
	{
		get{return this.isVisible;}
	}

	
	protected virtual void Awake()
	{
		spriteArray = transform.GetComponentsInChildren<tk2dSprite>();
		if(spriteArray.Length > 0)
		{
			beginningColors = new Color[spriteArray.Length];
			for(int i = 0;i < spriteArray.Length;i = i + 1)
			{
				beginningColors[i] = spriteArray[i].color;
			}
		}
	}

	protected virtual void Update()
	{
		CheckInvincibility();
		DoFlash();
		CheckVisibility();
	}

	public virtual void ProcessDamage(DamageData dData)
	{
		if(!immortality)
		{
			if(!invincible)
			{
				if(dData.alliance != alliance || dData.alliance == Alliance.NEUTRAL)
				{
					if(!isDead)
					{
						bool didDamage = false;
						// damageFlags must share a bit with the hit's type; left at the enum's
						// default zero, no hit ever lowers health.
						if((damageFlags & dData.damageType) != 0)//check if damage type is valid
						{
							Health -= dData.damage;
							didDamage = true;
							if(isDead)
							{
								ReactDeath(dData);
							}else{
								ReactDamage(dData);
							}
							// Zero-damage hits still call the react methods but never start
							// invincibility.
							if(dData.damage > 0 && useInvincibility)
							{
								invincible = true;
							}
						}
						// The result goes to the striking collider's object and its parents even
						// when no damage was done; MachineBulletBehaviour.StrikeOccurred uses it
						// to vanish only on a real hit.
						if(dData.col.gameObject != gameObject)
						{
							dData.col.SendMessageUpwards("StrikeOccurred",new DamageResult(gameObject,didDamage), SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			}
		}
	}

	protected virtual void ReactDamage(DamageData dData)
	{
		KnockBack(dData);
	}
	
	public void KnockBack(DamageData dData)
	{
		if(GetComponent<Rigidbody>() != null)
		if(!GetComponent<Rigidbody>().isKinematic)
		{

		    Vector3 knockBackDir = new Vector3();
		    Vector3 circularRotation = Vector3.up;
		    Vector3 circularTangent = Vector3.right;
		    Vector3 toBossRotation = Vector3.up;
		    Vector3 toBossTangent = Vector3.right;
			
			
			// With downward gravity, the push axes stay world up and right. Otherwise, the up axis
			// points from the world origin towards the attacker and the side axis is perpendicular
			// to it, and the push side is judged from this entity's own position.
			if(Physics.gravity.y < 0)
			{
				knockBackDir = dData.col.transform.position - transform.position;
			}else{
				
				circularRotation = dData.col.transform.position.normalized;
				circularTangent.x = circularRotation.y;
				circularTangent.y = -circularRotation.x;
				
				toBossRotation = transform.position.normalized;
				toBossTangent.x = toBossRotation.y;
				toBossTangent.y = -toBossRotation.x;
				
				knockBackDir.x = Vector3.Dot(toBossTangent, dData.col.transform.position);
				knockBackDir.y = Vector3.Dot(toBossRotation, dData.col.transform.position);
			}

			if(dData.col.GetComponent<Rigidbody>() != null)
			{
				// An attacker with a Rigidbody first passes its velocity on; with strikeForce
				// zero, that copied velocity is all that changes.
				GetComponent<Rigidbody>().velocity = dData.col.GetComponent<Rigidbody>().velocity;
			}
			
			float currentUpForce = Vector3.Dot(circularRotation, GetComponent<Rigidbody>().velocity);
			float currentSideForce = Vector3.Dot(circularTangent, GetComponent<Rigidbody>().velocity);

			float sideForce = 0;
			float upForce = 0;

			// The current velocity along both axes is cancelled and replaced. For example, with
			// strikeForce 1, velocity (0.5,-2) and the attacker on the +x side, sideForce is -1.5
			// and upForce is 6, giving (-1,4).
			if(knockBackDir.x >= 0)
			{
				if(dData.strikeForce > 0)
				{
					sideForce = -dData.strikeForce -currentSideForce ;
					upForce = 4-currentUpForce;
					GetComponent<Rigidbody>().velocity += (circularRotation * upForce) + (circularTangent * sideForce);
				}
			}else{
				if(dData.strikeForce > 0)
				{
					sideForce = dData.strikeForce -currentSideForce;
					upForce = 4-currentUpForce;
					GetComponent<Rigidbody>().velocity += circularRotation * upForce + circularTangent * sideForce;
				}
			}
		}
	}
	
	public void ChangeAlliance(Alliance alliance)
	{
		this.alliance = alliance;
	}
	
	private void DoFlash()
	{
		if(invincible)
		{
			if(spriteArray.Length > 0)
			{
				flashTimer += Time.deltaTime;
				// Every flashDelay of 0.125 seconds the sprites alternate between a red tint and
				// their start colours, keeping alpha, so a 1.5 second window gives about twelve
				// switches.
				if(flashTimer > flashDelay)
				{
					if(!flashToggle)
					{
						for(int i = 0;i < spriteArray.Length;i = i+1)
						{
							spriteArray[i].color = new Color(255,0,0, beginningColors[i].a);
						}
						flashToggle = true;
					}else{
						for(int i = 0;i < spriteArray.Length;i = i+1)
						{
							spriteArray[i].color = new Color(beginningColors[i].r,beginningColors[i].g,beginningColors[i].b, beginningColors[i].a);
						}
						flashToggle = false;
					}
					flashTimer = 0;
				}
			}
		}
	}

	private void CheckInvincibility()
	{
		if(invincible)
		{
			invincibleTimer += Time.deltaTime;
			if(invincibleTimer > invinvibleDelay)
			{
				invincible = false;
				// flashToggle and flashTimer are not reset here, so the next window continues the
				// alternation where this one left off.
				invincibleTimer = 0;
				for(int i = 0;i < spriteArray.Length;i = i + 1)
				{
					spriteArray[i].color = new Color(beginningColors[i].r, beginningColors[i].g, beginningColors[i].b, beginningColors[i].a);
				}
			}
		}
	}

	public virtual void ChangeAnimation(string animation)
	{
		
	}

	protected virtual void ReactDeath(DamageData dData)
	{
		KnockBack(dData);
	}

	private void CheckVisibility()
	{
		// isVisible starts false, so an entity never seen also gets ReactVisibility after 10
		// seconds. Off screen, this repeats every 10 seconds until it dies or becomes visible.
		if(!isVisible)
		{
			OutOfScreenTime += Time.deltaTime;
			if(OutOfScreenTime > OutOfScreenDelay)
			{
				OutOfScreenTime = 0;
				isVisible = false;
				if(!isDead)
				{
					ReactVisibility();
				}
			}
		}
	}

	protected virtual void OnBecameVisible()
	{
		// Visibility changes are ignored while the object is inactive in the hierarchy.
		if(gameObject.activeInHierarchy)
		{
			isVisible = true;
			OutOfScreenTime = 0;
		}
	}

	protected virtual void OnBecameInvisible()
	{
		if(gameObject.activeInHierarchy)
		{
			isVisible = false;
		}
	}

	protected virtual void ReactVisibility()
	{
		
	}

	public virtual void Hide()
	{
		foreach(var vSprite in spriteArray)
		{
			vSprite.GetComponent<Renderer>().enabled = false;
		}
	}
	
	public virtual void Show()
	{
		foreach(var vSprite in spriteArray)
		{
			vSprite.GetComponent<Renderer>().enabled = true;
		}
	}

	public virtual void SetKinematic(bool value)
	{
		// The true argument includes inactive children.
		Rigidbody[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>(true);
		foreach(var rb in rigidbodies)
		{
			rb.isKinematic = value;
		}
	}

	public virtual void OnTrackInit()
	{

	}
	
	public virtual void OnCatch()
	{
		
	}
	public virtual void OnRelease(Vector3 velocity, Vector3 angularVelocity)
	{
		
	}
}
