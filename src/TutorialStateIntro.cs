using UnityEngine;

/// <summary>
/// Intro tutorial state: it eases the camera toward the intro target, slows the zoom, and in each
/// update scales the mothership toward the camera zoom.
/// </summary>
public class TutorialStateIntro : AbstractActionState<Tutorial2Manager> {

	public static TutorialStateIntro instance;

	public static TutorialStateIntro GetInstance() {
		if (instance == null) {
			instance = new TutorialStateIntro();
		}
		return instance;
	}
	
	public override void StateEnter(Tutorial2Manager context) {

		MessageSystem.Broadcast<float>("SetRotationSpeedSmooth", 20f);
		MessageSystem.Broadcast<GameObject, float, float>("SetCameraTargetSmooth", context.introCameraTarget, 10f, 0.005f);

		context.cameraBehaviour.zoomSpeed = 0.045f;
		context.introCameraSet = false;

	}

	public override void StateUpdate(Tutorial2Manager context)
	{
		// Zoom changes only 30 percent of its offset from 1 into scale; zoom 2 gives 1.3.
		float zoomFactor = 1f + (context.cameraBehaviour.Zoom - 1f) * 0.3f;
		Vector3 scaleGoal = new Vector3(zoomFactor,
		                                zoomFactor,
		                                1f);
		
		// The lerp factor is per frame, so the mothership eases toward the goal instead of
		// snapping.
		context.motherShip.transform.localScale = Vector3.Lerp(context.motherShip.transform.localScale,
		                                                        scaleGoal,
		                                                        Time.deltaTime * 0.17f);
	}

	public override void StateExit(Tutorial2Manager context) {

	}
}
