using UnityEngine;

/// <summary>
/// Scatters every card inside a unit cube with random rotation and turns their physics on.
/// </summary>
public class CardTester : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject[] cards = GetComponent<CardStorage>().GetAll3DCards();
		foreach(GameObject card in cards){
			card.GetComponent<Rigidbody>().isKinematic = false;
			card.transform.position = new Vector3(Random.value, Random.value, Random.value);
			card.transform.rotation = Random.rotation;
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
