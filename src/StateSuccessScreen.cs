/*
 * Shows the result manager's success screen object while this state is active; GetInstance returns
 * one shared instance and sets its manager only if none is stored.
 */
using UnityEngine;

public class StateSuccessScreen : AbstractState {
	
	ResultManager resultManager;
	
	static StateSuccessScreen instance;
	
	private StateSuccessScreen(ResultManager resultManager) {
		this.resultManager = resultManager;
	}
	
	public static StateSuccessScreen GetInstance(ResultManager resultManager) {
		if(instance == null) {
			instance = new StateSuccessScreen(resultManager);
		} else if(instance.resultManager == null) {
			instance.resultManager=resultManager;
		}
		return instance;
	}
	
	public void StateEnter () {
		resultManager.successScreen.SetActive(true);
	}
	
	public void StateUpdate () {}
	
	public void StateExit () {
		resultManager.successScreen.SetActive(false);
	}
	
}
