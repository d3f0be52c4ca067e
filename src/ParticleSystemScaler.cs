/*
 * Scales a ParticleSystem's start size and start speed by a factor: scale alone, or scale times
 * scaleTransform's x scale. Start captures the original values, and Update reapplies them times
 * the factor every frame, so changes show up live.
 */
using UnityEngine;

public class ParticleSystemScaler : MonoBehaviour {
	
	public ParticleSystem particleSys;
	
	public Transform scaleTransform;
	
	public float scale = 1;
	
	private float startScale;
	private float startSpeed;
	
	// Use this for initialization
	void Start () {
		startScale = particleSys.startSize;
		startSpeed = particleSys.startSpeed;
	}
	
	// Update is called once per frame
	void Update () {
		particleSys.startSize = startScale * GetScale();
		particleSys.startSpeed = startSpeed * GetScale();
	}
	
	float GetScale(){
		if(scaleTransform != null){
			return scaleTransform.localScale.x*scale;
		}
		
		return scale;
	}
	
	/// <summary>
	/// This menu action multiplies the current values rather than the captured ones, so each use
	/// compounds: running it twice with factor 2 gives 4 times. During play, Update overwrites the
	/// result on the next frame.
	/// </summary>
	[ContextMenu("Resize Particle")]
	public void CalcSize()
	{	
		particleSys.startSize *= GetScale();
		particleSys.startSpeed *= GetScale();
	}
}
