/*
 * Plays a pickup animation each time the object is enabled. The child sprite "ItemSprite" hops up
 * and back down, its parent then scales up to tragetScale, and finally the sprite fades out and
 * the object deactivates. Three coroutines form a chain, each starting the next when its loop
 * ends, with a sound at the first two stages.
 */
using UnityEngine;
using System.Collections;

public class ExtraCollectableBehaviour : MonoBehaviour {

	public float ySpeed = 5;
	public float jumpHeight = 2;
	public float scaleSpeed = 15;
	public float tragetScale = 4;
	public float vanishSpeed = 3;

	private tk2dSprite spriteChild;

	public AudioClip lauchClip;
	public AudioClip scaleClip;

	public AudioSource sounds;

	void Awake(){
		spriteChild = transform.FindChild("ItemSprite").GetComponent<tk2dSprite>();
	}

	void OnEnable(){
		spriteChild.color = Color.white;
		// Colour and parent scale are reset because a previous run left the sprite transparent and
		// enlarged.
		spriteChild.transform.parent.localScale = Vector3.one; 
		StartCoroutine(Jump(spriteChild));
	}

	IEnumerator Jump(tk2dSprite sprite){
		if (lauchClip != null) {
			sounds.PlayOneShot(lauchClip);
		}
		float y = 0;
		// Starting slightly above zero lets the loop condition pass on its first check.
		sprite.transform.localPosition = new Vector3(0,0.01f);
		while(sprite.transform.localPosition.y > 0){
			y += ySpeed*Time.deltaTime;
			// y grows by ySpeed per second and maps to 0–180 degrees. The sine rises to jumpHeight
			// and returns to about zero when y reaches 1, which ends the loop after about 1/ySpeed
			// seconds (0.2 s with the default 5).
			float fun = Mathf.Lerp(0,180,y);
			sprite.transform.localPosition = new Vector3(0, Mathf.Sin(fun*Mathf.Deg2Rad) * jumpHeight);

			yield return null;
		}
		StartCoroutine(Scale(sprite));
	}

	IEnumerator Scale(tk2dSprite sprite){
		if (scaleClip != null) {
			sounds.PlayOneShot(scaleClip);
		}
		// Scale is read from the sprite but written to its parent. The loop grows both axes at
		// scaleSpeed per second until x reaches tragetScale.
		Vector3 scale = sprite.transform.localScale;
		while(scale.x < tragetScale){
			sprite.transform.parent.localScale = new Vector3(scale.x+=scaleSpeed*Time.deltaTime, scale.y+=scaleSpeed*Time.deltaTime);
			
			yield return null;
		}
		StartCoroutine(Vanish(sprite));
	}

	IEnumerator Vanish(tk2dSprite sprite){
		Color color = sprite.color;
		while(color.a > 0){
			color.a-=vanishSpeed*Time.deltaTime;
			sprite.color = color; 
			yield return null;
		}
		gameObject.SetActive(false);
	}
}
