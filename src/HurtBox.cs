/*
 * Relays hits on this collider to whichever handlers are subscribed to hurtEvent. If the whole
 * hierarchy has no Rigidbody, it adds a kinematic one so physics contacts register.
 */
using UnityEngine;

public class HurtBox : MonoBehaviour
{
	public System.Action<DamageData> hurtEvent = null;

	void Start()
	{
		Transform tempTran = this.transform;
		for(; tempTran.parent != null; tempTran = tempTran.parent){}

		if(tempTran.GetComponentInChildren<Rigidbody>() == null)
		{
			gameObject.AddComponent<Rigidbody>().isKinematic = true;
		}
	}

	public void ProcessDamage(DamageData dData)
	{
		if(hurtEvent != null)
		{
			hurtEvent.Invoke(dData);
		}
	}

	public void ClearEvent()
	{
		hurtEvent = null;
	}
}
