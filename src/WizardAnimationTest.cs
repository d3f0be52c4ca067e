/*
 * Keyboard test for the wizard animation: key 1 sets sad and hand sprite id 1, key 2 clears sad
 * and restores sprite id 3, and each press is logged. These match the SAD and default hand values
 * used in CardWizardAnimationBehaviour.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class WizardAnimationTest : MonoBehaviour {
	private Animator anim;

	public tk2dSprite leftHand;
	public tk2dSprite rightHand;
	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown("1")){
			anim.SetBool("sad",true);
			leftHand.spriteId = 1;
			rightHand.spriteId = 1;
			Debug.Log ("moro");
		}

		if(Input.GetKeyDown("2")){
			anim.SetBool("sad",false);
			leftHand.spriteId = 3;
			rightHand.spriteId = 3;
			Debug.Log ("tero");
		}
	}
}
