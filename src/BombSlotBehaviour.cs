/*
 * Runs one bomb slot: it tracks what is inside its trigger, asks for the arming animation when the
 * player tries to arm while inside, and once armed lowers a drill sprite with particles. Arming is
 * driven by broadcast messages, and every slot receives ArmBombSlot but only the one passed in
 * acts on it. Until the slot is armed, its marker is kept at a fixed screen size facing the
 * camera, and it can be made to pulse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BombSlotBehaviour : MonoBehaviour {
	
	public bool Armed
	{
		get { return armed;}
	}
	
	bool armed = false;	
	
	GameObject marker;
	
	GameObject markerFace;
	
	tk2dCamera maincamera;

    /// <summary>
    /// Objects currently in the trigger; an object entering twice is listed twice, each exit
    /// removes one entry, and a player death empties the list.
    /// </summary>
    internal List<GameObject> goList;

    GameObject background;

    Transform bombDrill;
	
	Vector3 additiveScale = new Vector3(15.0f, 15.0f);
	
	float speed = 10f;
	
	PhysicsParticleSpawner particles;
	 
    void Awake()
    {
        MessageSystem.AddListener<GameObject>("AttemptArming", AttemptArming);
        MessageSystem.AddListener<GameObject>("ArmBombSlot", ArmBombSlot);
        MessageSystem.AddListener<DamageData>("PlayerDeath", PlayerDeath);
        MessageSystem.AddListener("GameStateBriefingEnter", OnBriefingEnter);
        MessageSystem.AddListener("PlayerReleased", OnPlayerReleased);
		
        goList = new List<GameObject>();
        if (transform.FindChild("SpriteBG")) background = transform.FindChild("SpriteBG").gameObject;
        bombDrill = transform.FindChild("SpriteBombPlaced");
		
		if(transform.FindChild("MarkerAnchor") != null)
		{
			marker = transform.FindChild("MarkerAnchor").gameObject;
			// The marker face is only looked up when the anchor exists.
			markerFace = transform.FindChild("MarkerAnchor/Floater/SpriteMarker").gameObject;
		}
			
		GameObject go = GameObject.Find("tk2dCamera");
		if(go != null)
		{
			maincamera = go.GetComponent<tk2dCamera>();
		}
		
		// A child named Particles with a PhysicsParticleSpawner is required.
		particles = transform.FindChild("Particles").GetComponent<PhysicsParticleSpawner>();
    }
	
	float amount;
	bool isWobling = false;
	Vector3 startScale;
	
	public AudioClip wobbleSound;
	
	// Update is called once per frame
	void Update () 
	{
		if(!isWobling)
		{
			if(!armed && marker != null && maincamera != null)
			{
				// Dividing by zoom keeps the marker the same size on screen: at zoom 2 it is drawn
				// at half scale.
				marker.transform.localScale = new Vector3(1.0f / maincamera.ZoomFactor, 1.0f / maincamera.ZoomFactor);
				markerFace.transform.rotation = maincamera.transform.rotation;
			}
		} else
		{
			// amount rises by speed per second, so with speed 10 the scale reaches startScale +
			// additiveScale, (30,30), after 0.1 seconds; speed then flips sign and the scale
			// shrinks back until amount reaches 0.
			marker.transform.localScale = Vector3.Lerp(startScale, startScale + additiveScale, amount += speed*Time.deltaTime);
			if(amount >= 1 && speed > 0)
			{
				speed = -speed;
			}
			if(amount <= 0)
			{
				isWobling = false;
			}
		}
	}
	
	public void WobleMarker(float delay)
	{	if(!armed)
		{
			marker.SetActive(false);
			// The marker stays hidden for delay seconds before StartWoble shows it again and
			// starts the pulse.
			Invoke("StartWoble", delay);
		}
	}
	
	void StartWoble()
	{
		amount = 0;
		isWobling = true;
		startScale = new Vector3(15.0f, 15.0f);
		
		marker.SetActive(true);
		if(wobbleSound) {
			MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", wobbleSound, 1.0f, Random.Range(0.9f,1.0f));
		}
	}
	
	public void AttemptArming(GameObject player)
    {
        if (!armed && goList.Contains(player))
        {
            MessageSystem.Broadcast("StartBombArmingAnimations", gameObject);
        }
    }

    public void ArmBombSlot(GameObject bombslot)
    {
        // Every slot gets this message, so each checks that it is the one named.
        if (bombslot == gameObject && !armed)
        {
            armed = true;
            bombDrill.gameObject.SetActive(true);
            marker.SetActive(false);
			
            MessageSystem.Broadcast("BombSlotArmed");
            StartCoroutine("BombDrill");
        }
    }

    void OnTriggerEnter(Collider col)
    {
        goList.Add(col.gameObject);
    }

    void OnTriggerExit(Collider col)
    {
        goList.Remove(col.gameObject);
        if (col.tag == "Player")
            MessageSystem.Broadcast("PlayerLeftBombSlot");
    }

    void PlayerDeath(DamageData dData)
    {
        goList.Clear();
    }

    void OnBriefingEnter()
    {
        if (background) background.SetActive(false);
    }

    void OnPlayerReleased()
    {
        if (background) background.SetActive(true);
    }

    IEnumerator BombDrill()
    {
        particles.gameObject.SetActive(true);
        // Sinks the drill 0.25 units per second, one step per frame, until its local y is -0.8 or
        // lower, then turns the particles off.
        while (bombDrill.localPosition.y > -0.8f)
        {
            Vector3 vec = bombDrill.localPosition;
            vec.y -= 0.25f * Time.deltaTime;
            bombDrill.localPosition = vec;
            yield return null;
        }
        particles.gameObject.SetActive(false);

    }
}
