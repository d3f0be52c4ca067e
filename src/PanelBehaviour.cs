/*
 * Slides the dialog panel away when a "DialogFinished" message arrives and back when
 * "DialogStarted" arrives. Each time it toggles the speaker name and the other object opposite to
 * each other, and any unassigned reference is skipped.
 */
using UnityEngine;

public class PanelBehaviour : MonoBehaviour {

	public MoveTransition moveTransition;
	public GameObject speakerName;
	public GameObject other;

	void Awake () 
	{
		MessageSystem.AddListener<string>("DialogFinished", Hide);
		MessageSystem.AddListener("DialogStarted", UnHide);
	}

	void Start () 
	{
		if(moveTransition != null)
		{
		
		}
	}
	
	void Update () 
	{
	
	}

	private void Hide(string dialogName)
	{
		if(moveTransition != null)
		{
			moveTransition.Hide();
		}
		if(speakerName != null)
		{
			speakerName.SetActive(false);
		}
		if(other != null)
		{
			other.SetActive(true);
		}
	}

	private void UnHide()
	{
		if(moveTransition != null)
		{
			moveTransition.Unhide();
		}
		if(speakerName != null)
		{
			speakerName.SetActive(true);
		}
		if(other != null)
		{
			other.SetActive(false);
		}
	}
}
