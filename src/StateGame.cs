/*
 * Main play state. On entry it activates the astronaut and HUD and makes the camera follow the
 * TRAC while it carries something, otherwise the astronaut. It makes GameManager the system
 * receiver, so GameManager sees every frame's controls while the astronaut has focus. It also
 * subscribes to the bomb-arming messages, which StateExit unsubscribes again, so repeated entries
 * do not stack listeners.
 */
using RalleroFunctions;
using UnityEngine;

public class StateGame : AbstractState
{
	private GameManager gameManager;
    public static StateGame instance;

	public StateGame(GameManager gameManager)
	{
		this.gameManager = gameManager;
	}

	public static StateGame GetInstance(GameManager gameManager)
	{
        if (instance == null)
        {
			instance = new StateGame(gameManager);
        }
        else if (instance.gameManager == null)
        {
			instance.gameManager = gameManager;
		}

		return instance;
	}

	public void StateEnter()
	{
		if (gameManager.areAllBombsArmed)
		{
			// Blocks detonation until GameManager's "allowDet" runs 0.5 seconds of scaled time
			// later.
			gameManager.detDelayed = true;
			gameManager.Invoke("allowDet", 0.5f);
		}
		MessageSystem.Broadcast("GameStateGameEnter");

		gameManager.astronautBehaviour.gameObject.SetActive(true);
		gameManager.cameraBehaviour.rotationTarget = gameManager.levelBehaviour.gameObject;
		if (gameManager.trac != null && gameManager.trac.GetComponent<TRACBehaviour2>().isCarrying)
        {
			gameManager.cameraBehaviour.target = gameManager.trac;
        } else
        {
			gameManager.cameraBehaviour.target = gameManager.astronaut;
		}
		gameManager.cameraBehaviour.zoomSpeed = 1.5f;
		gameManager.cameraBehaviour.zoomMode = CameraZoomModes.HEIGHT;

		gameManager.listenerObj.followedObject = gameManager.astronautBehaviour.gameObject;
		gameManager.hudBehaviour.gameObject.SetActive(true);

		// Set input manager's receiver to this game object
		gameManager.inputManager.systemReceiver = gameManager;
		gameManager.ChangeControlFocus(gameManager.astronautBehaviour);

		MessageSystem.AddListener<GameObject, GameObject>("StartBombArming", gameManager.StartMiniGame);
		MessageSystem.AddListener("EndBombArming", gameManager.EndBombArming);
	}

	public void StateUpdate()
	{
		// Runs every frame while this state is active, keeping the HUD current.
		gameManager.UpdateHUD();
	}

	public void StateExit()
	{
		MessageSystem.RemoveListener<GameObject, GameObject>("StartBombArming", gameManager.StartMiniGame);
		MessageSystem.RemoveListener("EndBombArming", gameManager.EndBombArming);

		MessageSystem.Broadcast("PauseTimer");
	}
}
