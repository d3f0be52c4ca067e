using UnityEngine;

/// <summary>
/// Particle whose scale changes across its lifetime according to scaleTarget.
/// </summary>
public class ParticleResizeBehaviour : ParticleBehaviour {

	private Vector3 origScale = new Vector3(1,1,1);

	public Vector3 scaleTarget = Vector3.zero;

	private Vector3 scaleDirections = Vector3.zero;

	public override void Awake(){
		base.Awake();
		origScale = transform.localScale;
	}
	
	public override void OnEnable(){
		base.OnEnable();
		transform.localScale = origScale;
		scaleDirections = Vector3.zero;
		
		// Each axis is marked as shrinking (-1) or growing (+1) relative to the target.
		if(transform.localScale.x > scaleTarget.x){
			scaleDirections.x = -1;
		}
		else{
			scaleDirections.x = 1;
		}
		
		if(transform.localScale.y > scaleTarget.y){
			scaleDirections.y = -1;
		}
		else{
			scaleDirections.y = 1;
		}
		
		if(transform.localScale.z > scaleTarget.z ){
			scaleDirections.z = -1;
		}
		else{
			scaleDirections.z = 1;
		}
	}

	public override void Update(){
		Vector3 newScale = new Vector3(GetScale(origScale.x, scaleTarget.x, scaleDirections.x), GetScale(origScale.y, scaleTarget.y, scaleDirections.y), GetScale(origScale.z, scaleTarget.z, scaleDirections.z));
	
		transform.localScale = newScale;
		
		base.Update();
	}
	
	float GetScale(float orig, float target, float direc){
		float result = 0;
		
		// The result is orig plus (target - orig) times progress: from orig 1 to
		// target 3 at half life it gives 2.
		float dis = target - orig;
		
		float percentage = 0;
		
		if(direc > 0)
			percentage = timer/lifeTime; 
		// For shrinking axes progress also runs from 0 up to 1; dis is negative there.
		if(direc < 0)
			percentage = timer / lifeTime;
		
		result = orig + dis * percentage;
		
		return result;
	}

}
