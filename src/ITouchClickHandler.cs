/*
 * Declares a handler for a clicked GameObject and for a return action.
 */
using UnityEngine;

public interface ITouchClickHandler
{
	void ClickAction(GameObject go);
	void ReturnAction();
}
