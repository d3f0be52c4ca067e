/*
 * Builds one slot-machine reel as a vertical strip of symbol objects in shuffled order, spins it
 * and stops it on a symbol slot. CreateReel runs in Start and sets the strip length and wrap limit
 * that Update relies on. StartSpin and StartSpinWithSpeed arrive as broadcasts and make Update
 * move the reel down each frame, wrapping it to loop endlessly. StopSpin also arrives by broadcast
 * and is acted on only by the reel whose number matches. That reel then picks the nearest slot and
 * eases toward it every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class Reel : MonoBehaviour {

	/// <summary>
	/// Entry i is the number of copies of prefab "Symbol"+i placed on this reel.
	/// </summary>
	public List<int>		symbolAmounts;
	public float			speedOffset;
	public float			minSpeed;
	public float			maxSpeed;
	public float			speedStep;
	public AudioSource		spinningSound;

	internal float			currentSpeed 		= 2.0f;
	public bool				spinning			= false;
	private bool			snapping			= false;
	private float			maxPosition			= 0.0f;
	private Vector3			targetPos 			= Vector3.zero;
	private List<GameObject>  SymbolObjectList   = new List<GameObject>();
	/// <summary>
	/// Must match the number sent with StopSpin for this reel to stop.
	/// </summary>
	public int				myNumber			= 0;
	private int				totalSymbolAmount	= 0;
	private int				startPos			= 5;

	/// <summary>
	/// Vertical distance between adjacent symbol slots; every slot position is a multiple of it.
	/// </summary>
	private float			snapAmount			= 0.625f;

	void Awake(){
		MessageSystem.AddListener("StartSpin", StartSpin);
		MessageSystem.AddListener<float> ("StartSpinWithSpeed", StartSpinWithSpeed);
		MessageSystem.AddListener<int> ("StopSpin", StopSpin);
	}
	// Use this for initialization
	void Start (){
		CreateReel ();
		targetPos	= this.transform.localPosition;
	}

	// Update is called once per frame
	void Update (){
		if(spinning){
			//Move the reel
			targetPos.y -= snapAmount*Time.deltaTime*currentSpeed;
			//Infinite loop
			if(transform.localPosition.y < maxPosition + snapAmount/2){
				// Wraps by a whole strip length. With 8 symbols, maxPosition is -5.0, so once y
				// drops below -4.6875 the target jumps up by 5.0.
				targetPos.y += totalSymbolAmount * snapAmount;
			}
			transform.localPosition = targetPos;
		}
		else if(snapping){
			MoveToTargetPosition();
		}
	}

	void StartSpin ( ){
		spinning 			= true ;
		snapping 			= false;
		if(spinningSound){
			spinningSound.Play();
		}
	}
	void StartSpinWithSpeed ( float speed){
		// speedOffset lets reels turn at different rates for the same broadcast speed; the result
		// is kept within minSpeed..maxSpeed.
		currentSpeed = Mathf.Clamp(speedOffset + speed, minSpeed, maxSpeed);
		StartSpin ();
	}
	void StopSpin (int reelNumber){
		// Every reel receives StopSpin, so reels can be stopped one at a time by number.
		if(reelNumber == myNumber){
			spinning = false;
			if(spinningSound && spinningSound.isPlaying){
				spinningSound.Stop();
			}
			NewSnapToPosition();
		}

	}

	void NewSnapToPosition (){
		targetPos.y  = GetNearestSnapPos();
		snapping = true;
	}

	void MoveToTargetPosition (){
		Vector3 currPos = transform.localPosition;
		// Covers 20% of the remaining distance each frame, approaching the slot gradually;
		// snapping stays true until the next spin starts.
		currPos.y = Mathf.Lerp(this.transform.localPosition.y, targetPos.y, 0.2f);
		transform.localPosition = currPos;
	}


	/// <summary>
	/// Chooses slot i whose position -i*snapAmount is closest to the current y, counting only slots
	/// within 2*snapAmount. With y = -1.5, slot 2 is 0.25 away and slot 3 is 0.375 away, so it
	/// returns -1.25. With no slot in range it returns snapAmount.
	/// </summary>
	float  GetNearestSnapPos ()
	{
		float gravityCenter = snapAmount;
		float pullForce = snapAmount*2;
		for(int i = 0 ; i < totalSymbolAmount ; i ++){
			if(Mathf.Abs(transform.localPosition.y+snapAmount*i) < pullForce){
				pullForce = Mathf.Abs(transform.localPosition.y+snapAmount*i);
				gravityCenter = ((i*snapAmount)*-1.0f);
			}
		}
		return gravityCenter;
	}

	void CreateReel ()
	{
		Vector3 spawnPos = Vector3.zero;
		spawnPos.x = transform.localPosition.x;
		// These first positions are temporary; the shuffle below moves every symbol to its slot.
		spawnPos.y = startPos * snapAmount;
		int symbolAmount = 0;
		//Make them
		for(int i = 0 ; i < symbolAmounts.Count ; i ++){
			for(int j = 0 ; j < symbolAmounts[i]; j ++){
				spawnPos.y -= snapAmount;
				GameObject tmp = (GameObject)Instantiate(Resources.Load("Prefabs/PlotMachine/Symbol"+i.ToString()), spawnPos, Quaternion.identity);
				tmp.transform.parent = transform;
				SymbolObjectList.Add(tmp);
				symbolAmount++;
			}
		}
		// CreateList
		List<int> tmpList = new List<int>();
		for(int i = 0; i < symbolAmount ; i ++){
			tmpList.Add(i);
		}
		//Get randomIndex
		int tmpInt;
		//Set Random and delete Item
		GameObject spareTop = null;
		GameObject spareBot = null;
		foreach(GameObject currObj in SymbolObjectList){
			// Each symbol draws a random unused slot index that is then removed, so slots 0..n-1
			// are each filled exactly once at y = index*snapAmount.
			tmpInt = Random.Range(0, tmpList.Count);
			// The symbols landing in the first and last slots are cloned as spares for the strip's
			// two ends, so the wrap shows no gap.
			if(tmpList[tmpInt] == 0){
				spareTop = (GameObject)Instantiate(currObj, spawnPos, Quaternion.identity); 
				spareTop.transform.parent = transform;
			}
			else if(tmpList[tmpInt] == symbolAmount-1){
				spareBot = (GameObject)Instantiate(currObj, spawnPos, Quaternion.identity); 
				spareBot.transform.parent = transform;
			}
			spawnPos.y = tmpList[tmpInt]*snapAmount;
			spawnPos.x = 0;
			currObj.transform.localPosition = spawnPos;
			tmpList.RemoveAt(tmpInt);
		}
		maxPosition = (symbolAmount*snapAmount) * -1.0f;
		if(spareBot){
			// The copy of the top slot sits one step below slot 0, and the copy of slot 0 sits one
			// step above the top slot. Their colliders are disabled so only the original symbols
			// respond to physics queries.
			spawnPos.y = 0-snapAmount;
			spawnPos.x = 0;
			spareBot.transform.localPosition = spawnPos;
			spareBot.GetComponent<Collider>().enabled = false;
		}
		if(spareTop){
			spawnPos.y = (maxPosition*-1.0f);
			spawnPos.x = 0;
			spareTop.transform.localPosition = spawnPos;
			spareTop.GetComponent<Collider>().enabled = false;
		}
		totalSymbolAmount = symbolAmount;
	}
}
