/*
 * Pushes a debris piece along its up axis every frame. Once travelTime has passed, it plays a
 * vanish animation whose completion resets the piece and deactivates it so it can be reused.
 */
using UnityEngine;

public class ReEnteringDebrisBehaviour : MonoBehaviour {

	public float speed = 3.0f;
	
	float spentTime = 0;
	bool isSpent = false;
	
	tk2dSpriteAnimator animator;
	
	internal const float baseTravelTime = 20.0f;
	internal float travelTime = baseTravelTime;
	
	// Use this for initialization
	void Start () {
		animator = GetComponent<tk2dSpriteAnimator>();
	}
	
	void Update()
	{
		spentTime += Time.deltaTime;
		
		if(spentTime > (travelTime) && isSpent == false)
		{
			animator.Play("ReEnteringDebrisVanish");
			animator.AnimationCompleted = DebrisAnimationCompleted;
			// isSpent keeps the vanish animation from restarting on later frames.
			isSpent = true;
		}
		
		GetComponent<Rigidbody>().AddForce(transform.up*speed * Time.deltaTime);
    }
	
    void DebrisAnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
		spentTime = 0;
        animator.Stop();
		isSpent = false;
		
        this.gameObject.SetActive(false);
    }
}
