using UnityEngine;

/// <summary>
/// Sends SlotMachineInput once per mouse press, not every held frame.
/// </summary>
public class TestInput : MonoBehaviour {
	private bool  clicked;

	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButton(0)){
			if(clicked){
				return;
			}
			MessageSystem.Broadcast("SlotMachineInput");
			clicked = true;
		}
		else if(clicked){
			clicked = false;
		}
	}
}
