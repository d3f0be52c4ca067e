/*
 * Results screen state that runs its own nested StateMachine<StateResult>, driven from
 * StateUpdate. Each entry builds a new machine. It then switches to the earth-explosion sequence
 * when no earth lives are left, and to the asteroid sequence otherwise. When a GameManager is
 * present, entry also disables the level, HUD, camera and background, clears input focus and
 * resets the campaign seed once either life count has run out. The internal fields give the nested
 * states access to these objects.
 */
using Actions;
using RalleroFunctions;
using UnityEngine;

public class StateResult : AbstractState
{
	internal GameManager gameManager;
	private static StateResult instance;
	internal GameObject plotmachineRoot;

	internal StateMachine<StateResult> stateMachine;

	internal GameObject resultRoot;
	internal GameObject whiteCircle;

	internal InputManager inputManager;

	internal bool noCrew;

	internal bool skip;

	private StateResult(GameManager gameManager)
	{
		this.gameManager = gameManager;
	}

	public static StateResult GetInstance(GameManager gameManager)
	{
		if (instance == null)
		{
			instance = new StateResult(gameManager);
		}
		else if (instance.gameManager == null)
		{
			instance.gameManager = gameManager;
		}

		return instance;
	}

	public void StateEnter()
	{
		noCrew = false;

		// A new machine on each entry means the result sequence always starts from its first
		// action state.
		stateMachine = new StateMachine<StateResult>(this);

		// GameObject.Find returns only active objects, so ResultRoot must be active when this
		// state is entered.
		resultRoot = GameObject.Find ("ResultRoot");
		resultRoot.transform.GetChild (0).gameObject.SetActive (true);

		MessageSystem.Broadcast("DectivateWhiteEffect");
		whiteCircle = GameObject.Find("WhiteCircle");		

		// Without a GameManager, plotmachineRoot and inputManager keep whatever they held before.
		if(gameManager != null)
		{
			plotmachineRoot = gameManager.plotMachineRoot;
			inputManager = gameManager.inputManager;
		    
			MessageSystem.Broadcast<AudioClip>("StartFadingSound", gameManager.landerRumbleClip);
		    gameManager.rumbleStarted = false;

		    gameManager.levelBehaviour.gameObject.SetActive(false);
		    gameManager.hudBehaviour.gameObject.SetActive(false);
		    gameManager.cameraBehaviour.gameObject.SetActive(false);
			
		    GameObject.Find ("Background").SetActive(false);
		    gameManager.ChangeControlFocus(null);

			MessageSystem.Broadcast("StopEarthApproach");

			// reset lives from campaign save
			if (CampaignDataAccess.CampaignSeed > 0)
			{
				// Reset only for a running campaign (seed above 0) where either the crew's lives
				// or the earth's lives are at 0 or below.
				if (CampaignDataAccess.Lives <= 0 || CampaignDataAccess.EarthLives <= 0)
				{
					// losing lasspates means you lose your whole crew...
					CampaignSeed.ResetSeed();
				}
			}
		}

		resultRoot.transform.FindChild("ResultSwitch/Statistics/PanelSprite").gameObject.SetActive(false);

		// has the player lost earth too?
		if (CampaignDataAccess.EarthLives <= 0)
        {
			stateMachine.ChangeActionState(new StateResultEarthExplosion());
		} else
        {
			stateMachine.ChangeActionState(new StateResultAsteroidExplosion());
		}	}

	public void StateUpdate()
	{
		stateMachine.Update ();
	}

	public void StateExit()
	{
	}
}
