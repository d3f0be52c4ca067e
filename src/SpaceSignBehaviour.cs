/*
 * Fades and scales a sign in or out each frame according to hidden; Show and Hide only flip that
 * flag. Alpha moves two units per second toward signTransparency or zero. It is written to every
 * active tk2d sprite, sliced sprite and text mesh beneath this object, while the scale eases
 * between startSize when hidden and 1 when shown.
 */
using UnityEngine;


public class SpaceSignBehaviour : MonoBehaviour {
	public float signTransparency = 0.8f;
	public float startSize = 1.35f;
	public bool hidden = true;
	
	private float transparency = 0.0f;
	private Vector2 currScale = new Vector2();
	
	private void Start(){
		currScale = new Vector2(startSize, startSize);
	}

	private void Update(){
		if(hidden){
			// The limit is tested before stepping, so alpha can overshoot below 0 or above
			// signTransparency by up to one frame's step.
			if(transparency > 0){
				transparency -= Time.deltaTime * 2;
			}
			
			if(currScale.y < startSize){
				// Scaling multiplies rather than adds: at 60 frames per second each frame grows
				// the scale by about 0.83%.
				currScale *= 1 + Time.deltaTime / 2;
			}
		}
		else{
			if(transparency < signTransparency){
				transparency += Time.deltaTime * 2;
			}
			
			if(currScale.y > 1){
				currScale *= 1 - Time.deltaTime / 2;
			}
		}
		
		foreach(tk2dSprite sprite in gameObject.GetComponentsInChildren<tk2dSprite>()){
			if(sprite.gameObject.activeSelf){
				Color currColor = sprite.color;
				currColor.a = transparency;
				sprite.color = currColor;
			}
		}	
		
		foreach(tk2dSlicedSprite sprite in gameObject.GetComponentsInChildren<tk2dSlicedSprite>()){
			if(sprite.gameObject.activeSelf){
				Color currColor = sprite.color;
				currColor.a = transparency;
				sprite.color = currColor;
			}
		}	
		
		foreach(tk2dTextMesh textSprite in gameObject.GetComponentsInChildren<tk2dTextMesh>()){
			if(textSprite.gameObject.activeSelf){
				Color currColor = textSprite.color;
				currColor.a = transparency;
				textSprite.color = currColor;
			}
		}	

		transform.localScale = new Vector3(currScale.x, currScale.y, 1);
	}

	public void Hide(){
		hidden = true;
	}

	public void Show(){
		hidden = false;
	}
}
