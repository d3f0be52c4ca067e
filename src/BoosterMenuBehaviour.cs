/*
 * Drives the booster shop menu: choosing boosters for numbered slots, unlocking slots, and
 * upgrading or downgrading boosters by category. Initialize builds one row per saved slot and per
 * booster from prefabs, stacks the rows with camera-anchor offsets, links their navigation tracks,
 * then hands control to the state objects that switch panels. Money is handled through the GUI
 * wallet's locked amount: CheckPricesAndEnableSlots reserves the price of each selected slot, and
 * ActivateBoosters spends that reservation. Purchases go through a shared purchase dialog whose
 * callbacks return focus to the navigator that opened it. editedSlotIndex and editedBooster carry
 * the item being edited between opening the dialog and its callback; -1 means no slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoosterMenuBehaviour : MonoBehaviour 
{
	public bool IsInitialized {get; private set;}
	
	public GUIBehaviour guiBehaviour;
	public Camera menuCamera;		                // Needed for getting local camera coordinates

	public AnimatedTextMeshCounter totalMoneyAnimCounter;
	public GameObject slotMenu;
	public GameObject categoryMenu;
	public ButtonEnabler aCategoryEnabler;
	public ButtonEnabler sCategoryEnabler;
	public ButtonEnabler lCategoryEnabler;
	public GameObject astronautBoosterMenu;
	public GameObject shipBoosterMenu;
	public GameObject levelBoosterMenu;
	public PurchaseDialogBehaviour purchaseDialog;
	public tk2dUIItem cancelButton;
	public SaleTabBehaviour saleTab;
	
	public MenuNavigatorTrack cancelTrack;
	public MenuNavigatorTrack shopTrack;
	public MenuNavigatorTrack purchaseTrack;
	public MenuNavigatorTrack astronautTrack;
	public MenuNavigatorTrack levelTrack;
	
	public MenuNavigator slotMenuNavigator;
	public MenuNavigator categoryMenuNavigator;
	public MenuNavigator astronautMenuNavigator;
	public MenuNavigator shipMenuNavigator;
	public MenuNavigator levelMenuNavigator;
	
	/// <summary>
	/// Drives the BM*State objects; each state's enter and exit hooks show panels and rebind the
	/// cancel button.
	/// </summary>
	private StateMachine<BoosterMenuBehaviour> stateMachine;
	
	private	List<BoosterSlotBehaviour> slotList;
	private List<BoosterUIBehaviour> astronautBoosterUIList;
	private List<BoosterUIBehaviour> shipBoosterUIList;
	private List<BoosterUIBehaviour> levelBoosterUIList;
	private int editedSlotIndex = -1;
	
	private BoosterSlotData boosterSlotData;
	private List<AbstractBooster> astronautBoosterData;
	private List<AbstractBooster> shipBoosterData;
	private List<AbstractBooster> levelBoosterData;
	private AbstractBooster editedBooster;
	
	public GameObject slotPrefab;
	public GameObject boosterUIPrefab;
	public tk2dSpriteCollectionData iconCollection;
	
	public BoosterManager boosterManager;
	
	/// <summary>
	/// Set by the On*Boosters handlers and cleared when the booster selection state exits; the
	/// upgrade callbacks rely on it being set.
	/// </summary>
	[HideInInspector]
	public MenuNavigator currentCategoryNavigator;
	
	// Getters
	
	public StateMachine<BoosterMenuBehaviour> Statemachine
	{
		get{return stateMachine;}
	}
	
	public int EditedSlotIndex
	{
		get{return editedSlotIndex;}
	}
	
	public BoosterSlotData MyBoosterSlotData
	{
		get{return boosterSlotData;}
	}
	public List<BoosterSlotBehaviour> SlotList
	{
		get{return slotList;}
	}
	
	//--- Unity methods

	// Use this for initialization
	void Awake ()
	{
		stateMachine = new StateMachine<BoosterMenuBehaviour>(this);
		slotList = new List<BoosterSlotBehaviour>();
		astronautBoosterUIList = new List<BoosterUIBehaviour>();
		shipBoosterUIList = new List<BoosterUIBehaviour>();
		levelBoosterUIList = new List<BoosterUIBehaviour>();
		astronautBoosterData = new List<AbstractBooster>();
		shipBoosterData = new List<AbstractBooster>();
		levelBoosterData = new List<AbstractBooster>();
	}
	
	// Use this for initialization
	void Start () 
	{	
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	// Initializes all boosters setting all their values, colors and the panels....
	public void Initialize()
	{
		InitializeSlotMenu();
		InitializeBoosterSelectionMenu(AbstractBooster.BoosterCategory.ASTRONAUT, 
                                       astronautBoosterMenu, 
                                       astronautMenuNavigator, 
                                       astronautBoosterUIList, 
                                       out astronautBoosterData);
		InitializeBoosterSelectionMenu(AbstractBooster.BoosterCategory.SHIP, 
                                       shipBoosterMenu, 
                                       shipMenuNavigator, 
                                       shipBoosterUIList, 
                                       out shipBoosterData);
		InitializeBoosterSelectionMenu(AbstractBooster.BoosterCategory.LEVEL, 
                                       levelBoosterMenu, 
                                       levelMenuNavigator, 
                                       levelBoosterUIList, 
                                       out levelBoosterData);
		InitializeMoney();
		saleTab.Initialize();
		
		slotMenu.SetActive(true);
		categoryMenu.SetActive(false);
		
		astronautBoosterMenu.SetActive(false);
		shipBoosterMenu.SetActive(false);
		levelBoosterMenu.SetActive(false);
		
		IsInitialized = true;

		stateMachine.ChangeActionState(BMSlotSelectionState.GetInstance());
	}
	
	private void InitializeMoney()
	{
		totalMoneyAnimCounter.SetAmountImmediate(guiBehaviour.GUIWallet.RemainingMoney);
	}
	
	private void InitializeSlotMenu()
	{
		// get saved booster slot data
		boosterSlotData = GameDataAccess.GetBoosterSlots(boosterManager);
		
		// initialize slot behaviour list
		slotList.Clear();
		// Rows are stacked 160 pixels apart on the camera anchor: slot 0 keeps the prefab's offset
		// and slot 2 sits 320 pixels lower.
		for(int i = 0; i < boosterSlotData.slots.Length; i++)
		{
			GameObject boosterSlotObj = Instantiate(slotPrefab) as GameObject;
			boosterSlotObj.transform.parent = slotMenu.transform;
			boosterSlotObj.transform.localPosition = Vector3.zero;

			BoosterSlotBehaviour boosterSlot = boosterSlotObj.GetComponent<BoosterSlotBehaviour>();
			boosterSlot.slotNumber = i;
			boosterSlot.boosterMenuBehaviour = this;
			boosterSlot.UpdateWithSlotData(boosterSlotData.slots[i]);
			
			tk2dCameraAnchor anchor = boosterSlotObj.GetComponent<tk2dCameraAnchor>();
			anchor.AnchorCamera = menuCamera;
			anchor.AnchorOffsetPixels = anchor.AnchorOffsetPixels - new Vector2(0f, i * 160f);
			
			// Each new row is linked both ways with the row above, giving a vertical chain in list
			// order.
			if(i > 0)
			{
				boosterSlot.AttachNavigation(slotList[slotList.Count - 1], null);
				slotList[slotList.Count - 1].AttachNavigation(null, boosterSlot);	
			}
			
			// Only the last row leads down to the cancel and purchase controls below the list.
			if(i == boosterSlotData.slots.Length - 1)
			{
				boosterSlot.slotTrack.DOWN = cancelTrack;
                boosterSlot.selectTrack.DOWN = purchaseTrack;
			}
			slotList.Add(boosterSlot);
		}
	}
	
	private void InitializeBoosterSelectionMenu(AbstractBooster.BoosterCategory category,
		                                        GameObject parent,
		                                        MenuNavigator menuNavigator,
		                                        List<BoosterUIBehaviour> boosterUIList,
		                                        out List<AbstractBooster> boosterData)
	{
		// The returned list is stored through the out parameter and must stay in the same order as
		// boosterUIList, because UpdateBoosterSelectionMenu pairs them by index. Rows are
		// appended, and the list is not cleared first.
		boosterData = boosterManager.GetBoosterByCategory(category);
		
		for(int i = 0; i < boosterData.Count; i++)
		{
			GameObject boosterObj = Instantiate(boosterUIPrefab) as GameObject;
			boosterObj.transform.parent = parent.transform;
			boosterObj.transform.localPosition = Vector3.zero;
			
			BoosterUIBehaviour boosterUI = boosterObj.GetComponent<BoosterUIBehaviour>();
			boosterUI.boosterMenuBehaviour = this;
			boosterUI.booster = boosterData[i];
			
			tk2dCameraAnchor anchor = boosterObj.GetComponent<tk2dCameraAnchor>();
			anchor.AnchorCamera = menuCamera;
			anchor.AnchorOffsetPixels = anchor.AnchorOffsetPixels - new Vector2(0f, i * 160f);
			
			boosterUI.UpdateWithBoosterData(boosterData[i], boosterSlotData);
			
			// The first booster becomes the navigator's starting cursor position.
			if(i == 0)
			{
				menuNavigator.SetCurrentPosition(boosterUI.boosterTrack, true, false);
			}

			if(i > 0)
			{
				boosterUI.AttachNavigation(boosterUIList[boosterUIList.Count - 1], null);
				boosterUIList[boosterUIList.Count - 1].AttachNavigation(null, boosterUI);
			}

			if(i == boosterData.Count - 1)
			{
				boosterUI.boosterTrack.DOWN = cancelTrack;
				boosterUI.downgradeTrack.DOWN = shopTrack;
			}
			boosterUIList.Add(boosterUI);
		}
	}

	public void UpdateMoney()
	{
		totalMoneyAnimCounter.SetAmount(guiBehaviour.GUIWallet.RemainingMoney, 100);
	}
	
	public void UpdateAllSlots()
	{
		if(slotList.Count > 0)
		{
			for(int i = 0; i < slotList.Count; i++)
			{
				UpdateSlot(i);
			}	
		}
		CheckPricesAndEnableSlots();
	}
	
	public void UpdateSlot(int index)
	{
		// Out-of-range indexes are ignored rather than throwing.
		if(index > boosterSlotData.slots.Length - 1)
		{
			return;
		}	
		if(index > slotList.Count - 1)
		{
			return;
		}
		slotList[index].UpdateWithSlotData(boosterSlotData.slots[index]);
	}
	
	public void UpdateBoosterSelectionMenu(List<BoosterUIBehaviour> boosterUIBehaviourList,
                                           List<AbstractBooster> boosterDataList,
                                           MenuNavigator menuNavigator)
	{
		// Assumes both lists have the same length. After refreshing a row, it moves the cursor off
		// any button that has just been hidden: from a hidden upgrade button back to the booster,
		// and from a hidden downgrade button to the upgrade button.
		for(int i = 0; i < boosterUIBehaviourList.Count; i++)
		{
			boosterUIBehaviourList[i].UpdateWithBoosterData(boosterDataList[i], boosterSlotData);
			boosterUIBehaviourList[i].EnableUpgrade(guiBehaviour.GUIWallet.RemainingMoney >= boosterDataList[i].CurrentUpgradePrice);
			if(!boosterUIBehaviourList[i].upgradeButton.activeSelf && 
               menuNavigator.CurrentPosition == boosterUIBehaviourList[i].upgradeTrack)
			{
				menuNavigator.SetCurrentPosition(boosterUIBehaviourList[i].boosterTrack, true, false);
			}
			if(!boosterUIBehaviourList[i].downgradeButton.activeSelf && 
			   menuNavigator.CurrentPosition == boosterUIBehaviourList[i].downgradeTrack)
			{
				menuNavigator.SetCurrentPosition(boosterUIBehaviourList[i].upgradeTrack, true, false);
			}
		}
	}
		
	public void UpdateAllBoosterSelectionMenus()
	{
		UpdateBoosterSelectionMenu(astronautBoosterUIList,
                                   astronautBoosterData,
                                   astronautMenuNavigator);
		UpdateBoosterSelectionMenu(shipBoosterUIList,
                                   shipBoosterData,
                                   shipMenuNavigator);
		UpdateBoosterSelectionMenu(levelBoosterUIList,
                                   levelBoosterData,
                                   levelMenuNavigator);
	}
	
	/// <summary>
	/// Runs in two passes over the slots in order. The first clears all reservations, then reserves
	/// the price of each selected, unlocked, filled slot while CompareMoneyLocked accepts it; a
	/// selected slot it rejects has its toggle disabled. The second pass enables the toggle on
	/// unselected filled slots only if their price still passes the check. Locked, empty and
	/// selected slots instead get their unlock button refreshed.
	/// </summary>
	public void CheckPricesAndEnableSlots()
	{
		guiBehaviour.GUIWallet.ClearLockedMoney();

		if(slotList.Count > 0)
		{
			for(int i = 0; i < slotList.Count; i++)
			{
				if(!boosterSlotData.slots[i].locked &&
					boosterSlotData.slots[i].booster != null &&
                    boosterSlotData.slots[i].selected)
				{
					if(guiBehaviour.GUIWallet.CompareMoneyLocked(boosterSlotData.slots[i].booster.CurrentPrice))
					{
						guiBehaviour.GUIWallet.LockMoney(boosterSlotData.slots[i].booster.CurrentPrice);	
					}
					else{
						slotList[i].EnableToggle(false);
					}
				}
			}	
		}
		if(slotList.Count > 0)
		{
			for(int i = 0; i < slotList.Count; i++)
			{
				if(!boosterSlotData.slots[i].locked &&
					boosterSlotData.slots[i].booster != null &&
                    !boosterSlotData.slots[i].selected)
				{
					slotList[i].EnableToggle(guiBehaviour.GUIWallet.CompareMoneyLocked(boosterSlotData.slots[i].booster.CurrentPrice));
				}
				else{
					EnableUnlockButton(i);
				}
			}	
		}
		UpdateMoney();
	}
	
	private void EnableUnlockButton(int index)
	{
		// Compares the full remaining money with the static slot price, ignoring any locked
		// reservations.
		slotList[index].EnableUnlock(guiBehaviour.GUIWallet.RemainingMoney >= BoosterSlotData.slotPrices[index]);
	}
	
	public void ResetEditedSlotIndex()
	{
		editedSlotIndex = -1;
	}
	
	/// <summary>
	/// Refreshes money and the sale tab and returns to slot selection, without rebuilding the rows
	/// made by Initialize.
	/// </summary>
	public void Reset()
	{
		InitializeMoney();
		saleTab.Initialize();
		stateMachine.ChangeActionState(BMSlotSelectionState.GetInstance());
	}

	//--- Menu Behaviours
	public void BringUpPurchaseDialog(string iconName,
                                      string name, 
                                      int price,
                                      string description, 
                                      System.Action OnPurchase, 
                                      System.Action OnCancel)
	{
		purchaseDialog.Init(iconName,
                            name,
                            price,
                            guiBehaviour.GUIWallet.RemainingMoney,
                            description,
                            OnPurchase,
                            OnCancel);
		// Moves input focus to the dialog; each callback passed in must move focus back itself.
		guiBehaviour.gameManager.ChangeControlFocus(purchaseDialog.menuNavigator);
	}
	
	public void SpendLockedMoney()
	{
		guiBehaviour.GUIWallet.SpendMoney();
		UpdateMoney();
	}
	
	/// <summary>
	/// Clears every reservation before locking this amount, so the selected slot reservations are
	/// lost until CheckPricesAndEnableSlots runs again. Returns false without spending if the lock
	/// fails.
	/// </summary>
	public bool SpendMoney(int money)
	{
		guiBehaviour.GUIWallet.ClearLockedMoney();
		if(guiBehaviour.GUIWallet.LockMoney(money))
		{
			SpendLockedMoney();
			return true;
		}
		return false;
	}

	public void ActivateBoosters()
	{
		// Spends whatever CheckPricesAndEnableSlots last reserved, then registers each selected,
		// unlocked, filled slot's booster and saves the slot data.
		guiBehaviour.GUIWallet.SpendMoney();

		foreach(BoosterSlotData.BoosterSlot boosterSlot in boosterSlotData.slots)
		{
			if(boosterSlot.booster != null &&
                boosterSlot.selected &&
                !boosterSlot.locked)
			{
				boosterManager.AddActivatedBooster(boosterSlot.booster);
			}
		}	
		GameDataAccess.SetBoosterSlots(boosterSlotData);
	}
	
	/// <summary>
	/// Purchase callback for the upgrade dialog. If the spend fails, editedBooster is kept and
	/// nothing is upgraded, but the highlight and focus are still restored.
	/// </summary>
	private void UpgradeBooster()
	{
		if (editedBooster == null)
		{
			return;
		}
		if(guiBehaviour.GUIWallet.SpendMoney(editedBooster.CurrentUpgradePrice))
		{
			editedBooster.Upgrade();
			editedBooster = null;
			UpdateAllBoosterSelectionMenus();
			UpdateMoney();
		}
        currentCategoryNavigator.CurrentPosition.highLight.SetActive(true);
        guiBehaviour.gameManager.ChangeControlFocus(currentCategoryNavigator);
	}
	
	private void CancelBoosterUpgrade()
	{
        currentCategoryNavigator.CurrentPosition.highLight.SetActive(true);
        guiBehaviour.gameManager.ChangeControlFocus(currentCategoryNavigator);
	}
	
	private void UnlockSlot()
	{
		if(editedSlotIndex < 0)
		{
			return;
		}
		// The cursor moves back to the slot row whether or not the purchase succeeds.
		slotMenuNavigator.SetCurrentPosition(slotList[editedSlotIndex].slotTrack, true, false);
		if(guiBehaviour.GUIWallet.SpendMoney(BoosterSlotData.slotPrices[editedSlotIndex]))
		{
			// Updates the in-memory data and the saved unlock separately, so both have to change
			// here.
			boosterSlotData.slots[editedSlotIndex].locked = false;
			GameDataAccess.UnlockBoosterSlot(editedSlotIndex);
			ResetEditedSlotIndex();
			UpdateAllSlots();
		}
		guiBehaviour.gameManager.ChangeControlFocus(slotMenuNavigator);
	}
	
	private void CancelSlotUnlock()
	{
		slotMenuNavigator.CurrentPosition.highLight.SetActive(true);
		guiBehaviour.gameManager.ChangeControlFocus(slotMenuNavigator);
	}

	//--- UI Callbacks
	public void OnPurchase()
	{
		ActivateBoosters();
	}
	public void OnShop()
	{
	}
	public void OnCancel()
	{
	}
	/// <summary>
	/// Changing a selection re-runs the whole reservation pass, because one slot's reservation
	/// changes what the other slots can afford.
	/// </summary>
	public void OnToggleSlot(int index, bool toggle)
	{
			boosterSlotData.slots[index].selected = toggle;
		CheckPricesAndEnableSlots();
	}
	/// <summary>
	/// Records which slot is being changed for OnSelectBooster and opens the category menu with the
	/// astronaut entry under the cursor.
	/// </summary>
	public void OnChangeBooster(int index)
	{
		editedSlotIndex = index;
		categoryMenuNavigator.SetCurrentPosition(astronautTrack, true, false);
		stateMachine.ChangeActionState(BMCategoryState.GetInstance());
	}
	public void OnUnlockSlot(int index)
	{
		editedSlotIndex = index;

		// Disable current highlight
		slotMenuNavigator.CurrentPosition.highLight.SetActive(false);
		// Slots are shown numbered from 1: index 0 appears as "Slot 1".
		BringUpPurchaseDialog("icon lock", 
                              "Slot " + (index + 1), 
                              BoosterSlotData.slotPrices[index],
                              "Unlocks booster slot " + (index + 1),
                              UnlockSlot, 
                              CancelSlotUnlock);
	}
	public void OnAstronautBoosters()
	{
		astronautBoosterMenu.SetActive(true);
		// Assumes the category has at least one booster. Cancel and shop lead back up to the last
		// row, and the cursor starts on the first row.
		cancelTrack.UP = astronautBoosterUIList[astronautBoosterUIList.Count - 1].boosterTrack;
		shopTrack.UP = astronautBoosterUIList[astronautBoosterUIList.Count - 1].boosterTrack;
		astronautMenuNavigator.SetCurrentPosition(astronautBoosterUIList[0].boosterTrack, true, false);
		guiBehaviour.gameManager.ChangeControlFocus(astronautMenuNavigator);
	    currentCategoryNavigator = astronautMenuNavigator;
		stateMachine.ChangeActionState(BMBoosterSelectionState.GetInstance());
	}
	public void OnShipBoosters()
	{
		shipBoosterMenu.SetActive(true);
		cancelTrack.UP = shipBoosterUIList[shipBoosterUIList.Count - 1].boosterTrack;
		shopTrack.UP = shipBoosterUIList[shipBoosterUIList.Count - 1].boosterTrack;
		shipMenuNavigator.SetCurrentPosition(shipBoosterUIList[0].boosterTrack, true, false);
		guiBehaviour.gameManager.ChangeControlFocus(shipMenuNavigator);
	    currentCategoryNavigator = shipMenuNavigator;
		stateMachine.ChangeActionState(BMBoosterSelectionState.GetInstance());
	}
	public void OnLevelBoosters()
	{
		levelBoosterMenu.SetActive(true);
		cancelTrack.UP = levelBoosterUIList[levelBoosterUIList.Count - 1].boosterTrack;
		shopTrack.UP = levelBoosterUIList[levelBoosterUIList.Count - 1].boosterTrack;
		levelMenuNavigator.SetCurrentPosition(levelBoosterUIList[0].boosterTrack, true, false);
		guiBehaviour.gameManager.ChangeControlFocus(levelMenuNavigator);
	    currentCategoryNavigator = levelMenuNavigator;
		stateMachine.ChangeActionState(BMBoosterSelectionState.GetInstance());
	}
	public void OnSelectBooster(AbstractBooster booster)
	{
		// editedSlotIndex must already be set by OnChangeBooster; the slot state entered next
		// resets it to -1.
		boosterSlotData.slots[editedSlotIndex].booster = booster;
		UpdateSlot(editedSlotIndex);
		stateMachine.ChangeActionState(BMSlotSelectionState.GetInstance());
	}
	public void OnUpgradeBooster(AbstractBooster booster)
	{
		// The guard keeps boosterLevel + 1 a valid level: at level 2 of 5 the dialog shows "Lvl
		// 3/5" with levelDescription[3].
		if(booster.boosterLevel >= booster.boosterMaxLevel)
		{
			return;
		}
		editedBooster = booster;
        currentCategoryNavigator.CurrentPosition.highLight.SetActive(false);
		BringUpPurchaseDialog(booster.iconName,
                              booster.boosterName + " Lvl " + (booster.boosterLevel + 1) + "/" + booster.boosterMaxLevel,
                              booster.CurrentUpgradePrice, 
                              booster.levelDescription[booster.boosterLevel + 1],
                              UpgradeBooster, 
                              CancelBoosterUpgrade);
	}
	public void OnDowngradeBooster(AbstractBooster booster)
	{
		// Downgrading needs no dialog or payment; it just refreshes every category's rows.
		if(booster.boosterLevel <= booster.boosterMinLevel)
		{
			return;
		}
		booster.Downgrade();
		UpdateAllBoosterSelectionMenus();
	}
	
	// DEBUG
	public void AddMoney()
	{
		guiBehaviour.GUIWallet.AddMoney(500);
		UpdateMoney();
		UpdateAllSlots();
		UpdateAllBoosterSelectionMenus();
	}
	
	public void RemoveMoney()
	{
		if(guiBehaviour.GUIWallet.SpendMoney(500))
		{
			UpdateMoney();
			UpdateAllSlots();
			UpdateAllBoosterSelectionMenus();
		}
	}
}
