/*
 * End-of-run state. It slows the game and audio, shows the death sprite and takes input focus so a
 * confirm press or a touch leaves the screen. StateEnter and StateExit must run in pairs:
 * timeScale and fixedDeltaTime are halved and doubled, so 1 becomes 0.5 and then 1 again. Pitch is
 * set back to exactly 1 on exit rather than to its earlier value, and only AudioSources that exist
 * at that moment are changed.
 */
using UnityEngine;
using RalleroFunctions;

public class StateEnd : AbstractState, IInputReceiver
{
	private GameManager gameManager;
	public static StateEnd instance;

	public StateEnd(GameManager gameManager)
	{
		this.gameManager = gameManager;
	}

	public static StateEnd GetInstance(GameManager gameManager)
	{
		if (instance == null)
		{
			instance = new StateEnd(gameManager);
		}
		else if (instance.gameManager == null)
		{
			instance.gameManager = gameManager;
		}

		return instance;
	}

	public void StateEnter()
	{
		MessageSystem.Broadcast("GameStateEndEnter");
		gameManager.defaultDeathSprite.GetComponent<ScaleTransition>().Unhide();
		Time.timeScale *= .5f;
		Time.fixedDeltaTime *= .5f;
		AudioSource[] all_audio = GameObject.FindObjectsOfType<AudioSource>();
		for (int i=0; i<all_audio.Length; i++)
		{
			all_audio[i].pitch = .5f;
		}

		gameManager.ChangeControlFocus(this);

		// kill the trac too
		if (gameManager.levelBehaviour.capsule != null)
        {
			CapsuleBussBehaviour cbb = gameManager.levelBehaviour.capsule.GetComponent<CapsuleBussBehaviour>();
			// The TRAC is told to leave if the capsule has no CapsuleBussBehaviour, is dead or
			// carries no passengers.
			if (cbb == null || cbb.IsDead || cbb.Passengers <= 0)
            {
				MessageSystem.Broadcast("TRACLeave");
            }
        }
	}

	public void StateUpdate()
	{
		// Time.deltaTime is scaled, so under the halved timeScale one unit takes longer in real
		// time.
		gameManager.endStateTouchTimer += Time.deltaTime;
	}

	public void StateExit()
	{
		gameManager.defaultDeathSprite.GetComponent<ScaleTransition>().Hide();
		Time.timeScale *= 2f;
		Time.fixedDeltaTime *= 2f;
		AudioSource[] all_audio = GameObject.FindObjectsOfType<AudioSource>();
		for (int i = 0; i < all_audio.Length; i++)
		{
			all_audio[i].pitch = 1f;
		}

		gameManager.cameraBehaviour.zoomSpeed = 8f;
	}

	public void HandleControls(ControlState controlState)
	{
		// Input is ignored until the timer passes 1. Resetting it on exit means a new end screen
		// starts its wait from zero.
		if (gameManager.endStateTouchTimer > 1)
        {
			if (controlState.menuSelect || Input.touchCount > 0)
			{
				gameManager.endStateTouchTimer = 0;
				gameManager.OnEndScreenBack();
			}
		}
	}

	public void SetControlFocus(System.Action changeMethod)
	{
		// No need for reset callback
	}
}
