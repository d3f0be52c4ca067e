/*
 * Game state shown before play starts. On entry it points the camera at the level at a fixed zoom,
 * makes the audio listener follow the level, fills the HUD gauge and sets up ambience and music.
 * On exit it hides the GUI, fades the ambience out and raises the game music again. GetInstance
 * creates the shared instance once and reuses it. The passed GameManager is used only when the
 * stored one compares equal to null.
 */
using UnityEngine;

public class StateBriefing : AbstractState 
{
	private GameManager gameManager;
	public static StateBriefing instance;

	public StateBriefing(GameManager gameManager)
	{
		this.gameManager = gameManager;
	}

	public static StateBriefing GetInstance(GameManager gameManager)
	{
		if (instance == null)
		{
			instance = new StateBriefing(gameManager);
		}
		else if (instance.gameManager == null)
		{
			instance.gameManager = gameManager;
		}

		return instance;
	}

	public void StateEnter()
	{
		MessageSystem.Broadcast("GameStateBriefingEnter");

		// The camera shaker is unpaused while the camera is set up for the level, then paused
		// again once it is aimed.
		MessageSystem.Broadcast<bool>("SetCameraShakerPause", false);

		// show our level
		gameManager.cameraBehaviour.zoomTransitionMode = CamTransitionModes.SMOOTH;
		gameManager.cameraBehaviour.positionDamping = 5;
		gameManager.cameraBehaviour.target = gameManager.levelBehaviour.gameObject;
		gameManager.cameraBehaviour.rotationTarget = gameManager.levelBehaviour.gameObject;
		gameManager.cameraBehaviour.Zoom = .07f;

		MessageSystem.Broadcast<bool>("SetCameraShakerPause", true);

		gameManager.listenerObj.followedObject = gameManager.levelBehaviour.gameObject;

		// Both arguments are the maximum, so the gauge shows full at the briefing.
		gameManager.hudBehaviour.SetFOGougeAmount(AstronautBehaviour.MAX_OXYGEN, AstronautBehaviour.MAX_OXYGEN);

		// Play background ambience sound
		if (gameManager.shipAmbientSound)
			MessageSystem.Broadcast<AudioClip, bool>("PlayMusic", gameManager.shipAmbientSound, true);

		if (gameManager.gameMusicNumber > -1)
		{
			if (gameManager.actionMusicPlaying)
			{
				// The first float drops to 0.3 here, and StateExit sends 1 to bring it back.
				MessageSystem.Broadcast<AudioClip, float, float>("FadeVolume", gameManager.GameMusic, 0.3f, 1f);
			}
		}

		gameManager.guiBehaviour.Init();
	}

	public void StateUpdate()
	{

	}

	public void StateExit()
	{
		gameManager.cameraBehaviour.zoomMode = CameraZoomModes.HEIGHT;
		MessageSystem.Broadcast<bool>("SetCameraShakerPause", false);

		gameManager.guiBehaviour.HideGUI();

		if (gameManager.shipAmbientSound)
			MessageSystem.Broadcast<AudioClip, float>("StopMusicFadeOut", gameManager.shipAmbientSound, 1f);

		if (gameManager.gameMusicNumber > -1)
		{
			if (gameManager.actionMusicPlaying)
			{
				// If within bomb/level states, play action music
				MessageSystem.Broadcast<AudioClip, float, float>("FadeVolume", gameManager.GameMusic, 1f, 1f);
			}
		}

		MessageSystem.Broadcast("GameStateBriefingExit");
	}
}
