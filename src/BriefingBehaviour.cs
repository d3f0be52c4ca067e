using UnityEngine;

/// <summary>
/// The briefing window of the level GUI. It shows the chosen vehicle, and on the first briefing a
/// bombslot popup that must be closed before the next button appears.
/// </summary>
public class BriefingBehaviour : MonoBehaviour 
{
	public GUIBehaviour guiBehaviour;
	public tk2dSprite vehicleSprite;
	/// <summary>
	/// Sprite names indexed by the player's vehicle number.
	/// </summary>
	public string[] vehicleSpriteNames;
	public GameObject bombslotPopup;
	public GameObject nextButton;

	public System.Action OnNextButtonVisible;

	private bool bombslotPopupDone = false;

	/// <summary>
	/// True once the bombslot popup has been closed, or when there is none.
	/// </summary>
	public bool BombslotPopupDone
	{
		get { return bombslotPopupDone; }
	}

	/// <summary>
	/// The next button waits for the bombslot popup; once the popup is done it shows at once.
	/// </summary>
	public void Init()
	{
		nextButton.SetActive(false);
		if(bombslotPopup == null)
		{
			bombslotPopupDone = true;
		}

		if(bombslotPopupDone)
		{
			ShowNextButton();
		}
		else
		{
			bombslotPopup.SetActive(true);
		}
	}

	public void UpdateVehicleSprite()
	{
		vehicleSprite.SetSprite(vehicleSpriteNames[guiBehaviour.gameManager.playerData.vehicle]);
	}

	/// <summary>
	/// Called by the popup's close button.
	/// </summary>
	public void OnBombslotPopupClose()
	{
		bombslotPopup.SetActive(false);
		bombslotPopupDone = true;
		ShowNextButton();
	}

	private void ShowNextButton()
	{
		nextButton.SetActive(true);
		if(OnNextButtonVisible != null)
			OnNextButtonVisible();
	}
}
