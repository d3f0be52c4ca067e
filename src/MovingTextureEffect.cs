/*
 * Scrolls a material's main texture offset every frame: x at a speed drawn between min and max
 * each frame, y at speedY. It writes to the shared material of targetRenderer, or of its own
 * renderer, so every object using that material scrolls too.
 */
using UnityEngine;

public class MovingTextureEffect : MonoBehaviour {

	public Renderer targetRenderer;
	public float speedX = 1;
	public float speedY;
	public float animatorSpeed;

	public float min = 6;
	public float max = 6;

	private Renderer localRenderer;

	private Vector2 textureOffset = Vector2.zero;

	void Awake(){
		localRenderer = GetComponent<Renderer>();
	}

	void Update(){
		// speedX is overwritten every frame, so its inspector value does not last. With min and
		// max both at the default 6, the speed is constant.
		speedX = Random.Range(min,max);
		textureOffset.x += speedX * Time.deltaTime;

		textureOffset.y += speedY * Time.deltaTime;
		if (targetRenderer != null) {
			targetRenderer.sharedMaterial.mainTextureOffset = textureOffset;
		} else if(localRenderer != null){
			localRenderer.sharedMaterial.mainTextureOffset = textureOffset;		
		}
		// Offsets past ±1 snap back to 0 after being applied, which keeps the values from growing
		// without bound.
		if (textureOffset.x < -1 || textureOffset.x > 1) {
			textureOffset.x = 0;
		}
		if (textureOffset.y < -1 || textureOffset.y > 1) {
			textureOffset.y = 0;
		}
	}
}
