/*
 * While a non-kinematic Player-tagged body stays in this trigger, its sideways x velocity and its
 * z velocity are zeroed, keeping only y.
 */
using UnityEngine;

public class MotionDamperBehaviour : MonoBehaviour 
{
	void OnTriggerStay(Collider col)
	{
		if(col.tag == "Player")
		{
			if(col.GetComponent<Rigidbody>().isKinematic)
			{
				return;
			}
			Vector3 ejectionTempVel = new Vector3(col.GetComponent<Rigidbody>().velocity.x, col.GetComponent<Rigidbody>().velocity.y);
			ejectionTempVel.x = 0;
			col.GetComponent<Rigidbody>().velocity = ejectionTempVel;
		}
	}
}
