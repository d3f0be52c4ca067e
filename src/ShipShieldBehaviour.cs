/*
 * Gives a ship shield charges shown as enlarged orbs that orbit it. Awake takes over the ship's
 * HurtBox: it keeps the existing hurt handlers, clears them and subscribes ProcessDamage. Matching
 * hostile hits then spend a charge and knock the ship back instead of reaching those handlers.
 * Update always matches the orb count to shieldAmount, moves the orbs and counts down the
 * invincibility after a hit. Once charges reach zero and endDelay passes, RemoveShield restores
 * the kept handlers and destroys the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipShieldBehaviour : MonoBehaviour {
	/// <summary>
	/// Holds an orb object and its current angle around the ship, in degrees.
	/// </summary>
	public class OrbData{
		public GameObject orb;
		public float angle;
	}

	/// <summary>
	/// Only these damage types can spend a charge.
	/// </summary>
	public DamageType damageFlags = DamageType.GENERAL | DamageType.FIRE | DamageType.THROWABLE;
	private float delay = 1.5f;
	
	private int shieldAmount;
	private bool noDamage;
	private HurtBox hurtBox;
	private System.Action<DamageData> eventStorage;
	
	private List<OrbData> orbList = new List<OrbData>();
	
	private bool isInVehicle;
	
	private EntityBase ship;
	
	private bool isInvincible;
	private float timer;
	
	public float rotateSpeed = 180f;
	private float globalAngle;
	private float deltaOrbAngle;
	private float targetDeltaOrbAngle;
	private float distance;
	
	public float maxDistance = 2f;
	
	private float endTimer;
	private float endDelay = 0.5f;
	
	private AudioSource audioSource;
	public AudioClip deactivateSound;
	
	// Use this for initialization
	void Awake () {
		hurtBox = transform.FindChild("HurtBox").GetComponent<HurtBox>();
		audioSource = GetComponent<AudioSource>();
		
		// Copied before ClearEvent so that RemoveShield can put the original handlers back.
		eventStorage = hurtBox.hurtEvent;
		hurtBox.ClearEvent();
		hurtBox.hurtEvent += ProcessDamage;
		
		ship = GetComponent<EntityBase>();
		
		deactivateSound = Resources.Load<AudioClip>("Audio/Sounds/Level/ShieldBreak");
	}
	
	void Update () {
			// Orbs are updated every frame, whether or not anyone is on board.
			RemoveOrb();
			AddOrbs();
		
			UpdateOrbPositions();
		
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
		shieldAmount += rData.amount;
	}
	
	public void AddShieldsInVehicle(int amount){
		// Replaces the charge count rather than adding to it.
		shieldAmount = amount;
	}
	
	private void ProcessDamage(DamageData dData){
		// Hits from a Player-tagged collider whose alliance matches the ship's field are passed to
		// the ship's own damage handling first, whether or not the shield is invincible.
		if(dData.col.tag == "Player" && dData.alliance == ship.alliance)
			ship.ProcessDamage(dData);
		if(!isInvincible){
			// A charge is spent only for a differing or NEUTRAL alliance, a collider other than
			// this object and a listed type, and never during the 0.5 s noDamage window after an
			// orb is removed.
			if(ship.Alliance != dData.alliance || ship.Alliance == Alliance.NEUTRAL)
			if(dData.col.gameObject != gameObject && (damageFlags & dData.damageType) != 0){
				if(!noDamage){
					shieldAmount--;
					ship.KnockBack(dData);
				
					isInvincible = true;
				}
				if(orbList.Count > 0)
					dData.col.SendMessageUpwards("StrikeOccurred", new DamageResult(orbList[0].orb, true), SendMessageOptions.DontRequireReceiver);	
			}
		}
	}
	
	private void UpdateOrbPositions(){
		globalAngle += rotateSpeed * Time.deltaTime;
		// Radius and spacing ease in at rates scaled by deltaTime. With 2 orbs the spacing heads
		// toward 180, so the orbs end up on opposite sides of the ship at a radius of up to 2.
		distance = Mathf.Lerp(distance, maxDistance, 1f * Time.deltaTime);
		deltaOrbAngle = Mathf.Lerp(deltaOrbAngle, targetDeltaOrbAngle, 0.9f * Time.deltaTime);
		for(int i=0, max = orbList.Count; i < max; ++i){
			float angle = 0;
			float tempDelta = deltaOrbAngle * i;
			angle = globalAngle + tempDelta;
			orbList[i].angle = angle;
			
			Vector3 directionVector = new Vector3(Mathf.Cos(orbList[i].angle* Mathf.Deg2Rad)*distance, Mathf.Sin(orbList[i].angle* Mathf.Deg2Rad)*distance, orbList[i].orb.transform.position.z);
			orbList[i].orb.transform.position = new Vector3(ship.transform.position.x + directionVector.x, ship.transform.position.y + directionVector.y, directionVector.z);
		}
	}
	
	private void AddOrbs(){
		if(shieldAmount > orbList.Count){
			int dif = shieldAmount - orbList.Count;
			for(int i=0; i < dif; ++i){
				GameObject temp = Instantiate(Resources.Load<GameObject>("Prefabs/Effects/ShieldAnimation")) as GameObject;
				float zAxis = temp.transform.position.z;
				temp.transform.parent = gameObject.transform;
				temp.transform.position = new Vector3(transform.position.x, transform.position.y, zAxis);
				temp.transform.eulerAngles = transform.eulerAngles;
				// Orbs are drawn at 1.5 times the prefab's scale.
				temp.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
				
				OrbData tempData = new OrbData();
				tempData.orb = temp;
				tempData.angle = 0;
				orbList.Add(tempData);
			}
			targetDeltaOrbAngle = 360f / orbList.Count;
		}
	}
	
	private void RemoveOrb(){
		// Removes at most one orb per frame, always the last; its destroy animation's callback
		// destroys the object.
		if(shieldAmount < orbList.Count && shieldAmount >= 0){
			noDamage = true;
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
	/// Restores the original hurt handlers, destroys the remaining orbs and then this component;
	/// dData is ignored.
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
		// Hides the orbs on boarding and shows them again on ejecting; isInVehicle is only
		// recorded.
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
