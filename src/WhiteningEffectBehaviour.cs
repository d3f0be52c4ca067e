using UnityEngine;
using System.Collections;

/// <summary>
/// Fades a white sheet in, either frame by frame or through a StateMover state, depending on
/// useMover.
/// </summary>
public class WhiteningEffectBehaviour : MonoBehaviour
{
	public GameObject WhiteSheet;
	
	tk2dSprite theWhite;
	public bool useMover;
	
	
	public float alphaSpeed = 0.01f;
	
	void Awake()
	{
		MessageSystem.AddListener("StartWhiteEffect", new Callback(StartWhiteEffect));
		MessageSystem.AddListener("DectivateWhiteEffect", new Callback(DectivateWhiteEffect));
		
		theWhite = WhiteSheet.GetComponent<tk2dSprite>();
	}
	
	void StartWhiteEffect()
	{
		if (useMover == false)
		{
			StartCoroutine(AlphaChange());
		}
		else
		{
			this.GetComponent<StateMover>().ChangeMovementState("WhiteningOn");
		}
	}
	
	void DectivateWhiteEffect()
	{
		// Deactivating also stops any running AlphaChange coroutine.
		this.gameObject.SetActive(false);
	}
	
	IEnumerator AlphaChange()
	{
		// The step is per frame, not per second; at 0.01 it takes about 100 frames to reach full
		// alpha.
		while (theWhite.color.a < 1)
		{
			// Raise the alpha component of the current color by alphaSpeed each frame.
			// Because colors are structs, we can not change "theWhite.color.a" directly.
			Color c = theWhite.color;
			c.a += alphaSpeed;
			theWhite.color = c;
			
			yield return null;
		}
	}

}
