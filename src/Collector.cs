/*
 * When a StopSpin message names this reel, waits 0.3 seconds and then raycasts 5 units forward to
 * read the symbol it faces. It broadcasts the reel and symbol numbers as CollectData.
 */
using UnityEngine;

public class Collector : MonoBehaviour {
	
	public int myNumber;
	public int currentSymbol=-1;

	private void Awake () {
		MessageSystem.AddListener<int> ("StopSpin", StopSpin);
	}
	
	void Start () {
	}
	
	void Update () {
	}
	
	private void StopSpin(int reelNumber) {
		if(reelNumber==myNumber) Invoke("CastRay",0.3f);
	}
	
	private void CastRay() {
		RaycastHit hit;
		if (Physics.Raycast(transform.position, transform.forward,out hit, 5.0f)) {
			// The symbol index is the tag text after its first six characters.
			currentSymbol = int.Parse(hit.collider.gameObject.tag.ToString().Substring(6));	
			MessageSystem.Broadcast<int, int> ("CollectData", myNumber, currentSymbol);
		}
		Debug.DrawLine(transform.position,transform.position+transform.forward*5.0f, Color.red, 20.0f, false);
	}
}
