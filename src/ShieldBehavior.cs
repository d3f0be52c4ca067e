/*
 * Gives the character a set of shield charges shown as orbs that orbit it. Awake takes over the
 * HurtBox: it keeps the existing hurt handlers, clears them and subscribes ProcessDamage, so
 * matching hits spend a charge instead of doing harm, while oxygen damage is passed on to the kept
 * handlers. Each frame Update adds or removes orbs until their number matches shieldAmount, moves
 * them around the character and counts down the short invincibility that follows a hit. Once the
 * charges run out, RemoveShield gives the original handlers back and destroys the component,
 * either after endDelay or at once on the PlayerDeath message.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrbData{
	/// <summary>
	/// Holds the orb object and its current angle around the character, in degrees.
	/// </summary>
	public GameObject orb;
	public float angle;
}

public class ShieldBehaviour : MonoBehaviour {

	/// <summary>
	/// Only these damage types reach the shield logic. Other types do nothing while the shield is
	/// up, because the original handlers are detached.
	/// </summary>
	public DamageType damageFlags = DamageType.GENERAL | DamageType.FIRE | DamageType.PARASITEBITE | DamageType.THROWABLE | DamageType.OXYGEN;
	private float delay = 1.5f;
	
	private int shieldAmount;
	private bool noDamage;
	private HurtBox hurtBox;
	/// <summary>
	/// The HurtBox handlers that were in place before the shield; RemoveShield puts them back.
	/// </summary>
	private System.Action<DamageData> eventStorage;
	
	private List<OrbData> orbList = new List<OrbData>();
	
	private bool isInVehicle;
	
	private AstronautBehaviour astronaut;
	
	private bool isInvincible;
	private float timer;
	
	public float rotateSpeed = 180f;
	private float globalAngle;
	private float deltaOrbAngle;
	private float targetDeltaOrbAngle;
	private float distance;
	
	public float maxDistance = 1f;
	
	private float endTimer;
	private float endDelay = 0.5f;
	
	private AudioSource audioSource;
	public AudioClip deactivateSound;
	
	// Use this for initialization
	void Awake () {
		MessageSystem.AddListener<DamageData>("PlayerDeath", RemoveShield);
		MessageSystem.AddListener<GameObject>("CharacterBoard", CharacterBoard);
		MessageSystem.AddListener<GameObject>("CharacterEject", CharacterEject);
		
		hurtBox = transform.FindChild("HurtBox").GetComponent<HurtBox>();
		audioSource = GetComponent<AudioSource>();
		
		// This must be copied before ClearEvent, or the original handlers would be lost.
		eventStorage = hurtBox.hurtEvent;
		hurtBox.ClearEvent();
		hurtBox.hurtEvent += ProcessDamage;
		
		astronaut = GetComponent<AstronautBehaviour>();
		
		deactivateSound = Resources.Load<AudioClip>("Audio/Sounds/Level/ShieldBreak");
	}
	
	void Update () {
		// Orbs are neither added, removed nor moved while in a vehicle.
		if(!isInVehicle){
			RemoveOrb();
			AddOrbs();
		
			UpdateOrbPositions();
		}
		
		// After the charges reach zero, the shield stays endDelay (0.5 s) longer and then removes
		// itself.
		if(shieldAmount <= 0){
			endTimer += Time.deltaTime;
			if(endTimer > endDelay){	
				RemoveShield(new DamageData());
			}
		}
		
		if(isInvincible){
			timer += Time.deltaTime;
			if(timer > delay){
				timer = 0;
				isInvincible = false;
			}
		}
	}
	
	public void AddShields(ResourceData rData){
		// Adds to the current charges; AddShieldsInVehicle replaces them instead and switches off
		// the orb handling.
		shieldAmount += rData.amount;
	}
	
	public void AddShieldsInVehicle(int amount){
		shieldAmount = amount;
		isInVehicle = true;
	}
	
	private void ProcessDamage(DamageData dData){
		// A hit counts only when the shield is not invincible, the alliance differs or is NEUTRAL,
		// the collider is not this object, and the type is in damageFlags. Oxygen damage goes to
		// the original handlers without costing a charge. For other types, a charge is spent
		// unless noDamage is set in the 0.5 s after an orb is removed. StrikeOccurred is still
		// reported in that window.
		if(!isInvincible){
			if(astronaut.Alliance != dData.alliance || astronaut.Alliance == Alliance.NEUTRAL)
			if(dData.col.gameObject != gameObject && (damageFlags & dData.damageType) != 0){
				if(dData.damageType == DamageType.OXYGEN){
					eventStorage(dData);
				}else if(!noDamage){
					shieldAmount--;
					astronaut.KnockBack(dData);
				
					isInvincible = true;
				}
				if(orbList.Count > 0)
					dData.col.SendMessageUpwards("StrikeOccurred", new DamageResult(orbList[0].orb, true), SendMessageOptions.DontRequireReceiver);	
			}
		}
	}
	
	private void UpdateOrbPositions(){
		globalAngle += rotateSpeed * Time.deltaTime;
		// Both values ease in with a factor of deltaTime; at 60 fps the radius closes about 1/60
		// of its remaining gap each frame. With 3 orbs the spacing heads toward 120, giving angles
		// of global, global+120 and global+240.
		distance = Mathf.Lerp(distance, maxDistance, 1f * Time.deltaTime);
		deltaOrbAngle = Mathf.Lerp(deltaOrbAngle, targetDeltaOrbAngle, 0.9f * Time.deltaTime);
		for(int i=0, max = orbList.Count; i < max; ++i){
			float angle = 0;
			float tempDelta = deltaOrbAngle * i;
			angle = globalAngle + tempDelta;
			orbList[i].angle = angle;
			
			// x and y are offsets from the character, and each orb keeps its own z.
			Vector3 directionVector = new Vector3(Mathf.Cos(orbList[i].angle* Mathf.Deg2Rad)*distance, Mathf.Sin(orbList[i].angle* Mathf.Deg2Rad)*distance, orbList[i].orb.transform.position.z);
			orbList[i].orb.transform.position = new Vector3(astronaut.transform.position.x + directionVector.x, astronaut.transform.position.y + directionVector.y, directionVector.z);
		}
	}
	
	private void AddOrbs(){
		if(shieldAmount > orbList.Count){
			int dif = shieldAmount - orbList.Count;
			for(int i=0; i < dif; ++i){
				// A new orb starts at the character's centre with the prefab's z, then joins the
				// orbit at the shared radius on the next UpdateOrbPositions.
				GameObject temp = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/ShieldAnimation")) as GameObject;
				float zAxis = temp.transform.position.z;
				temp.transform.parent = gameObject.transform;
				temp.transform.position = new Vector3(transform.position.x, transform.position.y, zAxis);
				temp.transform.eulerAngles = transform.eulerAngles;
				
				OrbData tempData = new OrbData();
				tempData.orb = temp;
				tempData.angle = 0;
				orbList.Add(tempData);
			}
			targetDeltaOrbAngle = 360f / orbList.Count;
		}
	}
	
	private void RemoveOrb(){
		// At most one orb goes per frame, always the last one, so dropping from 3 orbs to 1 charge
		// takes two frames. The orb plays "Orb destroy" and is destroyed in DestroyAnimationEnd.
		if(shieldAmount < orbList.Count && shieldAmount >= 0){
			noDamage = true;
			// Blocks further charge loss for 0.5 s so that a burst of hits does not drain several
			// charges at once.
			Invoke("DamageOn", 0.5f);
			tk2dSpriteAnimator anim = orbList[orbList.Count - 1].orb.GetComponent<tk2dSpriteAnimator>();
			anim.AnimationCompleted = DestroyAnimationEnd;
			anim.Play("Orb destroy");
			orbList.RemoveAt(orbList.Count - 1);
			targetDeltaOrbAngle = 360f / orbList.Count;
			
			if(audioSource && deactivateSound)
				audioSource.PlayOneShot(deactivateSound);
		}
	}
	
	private void DestroyAnimationEnd(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip){
		Destroy(animator.gameObject);
	}
	
	private void DamageOn(){
		noDamage = false;
	}

	/// <summary>
	/// Also the PlayerDeath handler, and dData is ignored. Orbs still playing their destroy
	/// animation were already removed from the list and are destroyed by their own callback.
	/// </summary>
	private void RemoveShield(DamageData dData){
		hurtBox.ClearEvent();
		hurtBox.hurtEvent = eventStorage;
		
		MessageSystem.RemoveListener<DamageData>("PlayerDeath", RemoveShield);
		MessageSystem.RemoveListener<GameObject>("CharacterBoard",CharacterBoard);
		MessageSystem.RemoveListener<GameObject>("CharacterEject", CharacterEject);
		
		if(orbList.Count > 0){
			foreach(OrbData data in orbList){
				Destroy(data.orb);
			}
		}
		orbList.Clear();
		
		Destroy(this);
	}
	
	private void CharacterBoard(GameObject player){
		// Boarding hides the orbs and pauses their handling; ejecting shows them and resumes it.
		isInVehicle = true;
		foreach(OrbData data in orbList){
			data.orb.SetActive(false);
		}
	}
	
	private void CharacterEject(GameObject player){
		isInVehicle = false;
		foreach(OrbData data in orbList){
			data.orb.SetActive(true);
		}
	}
}
