/*
 * Shows the result manager's game-over screen object while this state is active, switching it on
 * in StateEnter and off in StateExit.
 */
using UnityEngine;

public class StateGameOverScreen : AbstractState {
	
	ResultManager resultManager;

	static StateGameOverScreen instance;
	
	private StateGameOverScreen(ResultManager resultManager) {
		this.resultManager = resultManager;
	}
	
	/// <summary>
	/// Creates the one shared instance on the first call; later calls ignore the argument unless
	/// the stored manager is null.
	/// </summary>
	public static StateGameOverScreen GetInstance(ResultManager resultManager) {
		if(instance == null) {
			instance = new StateGameOverScreen(resultManager);
		} else if(instance.resultManager == null) {
			instance.resultManager=resultManager;
		}
		return instance;
	}
	
	public void StateEnter () {
		resultManager.gameOverScreen.SetActive(true);
	}
	
	public void StateUpdate () {}
	
	public void StateExit () {
		resultManager.gameOverScreen.SetActive(false);
	}
	
}
