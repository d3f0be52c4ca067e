/*
 * Each frame, writes arrow-key and S-key state straight into the motor's public fields, with the
 * right arrow winning when both are held; at start it broadcasts "EnterGravityKeep" with itself
 * and three true flags.
 */
using UnityEngine;

public class CharacterMotor4Tester : MonoBehaviour {

	public CharacterMotor4 motor;

	// Use this for initialization
	void Start () 
	{
		MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", gameObject, true, true, true);
	}
	
	// Update is called once per frame
	void Update () 
	{
        motor.controlAxis = 0;

        if (Input.GetKey(KeyCode.LeftArrow)) motor.controlAxis = -1f;
        if (Input.GetKey(KeyCode.RightArrow)) motor.controlAxis = 1f;

        if (Input.GetKey(KeyCode.S))
            motor.controlJump = true;
        else
            motor.controlJump = false;
    }
}
