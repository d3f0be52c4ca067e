/*
 * Sets up a key sign once in Awake from the key chosen in the inspector. Arrow keys hide the
 * existing children and add an arrow instance mirrored or rotated for the direction. Any other key
 * writes its KeyCode name into the text mesh.
 */
using UnityEngine;

public class KeySignBehaviour : MonoBehaviour {

	[SerializeField]
	public KeyCode key;
	public tk2dTextMesh text;

	public GameObject rightArrowPrefab;	
	// Use this for initialization
	void Awake () 
	{		
		ProcessKeyCode();
	}



	void ProcessKeyCode() {
		// Without a text mesh nothing happens, even for arrow keys, which never use it.
		if(text != null) {
			switch(key) {
				case KeyCode.RightArrow:
					// Runs before the arrow is created, so only the children that already exist
					// are hidden and the new arrow stays active.
					DisableChildren();
					GameObject rightArrowObject = CreateArrowImage();
					rightArrowObject.transform.localScale = new Vector3(1,1,1);
					break;
				case KeyCode.LeftArrow:
					DisableChildren();
					GameObject leftArrowObject = CreateArrowImage();
					// Scale -1 on x mirrors the prefab horizontally.
					leftArrowObject.transform.localScale = new Vector3(-1,1,1);
					break;
				case KeyCode.UpArrow:
					DisableChildren();
					GameObject upArrowObject = CreateArrowImage();
					// A rotation of 90° about z for up and -90° for down turns the same prefab.
					upArrowObject.transform.rotation = Quaternion.Euler(0,0,90);
					upArrowObject.transform.localScale = new Vector3(1,1,1);					
					break;
				case KeyCode.DownArrow:
					DisableChildren();
					GameObject downArrowObject = CreateArrowImage();
					downArrowObject.transform.rotation = Quaternion.Euler(0,0,-90);
					downArrowObject.transform.localScale = new Vector3(1,1,1);					
					break;
				default:
					// Shows the enum name, for example "Space".
					text.text = key.ToString();
					break;
			}
		}
	}

	GameObject CreateArrowImage() {
		// The instance is parented to the sign, placed at its position and given its layer, and
		// its scale is left to the caller.
		GameObject rightArrow = (GameObject)GameObject.Instantiate(rightArrowPrefab);	
		rightArrow.transform.parent = transform;
		rightArrow.transform.position = transform.position;                
		rightArrow.layer = gameObject.layer;
		return rightArrow;
	}

	void DisableChildren() {
		foreach(Transform child in transform) {
			child.gameObject.SetActive(false);
		}
	}
}
