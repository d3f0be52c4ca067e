/*
 * Turns left and right presses on a choice carousel into simulated clicks on its arrow buttons,
 * then points uiItem at the shown panel's buy button if that button is visible. Entering and
 * leaving the track switches the buy-button highlights of every choice on and off.
 */
using UnityEngine;

public class ChoiceMachineNavigatorTrack : MenuNavigatorTrack 
{
	public ChoiceMachine choiceMachine;
	public tk2dUIItem leftButton;
	public tk2dUIItem rightButton;

	public override MenuNavigatorTrack LEFT
	{
		get
		{
			leftButton.SimulateClick();
			UpdateUIITem();
			// Returning null keeps focus on this track, because the move itself is done by the
			// simulated click.
			return null; 
		}
		set { base.LEFT = value; }
	}
	
	public override MenuNavigatorTrack RIGHT
	{
		get
		{ 
			rightButton.SimulateClick();
			UpdateUIITem();
			return null; 
		}
		set { base.RIGHT = value; }
	}

	#region Override

	public override void Awake()
	{
	}

	void UpdateUIITem()
	{
		uiItem = null;
		Transform button = choiceMachine.GetCurrentPanelTransform().Find("locked/ButtonBuy");
		if (button != null && button.gameObject.activeInHierarchy)
		{
			uiItem = button.GetComponent<tk2dUIItem>();
		}
	}

	public override void EnterTrack()
	{
		foreach(Transform choice in choiceMachine.choices)
		{
			Transform tempHilight = choice.Find("locked/ButtonBuy/HighLight");
			if (tempHilight != null)
			{
				tempHilight.gameObject.SetActive(true);
			}
		}
	}
	
	public override void ExitTrack()
	{
		foreach(Transform choice in choiceMachine.choices)
		{
			Transform tempHilight = choice.Find("locked/ButtonBuy/HighLight");
			if (tempHilight != null)
			{
				tempHilight.gameObject.SetActive(false);
			}
		}
	}

	#endregion
}
