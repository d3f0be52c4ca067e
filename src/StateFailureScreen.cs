/*
 * Shows the result manager's failure screen object while this state is active, switching it on in
 * StateEnter and off in StateExit.
 */
using UnityEngine;

public class StateFailureScreen : AbstractState {

	ResultManager resultManager;

	static StateFailureScreen instance;
	
	private StateFailureScreen(ResultManager resultManager) {
		this.resultManager = resultManager;
	}
	
	/// <summary>
	/// Creates the one shared instance on the first call; later calls ignore the argument unless
	/// the stored manager is null.
	/// </summary>
	public static StateFailureScreen GetInstance(ResultManager resultManager) {
		if(instance == null) {
			instance = new StateFailureScreen(resultManager);
		} else if(instance.resultManager == null) {
			instance.resultManager=resultManager;
		}
		return instance;
	}
	
	public void StateEnter () {
		resultManager.failureScreen.SetActive(true);	
	}
	
	public void StateUpdate () {}
	
	public void StateExit () {
		resultManager.failureScreen.SetActive(false);
	}
	
}
