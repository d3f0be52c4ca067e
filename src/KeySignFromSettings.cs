/*
 * Updates a key sign each time settings arrive on "BrodcastSettings". Attack, jump and detonate
 * signs show the bound keyboard key. Direction signs hide the existing children and add a rotated
 * or mirrored arrow. The text mesh is written in every case.
 */
using UnityEngine;

public class KeySignFromSettings : MonoBehaviour {

	public ControlsEnum controlType;
	public tk2dTextMesh text;
	
	public GameObject rightArrowPrefab;	
	// Use this for initialization
	void Awake () 
	{		
		MessageSystem.AddListener<SettingsData> ("BrodcastSettings", ProcessSettings);    			
	}
	
	
	
	void ProcessSettings( SettingsData settings ) {
		// Starts as KeyCode.A, and the direction cases and the default leave it unchanged before
		// the text is written.
		KeyCode keyCode = KeyCode.A;
		switch(controlType) {
			case ControlsEnum.ATTACK:
				keyCode = settings.keyboardBindings.attackEjectKey;
				break;
			case ControlsEnum.JUMP:
				keyCode = settings.keyboardBindings.jumpThrottleKey;
				break;
			case ControlsEnum.DETONATE:
				keyCode = settings.keyboardBindings.detonateKey;
				break;
			case ControlsEnum.LEFT:
				// Each broadcast hides the current children, including arrows from earlier
				// broadcasts, before it adds a new arrow, so only the newest stays active.
				DisableChildren();
				GameObject leftArrowObject = CreateArrowImage();
				// x scale -1 mirrors the prefab, and up and down instead rotate it by ±90° about
				// z.
				leftArrowObject.transform.localScale = new Vector3(-1,1,1);
				break;
			case ControlsEnum.RIGHT:
				DisableChildren();
				CreateArrowImage();
				break;
			case ControlsEnum.UP:
				DisableChildren();
				GameObject upArrowObject = CreateArrowImage();
				upArrowObject.transform.rotation = Quaternion.Euler(0,0,90);			
				break;
			case ControlsEnum.DOWN:
				DisableChildren();
				GameObject downArrowObject = CreateArrowImage();
				downArrowObject.transform.rotation = Quaternion.Euler(0,0,-90);								
				break;
			default:
				break;
		}

		// KeyCode.Return would show as "Return", so it is written as "Enter".
		if(keyCode == KeyCode.Return) { //special case
			text.text = "Enter";
		} else {
			text.text = keyCode.ToString();
		}
	}
	
	GameObject CreateArrowImage() {
		GameObject rightArrow = (GameObject)GameObject.Instantiate(rightArrowPrefab);	
		rightArrow.transform.parent = transform;
		rightArrow.transform.position = transform.position;                
		// The scale is reset here, so the LEFT case only needs to flip x and the UP and DOWN cases
		// only rotate.
		rightArrow.transform.localScale = new Vector3(1,1,1);
		rightArrow.layer = gameObject.layer;
		return rightArrow;
	}
	
	void DisableChildren() {
		foreach(Transform child in transform) {
			child.gameObject.SetActive(false);
		}
	}
}
