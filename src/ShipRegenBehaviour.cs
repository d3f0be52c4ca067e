/*
 * Heals the entity by one point every delay seconds while it is alive and below MaxHealt, and
 * plays a particle effect while healing. When a player is aboard, each heal is broadcast as
 * SetHealth with the current and maximum health.
 */
using UnityEngine;

public class ShipRegenBehaviour : MonoBehaviour {

	public float delay = 5f;
	private float timer;
	private bool isOn;
	
	private EntityBase entity;
	
	private ParticleSystem regenParticles;
	
	// Use this for initialization
	void Start () {
		entity = GetComponent<EntityBase>();
		isOn = true;
		regenParticles = Instantiate(Resources.Load<GameObject>("Prefabs/Boosters/Ship Regeneration")).transform.GetChild(0).GetComponent<ParticleSystem>();
		regenParticles.transform.parent.parent = transform;
		regenParticles.transform.parent.localPosition = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
		if(!entity.IsDead){
			if(isOn){
				timer += Time.deltaTime;
				if(timer > delay){
					timer = 0;
					entity.Health = entity.Health + 1;
					if((entity as AbstractVehicle).playerOnboard)
						MessageSystem.Broadcast<int, int>("SetHealth", entity.Health, entity.MaxHealt);
				}
				if(!regenParticles.isPlaying) regenParticles.Play();
			}else{
				timer = 0;
				if(regenParticles.isPlaying) regenParticles.Stop();
			}
		}
			
		// isOn is updated after the healing step, so reaching full health stops the timer and
		// particles on the next frame.
		if(entity.Health < entity.MaxHealt)
				isOn = true;
			else
				isOn = false;
	}
	
	/// <summary>
	/// Changes only the heal interval; the running timer is kept.
	/// </summary>
	public void AddPowerUp(float newDelay){
		delay = newDelay;
	}
}
