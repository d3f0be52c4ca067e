using UnityEngine;



/// <summary>
/// Keeps the first instance that wakes and destroys later ones.
/// </summary>
public class FirstOfItsKind : MonoBehaviour  {
	//internal instance used for iterations
	static FirstOfItsKind instance;
	// Use this for initialization
	void Awake () {
		//if no instances, set this to internal variable
		if(instance == null){
			// The static reference stays set for the rest of the session unless this object is
			// destroyed.
			instance = this;
		}else{
			//if there's an instance, destroy this gameobject
			Destroy(gameObject);
		}
	}
}
