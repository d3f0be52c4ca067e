using UnityEngine;

/// <summary>
/// A pickup. When the astronaut touches it, it offers its ResourceData through TakeItem and is
/// taken when the astronaut answers ItemReply; it then deactivates so its pool can reuse it.
/// </summary>
public class CollectableBehaviour : MonoBehaviour {

	public ResourceTypes resource;
	public int amount = 1;
	public AudioClip pickUpSound;

	private ResourceData resourceData;
	private bool taken;

	void Awake() {
		resourceData = new ResourceData();
		resourceData.origin = gameObject;
		ReSet();
	}

	/// <summary>
	/// Makes a pooled pickup collectable again.
	/// </summary>
	public void ReSet() {
		taken = false;
		resourceData.resource = resource;
		resourceData.amount = amount;
	}

	void OnTriggerEnter(Collider col) {
		if(!taken && col.gameObject.tag == "Player") {
			col.gameObject.SendMessage("TakeItem", resourceData);
			// The astronaut answers only for kinds it may refuse; plotnium and oxygen are taken
			// without an answer.
			if(!taken && (resource == ResourceTypes.PLOTNIUM || resource == ResourceTypes.OXYGEN)) {
				ItemReply();
			}
		}
	}

	/// <summary>
	/// Collects a pickup the astronaut is already standing on, as if it had just entered.
	/// </summary>
	public void ReTrigger(Collider col) {
		OnTriggerEnter(col);
	}

	public void ItemReply() {
		taken = true;
		if(pickUpSound) {
			MessageSystem.Broadcast("PlaySound", pickUpSound, 1f, 1f);
		}
		gameObject.SetActive(false);
	}
}
