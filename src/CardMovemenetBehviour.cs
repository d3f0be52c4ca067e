using UnityEngine;

/// <summary>
/// Card movemenet behviour.
/// </summary>
public class CardMovemenetBehviour : MonoBehaviour {
	private Rigidbody rb;
	private MeshRenderer[] meshRenderesInChildren;
	private static readonly float z_limit = 2.2f;
	private static readonly float y_limit = -0.1f;
	private static readonly Vector3 pushForceBack = new Vector3(0,20f,-200f);


	/// <summary>
	/// lower value for pushing back force
	/// </summary>
	private static readonly float minPushBackForce = -1f;


	private bool showMeshes = true;


	// Use this for initialization
	void Start () {
		meshRenderesInChildren = this.GetComponentsInChildren<MeshRenderer>();
		rb = this.GetComponent<Rigidbody>();
	}


	void FixedUpdate() {
		// Cards pushed beyond z = 2.2 are pushed back until they move backwards faster than 1 unit
		// per second.
		if(this.transform.position.z > z_limit) {
			if(this.rb.velocity.z > minPushBackForce) {
				rb.AddForce(pushForceBack);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		HideIfUnderTable();
	}

/// <summary>
/// On check if card is under table. If true hides meshes.
/// </summary>
	private void HideIfUnderTable() {
		// Renderers are switched only when the card crosses the limit, not every frame.
		if(this.transform.localPosition.y < y_limit){
			if(showMeshes){
				showMeshes = false;
				foreach(MeshRenderer mr in meshRenderesInChildren){
					mr.enabled = false;
				}
			}
			} else {
			if(!showMeshes){
				showMeshes = true;
				foreach(MeshRenderer mr in meshRenderesInChildren){
					mr.enabled = true;
				}
			}
		}
	}
}
