/*
 * Drives one booster entry in the booster list, showing its icon, level, description, price and
 * upgrade cost. UpdateWithBoosterData fills the display and decides whether Select and Upgrade are
 * available. AttachNavigation chains this entry's tracks to its neighbours. The button callbacks
 * pass the booster field, not the argument of UpdateWithBoosterData, to boosterMenuBehaviour, so
 * that field must be assigned separately.
 */
using UnityEngine;

public class BoosterUIBehaviour : MonoBehaviour 
{
	//--->>>>> Public

	// References
    [HideInInspector]
	public BoosterMenuBehaviour boosterMenuBehaviour;
	
	// Values
	public tk2dSprite boosterIcon;
	public tk2dTextMesh boosterName;
	public tk2dTextMesh boosterDescription;
	public tk2dTextMesh boosterPrice;
	public tk2dTextMesh upgradePrice;
	public GameObject upgradeButton;
	public GameObject downgradeButton;
	public ButtonEnabler selectEnabler;
	public ButtonEnabler upgradeEnabler;

	public MenuNavigatorTrack boosterTrack;
	public MenuNavigatorTrack upgradeTrack;
	public MenuNavigatorTrack downgradeTrack;
	
	public bool debugSelectEnable;
	public bool debugUpgradeEnable;
	
	[HideInInspector]
	public AbstractBooster booster;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void SetBoosterIcon(string iconName)
	{
		boosterIcon.SetSprite(iconName);
	}
	
	public void SetBoosterName(string text)
	{
		boosterName.text = text;
	}
	
	public void SetBoosterDescription(string text)
	{
		boosterDescription.text = text;
	}
	
	public void SetBoosterPrice(string text)
	{
		boosterPrice.text = text;
	}
		
	public void SetBoosterPrice(int price)
	{
		boosterPrice.text = price.ToString();
	}
				
	public void SetUpgradePrice(string text)
	{
		upgradePrice.text = text;
	}
		
	public void SetUpgradePrice(int price)
	{
		// Groups thousands with a space, so 1500 shows as "1 500".
		upgradePrice.text = price.ToString("# ##0");
	}
	
	public void EnableSelect(bool enable)
	{
		selectEnabler.EnableButton(enable);
	}
	
	public void EnableUpgrade(bool enable)
	{
		upgradeEnabler.EnableButton(enable);
	}
	
	/// <summary>
	/// The booster must have entries in levelDescription and boosterPrice at its current level.
	/// </summary>
	public void UpdateWithBoosterData(AbstractBooster booster, BoosterSlotData boosterSlotData)
	{
		SetBoosterIcon(booster.iconName);
		SetBoosterName(booster.boosterName + " Lvl " + booster.boosterLevel + "/" + booster.boosterMaxLevel);
		SetBoosterDescription(booster.levelDescription[booster.boosterLevel]);
		SetBoosterPrice(booster.boosterPrice[booster.boosterLevel]);
		
		// Select starts enabled and is turned off if any slot holds this same instance. The match
		// is by reference, so an equal but distinct booster object does not count.
		EnableSelect(true);
		foreach(BoosterSlotData.BoosterSlot boosterSlot in boosterSlotData.slots)
		{
			if(boosterSlot.booster != null && 
               object.ReferenceEquals(booster, boosterSlot.booster))
			{
				EnableSelect(false);
			}
		}
		
		// A booster at or above its maximum level hides the upgrade button, and its upgrade price
		// is left unchanged.
		if(booster.boosterLevel >= booster.boosterMaxLevel)
		{
			upgradeButton.SetActive(false);
		}
		else
		{
			upgradeButton.SetActive(true);
			SetUpgradePrice(booster.CurrentUpgradePrice);
		}
	}
	
	/// <summary>
	/// Null neighbours at the list ends leave links unchanged. Up from upgrade goes to the
	/// downgrade button above, and down from downgrade goes to the upgrade button below.
	/// </summary>
	public void AttachNavigation(BoosterUIBehaviour aboveBoosterUI, BoosterUIBehaviour belowBoosterUI)
	{
		if(aboveBoosterUI != null)
		{
			boosterTrack.UP = aboveBoosterUI.boosterTrack;
			upgradeTrack.UP = aboveBoosterUI.downgradeTrack;
		}
		if(belowBoosterUI != null)
		{
			boosterTrack.DOWN = belowBoosterUI.boosterTrack;
			downgradeTrack.DOWN = belowBoosterUI.upgradeTrack;
		}
	}
	
	public void OnSelect()
	{
		boosterMenuBehaviour.OnSelectBooster(booster);
	}
	
	public void OnUpgrade()
	{
		boosterMenuBehaviour.OnUpgradeBooster(booster);
	}
	
	public void OnDowngrade()
	{
		boosterMenuBehaviour.OnDowngradeBooster(booster);
	}
}
