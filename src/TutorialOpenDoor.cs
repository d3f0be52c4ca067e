using UnityEngine;

public class TutorialOpenDoor : MonoBehaviour {
	public GameObject[] doors;
	public float goalAngle;
	public AudioClip leverSound;

	bool doorOpen;

	tk2dSpriteAnimator animator;

	void Start() {
		transform.FindChild("HurtBox").GetComponent<HurtBox>().hurtEvent = OpenDoor;
		animator = GetComponent<tk2dSpriteAnimator>();
	}

	void Update() {
	
	}

	/// <summary>
	/// Lever behaviour: general-type damage to its HurtBox child unlocks every door once, turns the
	/// lever to goalAngle and plays its animation and sound.
	/// </summary>
	void OpenDoor(DamageData damageData) {

		if (damageData.damageType == DamageType.GENERAL && doorOpen == false) {

			foreach(GameObject door in doors) {
				if ( door) {
					door.SendMessage("Unlock",  SendMessageOptions.DontRequireReceiver);
					// doorOpen is set only when some door exists, so an empty list keeps the lever
					// usable.
					doorOpen = true;
					transform.localRotation = Quaternion.Euler(0, 0, goalAngle);

					if( animator)
					{
						animator.Play("Deactivated");
					}
					
					if(leverSound != null)
					{
						MessageSystem.Broadcast("PlaySound", leverSound, 1f, 1f);
					}
				}
			}
		}
	}

}
