/*
 * Draws editor gizmos for the sibling DistanceActivator. The line from center to target turns red
 * on the enter event and blue on the exit event, and two red rings mark the activation band.
 */
using UnityEngine;

[RequireComponent(typeof(DistanceActivator))]
public class DistanceActivatorDebugger : MonoBehaviour {
	public DistanceActivator da;

	public Color ringColor = Color.red;
	/// <summary>
	/// Starts blue. The enter and exit handlers are hooked up only in Awake, so outside play mode
	/// the line stays blue.
	/// </summary>
	private Color color = Color.blue;

	// Use this for initialization
	void Awake () {
		da = GetComponent<DistanceActivator>();
		da.onTargetEnteredRange += OnEnter;
		da.onTargetExitedRange += OnExit;
	}

	public void OnEnter(){
		color = Color.red;
	}
	public void OnExit(){
		color = Color.blue;
	}

	void OnDrawGizmos(){
		if(da!=null){
			if(da.target!=null && da.center != null){
				Gizmos.color = color;
				Gizmos.DrawLine(da.center.position, da.target.position);
				Gizmos.color = Color.red;
				// The inner and outer rings sit at CheckDistance minus and plus CheckTreshold. For
				// example, 5 and 1 give rings of radius 4 and 6.
				Gizmos.DrawWireSphere(da.center.position, da.CheckDistance-da.CheckTreshold);
				Gizmos.DrawWireSphere(da.center.position, da.CheckDistance+da.CheckTreshold);
			}
		}
	}
}
